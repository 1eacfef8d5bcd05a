// Stand-in for the ads SDK's start-up: there is no ad network here, so each listener hears false (nothing loaded).
using System;

public static class GBNHZinit
{
    public static void AddOnLoadListener(Action<bool> listener)
    {
        listener(false);
    }

    public static void RemoveOnLoadListener(Action<bool> listener)
    {
    }
}

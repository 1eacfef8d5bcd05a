// Stand-in for the Unity engine: UnityEvent and UnityAction.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();

// Listeners added at run time are not copied by Instantiate, as in Unity.
[Serializable]
public class UnityEvent
{
    [NonSerialized] readonly List<UnityAction> calls = new List<UnityAction>();

    public void AddListener(UnityAction call) => calls.Add(call);

    public void Invoke()
    {
        foreach (var call in calls.ToArray())
            call();
    }
}

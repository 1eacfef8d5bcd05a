using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene, time 0 and no saved values.
public abstract class SceneTest
{
    protected SceneTest()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
    }
}

/*
 * Destroys registered objects lifeTime seconds after their last refresh. Each object has one
 * deadline in deathTimes; RefreshTimer pushes it back and Cancel removes it. Update checks every
 * deadline once per frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestroyManager : MonoBehaviour
{
    public static DestroyManager Instance { get; private set; }

    public float lifeTime = 60;

    Dictionary<GameObject, float> deathTimes = new Dictionary<GameObject, float>();

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        // Iterates over a copy of the keys because entries are removed while looping.
        foreach (var item in new List<GameObject>(deathTimes.Keys))
        {
            // An object already destroyed elsewhere is simply dropped.
            if (item == null)
            {
                deathTimes.Remove(item);
            }
            else if (deathTimes[item] <= Time.time)
            {
                deathTimes.Remove(item);
                Destroy(item);
            }
        }
    }

    public static void RefreshTimer(GameObject item)
    {
        // Each refresh sets the deadline to now plus lifeTime, for example 5 + 60 = 65 s. With no
        // manager in the scene the call does nothing.
        if (Instance != null)
            Instance.deathTimes[item] = Time.time + Instance.lifeTime;
    }

    public static void Cancel(GameObject item)
    {
        if (Instance != null)
            Instance.deathTimes.Remove(item);
    }
}

/*
 * Holds prefab references, reachable through Instance, which the last Awake sets.
 */
using UnityEngine;

public class GamePrefabs : MonoBehaviour
{
    public static GamePrefabs Instance;

    public Bot[] allys;
    public GameObject makeChildParticles;
    public GameObject egg;

    void Awake()
    {
        Instance = this;
    }
}

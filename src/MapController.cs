/*
 * Holds the map camera height, reachable through Instance.
 */
using UnityEngine;

public class MapController : MonoBehaviour
{
    public static MapController Instance { get; private set; }

    public float cameraHeight = 100;

    void Awake()
    {
        Instance = this;
    }
}

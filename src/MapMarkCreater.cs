/*
 * On start, marks this object on the map, raised by the map camera height minus five units.
 */
using UnityEngine;

public class MapMarkCreater : MonoBehaviour
{
    public LegendPointType ObjectType;

    void Start()
    {
        if (MapLegendController.Instance != null && MapController.Instance != null)
        {
            MapLegendController.Instance.CreateMapMark(ObjectType, transform, MapController.Instance.cameraHeight - 5f);
        }
    }
}

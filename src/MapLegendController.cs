/*
 * Builds the map legend for the active interface type and keeps the world map marks of tracked
 * objects. Awake picks the legend panel whose type matches the interface changer, shows only that
 * panel and fills it from its template. CreateMapMark later uses the same panel's legend points to
 * style each mark. Marks on animals are recorded in mapObjectsList and removed through their
 * Health death event, while marks on other objects stay in the list. HasType and CreateMapMark
 * read currentMapPanel without a null check, so they need a panel to have been chosen in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapLegendController : MonoBehaviour
{
    /// <summary>
    /// Cached singleton, found lazily by the Instance getter on first use.
    /// </summary>
    private static MapLegendController instance;

    public InterfaceChanger interfaceChanger;
    public List<MapPanel> LegendPanels;
    InterfaceTypes interfaceType;
    /// <summary>
    /// Panel that matched the interface type at Awake; it stays null when no panel matches.
    /// </summary>
    MapPanel currentMapPanel;
    /// <summary>
    /// Optional parent for created marks; when it is null, marks stay at the scene root.
    /// </summary>
    public Transform MapMarksContainer;

    /// <summary>
    /// Legend setup for one interface type: the panel to show, its legend points, and the templates
    /// for legend rows and world marks.
    /// </summary>
    [System.Serializable]
    public class MapPanel
    {
        public GameObject legendPanel;
        public InterfaceTypes interfaceType;
        public LegendPoint[] mapMarks;
        public GameObject templateLegendPoint;
        public GameObject MapMarkTemplate;
    }

    [System.Serializable]
    public struct LegendPoint
    {
        public LegendPointType pointType;
        public Sprite pointSprite;
        public Color pointColor;
        public string pointDescription;
    }

    /// <summary>
    /// Record of one created mark and the transform it belongs to; the animal fields are filled
    /// only when the target has an Animal.
    /// </summary>
    [System.Serializable]
    public class MapObject
    {
        public Animal objectAnimal;
        public Transform mapMark;
        public Transform mapObjectTransform;
        public LegendPointType objectType;
        public bool isPlayer;
    }

    /// <summary>
    /// Every mark created by CreateMapMark; entries for animals leave it when the animal dies.
    /// </summary>
    private List<MapObject> mapObjectsList = new List<MapObject>();

    public static MapLegendController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MapLegendController>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        // Falls back to the shared InterfaceChanger when none is assigned.
        if (interfaceChanger == null && InterfaceChanger.Instance != null)
        {
            interfaceChanger = InterfaceChanger.Instance;
        }

        if (interfaceChanger != null && LegendPanels.Count > 0)
        {
            interfaceType = interfaceChanger.interfaceType;

            foreach (var panel in LegendPanels)
            {
                if (panel != null)
                {
                    // If several panels share the type, each of them is shown and the last one
                    // becomes current.
                    bool isActive = panel.interfaceType == interfaceType;
                    panel.legendPanel.SetActive(isActive);
                    if (isActive)
                    {
                        currentMapPanel = panel;
                    }
                }
            }

            if (currentMapPanel != null)
            {
                CreateLegend();
            }
        }
    }

    void CreateLegend()
    {
        if (currentMapPanel.templateLegendPoint != null && currentMapPanel.mapMarks.Length > 0)
        {
            Vector3 scale = Vector3.one;

            foreach (var point in currentMapPanel.mapMarks)
            {
                GameObject legendPoint = Instantiate(currentMapPanel.templateLegendPoint);

                var pointImage = legendPoint.GetComponentInChildren<Image>();
                if (pointImage)
                {
                    // A sprite replaces the row image; without a sprite, only the image color is
                    // set.
                    if (point.pointSprite != null)
                    {
                        pointImage.sprite = point.pointSprite;
                    }
                    else
                    {
                        pointImage.color = point.pointColor;
                    }
                }

                var pointText = legendPoint.GetComponentInChildren<Text>();
                if (pointText)
                {
                    pointText.text = " - " + point.pointDescription;
                }

                legendPoint.transform.SetParent(currentMapPanel.legendPanel.transform);
                // Scale is reset after parenting because SetParent keeps world scale by default,
                // which can change the local scale under a scaled panel.
                legendPoint.transform.localScale = scale;
            }

            // The template is hidden once all rows have been built.
            currentMapPanel.templateLegendPoint.SetActive(false);
        }
    }

    public bool HasType(LegendPointType pointType)
    {
        // Linear search over the current panel's legend points.
        for (int i = 0; i < currentMapPanel.mapMarks.Length; i++)
        {
            if (currentMapPanel.mapMarks[i].pointType == pointType)
            {
                return true;
            }
        }

        return false;
    }

    public void CreateMapMark(LegendPointType pointType, Transform targetPos, float height = 100f)
    {
        if (currentMapPanel.MapMarkTemplate != null && targetPos != null)
        {
            // The mark is raised height units above the target; for example, height 95 over a
            // target at y 2 puts the mark at y 97.
            var mark_go = Instantiate(currentMapPanel.MapMarkTemplate, targetPos.position + new Vector3(0f, height, 0f), Quaternion.identity);

            if (MapMarksContainer != null)
            {
                mark_go.transform.SetParent(MapMarksContainer);
            }

            var newObject = new MapObject();

            newObject.mapMark = mark_go.transform;
            newObject.mapObjectTransform = targetPos;
            newObject.objectType = pointType;

            var spriteRenderer = mark_go.GetComponentInChildren<SpriteRenderer>();
            var meshRenderer = mark_go.GetComponentInChildren<MeshRenderer>();

            if (spriteRenderer != null || meshRenderer != null)
            {
                if (currentMapPanel.mapMarks.Length > 0)
                {
                    // Only the first legend point of the requested type styles the mark, and a
                    // sprite renderer takes precedence over a mesh renderer.
                    for (int i = 0; i < currentMapPanel.mapMarks.Length; i++)
                    {
                        if (currentMapPanel.mapMarks[i].pointType == pointType)
                        {
                            if (spriteRenderer != null)
                            {
                                if (currentMapPanel.mapMarks[i].pointSprite != null)
                                {
                                    spriteRenderer.sprite = currentMapPanel.mapMarks[i].pointSprite;
                                }
                                else
                                {
                                    spriteRenderer.color = currentMapPanel.mapMarks[i].pointColor;
                                }
                            }
                            else if (meshRenderer != null)
                            {
                                // Reading material gives this renderer its own material instance,
                                // so the color does not change the shared material.
                                meshRenderer.material.color = currentMapPanel.mapMarks[i].pointColor;
                            }
                            break;
                        }
                    }
                }
            }

            // The search includes inactive children, so a disabled animal under the target is
            // still found.
            var targetAnimal = targetPos.GetComponentInChildren<Animal>(true);
            if (targetAnimal != null)
            {
                newObject.isPlayer = targetAnimal == Player.Instance;
                newObject.objectAnimal = targetAnimal;
                // Death of a tracked animal removes its list entry and its mark through the Health
                // event.
                targetAnimal.mapMark = mark_go;

                var aHealth = targetAnimal.GetAbility<Health>();
                if(aHealth != null)
                    aHealth.Death += DeleteMapMark;
            }

            mapObjectsList.Add(newObject);
        }
    }

    public void DeleteMapMark(Health objectAnimalHealth, string source)
    {
        if (objectAnimalHealth != null)
        {
            // The handler unsubscribes itself before searching, even when no entry matches.
            objectAnimalHealth.Death -= DeleteMapMark;
            var objectAnimal = objectAnimalHealth.animal;
            if (objectAnimal != null)
            {
                foreach (var mapObject in mapObjectsList)
                {
                    if (mapObject.objectAnimal != null && mapObject.objectAnimal.Equals(objectAnimal))
                    {
                        // Stopping after the first match is required, because removing from
                        // mapObjectsList inside the foreach would make the next iteration throw.
                        mapObjectsList.Remove(mapObject);
                        if (mapObject.mapMark != null)
                        {
                            Destroy(mapObject.mapMark.gameObject);
                        }
                        break;
                    }
                }
            }
        }
    }

}

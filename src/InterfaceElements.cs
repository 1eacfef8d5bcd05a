/*
 * Serializable group of objects for one interface type. Activating it toggles its start objects
 * and, only when turning on, points each listed ability at its configured stat bar.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class InterfaceElements
{
    [HideInInspector]
    public string name;
    public InterfaceTypes interfaceName;

    [Header("Game objects:")]
    public List<GameObject> GameElements;
    public List<GameObject> StartGameObjects;

    public List<BarAbility> abilities;

    public void SetElementsActive(bool isActive)
    {
        foreach (GameObject go in StartGameObjects)
        {
            // Null or destroyed entries are skipped through Unity's object truth test.
            if (go)
            {
                go.SetActive(isActive);
            }
        }

        if (isActive && abilities.Count > 0)
        {
            foreach (var bar in abilities)
            {
                if (bar.bar != null && bar.ability != null)
                {
                    bar.ability.statBar = bar.bar;
                }
            }
        }
    }
}

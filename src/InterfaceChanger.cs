/*
 * Runs one instance per scene and shows only the element groups whose name equals the chosen
 * interface type, hiding the rest; Any becomes Classic at startup. In the editor, OnValidate
 * relabels entries and applies the selection.
 */
using UnityEngine;

public class InterfaceChanger : MonoBehaviour 
{
    public InterfaceTypes interfaceType;

    public InterfaceElements[] interfaces;

    public static InterfaceChanger Instance { get; private set; }


    private void OnValidate()
    {
        foreach (var elements in interfaces)
        {
            elements.name = elements.interfaceName.ToString();
        }

        if (interfaceType != InterfaceTypes.Any)   Init();
    }
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;

            // Any is replaced with Classic before Init compares names.
            if (interfaceType == InterfaceTypes.Any) interfaceType = InterfaceTypes.Classic;
                    
            Init();
        }
        else
        {
            // Later copies destroy their GameObject, keeping the first Instance.
            Destroy(gameObject);
        }
    }
    void Init()
    {
        for (int i = 0; i < interfaces.Length; i++)
        {
            if (interfaces[i].interfaceName == interfaceType) interfaces[i].SetElementsActive(true);
            else interfaces[i].SetElementsActive(false);
        }
    }
    
}

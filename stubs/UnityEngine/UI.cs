// Stand-in for the Unity engine: the UI components (Button, Image, Text, Shadow, Outline).
using UnityEngine.Events;

namespace UnityEngine.UI;

public class Graphic : MonoBehaviour
{
    public Color color = Color.white;
}

public class Image : Graphic
{
    public Sprite sprite;
    float fill = 1;

    public float fillAmount
    {
        get => fill;
        set => fill = Mathf.Clamp01(value);
    }
}

public class Text : Graphic
{
    public string text = "";
    public int fontSize = 14;
}

public class Selectable : MonoBehaviour
{
    public bool interactable = true;
}

public class Button : Selectable
{
    /// <summary>
    /// Nothing here fires onClick, unlike Unity, where pressing an interactable button does.
    /// </summary>
    public UnityEvent onClick = new UnityEvent();
}

public class Shadow : MonoBehaviour
{
    public Color effectColor = new Color(0, 0, 0, 0.5f);
    public Vector2 effectDistance = new Vector2(1, -1);
}

public class Outline : Shadow
{
}

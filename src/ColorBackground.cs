using UnityEngine;

// Colours a field's background in the editor; no effect in play.
public class ColorBackground : PropertyAttribute
{
    public enum ColorType { DebugOnly, GUI, ModelDependent }

    public ColorType type;

    public ColorBackground(ColorType type)
    {
        this.type = type;
    }
}

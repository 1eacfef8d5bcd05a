/*
 * Puts materials[index] on the renderer; a negative index is only stored, and an index past the
 * array throws.
 */
using UnityEngine;

public class CustomizeMaterialAbility : CustomizeAbillity
{
    public Renderer targetRenderer;
    public Material[] materials;

    public override void SetCustom(int index)
    {
        base.SetCustom(index);
        if (index >= 0)
            targetRenderer.material = materials[index];
    }
}

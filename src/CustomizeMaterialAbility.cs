using UnityEngine;

public class CustomizeMaterialAbility : CustomizeAbillity
{
    public Renderer targetRenderer;
    public Material[] materials;

    public override void SetCustom(int index)
    {
        base.SetCustom(index);
        targetRenderer.material = materials[index];
    }
}

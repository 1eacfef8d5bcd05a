/*
 * Whenever the dead-animal shop item raises its initialize event with a mannequin, copies the
 * player's selected customization onto that mannequin's main customize component.
 */
using UnityEngine;

public class DeadAnimalChecker : MonoBehaviour
{
    public CustomizeMaterialAbility playerCustomize;
    public ShopItem deadAnimalItem;

    private void Awake()
    {
        if (deadAnimalItem != null)
        {
            deadAnimalItem.InitializeEvent += SetSkin;
        }
    }

    void SetSkin(bool hasMannequin)
    {
        if (playerCustomize != null)
        {
            // Nothing is copied unless the mannequin and its customize component both exist.
            if (hasMannequin && deadAnimalItem.mannequin != null && deadAnimalItem.mannequin.mainCustomize != null)
            {
                deadAnimalItem.mannequin.mainCustomize.SetCustom(playerCustomize.selected);
            }
        }
    }
}

/*
 * Gives a shop display access to its main material customization.
 */
using UnityEngine;

public class Mannequin : MonoBehaviour
{
    public CustomizeMaterialAbility mainCustomize;
}

/*
 * Stores a selected index, where -1 means none; a selection set before start is applied at
 * AbilityStart through the virtual SetCustom.
 */
using UnityEngine;

public class CustomizeAbillity : Ability
{
    public int selected = -1;

    public override void AbilityStart()
    {
        base.AbilityStart();
        if (selected >= 0)
            SetCustom(selected);
    }

    public virtual void SetCustom(int index)
    {
        selected = index;
    }
}

/*
 * Tracks the children an animal has produced: each child born through MakeChildAbility is added to
 * childs. GrowChilds makes them all adults, switches off their ChildAbility, lifts the block each
 * child placed on MakeChildAbility, and then forgets them.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParentAbility : Ability
{
    public List<ChildAbility> childs;

    public override void AbilityStart()
    {
        base.AbilityStart();
        var makeChild = GetAbility<MakeChildAbility>();
        if (makeChild != null)
            makeChild.ChildBorn += childs.Add;
    }

    public void GrowChilds()
    {
        var makeChild = GetAbility<MakeChildAbility>();
        foreach (var child in childs)
        {
            // Every child must have an AgeAbility, otherwise this throws.
            child.GetAbility<AgeAbility>().Set(Age.Adult);
            child.AddDeactivator(this);
            if (makeChild != null)
                makeChild.RemoveDeactivator(child);
        }
        childs.Clear();
    }
}

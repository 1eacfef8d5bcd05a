/*
 * Active only while it has no deactivators and its animal either has no AgeAbility or is still a
 * Child; it also links to the home, the parent female and the ParentAbility.
 */
using UnityEngine;

public class ChildAbility : Ability
{
    public Home home;
    public Animal parentFemale;
    public ParentAbility parent;

    protected override void CheckState()
    {
        base.CheckState();
        var age = GetAbility<AgeAbility>();
        active = active && (age == null || age.age == Age.Child);
    }
}

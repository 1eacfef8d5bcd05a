/*
 * Marks the animal as an ally and, if it has a PathFindAbility, points it at the leader so it
 * follows.
 */
using UnityEngine;

public class AllyAbility : Ability
{
    public bool isAlly;
    public bool iFuckedWithYou;

    public void SetAlly(Animal leader)
    {
        isAlly = true;
        var pathFind = GetAbility<PathFindAbility>();
        if (pathFind != null)
            pathFind.target = leader.animalTransform;
    }
}

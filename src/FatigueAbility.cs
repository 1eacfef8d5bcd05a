/*
 * Sets currentFatigue from perLevelStats indexed by the ability's level.
 */
using UnityEngine;

public class FatigueAbility : Ability {

    public float[] perLevelStats;
    public float currentFatigue = 100;

    public override void UpdateLevel()
    {
        currentFatigue = perLevelStats[level];
    }
}

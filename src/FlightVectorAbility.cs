/*
 * Sets currentVector from perLevelStats at the current level, then runs the base level update.
 */
using UnityEngine;

public class FlightVectorAbility : Ability
{
    public float[] perLevelStats;
    public float currentVector = 45;

    public override void UpdateLevel()
    {
        currentVector = perLevelStats[level];

        base.UpdateLevel();
    }
}

/*
 * Sets currentSpeed from perLevelStats at the current level, then runs the base level update.
 */
using UnityEngine;

public class FlightSpeedAbility : Ability
{
    public float[] perLevelStats;
    public float currentSpeed = 0.2f;

    public override void UpdateLevel()
    {
        currentSpeed = perLevelStats[level];

        base.UpdateLevel();
    }
}

/// <summary>
/// Holds the flight distance, replaced by perLevelStats[level] on level updates.
/// </summary>
public class FlightDistanceAbility : Ability {
    public float[] perLevelStats;
    public float currentDistance = 0.25f;

    public override void UpdateLevel()
    {
        currentDistance = perLevelStats[level];
    }
}

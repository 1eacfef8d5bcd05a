/// <summary>
/// Serializable pair linking a StatBar to the StatAbility it displays.
/// </summary>
[System.Serializable]
public class BarAbility
{
    public StatBar bar;
    public StatAbility ability;
}

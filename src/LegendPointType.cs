/// <summary>
/// Kinds of point shown in the map legend.
/// </summary>
public enum LegendPointType
{
    Player,
    Ally,
    Enemy,
    Home
}

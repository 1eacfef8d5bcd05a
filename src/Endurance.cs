/// <summary>
/// StatAbility with nothing added; its own type lets GetAbility&lt;Endurance&gt; find it.
/// </summary>
public class Endurance : StatAbility
{
}

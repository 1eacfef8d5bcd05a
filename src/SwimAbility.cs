/// <summary>
/// Move ability with nothing added; its own type lets ChangeMoveTypeAbility select it.
/// </summary>
public class SwimAbility : BaseMoveAbility
{
}

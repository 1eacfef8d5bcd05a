/// <summary>
/// StatAbility with nothing added; its own type lets GetAbility find it.
/// </summary>
public class Venom : StatAbility
{
}

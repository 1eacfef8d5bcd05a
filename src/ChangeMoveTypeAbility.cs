/// <summary>
/// Keeps exactly one BaseMoveAbility active. ChangeMoveType adds this ability as a deactivator to
/// every other move ability and removes it from the target, which must not be null. At start the
/// target is MoveAbility.
/// </summary>
public class ChangeMoveTypeAbility : Ability
{
    public override void AbilityStart()
    {
        base.AbilityStart();
        ChangeMoveType(GetAbility<MoveAbility>());
    }

    public void ChangeMoveType(BaseMoveAbility target)
    {
        foreach (var moveAbility in GetAbilities<BaseMoveAbility>())
        {
            if (moveAbility != target)
            {
                moveAbility.AddDeactivator(this);
            }
        }
        target.RemoveDeactivator(this);
    }
}

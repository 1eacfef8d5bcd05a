/// <summary>
/// Move mode whose FallOff switches back to MoveAbility; it needs a ChangeMoveTypeAbility on the
/// same animal.
/// </summary>
public class WallMoveAbility : BaseMoveAbility
{
    public void FallOff()
    {
        GetAbility<ChangeMoveTypeAbility>().ChangeMoveType(GetAbility<MoveAbility>());
    }
}

/*
 * Each howl sets the cooldown multiplier to (60 − 5·level)/60, so level 4 gives 40/60 ≈ 0.67; it
 * also delays movement by 1.5, fires the howl trigger and adds Mathf.Infinity to endurance.
 */
using UnityEngine;

public class HowlAbility : ActiveAbility {
    private Endurance endurance;
    private MoveAbility move;

    public override void AbilityStart() {
        base.AbilityStart();
        endurance = GetAbility<Endurance>();
        move = GetAbility<MoveAbility>();
    }

    public override void Act() {
        base.Act();
        buttonCoolDown.CD_multiplier = (60f - 5f * level) / 60f;
        move.delay = 1.5f;
        animal.animators.ForEach(animator => animator.SetTrigger("howl"));
        endurance.Value += Mathf.Infinity;
    }
}

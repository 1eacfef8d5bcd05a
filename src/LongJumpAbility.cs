/*
 * Performs a ballistic jump as a passive ability that keeps itself as its own deactivator while
 * idle. An Act while inactive launches the animal at the FlightVectorAbility angle and
 * FlightSpeedAbility speed, if endurance allows, then removes that self-deactivator. While active,
 * each refresh adds gravity to the jump vector and moves the animal through its
 * CharacterController or Rigidbody. The jump ends when this is re-added as a deactivator, which
 * happens after maxJumpTime, on a collision or when endurance is exhausted. During a jump, move
 * abilities are blocked and the ability listens to the animal's collisions.
 */
using UnityEngine;
using UnityEngine.UI;

public class LongJumpAbility : PassiveAbility {
    public Button jumpButton;
    public float maxJumpTime = 3;
    public float collisionStayCoolDown = 1.5f;
    private Vector3 jumpVector;
    public System.Collections.Generic.List<MoveAbility> moveAbilities;

    private Endurance endurance;
    private FlightSpeedAbility speed;
    private FlightDistanceAbility distance;
    private FatigueAbility fatique;
    private FlightVectorAbility vector;
    private float jumpedTime;

    public override void AbilityAwake() {
        // This is set before base.AbilityAwake runs, so the base sees it.
        disableAbilityItself = false;
        base.AbilityAwake();
    }

    public override void AbilityStart() {
        // The ability starts blocked by itself; only a launch in Act lifts this block.
        AddDeactivator(this);
        moveAbilities = GetAbilities<MoveAbility>();
        endurance = GetAbility<Endurance>();
        speed = GetAbility<FlightSpeedAbility>();
        distance = GetAbility<FlightDistanceAbility>();
        fatique = GetAbility<FatigueAbility>();
        vector = GetAbility<FlightVectorAbility>();
        base.AbilityStart();
    }

    protected override void OnActivate() {
        base.OnActivate();
        // Walking is disabled while airborne and restored in OnDeactivate.
        foreach (MoveAbility ability in moveAbilities) {
            ability.AddDeactivator(this);
        }
        foreach (Animator animator in animal.animators) {
            animator.SetBool("fly", true);
            animator.SetTrigger("jump");
        }
        // The guard keeps a repeated activation from registering this ability twice.
        if (!animal.collisionCheckers.Contains(this)) {
            animal.collisionCheckers.Add(this);
        }
        // The start time feeds both the maxJumpTime limit and the collision-stay cooldown.
        jumpedTime = Time.time;
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();
        foreach (MoveAbility ability in moveAbilities) {
            ability.RemoveDeactivator(this);
        }
        // If something else ended the jump, the self-deactivator goes back on, so the jump does
        // not restart once that other deactivator is removed.
        if (deactivators.Exists(o => o != this)) {
            AddDeactivator(this);
        }
        animal.collisionCheckers.Remove(this);
        // Whatever ended the jump, gravity and collisions come back.
        animal.useGravity = true;
        if (animal.cc != null) {
            animal.cc.detectCollisions = true;
        }
        foreach (Animator animator in animal.animators) {
            animator.SetBool("fly", false);
            animator.transform.localRotation = Quaternion.identity;
        }
    }

    protected override void UpdateState() {
        base.UpdateState();
        if (jumpButton != null) {
            // The button is visible only when the self-block is the sole deactivator; it is hidden
            // mid-jump, when the count is 0, and while anything else blocks the ability.
            jumpButton.gameObject.SetActive(deactivators.Count == 1 && deactivators[0] == this);
        }
    }

    public override void Act() {
        if (active) {
            JumpAct();
        } else {
            // A launch needs at least one refresh of fatigue cost; for example, fatigue 10 with
            // refreshTime 0.02 requires 0.2 endurance. A missing endurance stat skips this check.
            if (endurance == null || endurance.Value >= fatique.currentFatigue * refreshTime) {
                // The direction is in local space; for example, 30° gives (0, 0.5, 0.866), which
                // is then scaled by speed.
                Vector3 dir = new Vector3(0, Mathf.Sin(vector.currentVector * Mathf.Deg2Rad), Mathf.Cos(vector.currentVector * Mathf.Deg2Rad));
                jumpVector = dir * speed.currentSpeed;
                if (animal.cc != null) {
                    animal.cc.detectCollisions = false;
                    animal.useGravity = false;
                    // With a CharacterController, the first step moves immediately with collision
                    // detection and gravity off; a Rigidbody gets the velocity instead.
                    animal.cc.Move(animal.animalTransform.TransformDirection(jumpVector) * refreshTime);
                } else {
                    animal.rb.velocity = animal.animalTransform.TransformDirection(jumpVector);
                }
                // Lifting the self-block makes the ability active when nothing else blocks it, and
                // the refresh loop then calls JumpAct.
                RemoveDeactivator(this);
            }
        }
    }

    public override void AnimalOnCollisionEnter(Collision col) {
        // Points the animal along forward.XZ() from its position before landing.
        animal.animalTransform.LookAt(animal.animalTransform.forward.XZ() + animal.animalTransform.position);
        animal.useGravity = true;
        if (animal.cc != null) {
            animal.cc.detectCollisions = true;
        }
        AddDeactivator(this);
    }

    public override void AnimalOnControllerColliderHit(ControllerColliderHit hit) {
        // Hits against another CharacterController are ignored and do not end the jump.
        if (hit.gameObject.GetComponent<CharacterController>() == null) {
            animal.animalTransform.LookAt(animal.animalTransform.forward.XZ() + animal.animalTransform.position);
            animal.useGravity = true;
            if (animal.cc != null) {
                animal.cc.detectCollisions = true;
            }
            AddDeactivator(this);
        }
    }

    public override void AnimalOnCollisionStay(Collision col) {
        // Ongoing contact ends the jump only once collisionStayCoolDown has passed since takeoff,
        // for example after 1.5.
        if (jumpedTime + collisionStayCoolDown <= Time.time) {
            AnimalOnCollisionEnter(col);
        }
    }

    private void JumpAct() {
        // Gravity is integrated into the local jump vector; with default gravity and refreshTime
        // 0.02, y drops by about 0.196 per step.
        jumpVector += refreshTime * Physics.gravity;
        Vector3 vel = animal.animalTransform.TransformDirection(jumpVector);
        if (animal.cc != null) {
            animal.cc.Move(vel * refreshTime);
        } else {
            animal.rb.velocity = vel;
        }
        if (jumpedTime + maxJumpTime < Time.time) {
            AddDeactivator(this);
        }
        if (endurance != null) {
            // Endurance drains on every step; at zero the jump ends and any WallMoveAbility falls
            // off.
            endurance.Value -= fatique.currentFatigue * refreshTime;
            if (endurance.Value <= 0) {
                AddDeactivator(this);
                WallMoveAbility wma = GetAbility<WallMoveAbility>();
                if (wma != null) {
                    wma.FallOff();
                }
            }
        }
    }
}

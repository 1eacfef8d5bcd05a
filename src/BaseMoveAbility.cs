/*
 * Moves the animal along moveDirection, a local-space vector whose x turns it and whose other
 * components translate it. Each Act first moves with the direction already stored, then updates
 * the animators, and only then reads a new direction from the player's joystick or from the path
 * finder, so fresh input takes effect on the next Act. Deactivating the ability switches gravity
 * back on.
 */
using UnityEngine;

public class BaseMoveAbility : PassiveAbility
{
    [Header("Base move")]
    public float moveSpeed;
    public float rotateSpeed;
    public float speedMultiplier = 1;

    protected Vector3 moveDirection;
    protected PathFindAbility pathFindAbility;

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        pathFindAbility = GetAbility<PathFindAbility>();
    }

    public override void Act()
    {
        base.Act();
        Move();
        UpdateAnimator();
        if (playerAbility)
        {
            CastPlayerJoystick();
        }
        else if (pathFindAbility != null)
        {
            CastBotMovement();
        }
    }

    protected virtual void Move()
    {
        // TransformDirection turns the local direction into world space: a direction of (0,0,1)
        // with moveSpeed 3 gives 3 units per second along the animal's forward axis.
        var velocity = animal.animalTransform.TransformDirection(moveDirection) * moveSpeed * speedMultiplier;
        if (animal.cc != null)
        {
            // A CharacterController is moved by distance; otherwise the Rigidbody's velocity is
            // set, and rb must then exist.
            animal.cc.Move(velocity * refreshTime);
        }
        else
        {
            animal.rb.velocity = velocity;
        }
        // Turns about world up in proportion to x: x = 1, rotateSpeed 90 and a refreshTime of 0.02
        // give 1.8 degrees per Act.
        animal.animalTransform.eulerAngles += Vector3.up * moveDirection.x * rotateSpeed * refreshTime;
    }

    protected virtual void CastPlayerJoystick()
    {
        moveDirection = Player.Instance.Joystick;
    }

    protected virtual void CastBotMovement()
    {
        moveDirection = pathFindAbility.moveDirection;
    }

    protected virtual void UpdateAnimator()
    {
        foreach (var animator in animal.animators)
        {
            // Eases moveForward instead of snapping it: with a 0.02 s frame, 0.24 of the remaining
            // gap closes on each call.
            animator.SetFloat("moveForward", Mathf.Lerp(animator.GetFloat("moveForward"), moveDirection.z * speedMultiplier, Time.deltaTime * 12));
            animator.SetFloat("rotate", moveDirection.x);
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        animal.useGravity = true;
    }
}

/*
 * Ground movement for an animal. Input comes from the player's joystick or the bot's path
 * direction, Act limits it, and Move turns it into velocity for a CharacterController or a
 * Rigidbody. Contacts with other animals, collected between moves, trim the next velocity.
 * FixedUpdate pitches the body to follow the ground, and UpdateAnimator banks the model into
 * turns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoveAbility : BaseMoveAbility
{
    [Header("Move")]
    public bool rotateToGround;
    public LayerMask layerMask;
    public bool rotateZ;
    public float zRotateAngle = 30;
    public float zRotateOffset = 2f;
    public float maxMoveBackSpeed = 0.3f;
    public float maxUpCoefficient = 0.6f;

    internal Vector3 totalVelocity;
    internal Vector3 trimmedVelocity;
    /// <summary>
    /// Contacts with other animals since the last Move; the list is created in AbilityAwake and
    /// cleared by CheckContactedAnimals.
    /// </summary>
    internal List<ContactPoint> animalsContacts;

    protected virtual void FixedUpdate()
    {
        if (rotateToGround)
        {
            RaycastHit hit;
            // The ray starts 0.2 units above the pivot along the body's up axis and reaches 10
            // units; on a miss, it is retried straight down.
            Ray ray = new Ray(animal.animalTransform.position + animal.animalTransform.up * 0.2f, -animal.animalTransform.up);
            if (Physics.Raycast(ray, out hit, 10f, layerMask, QueryTriggerInteraction.Ignore))
            {
                // The cross product of right and the ground normal is the forward direction lying
                // on the slope, and the body eases toward it with a lerp step of deltaTime times
                // eight.
                var newFwd = Vector3.Lerp(animal.animalTransform.forward, Vector3.Cross(animal.animalTransform.right, hit.normal), Time.deltaTime * 8);
                // Caps the upward pitch; for example, a slope direction with y 0.8 is cut to 0.6
                // with the default value.
                newFwd.y = Mathf.Min(newFwd.y, maxUpCoefficient);
                animal.animalTransform.LookAt(animal.animalTransform.position + newFwd, Vector3.up);
            }
            else
            {
                ray.direction = Vector3.down;
                if (Physics.Raycast(ray, out hit, 10f, layerMask, QueryTriggerInteraction.Ignore))
                {
                    var newFwd = Vector3.Lerp(animal.animalTransform.forward, Vector3.Cross(animal.animalTransform.right, hit.normal), Time.deltaTime * 8);
                    newFwd.y = Mathf.Min(newFwd.y, maxUpCoefficient);
                    animal.animalTransform.LookAt(animal.animalTransform.position + newFwd, Vector3.up);
                }
            }

        }
    }

    protected override void CastPlayerJoystick()
    {
        var j = Player.Instance.Joystick;
        moveDirection = new Vector3(j.x, 0, j.y);
    }

    protected override void CastBotMovement()
    {
        if (pathFindAbility.active)
        {
            moveDirection = pathFindAbility.moveDirection.XZ();
        }

        if ((animal as Bot).mustLookOnTarget)
        {
            if(pathFindAbility.TargetReached && pathFindAbility.target != null)
            {
                var newRot = Quaternion.LookRotation((pathFindAbility.target.position - transform.position).XZ(), Vector3.up);
                // Turns in place toward a target that has been reached; for example, refreshTime
                // 0.02 and rotateSpeed 180 give a lerp step of 0.04.
                animal.animalTransform.rotation = Quaternion.Lerp(animal.animalTransform.rotation, newRot, refreshTime * rotateSpeed / 90);
            }       
        }
    }

    public override void Act()
    {
        base.Act();

        // Backward input is slowed first, then the whole vector is capped at length 1: (1, 0, -1)
        // becomes (1, 0, -0.3), with a length of about 1.04, and then about (0.96, 0, -0.29).
        if (moveDirection.z < 0)
        {
            moveDirection.z = moveDirection.z * maxMoveBackSpeed;
        }

        if (moveDirection.magnitude > 1f)
            moveDirection.Normalize();
    }

    protected override void UpdateAnimator()
    {
        base.UpdateAnimator();
        // Eases from the animator's current moveForward, lowered by 0.3 during strong turns,
        // toward the scaled forward input; the result only drives the banking.
        float forward = Mathf.Lerp(animal.animators[0].GetFloat("moveForward") - (Mathf.Abs(moveDirection.x) > 0.3f ? 0.3f : 0), moveDirection.z * speedMultiplier, Time.deltaTime * 12);
        RotateModel(forward);
    }

    protected override void Move()
    {
        var angle = 1f;
        var fwd = animal.animalTransform.forward;
        if (fwd.y > 0)
        {
            // When climbing, speed drops with tilt; for example, a 30 degree tilt gives 1 - 30/90,
            // about 0.67, while descending keeps full speed.
            angle = 1 - (Vector3.Angle(Vector3.up, animal.animalTransform.up) / 90);
        }
        totalVelocity = animal.animalTransform.forward.XZ().normalized * moveDirection.z * moveSpeed * speedMultiplier * angle;
        trimmedVelocity = CheckContactedAnimals();

        // A CharacterController takes a displacement, which is why refreshTime is applied; a
        // Rigidbody gets a velocity that keeps its own vertical part, so gravity still acts.
        if (animal.cc != null)
            animal.cc.Move(trimmedVelocity * refreshTime);
        else
            animal.rb.velocity = trimmedVelocity + animal.rb.velocity.Y();
        
        animal.animalTransform.eulerAngles += Vector3.up * moveDirection.x * rotateSpeed * refreshTime;
    }

    Vector3 CheckContactedAnimals()
    {
        Vector3 newVelocity = totalVelocity;

        foreach (var contact in animalsContacts)
        {
            if (newVelocity.sqrMagnitude < 0.1f)
                break;

            // Keeps only the part of the velocity that lies along the contact normal, so motion at
            // right angles to the normal is removed; the loop stops once speed falls below about
            // 0.32.
            newVelocity = Vector3.Project(newVelocity, -contact.normal);

        }

        // Contacts count for one move only; new ones must arrive through AnimalOnCollisionStay.
        animalsContacts.Clear();

        return newVelocity;
    }

    void RotateModel(float forward)
    {
        if (animal.animators[0] != null)
        {
            if (forward > 0 && rotateZ)
            {
                var animalTransform = animal.animators[0].transform;
                // For example, zRotateAngle 30, forward 0.5 and full right input give -15 degrees.
                var rotateAngle = -zRotateAngle * forward * moveDirection.x;
                var eulerAngles = animalTransform.eulerAngles;
                // Unity reports a negative roll in the 180 to 360 range, so the target is shifted
                // into that range, with -15 becoming 345, and the lerp takes the short way.
                if (eulerAngles.z > 180f)
                {
                    rotateAngle += 360;
                }

                animalTransform.eulerAngles = Vector3.Lerp(animalTransform.eulerAngles, animalTransform.eulerAngles.XY(rotateAngle), Time.deltaTime * 4f);

                var toCenter = animalTransform.eulerAngles.z;
                if (toCenter > 180f)
                {
                    toCenter -= 360;
                }
                // The signed roll is mapped to a sideways offset; for example, -15 with the
                // default values gives -15 * 2 / 30 = -1.
                toCenter = toCenter * zRotateOffset / zRotateAngle;
                animalTransform.localPosition = animalTransform.localPosition.YZ(toCenter);
            }
        }
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        animal.useGravity = true;
        foreach (var anim in animal.animators)
        {
            if (anim != null)
                anim.SetInteger("moveType", 0);
        }
        animal.animalTransform.eulerAngles = animal.animalTransform.eulerAngles.Y();
        animal.collisionCheckers.Add(this);
    }

    protected override void OnDeactivate()
    {
        animal.collisionCheckers.Remove(this);
        base.OnDeactivate();
        foreach (var anim in animal.animators)
        {
            if (anim != null)
            {

                var tr = anim.transform;
                tr.localRotation = Quaternion.identity;
                tr.localPosition = Vector3.zero;
            }
        }

    }

    public override void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        moveSpeed = data.baseLevel;
    }

    public override void AbilityAwake()
    {
        animalsContacts = new List<ContactPoint>();
        // The contact list is created here so it exists before any collision is reported.
        type = RefreshType.FixedUpdate;
        base.AbilityAwake();
    }

    public override void AnimalOnCollisionStay(Collision col)
    {
        var colAnimal = col.collider.GetComponent<Animal>();
        if (colAnimal != null)
        {
            // Only the first contact point of a collision with an Animal is kept.
            animalsContacts.Add(col.contacts[0]);
        }
    }
}

/*
 * Moves player or bot animals through the air. While active it turns off gravity and the listed
 * abilities, and turns input into smoothed forward speed, climb, yaw and banking. Water below
 * limits descent, or with fallOnWater, touching water switches to a ground or swim move. Ground
 * objects in the trigger decide whether the player sees the land or fly button. Level changes of
 * the passive flight abilities are copied into moveSpeed and rotateSpeed.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class FlyAbility : BaseMoveAbility, IItemChecker 
{
    public Action flyUpdateLevelEvent;

    [Header("Fly")]
    public float rotateAngles = 30;
    [Header("Возможность залетать в воду с переключением на плавание/передвижение")]
    public bool fallOnWater;
    [Header("Минимальное передвижение вперед (0 если может зависать в воздухе)")]
    [Range(0, 1)]
    public float minFlySpeed;

    public PlayerTriggerCollider trigger;
    public GameObject flyButton;
    public GameObject landButton;
    public GameObject controls;

    public List<Ability> abilitiesToDeactivate;

    FlightSpeedAbility passiveFlySpeedAbility;
    FlightVectorAbility passiveManeuverAbility;

    [SerializeField] LayerMask groundLayerMask;
    [SerializeField] List<GameObject> grounds;
    float currentFlySpeed;

    BaseMoveAbility onEnterWaterMove;
    ChangeMoveTypeAbility changeMoveType;

    int waterLayer;

    public float waterGap = 0.5f;

    public override void AbilityAwake()
    {
        base.AbilityAwake();

        grounds = new List<GameObject>();

        passiveFlySpeedAbility = GetAbility<FlightSpeedAbility>();
        passiveManeuverAbility = GetAbility<FlightVectorAbility>();

        // Fly speed level
        if (passiveFlySpeedAbility)
            SubscribeForLevelUpdate(passiveFlySpeedAbility);
        // Maneuver level
        if (passiveManeuverAbility)
            SubscribeForLevelUpdate(passiveManeuverAbility);
    }

    public override void AbilityStart()
    {
        base.AbilityStart();

        GetOnEnterWaterMove();

        if(trigger != null)
            trigger.itemCheckers.Add(this);

        changeMoveType = GetAbility<ChangeMoveTypeAbility>();

        waterLayer = LayerMask.NameToLayer("Water");

        // Turn off water tag so ai can
        // set destination over the water
        var pathFind = GetAbility<PathFindAbility>();
        if(pathFind != null)
            pathFind.SetTagAvailability("water", true);
    }

    void GetOnEnterWaterMove()
    {
        // This is the fallback move used when flying into water: swimming is preferred, then
        // walking, then wall movement; it stays null if none exist.
        onEnterWaterMove = GetAbility<SwimAbility>();

        if (onEnterWaterMove == null)
            onEnterWaterMove = GetAbility<MoveAbility>();

        if (onEnterWaterMove == null)
            onEnterWaterMove = GetAbility<WallMoveAbility>();
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        animal.useGravity = false;

        foreach (var ability in abilitiesToDeactivate)
            if (ability != null)
                if (ability.initialized)
                    ability.AddDeactivator(this);

        animal.animators.ForEach(animator =>
        {
            animator.SetInteger("moveType", 1);
        });

        // Prevent the animal from flying
        // under the water
        animal.animalTransform.position += CheckWaterCollision(Vector3.zero);

        CheckLandButtons();
    }

    protected override void Move()
    {
        if(minFlySpeed != 0)
            moveDirection.z = Mathf.Clamp(moveDirection.z, minFlySpeed, Mathf.Infinity);

        currentFlySpeed = Mathf.Lerp(currentFlySpeed, moveDirection.z, refreshTime * 4);
        var forward = animal.animalTransform.forward.XZ().normalized * currentFlySpeed * moveSpeed;

        var up = Vector3.up * moveDirection.y * moveSpeed;
        if(onEnterWaterMove != null && !fallOnWater)
            up = CheckWaterCollision(up);

        Vector3 moveVelocity = (forward + up) * speedMultiplier;
        
        animal.animalTransform.eulerAngles += Vector3.up * moveDirection.x * rotateSpeed * refreshTime;
        var eulerAngles = animal.animalTransform.eulerAngles;

        // Euler angles come back in 0..360; mapping pitch and roll to -180..180 makes the Lerp
        // below take the short way, e.g. 350 becomes -10 and eases to 0 rather than through 180.
        if (eulerAngles.x > 180)
            eulerAngles.x -= 360;
        if (eulerAngles.z > 180)
            eulerAngles.z -= 360;
        
        
        // The target keeps the yaw and sets pitch to -y*rotateAngles and roll to -x*rotateAngles,
        // so with rotateAngles 30, full climb input aims for -30 degrees of pitch.
        var newEulerAngles = Vector3.Lerp(eulerAngles, animal.animalTransform.eulerAngles.Y() - Vector3.right * moveDirection.y * rotateAngles - Vector3.forward * moveDirection.x * rotateAngles, refreshTime * 4);
        animal.animalTransform.eulerAngles = newEulerAngles;

        if(animal.cc != null)
            animal.cc.Move(moveVelocity * refreshTime);
        else
            animal.rb.MovePosition(animal.animalTransform.position + moveVelocity * refreshTime);
    }

    Vector3 CheckWaterCollision(Vector3 up)
    {
        var ray = new Ray(animal.animalTransform.position + Vector3.up * 2f, Vector3.down);
        // The ray starts 2 units above the animal and reaches this step's largest possible move
        // plus 4 units, so water below is found at any speed; triggers are included.
        var hits = Physics.RaycastAll(ray, (moveSpeed * speedMultiplier + 1) * refreshTime + 4, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Collide);
        var waterHits = hits.Where(o => o.collider.gameObject.layer == waterLayer);
        foreach (var hit in waterHits)
            up.y = Mathf.Clamp(up.y, hit.point.y - animal.animalTransform.position.y + waterGap, Mathf.Infinity);

        return up;
    }

    protected override void UpdateAnimator()
    {
        foreach (var animator in animal.animators)
        {
            // When turning hard (|x| > 0.3), the 0.3 added on write is removed before blending, so
            // the forward parameter eases toward input and stays 0.3 above it while turning.
            float forward = Mathf.Lerp(
                animator.GetFloat("moveForward") - (Mathf.Abs(moveDirection.x) > 0.3f ? 0.3f : 0),
                moveDirection.z * speedMultiplier, Time.deltaTime * 12);

            animator.SetFloat("moveForward", forward + (Mathf.Abs(moveDirection.x) > 0.3f ? 0.3f : 0));
            animator.SetFloat("rotate", moveDirection.x);
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        // Zeroing makes the next takeoff accelerate from standstill instead of reusing the old
        // speed.
        currentFlySpeed = 0;

        foreach (var ability in abilitiesToDeactivate)
            if (ability != null)
                if (ability.initialized)
                    ability.RemoveDeactivator(this);

        CheckLandButtons();
    }

    protected override void UpdateState()
    {
        base.UpdateState();

        CheckLandButtons();
    }

    void CheckLandButtons()
    {
        if (playerAbility)
        {
            if(controls)
                controls.SetActive(active);

            if (active)
            {
                // While flying, landing is offered only when at least one ground object is inside
                // the trigger.
                if (grounds.Count > 0)
                {
                    landButton.SetActive(true);
                    flyButton.SetActive(false);
                }
                else
                {
                    landButton.SetActive(false);
                    flyButton.SetActive(false);
                }
            }
            else
            {
                // This matches any deactivator other than changeMoveType, or any at all when
                // changeMoveType is missing; with none, or only the move-type switcher, the fly
                // button appears.
                var otherDeactivators = deactivators.Find(o => o == this || changeMoveType == null || o != changeMoveType);
                if(otherDeactivators != null)
                {
                    flyButton.SetActive(false);
                    landButton.SetActive(false);
                }
                else
                {
                    flyButton.SetActive(true);
                    landButton.SetActive(false);
                }
            }
        }
    }

    // ItemChecker interface
    #region ItemChecker
    public void CheckItem(GameObject item)
    {
        // Layer bit test against the mask, e.g. layer 8 gives 256, which is nonzero only if that
        // layer is in groundLayerMask.
        if ((1 << item.layer & groundLayerMask) != 0)
        {// GROUND
            grounds.Add(item);
            CheckLandButtons();
        }
        else if(item.layer == waterLayer)
        {// WATER
            if(fallOnWater)
            {
                changeMoveType.ChangeMoveType(onEnterWaterMove);
            }
        }
    }

    public void UncheckItem(GameObject item)
    {
        grounds.Remove(item);
        CheckLandButtons();
    }
    #endregion

    protected override void CastPlayerJoystick()
    {
        var joystick = Player.Instance.Joystick;
        moveDirection = new Vector3(joystick.x, joystick.y, joystick.z);
    }

    protected override void CastBotMovement()
    {
        if (pathFindAbility.active)
        {
            moveDirection = pathFindAbility.moveDirection;
        }

        if(((Bot)animal).mustLookOnTarget && pathFindAbility.TargetReached)
        {
            // Once the bot has reached its target, it turns to face it on the horizontal plane at
            // a blend rate of refreshTime*rotateSpeed/90.
            var lookRotation = Quaternion.LookRotation(
                (pathFindAbility.target.position - transform.position).XZ(),
                    Vector3.up);
            animal.animalTransform.rotation = Quaternion.Lerp(animal.animalTransform.rotation, 
                lookRotation, refreshTime * rotateSpeed / 90);
        }
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();

        // The passive abilities override the base values; the event then lets listeners react to
        // the new speed and turn rate.
        if (passiveManeuverAbility != null)
            rotateSpeed = passiveManeuverAbility.currentVector;

        if (passiveFlySpeedAbility != null)
            moveSpeed = passiveFlySpeedAbility.currentSpeed;

        if (flyUpdateLevelEvent != null)
            flyUpdateLevelEvent();
    }
}

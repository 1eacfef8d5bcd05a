/*
 * Lets an animal drink while standing over water. Water-layer objects reported by the trigger
 * become activators, and a downward raycast each frame checks that something lies beneath the
 * pivot. Each Act adds a fixed amount to the water stat.
 */
using UnityEngine;

public class DrinkAbility : ActiveAbility, IItemChecker
{
    [Header("Пивот абилки должен находится в позиции, откуда будет Raycast")]
    public LayerMask raycastLayerMask;
    public PlayerTriggerCollider trigger;
    public float raycastDistance = 1f;

    WaterStat stat;
    LayerMask waterLayer;
    bool raycasted;
    
    public override void AbilityAwake()
    {
        disableAbilityItself = false;
        
        base.AbilityAwake();
    }

    public override void AbilityStart()
    {
        base.AbilityStart();

        trigger.itemCheckers.Add(this);
        waterLayer = LayerMask.NameToLayer("Water");

        stat = GetAbility<WaterStat>();
    }

    public override void Act()
    {
        base.Act();

        // Each drink adds 20, so a stat at 50 becomes 70.
        stat.Value += 20;
    }

    protected override void Update()
    {
        base.Update();

        var ray = new Ray(transform.position, -Vector3.up);
        RaycastHit hit;
        // The ray starts at this object's pivot and points straight down for raycastDistance;
        // trigger colliders count, so a trigger-only water surface can register the hit.
        raycasted = Physics.Raycast(ray, out hit, raycastDistance, raycastLayerMask, QueryTriggerInteraction.Collide);
        UpdateState();
    }

    protected override void CheckState()
    {
        active = deactivators.Count == 0 && activators.Count > 0 && raycasted;
    }

    public void CheckItem(GameObject item)
    {
        if(item.layer == waterLayer)
        {// WATER
            AddActivator(item);
        }
    }

    public void UncheckItem(GameObject item)
    {
        if(item.layer == waterLayer)
        {// WATER
            RemoveActivator(item);
        }
    }
}

/*
 * Base class for every ability on an animal. Animal.Awake sets animal and calls AbilityAwake on
 * every ability, and Animal.Start then calls AbilityStart. An ability is active only while its
 * deactivators list is empty, so any object can switch it off by adding itself and back on by
 * removing itself. OnActivate or OnDeactivate runs whenever that state flips, and once
 * unconditionally at start. Level changes spread to every ability registered through
 * SubscribeForLevelUpdate.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ability : MonoBehaviour
{
    [Header("Ability")]
    public Animal animal;
    public int level;
    public bool active;
    public bool initialized;
    public bool playerAbility;
    public bool disableAbilityItself = true;
    public List<Object> deactivators;

    [System.NonSerialized]
    private List<Ability> levelSubscribers = new List<Ability>();

    public virtual void AbilityAwake()
    {
        deactivators = new List<Object>();
    }

    public virtual void AbilityStart()
    {
        // Player.Awake sets Player.Instance before it reaches Animal.Awake, so this comparison
        // already sees the player.
        playerAbility = animal == Player.Instance;
        UpdateLevel();
        CheckState();
        // Runs whichever handler matches the starting state, even though nothing changed, so each
        // ability begins in a handled state.
        ChangeState();
        initialized = true;
    }

    protected virtual void UpdateState()
    {
        bool wasActive = active;
        CheckState();
        // Before AbilityStart the state is only worked out; AbilityStart runs the handlers.
        if (active != wasActive && initialized)
        {
            ChangeState();
        }
    }

    protected virtual void CheckState()
    {
        // The object that is active only with no deactivators; subclasses narrow this further
        // after calling the base.
        active = deactivators.Count == 0;
    }

    protected virtual void ChangeState()
    {
        if (active)
        {
            OnActivate();
        }
        else
        {
            OnDeactivate();
        }
    }

    protected virtual void OnActivate()
    {
    }

    protected virtual void OnDeactivate()
    {
    }

    public virtual void Act()
    {
    }

    public void AddDeactivator(Object deactivator)
    {
        // Adding the same object twice still counts it once, so one RemoveDeactivator always
        // undoes it.
        if (!deactivators.Contains(deactivator))
        {
            deactivators.Add(deactivator);
        }
        UpdateState();
    }

    public void RemoveDeactivator(Object deactivator)
    {
        // Removing an object that was never added is harmless; UpdateState simply finds the state
        // unchanged.
        deactivators.Remove(deactivator);
        UpdateState();
    }

    public virtual void UpdateLevel()
    {
        // Depth first: each subscriber's own UpdateLevel passes the call on to that subscriber's
        // own subscribers.
        foreach (var subscriber in levelSubscribers)
        {
            subscriber.UpdateLevel();
        }
    }

    protected void SubscribeForLevelUpdate(Ability ability)
    {
        // Registers this ability on the other one's list, so that ability's UpdateLevel also
        // updates this one.
        ability.levelSubscribers.Add(this);
    }

    public T GetAbility<T>()
    {
        // Depends on animal, which stays null until Animal.Awake has assigned it.
        return animal.GetAbility<T>();
    }

    public List<T> GetAbilities<T>()
    {
        return animal.GetAbilities<T>();
    }

    public virtual void AnimalOnCollisionEnter(Collision col)
    {
    }

    public virtual void AnimalOnCollisionStay(Collision col)
    {
    }

    public virtual void AnimalOnControllerColliderHit(ControllerColliderHit hit)
    {
    }

    public virtual void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
    }
}

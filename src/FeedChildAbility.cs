/*
 * Tracks the feeding of the animal's children. A birth reported by MakeChildAbility sets up a
 * satiety progress bar, and touching an active child makes this ability usable. Each Fed call tops
 * up every child's satiety, and after enough feedings all children grow up.
 */
using UnityEngine;
using System;

public class FeedChildAbility : ActiveAbility, IItemChecker 
{
    public Action<FeedChildAbility> Feed;

    public PlayerTriggerCollider trigger;
    public int needToFeedTimes = 3;
    public Sprite feedIcon;

    public int feedTimes;
    bool showProgress;

    Satiety childSatiety;

    GrabAbility grabAbility;
    ParentAbility parentAbility;

	public override void AbilityStart()
    {
        base.AbilityStart();

        grabAbility = GetAbility<GrabAbility>();
        parentAbility = GetAbility<ParentAbility>();
        var makeChild = GetAbility<MakeChildAbility>();
        makeChild.Done += OnChildsBorn;

        trigger.itemCheckers.Add(this);
    }

    protected override void Update()
    {
        base.Update();

        if (childSatiety != null)
        {// UPDATE CHILD ABILITY PROGRESS BAR
            // The bar shows only while the child's satiety ability is active, as a fraction of its
            // maxValue.
            if (childSatiety.active)
                UIController.Instance.ShowProgress(feedIcon, childSatiety.Value / childSatiety.maxValue);
        }
    }

    void OnChildsBorn()
    {
        // Only the first child's satiety drives the progress bar.
        childSatiety = parentAbility.childs[0].GetAbility<Satiety>();
    }

    public void Fed()
    {
        feedTimes++;

        foreach(var child in parentAbility.childs)
        {
            child.GetAbility<Satiety>().Value += Mathf.Infinity;
            Destroy(grabAbility.foodInMouth.gameObject);
        }

        // With needToFeedTimes at 3, the third Fed call resets the counter to 0 and grows all
        // children.
        if (feedTimes >= needToFeedTimes)
        {
            feedTimes = 0;
            AllGrowUp();
        }
    }

    void AllGrowUp()
    {
        parentAbility.GrowChilds();
    }

    #region ItemChecker
    public void CheckItem(GameObject item)
    {
        var animal = item.GetComponent<Animal>();
        if(animal != null)
        {
            var child = animal.GetAbility<ChildAbility>();
            if(child != null)
            {
                if(child.active)
                {
                    // The activator is the child's GameObject, which is what UncheckItem removes.
                    AddActivator(item);
                }
            }
        }
    }

    public void UncheckItem(GameObject item)
    {
        RemoveActivator(item);
    }
    #endregion
}

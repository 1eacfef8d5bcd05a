/*
 * Handles eating food the animal touches. The trigger adds Food objects as activators, Act picks
 * one as currentFood, and Update eats it a little each frame, feeding health, satiety and venom by
 * the portion eaten. Events report the start and end of eating and the food being finished. Food
 * that is destroyed or leaves the trigger is unchecked, which clears currentFood.
 */
using UnityEngine;
using System;

public class EatAbility : ActiveAbility, IItemChecker
{
    public Action<Food> StartEating;
    public Action<Food> EndEating;
    public Action<Food> AteFood;

    public PlayerTriggerCollider trigger;
    public float eatTime = 4.5f;
    public int specialFoodReward = 200;

    public Food currentFood;

    Health health;
    Satiety satiety;
    Venom venom;

    public override void AbilityStart()
    {
        base.AbilityStart();

        health = GetAbility<Health>();
        satiety = GetAbility<Satiety>();
        venom = GetAbility<Venom>();
        trigger.itemCheckers.Add(this);
    }

    public override void Act()
    {
        if (activators.Count > 0)
        {
            // The most recently added food is kept until it is unchecked, so repeated Act calls
            // continue the same item.
            if (currentFood == null)
                currentFood = activators.LastItem() as Food;

            DestroyManager.RefreshTimer(currentFood.gameObject);

            if(StartEating != null)
                StartEating(currentFood);

            UIController.Instance.ResetProgressBar(buttonSprite, currentFood.progress);

            // Проигровать звук поедания
            if (actionSounds.Length > 0)
                SoundManager.PlaySound(actionSounds.RandomItem(), 1, false,
                    animal.animalTransform);
        }
    }

    protected override void Update()
    {
        base.Update();

        if (activators.Count > 0 && currentFood != null)
        {// Process of eating

            animal.animators.ForEach(animator =>
            {
                animator.SetTrigger("eating");
            });

            // eatTime scales the amount requested per frame, e.g. 4.5 × 0.02 s = 0.09; the
            // restores below are multiplied by whatever Food.Eat returns.
            var currentEating = currentFood.Eat(this, eatTime * Time.deltaTime);

            if(currentEating > 0)
            {
                UIController.Instance.ShowProgress(buttonSprite, currentFood.progress);
                    
                // Восстанавливаем здоровье

                if (health != null)
                    health.Value += currentEating * currentFood.healthRestore;

                if(satiety != null)
                    satiety.Value += currentEating * currentFood.satietyRestore;
                    
                if (venom != null)
                    venom.Value += currentEating * currentFood.healthRestore;
            }
        }
    }

    /// <summary>
    /// Public relay so the AteFood event can be raised from outside, passing the food that was
    /// finished.
    /// </summary>
    public void Ate(Food food)
    {
        if (AteFood != null)
            AteFood(food);
    }

    void OnDestroyFood(Food food)
    {
        UncheckItem(food.gameObject);
    }

    #region ItemChecker
    public void CheckItem(GameObject item)
    {
    	var food = Food.Check(item);

        if (food != null)
        {// FOOD
            AddActivator(food);
            // Subscribing here lets a destroyed food run UncheckItem, so it does not linger as an
            // activator.
            food.Destroyed += OnDestroyFood;
        }
    }

    public void UncheckItem(GameObject item)
    {
        var food = item.GetComponent<Food>();

        // The handler is removed only when the food really was an activator, matching the
        // subscription made in CheckItem.
        if(food != null && RemoveActivator(food))
        {
            food.Destroyed -= OnDestroyFood;

            // Обнуляем прогресс
            if (food == currentFood)
            {
                if(EndEating != null)
                    EndEating(currentFood);

                // Clearing it makes the next Act choose a fresh food from the remaining
                // activators.
                currentFood = null;
            }
        }
    }
    #endregion
}

/*
 * Lets an animal carry a Food item in its mouth and drop it again. The trigger collider reports
 * nearby items through CheckItem and UncheckItem, and food small enough becomes an activator. Act
 * toggles between the two states. A grab pins the food to the mouth, adds this as a deactivator to
 * the listed abilities and raises Grab. A release drops the food to the ground, raises Release and
 * lifts those deactivators. While food is held, Update re-pins it every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GrabAbility : ActiveAbility, IItemChecker {

    [Header("Grab")]
    public PlayerTriggerCollider triggerCollider;
    public LayerMask releaseRaycastMask;
    [ColorBackground(ColorBackground.ColorType.ModelDependent)]
    public Transform mouth;
    public Image buttonImage;
    public Sprite grabSprite;
    public Sprite releaseSprite;
    public List<Ability> abilitiesToDeactivate;
    public Action<Food> Grab;
    public Action<Food> Release;

    public Food foodInMouth;
    private Rigidbody foodRigidbody;

    public override void AbilityStart() {
        base.AbilityStart();
        // Registering here makes the trigger collider call CheckItem and UncheckItem on this
        // ability.
        triggerCollider.itemCheckers.Add(this);
    }

    public override void Act() {
        base.Act();
        if (foodInMouth == null) {
            // The grabbed item is the activator returned by LastItem, cast to Food.
            foodInMouth = activators.LastItem() as Food;
            DestroyManager.Cancel(foodInMouth.gameObject);
            if (Grab != null) {
                Grab(foodInMouth);
            }
            // Listed abilities stay blocked for as long as the food is held; the release branch
            // removes the same deactivator.
            foreach (Ability ability in abilitiesToDeactivate) {
                if (ability != null && ability.initialized) {
                    ability.AddDeactivator(this);
                }
            }
            if (foodInMouth.grabPosition != null) {
                foodInMouth.transform.Set(mouth, foodInMouth.grabPosition);
            } else {
                foodInMouth.transform.Set(mouth);
            }
            foodInMouth.SetTrigger(true);
            if (playerAbility) {
                buttonImage.sprite = releaseSprite;
            }
        } else {
            if (playerAbility) {
                buttonImage.sprite = grabSprite;
            }
            RaycastHit hit;
            Ray ray = new Ray(mouth.position, Vector3.down);
            // The drop point is found by a ray straight down from the mouth, up to 10 units long,
            // on releaseRaycastMask; if nothing is hit, the food is released wherever it currently
            // is.
            if (Physics.Raycast(ray, out hit, 10f, releaseRaycastMask)) {
                foodInMouth.transform.position = hit.point;
                foodInMouth.transform.eulerAngles = foodInMouth.transform.eulerAngles.Y();
            }
            if (Release != null) {
                Release(foodInMouth);
            }
            // Release listeners run while the food is still parented to the mouth.
            foodInMouth.transform.parent = null;
            foreach (Ability ability in abilitiesToDeactivate) {
                if (ability != null && ability.initialized) {
                    ability.RemoveDeactivator(this);
                }
            }
            foodInMouth = null;
        }
    }

    protected override void Update() {
        base.Update();
        // On every frame without food, the deactivators are removed again, so the listed abilities
        // are freed even when foodInMouth was cleared outside Act.
        if (foodInMouth == null) {
            foreach (Ability ability in abilitiesToDeactivate) {
                if (ability != null && ability.initialized) {
                    ability.RemoveDeactivator(this);
                }
            }
        } else {
            // The food is re-pinned every frame so that it follows the mouth.
            if (foodInMouth.grabPosition != null) {
                foodInMouth.transform.Set(mouth, foodInMouth.grabPosition);
            } else {
                foodInMouth.transform.Set(mouth);
            }
        }
    }

    /// <summary>
    /// Destroyed food is handled as if it had left the trigger.
    /// </summary>
    private void OnDestroyFood(Food food) {
        UncheckItem(food.gameObject);
    }

    public void CheckItem(GameObject item) {
        Food food = Food.Check(item);
        if (food != null) {
            // Food is grabbable only up to the animal's size scaled by its z scale; for example,
            // size 2 at scale 1.5 allows food up to 3.
            if (food.size <= animal.size * animal.animalTransform.localScale.z) {
                AddActivator(food);
                food.Destroyed += OnDestroyFood;
            }
        }
    }

    public void UncheckItem(GameObject item) {
        // Nothing is removed while food is held, so the carried item stays an activator even after
        // it leaves the trigger.
        if (foodInMouth == null) {
            Food food = item.GetComponent<Food>();
            // The Destroyed handler is unsubscribed only if the food really was an activator.
            if (food != null && RemoveActivator(food)) {
                food.Destroyed -= OnDestroyFood;
                if (playerAbility) {
                    buttonImage.sprite = grabSprite;
                }
                if (food == foodInMouth) {
                    foodInMouth = null;
                }
            }
            if (foodInMouth == null) {
                foreach (Ability ability in abilitiesToDeactivate) {
                    if (ability != null && ability.initialized) {
                        ability.RemoveDeactivator(this);
                    }
                }
            }
        }
    }
}

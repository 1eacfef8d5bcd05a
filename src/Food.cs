/*
 * Edible object eaten in bites until its amount runs out. Check returns only food that still has
 * something left. The last bite tells the eater through Ate and destroys the object, and
 * destruction for any reason, including DestroyManager's timeout, which Start arms, fires
 * Destroyed.
 */
using System;
using UnityEngine;

public class Food : MonoBehaviour
{
    public Action<Food> Destroyed;

    public float amount = 10;
    public float size = 1;
    public float healthRestore = 1;
    public float satietyRestore = 1;
    public float progress;
    public Transform grabPosition;

    /// <summary>
    /// What remains to be eaten; Awake fills it from amount.
    /// </summary>
    float left;

    public static Food Check(GameObject item)
    {
        var food = item.GetComponent<Food>();
        // Objects without Food, and food already emptied, both give null.
        if (food != null && food.left > 0)
            return food;
        return null;
    }

    void Awake()
    {
        left = amount;
    }

    void Start()
    {
        DestroyManager.RefreshTimer(gameObject);
    }

    void OnDestroy()
    {
        if (Destroyed != null)
            Destroyed(this);
    }

    // Returns what was eaten; the last bite makes the eater Ate it and the food is destroyed.
    public float Eat(EatAbility eater, float bite)
    {
        if (left <= 0)
            return 0;
        // With amount 10 and bites of 4, the bites eat 4, 4 and 2, and progress reads 0.4, 0.8 and
        // 1.0.
        float eaten = Mathf.Min(bite, left);
        left -= eaten;
        progress = 1 - left / amount;
        if (left <= 0)
        {
            eater.Ate(this);
            Destroy(gameObject);
        }
        return eaten;
    }

    public void SetTrigger(bool isTrigger)
    {
        foreach (var collider in GetComponentsInChildren<Collider>())
            collider.isTrigger = isTrigger;
    }
}

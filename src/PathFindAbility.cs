// A straight line to the target stands in for a path finder.
using System.Collections.Generic;
using UnityEngine;

public class PathFindAbility : PassiveAbility
{
    public Transform target;
    public float stoppingDistance = 1;

    private List<string> availableTags = new List<string>();

    /// <summary>
    /// False when there is no target; otherwise true within stoppingDistance, measured in three
    /// dimensions.
    /// </summary>
    public bool TargetReached
    {
        get
        {
            return target != null && Vector3.Distance(animal.animalTransform.position, target.position) <= stoppingDistance;
        }
    }

    public Vector3 moveDirection
    {
        get
        {
            if (target == null || TargetReached)
            {
                return Vector3.zero;
            }
            // The direction is expressed in the animal's own space and capped at length 1: a
            // target 5 straight ahead gives (0,0,1), while one 0.6 ahead with stoppingDistance 0.5
            // gives (0,0,0.6).
            var direction = animal.animalTransform.InverseTransformDirection(target.position - animal.animalTransform.position);
            return Vector3.ClampMagnitude(direction, 1);
        }
    }

    public void SetTagAvailability(string tag, bool available)
    {
        // Removing before adding keeps at most one copy of each tag.
        availableTags.Remove(tag);
        if (available)
        {
            availableTags.Add(tag);
        }
    }
}

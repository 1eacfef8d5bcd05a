/*
 * Contract for code that is told when an item starts and stops being checked.
 */
using UnityEngine;

public interface IItemChecker
{
    void CheckItem(GameObject item);
    void UncheckItem(GameObject item);
}

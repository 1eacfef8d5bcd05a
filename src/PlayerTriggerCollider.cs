/*
 * Keeps a list of the objects currently inside this trigger, without duplicates, and passes every
 * enter and exit to each registered item checker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerTriggerCollider : MonoBehaviour {
	public List<GameObject> collidedObjects;

	[SerializeField]
	public List<IItemChecker> itemCheckers;

	private void Awake() {
		// An empty list lets the loops below run when no list was serialized.
		if (itemCheckers == null) {
			itemCheckers = new List<IItemChecker>();
		}
	}
	public void OnTriggerEnter(Collider col) {
		if (!collidedObjects.Contains(col.gameObject)) {
			collidedObjects.Add(col.gameObject);
		}
		for (int i = 0; i < itemCheckers.Count; i++) {
			itemCheckers[i].CheckItem(col.gameObject);
		}
	}

	public void OnTriggerExit(Collider col) {
		collidedObjects.Remove(col.gameObject);

		for (int i = 0; i < itemCheckers.Count; i++) {
			itemCheckers[i].UncheckItem(col.gameObject);
		}
	}
}

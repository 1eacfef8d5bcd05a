/*
 * While on, drags the object horizontally after the mouse, easing toward the drag target and
 * clamping x between leftBorderX and half the screen width.
 */
using UnityEngine;

namespace LANRIDOR
{
public class SwipePanelLevel : MonoBehaviour {
	public bool isOn = false;
	public float leftBorderX;
	public float speed = 1f;

	private Transform tr;
	private RectTransform rtr;

	private Vector3 target;
	private Vector3 targetStart;
	private Vector3 posStart;
	private Vector3 posDelta;

	private float px;

	private void Awake () {
		tr = GetComponent<Transform> ();
		rtr = GetComponent<RectTransform> ();
	}

	/// <summary>
	/// Turning on records the mouse position and the object's position, so the drag is measured
	/// from this moment.
	/// </summary>
	public void SetActiveSwipe (bool b) {
		isOn = b;
		if (isOn) {
			targetStart = Input.mousePosition;
			posStart = tr.position;
			px = tr.position.x;
		}
	}

	private void Update () {
		if (isOn) {
			target = posStart + new Vector3 ((Input.mousePosition - targetStart).x, 0, 0);
			px = Mathf.Lerp (px, target.x, Time.deltaTime * speed);
			tr.position = new Vector3 (px, tr.position.y, tr.position.z);
			if (leftBorderX > tr.position.x) {
				tr.position = new Vector3 (leftBorderX, tr.position.y, tr.position.z);
				px = leftBorderX;
			} else if (tr.position.x > Screen.width / 2) {
				tr.position = new Vector3(Screen.width / 2, tr.position.y, tr.position.z);
				px = Screen.width / 2;
			}
		}

	}
}
}

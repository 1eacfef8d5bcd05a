/*
 * Tracks the first mouse button while it is held and exposes each frame's movement in dx and dy,
 * scaled by frame time; isOn gates all tracking, and turning it off through SetIsOn clears every
 * piece of state.
 */
using UnityEngine;

namespace LANRIDOR
{
public class SimpleSwipe : MonoBehaviour {
	public bool isOn = true;

	public float dx;
	public float dy;

	public bool isUnscaledDeltaTime;

	private float mouseCurrX;
	private float mousePrevX;

	private float mouseCurrY;
	private float mousePrevY;

	private bool b;

	private float dt;

	public void SetIsOn(bool b) {
		isOn = b;
		if (!isOn) {
			mouseCurrX = 0;
			mousePrevX = 0;
			mouseCurrY = 0;
			mousePrevY = 0;
			dy = 0;
			dx = 0;
			this.b = false;
			dt = 0;
		}
	}

	private void Update () {
		if (isOn) {
			if (Input.GetMouseButtonDown (0)) {
				// A press is tracked for at most 1000 seconds of frame time; once dt falls below
				// zero, b is forced off until the next press.
				dt = 1000;
				b = true;
				dy = 0;
				mouseCurrX = Input.mousePosition.x;
				mousePrevX = mouseCurrX;
				mouseCurrY = Input.mousePosition.y;
				mousePrevY = mouseCurrY;
			}
			if (Input.GetMouseButtonUp (0)) {
				// Releasing the button ends the press; swiping stays on for the next one.
				b = false;
				dy = 0;
				dx = 0;

			}
			if (dt < 0) {
				dt = 0;
				b = false;
			} else {
				if (isUnscaledDeltaTime) {
					dt -= Time.unscaledDeltaTime;
				} else
					dt -= Time.deltaTime;
				
				if (b) {
					mousePrevX = mouseCurrX;
					mouseCurrX = Input.mousePosition.x;
					dx = mouseCurrX - mousePrevX;

					mousePrevY = mouseCurrY;
					mouseCurrY = Input.mousePosition.y;
					dy = mouseCurrY - mousePrevY;
				}
			}

			// Scaling by frame time shrinks the pixel delta, so a 10 pixel move in a 0.02 second
			// frame gives 0.2.
			if (isUnscaledDeltaTime) {
				dx *= Time.unscaledDeltaTime;
				dy *= Time.unscaledDeltaTime;
			} else {
				dx *= Time.deltaTime;
				dy *= Time.deltaTime;
			}
		} else {
			dx = 0;
			dy = 0;
		}

	}
}
}

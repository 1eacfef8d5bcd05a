/*
 * Player animal: Instance is set before the base Awake, and Joystick holds movement input.
 */
using UnityEngine;

public class Player : Animal
{
    public static Player Instance;

    public Vector3 Joystick;

    protected override void Awake()
    {
        Instance = this;
        base.Awake();
    }
}

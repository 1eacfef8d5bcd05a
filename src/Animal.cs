/*
 * Holds the abilities found on the animal's children and drives their lifecycle: Awake assigns
 * animal to each of them before calling any AbilityAwake, and Start calls AbilityStart.
 * FixedUpdate applies its own gravity through the CharacterController when one exists. Collision
 * messages are forwarded to the abilities listed in collisionCheckers. GetAbility and GetAbilities
 * search the array gathered at Awake, so abilities added afterwards are never found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Animal : MonoBehaviour
{
    [Serializable]
    public class CloudAbilitiesData
    {
        public float baseLevel;
        public float perLevelBonus;
        public float regeneration;
        public float perLevelRegenerationBonus;
    }

    public Transform animalTransform;
    public List<Animator> animators;
    public CharacterController cc;
    public Rigidbody rb;
    public List<Ability> collisionCheckers;
    public float size = 1;
    public int side;
    public GameObject mapMark;

    [SerializeField]
    private bool gravity = true;
    private float fallSpeed;
    private Ability[] abilities;

    public bool useGravity
    {
        get
        {
            return gravity;
        }
        set
        {
            // Keeps the Rigidbody's own gravity in step with the flag; FixedUpdate reads the same
            // flag for the CharacterController.
            gravity = value;
            if (rb != null)
            {
                rb.useGravity = value;
            }
        }
    }

    protected virtual void Awake()
    {
        if (animalTransform == null)
        {
            animalTransform = transform;
        }
        if (cc == null)
        {
            cc = GetComponent<CharacterController>();
        }
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }
        // Passing true also gathers abilities on inactive children.
        abilities = GetComponentsInChildren<Ability>(true);
        foreach (var ability in abilities)
        {
            ability.animal = this;
        }
        // A second pass, so every ability already has animal set when any AbilityAwake calls
        // GetAbility.
        foreach (var ability in abilities)
        {
            ability.AbilityAwake();
        }
    }

    protected virtual void Start()
    {
        foreach (var ability in abilities)
        {
            ability.AbilityStart();
        }
    }

    private void FixedUpdate()
    {
        if (cc == null || !gravity)
        {
            return;
        }
        // Speed grows by gravity every step: with gravity.y at -9.81 and a 0.02 s step, one step
        // adds -0.196 to fallSpeed and moves the body -0.0039.
        fallSpeed += Physics.gravity.y * Time.fixedDeltaTime;
        cc.Move(Vector3.up * fallSpeed * Time.fixedDeltaTime);
        if (cc.isGrounded)
        {
            // Reset on landing, so speed does not keep building while the animal stands.
            fallSpeed = 0;
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        // Iterating over a copy lets an ability change collisionCheckers from inside its handler.
        foreach (var ability in new List<Ability>(collisionCheckers))
        {
            ability.AnimalOnCollisionEnter(col);
        }
    }

    private void OnCollisionStay(Collision col)
    {
        foreach (var ability in new List<Ability>(collisionCheckers))
        {
            ability.AnimalOnCollisionStay(col);
        }
    }

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        foreach (var ability in new List<Ability>(collisionCheckers))
        {
            ability.AnimalOnControllerColliderHit(hit);
        }
    }

    public T GetAbility<T>()
    {
        foreach (var ability in abilities)
        {
            // Returns the first match in GetComponentsInChildren order, and default (null for
            // classes) when nothing matches.
            if (ability is T found)
            {
                return found;
            }
        }
        return default(T);
    }

    public List<T> GetAbilities<T>()
    {
        var found = new List<T>();
        foreach (var ability in abilities)
        {
            if (ability is T item)
            {
                found.Add(item);
            }
        }
        return found;
    }
}

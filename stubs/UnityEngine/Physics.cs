// Stand-in for the Unity engine: colliders (a BoxCollider is an axis-aligned box), ray casts, CharacterController,
// Rigidbody, LayerMask and the collision data that the host's part delivers.
using System.Collections.Generic;

namespace UnityEngine;

public enum QueryTriggerInteraction
{
    UseGlobal,
    Ignore,
    Collide
}

public struct LayerMask
{
    public int value { get; set; }

    public static implicit operator int(LayerMask m) => m.value;
    public static implicit operator LayerMask(int i) => new LayerMask { value = i };

    /// <summary>
    /// A name other than these built-in layers gives -1 here, unlike Unity, where it gives the
    /// index set up for that layer in the project.
    /// </summary>
    public static int NameToLayer(string layerName) => layerName switch
    {
        "Default" => 0,
        "TransparentFX" => 1,
        "Ignore Raycast" => 2,
        "Water" => 4,
        "UI" => 5,
        _ => -1
    };
}

public struct Ray
{
    Vector3 dir;

    public Ray(Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        dir = direction.normalized;
    }

    public Vector3 origin { get; set; }

    public Vector3 direction
    {
        get => dir;
        set => dir = value.normalized;
    }
}

public struct RaycastHit
{
    public Vector3 point { get; set; }
    public Vector3 normal { get; set; }
    public float distance { get; set; }
    public Collider collider { get; internal set; }
    public Transform transform => collider == null ? null : collider.transform;
}

public class Collider : Component
{
    public bool enabled = true;
    public bool isTrigger;

    /// <summary>
    /// Any collider but a BoxCollider has no box here, so ray casts and grounding skip it, unlike
    /// Unity, which tests every collider shape.
    /// </summary>
    internal virtual bool Box(out Vector3 min, out Vector3 max)
    {
        min = max = Vector3.zero;
        return false;
    }
}

public class BoxCollider : Collider
{
    public Vector3 center;
    public Vector3 size = Vector3.one;

    internal override bool Box(out Vector3 min, out Vector3 max)
    {
        Vector3 s = transform.lossyScale;
        Vector3 c = transform.position + Vector3.Scale(center, s);
        Vector3 h = Vector3.Scale(size, s) * 0.5f;
        h = new Vector3(Mathf.Abs(h.x), Mathf.Abs(h.y), Mathf.Abs(h.z));
        min = c - h;
        max = c + h;
        return true;
    }
}

public static class Physics
{
    public const int DefaultRaycastLayers = -5;
    public static Vector3 gravity = new Vector3(0, -9.81f, 0);

    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
        QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
    {
        hitInfo = default(RaycastHit);
        foreach (var hit in RaycastAll(ray, maxDistance, layerMask, queryTriggerInteraction))
        {
            if (hitInfo.collider == null || hit.distance < hitInfo.distance)
                hitInfo = hit;
        }
        return hitInfo.collider != null;
    }

    // A slab test against each box; a box that holds the ray's origin is not hit.
    public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
        QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
    {
        var hits = new List<RaycastHit>();
        foreach (var c in Engine.Live<Collider>())
        {
            if (!c.enabled || (c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
                || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.Box(out var min, out var max))
            {
                continue;
            }
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (Mathf.Abs(d) < 1e-9f)
                {
                    far = o < min[i] || o > max[i] ? float.NegativeInfinity : far;
                    continue;
                }
                float tMin = (min[i] - o) / d, tMax = (max[i] - o) / d;
                float t1 = Mathf.Min(tMin, tMax);
                far = Mathf.Min(far, Mathf.Max(tMin, tMax));
                if (t1 > near)
                {
                    near = t1;
                    axis = i;
                }
            }
            if (near >= 0 && near <= far && near <= maxDistance)
            {
                float sign = ray.direction[axis] > 0 ? -1 : 1;
                var normal = new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
                hits.Add(new RaycastHit { point = ray.origin + ray.direction * near, normal = normal, distance = near, collider = c });
            }
        }
        return hits.ToArray();
    }

    // Puts "to" on the highest top of a solid box that a move from fromY down to to.y crosses.
    internal static Collider Ground(Component self, float fromY, ref Vector3 to)
    {
        Collider ground = null;
        foreach (var c in Engine.Live<Collider>())
        {
            if (c.enabled && !c.isTrigger && !c.transform.Within(self.transform) && c.Box(out var min, out var max)
                && to.x >= min.x && to.x <= max.x && to.z >= min.z && to.z <= max.z && max.y <= fromY + 1e-4f && max.y >= to.y)
            {
                to.y = max.y;
                ground = c;
            }
        }
        return ground;
    }
}

public class CharacterController : Collider
{
    public bool detectCollisions = true;

    public bool isGrounded { get; private set; }

    /// <summary>
    /// Only a downward move that lands on a box top is resolved here, and sideways obstacles are
    /// passed through with nothing returned, unlike Unity, whose Move stops and slides along any
    /// collider and returns CollisionFlags.
    /// </summary>
    public void Move(Vector3 motion)
    {
        Vector3 to = transform.position + motion;
        Collider ground = motion.y < 0 ? Physics.Ground(this, transform.position.y, ref to) : null;
        transform.position = to;
        isGrounded = ground != null;
        if (isGrounded)
            gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit(ground));
    }
}

public class Rigidbody : Component
{
    public Vector3 velocity;
    public bool useGravity = true;

    /// <summary>
    /// Sets the position at once, unlike Unity, which applies MovePosition during the next physics
    /// step.
    /// </summary>
    public void MovePosition(Vector3 position) => transform.position = position;

    // One fixed step: gravity, then the velocity moves it; it comes to rest on a solid box below.
    internal void Step()
    {
        velocity += useGravity ? Physics.gravity * Time.fixedDeltaTime : Vector3.zero;
        Vector3 from = transform.position;
        Vector3 to = from + velocity * Time.fixedDeltaTime;
        if (to.y < from.y && Physics.Ground(this, from.y, ref to) != null)
            velocity.y = 0;
        transform.position = to;
    }
}

public class Collision(Collider collider, params ContactPoint[] contacts)
{
    public Collider collider { get; } = collider;
    public ContactPoint[] contacts { get; } = contacts;
    public GameObject gameObject => collider.gameObject;
    public Transform transform => collider.transform;
}

public struct ContactPoint(Vector3 point, Vector3 normal)
{
    public Vector3 point { get; } = point;
    public Vector3 normal { get; } = normal;
}

public class ControllerColliderHit(Collider collider)
{
    public Collider collider { get; } = collider;
    public GameObject gameObject => collider.gameObject;
}

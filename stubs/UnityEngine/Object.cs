// Stand-in for the Unity engine: Object, GameObject, Component, MonoBehaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    [NonSerialized] internal bool destroyed;
    [NonSerialized] string objectName;

    public string name
    {
        get => this is Component c ? c.gameObject.name : objectName;
        set
        {
            if (this is Component c)
                c.gameObject.name = value;
            else
                objectName = value;
        }
    }

    // A destroyed object compares equal to null, as in Unity.
    public static bool operator ==(Object a, Object b)
    {
        bool aNull = (object)a == null || a.destroyed;
        bool bNull = (object)b == null || b.destroyed;
        return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => o != null;
    public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
    public override int GetHashCode() => base.GetHashCode();
    public override string ToString() => name + " (" + GetType().FullName + ")";
    internal Object Copy() => (Object)MemberwiseClone();

    public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, null);

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        => Engine.Clone(original, position, rotation);

    public static void Destroy(Object obj, float t = 0f) => Engine.QueueDestroy(obj, t);
    public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
    public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();
}

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool active = true;
    internal bool isPrefab;
    public int layer;

    public GameObject(string name = "New Game Object") : this(name, typeof(Transform))
    {
    }

    internal GameObject(string name, Type transformType)
    {
        this.name = name;
        var t = (Transform)Activator.CreateInstance(transformType, true);
        t.go = this;
        components.Add(t);
        Engine.objects.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parentT == null || transform.parentT.go.activeInHierarchy);
    internal bool InScene => transform.parentT == null ? !isPrefab : transform.parentT.go.InScene;

    public void SetActive(bool value)
    {
        if (active != value)
        {
            bool wasLive = Engine.IsLive(this);
            active = value;
            Engine.ActivationChanged(this, wasLive);
        }
    }

    public T AddComponent<T>() where T : Component
    {
        if (typeof(T) == typeof(RectTransform))
            return (T)(Component)transform.ToRect();
        var c = (T)Activator.CreateInstance(typeof(T), true);
        c.go = this;
        components.Add(c);
        Engine.InitSerialized(c);
        if (c is MonoBehaviour mb && Engine.IsLive(this))
        {
            mb.awoken = true;
            Engine.Call(mb, "Awake");
        }
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => !includeInactive && !activeInHierarchy ? new T[0]
        : components.OfType<T>().Concat(transform.children.SelectMany(c => c.go.GetComponentsInChildren<T>(includeInactive))).ToArray();

    public void SendMessage(string methodName, object value = null)
    {
        foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
            Engine.Message(mb, methodName, value);
    }

    /// <summary>
    /// Only an exact name match is found here; Unity also treats a name containing '/' as a path
    /// through the hierarchy, which this stub does not.
    /// </summary>
    public static GameObject Find(string name) => Engine.objects.Find(g => g.name == name && Engine.IsLive(g));
}

public class Component : Object
{
    [NonSerialized] internal GameObject go;

    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public T GetComponent<T>() => go.GetComponent<T>();
    public T[] GetComponents<T>() => go.components.OfType<T>().ToArray();
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

    public T GetComponentInParent<T>()
    {
        var found = go.activeInHierarchy ? GetComponent<T>() : default(T);
        return found != null || transform.parentT == null ? found : transform.parentT.GetComponentInParent<T>();
    }
}

public class Behaviour : Component
{
}

public class MonoBehaviour : Behaviour
{
    [NonSerialized] internal bool awoken;
    [NonSerialized] internal bool started;

    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

    public void StopCoroutine(Coroutine routine)
    {
        if (routine != null)
            routine.done = true;
    }
}

public class Transform : Component
{
    [NonSerialized] internal Transform parentT;
    [NonSerialized] internal List<Transform> children = new List<Transform>();

    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    public Vector3 position
    {
        get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
        set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
    }

    public Quaternion rotation
    {
        get => parentT == null ? localRotation : parentT.rotation * localRotation;
        set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
    }

    public Vector3 eulerAngles
    {
        get => rotation.eulerAngles;
        set => rotation = Quaternion.Euler(value);
    }

    /// <summary>
    /// Here the world scale is just the parent's world scale times the local scale, axis by axis,
    /// ignoring any rotation. Unity's lossyScale also takes the parents' rotations into account, so
    /// with non-uniform scale and rotated parents the two can differ.
    /// </summary>
    internal Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 up => rotation * Vector3.up;
    public Vector3 right => rotation * Vector3.right;

    public Transform parent
    {
        get => parentT;
        set => SetParent(value);
    }

    public void SetParent(Transform p, bool worldPositionStays = true)
    {
        bool wasLive = Engine.IsLive(go);
        Vector3 pos = position;
        Quaternion rot = rotation;
        Vector3 scale = lossyScale;
        parentT?.children.Remove(this);
        parentT = p;
        p?.children.Add(this);
        if (worldPositionStays)
        {
            position = pos;
            rotation = rot;
            Vector3 ps = p == null ? Vector3.one : p.lossyScale;
            localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
        }
        Engine.ActivationChanged(go, wasLive);
    }

    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

    internal Vector3 TransformPoint(Vector3 p)
    {
        Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
        return parentT == null ? v : parentT.TransformPoint(v);
    }

    internal Vector3 InverseTransformPoint(Vector3 p)
    {
        Vector3 v = Quaternion.Inverse(localRotation) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - localPosition);
        return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
    }

    public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

    public void LookAt(Vector3 worldPosition, Vector3 worldUp)
    {
        if (worldPosition - position != Vector3.zero)
            rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
    }

    internal bool Within(Transform other) => this == other || parentT != null && parentT.Within(other);

    // Adding a RectTransform replaces the Transform, as in Unity.
    internal RectTransform ToRect()
    {
        if (this is RectTransform r)
            return r;
        r = new RectTransform { go = go, localPosition = localPosition, localRotation = localRotation, localScale = localScale, parentT = parentT, children = children };
        children.ForEach(child => child.parentT = r);
        if (parentT != null)
            parentT.children[parentT.children.IndexOf(this)] = r;
        go.components[0] = r;
        destroyed = true;
        return r;
    }
}

public sealed class RectTransform : Transform
{
    public Vector2 sizeDelta;
}

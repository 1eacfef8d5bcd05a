// Stand-in for the Unity engine: the scene, the frame loop, messages, coroutines, destroys and Instantiate.
// Engine.Frame/Run/Reset/NewPrefab are the host's part; game code never calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public class YieldInstruction
{
}

public sealed class WaitForSeconds(float seconds) : YieldInstruction
{
    internal readonly float seconds = seconds;
}

public sealed class WaitForFixedUpdate : YieldInstruction
{
}

public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal object wait;
    internal long frame, step;
    internal double until;
    internal bool done;
}

public static class Engine
{
    internal static readonly List<GameObject> objects = new List<GameObject>();
    static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly List<(Object target, double at)> destroys = new List<(Object, double)>();
    static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    internal static double time;
    static double fixedTime;
    static long frame, step;

    // One frame: fixed steps (FixedUpdate, rigidbodies, WaitForFixedUpdate), Start, Update, coroutines,
    // LateUpdate, then the destroys that are due.
    public static void Frame(float deltaTime = 0.02f)
    {
        Input.NextFrame();
        frame++;
        Time.unscaledDeltaTime = deltaTime;
        double end = time = time + deltaTime;
        StartPending();
        while (fixedTime + Time.fixedDeltaTime <= end + 1e-7)
        {
            time = fixedTime += Time.fixedDeltaTime;
            step++;
            Time.deltaTime = Time.fixedDeltaTime;
            StartPending();
            Send("FixedUpdate");
            Live<Rigidbody>().ForEach(rb => rb.Step());
            RunCoroutines(true);
        }
        time = end;
        Time.deltaTime = deltaTime;
        StartPending();
        Send("Update");
        RunCoroutines(false);
        Send("LateUpdate");
        for (var due = destroys.FindAll(d => d.at <= time + 1e-7); due.Count > 0; due = destroys.FindAll(d => d.at <= time + 1e-7))
        {
            destroys.RemoveAll(due.Contains);
            due.ForEach(d => DestroyNow(d.target));
        }
    }

    public static void Run(float seconds, float deltaTime = 0.02f)
    {
        for (double stop = time + seconds - 1e-7; time < stop;)
            Frame(deltaTime);
    }

    // Empties the scene at once (no OnDestroy); prefabs and PlayerPrefs are kept.
    public static void Reset()
    {
        foreach (var g in objects.FindAll(g => g.InScene))
            g.components.ForEach(c => c.destroyed = g.destroyed = true);
        objects.RemoveAll(g => g.destroyed);
        coroutines.Clear();
        destroys.Clear();
        time = fixedTime = frame = step = 0;
        Time.deltaTime = Time.unscaledDeltaTime = 0;
        Input.Reset();
        Screen.width = 1280;
        Screen.height = 720;
        SceneManagement.SceneManager.LoadedScene = -1;
    }

    // A GameObject kept out of the scene like an editor asset; Instantiate makes live copies of it.
    public static GameObject NewPrefab(string name) => new GameObject(name) { isPrefab = true };

    internal static bool IsLive(GameObject g) => !g.destroyed && g.activeInHierarchy && g.InScene;

    internal static List<T> Live<T>() => objects.FindAll(IsLive).SelectMany(g => g.components).OfType<T>().ToList();

    static void StartPending()
    {
        foreach (var mb in Live<MonoBehaviour>())
        {
            if (!mb.started && mb.awoken && !mb.destroyed && IsLive(mb.go))
            {
                mb.started = true;
                Call(mb, "Start");
            }
        }
    }

    static void Send(string message)
    {
        foreach (var mb in Live<MonoBehaviour>())
        {
            if (mb.started && !mb.destroyed && IsLive(mb.go))
                Call(mb, message);
        }
    }

    // The message's method of any visibility, most derived first; exceptions are logged, as the engine does.
    static bool Invoke(MonoBehaviour mb, string name, params object[] args)
    {
        var key = (mb.GetType(), name, args.Length);
        if (!methods.TryGetValue(key, out var found))
        {
            for (var t = key.Item1; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = Array.Find(t.GetMethods(Members), m => m.Name == name && m.GetParameters().Length == args.Length);
            methods[key] = found;
        }
        try
        {
            found?.Invoke(mb, args);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
        return found != null;
    }

    internal static void Call(MonoBehaviour mb, string name) => Invoke(mb, name);

    internal static void Message(MonoBehaviour mb, string name, object value)
    {
        if (!Invoke(mb, name, value))
            Invoke(mb, name);
    }

    internal static void ActivationChanged(GameObject g, bool wasLive)
    {
        if (IsLive(g) && !wasLive)
            Wake(g);
        else if (!IsLive(g) && wasLive)
            coroutines.ForEach(c => c.done |= !IsLive(c.owner.go));
    }

    // Awake for what has not had it, parents first.
    static void Wake(GameObject g)
    {
        foreach (var c in g.components.ToArray())
        {
            if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed && IsLive(g))
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
        }
        foreach (var child in g.transform.children.ToArray())
        {
            if (IsLive(child.go))
                Wake(child.go);
        }
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        if (!IsLive(owner.go))
        {
            Debug.Log("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
            return null;
        }
        var c = new Coroutine { owner = owner };
        c.stack.Push(routine);
        coroutines.Add(c);
        Step(c);
        return c;
    }

    // Runs the routine up to its next wait; a yielded IEnumerator runs nested, at once.
    static void Step(Coroutine c)
    {
        while (!c.done)
        {
            var top = c.stack.Count > 0 ? c.stack.Peek() : null;
            bool more = false;
            try
            {
                more = top != null && top.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.stack.Clear();
            }
            if (c.stack.Count == 0)
                c.done = true;
            else if (!more)
                c.stack.Pop();
            else if (top.Current is IEnumerator nested)
                c.stack.Push(nested);
            else
            {
                c.wait = top.Current;
                c.frame = frame;
                c.step = step;
                c.until = time + (c.wait is WaitForSeconds w ? w.seconds : 0);
                return;
            }
        }
    }

    static void RunCoroutines(bool fixedStep)
    {
        foreach (var c in coroutines.ToArray())
        {
            c.done |= c.owner.destroyed || !IsLive(c.owner.go);
            if (c.done)
                coroutines.Remove(c);
            else if (c.wait is WaitForFixedUpdate ? fixedStep && step > c.step
                : !fixedStep && frame > c.frame && time >= c.until - 1e-7 && !(c.wait is Coroutine w && !w.done))
                Step(c);
        }
    }

    internal static void QueueDestroy(Object o, float t)
    {
        if ((object)o != null)
            destroys.Add((o, time + t));
    }

    internal static void DestroyNow(Object o)
    {
        // Destroying a Transform quietly does nothing in this stub; Unity instead logs an error
        // that a Transform cannot be destroyed.
        if ((object)o == null || o.destroyed || o is Transform)
            return;
        var all = o is GameObject g ? g.GetComponentsInChildren<Component>(true) : new[] { o as Component };
        foreach (var c in all)
        {
            if (c is MonoBehaviour mb && mb.awoken)
                Call(mb, "OnDestroy");
        }
        foreach (var c in all.Where(c => c != null))
        {
            c.destroyed = true;
            c.go.destroyed |= o is GameObject;
        }
        o.destroyed = true;
        if (o is GameObject go)
            go.transform.parentT?.children.Remove(go.transform);
        else
            (o as Component)?.go.components.Remove((Component)o);
        objects.RemoveAll(x => x.destroyed);
        coroutines.ForEach(c => c.done |= c.owner.destroyed);
    }

    // On AddComponent, null List or array fields that are public or [SerializeField] become empty.
    internal static void InitSerialized(Component c)
    {
        for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
        {
            foreach (var f in t.GetFields(Members))
            {
                var ft = f.FieldType;
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && f.GetValue(c) == null)
                {
                    if (ft.IsArray)
                        f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                        f.SetValue(c, Activator.CreateInstance(ft));
                }
            }
        }
    }

    // Copies the whole hierarchy of the original's GameObject; references inside it lead to the copies.
    internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
    {
        var src = original as GameObject ?? (original as Component)?.go;
        if (src == null)
        {
            var o = original.Copy();
            o.name = original.name + "(Clone)";
            return (T)o;
        }
        var map = new Dictionary<Object, Object>();
        var copy = CloneTree(src, map);
        foreach (var pair in map)
        {
            if (pair.Key is Component)
                CopyFields(pair.Key, pair.Value, map);
        }
        copy.name = src.name + "(Clone)";
        copy.transform.localPosition = position ?? src.transform.position;
        copy.transform.localRotation = rotation ?? src.transform.rotation;
        if (IsLive(copy))
            Wake(copy);
        return (T)map[original];
    }

    static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
    {
        var g = new GameObject(src.name, src.transform.GetType()) { active = src.active, layer = src.layer };
        map[src] = g;
        map[src.transform] = g.transform;
        foreach (var c in src.components.FindAll(c => !(c is Transform)))
        {
            var n = (Component)Activator.CreateInstance(c.GetType(), true);
            n.go = g;
            g.components.Add(n);
            map[c] = n;
        }
        foreach (var child in src.transform.children)
        {
            var k = CloneTree(child.go, map).transform;
            k.parentT = g.transform;
            g.transform.children.Add(k);
        }
        return g;
    }

    // Delegates, coroutines and [NonSerialized] fields keep the new object's own values, and so do
    // collections of the runtime other than List, such as dictionaries.
    static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
    {
        for (var t = src.GetType(); t != typeof(object); t = t.BaseType)
        {
            foreach (var f in t.GetFields(Members))
            {
                var v = f.GetValue(src);
                // Private fields without [SerializeField] are copied here too, unlike Unity's
                // Instantiate, which carries over only serialized fields and leaves the others at
                // the new object's initial values.
                if (!f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !(v is YieldInstruction)
                    && (v is string || v is IList || !(v?.GetType().Assembly == typeof(object).Assembly && v.GetType().IsClass)))
                    f.SetValue(dst, CopyValue(v, map));
            }
        }
    }

    static object CopyValue(object v, Dictionary<Object, Object> map)
    {
        var t = v?.GetType();
        if (v is Object o)
            return map.TryGetValue(o, out var n) ? n : o;
        if (v is Array a)
        {
            var r = Array.CreateInstance(t.GetElementType(), a.Length);
            for (int i = 0; i < a.Length; i++)
                r.SetValue(CopyValue(a.GetValue(i), map), i);
            return r;
        }
        if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            var r = (IList)Activator.CreateInstance(t);
            foreach (var x in list)
                r.Add(CopyValue(x, map));
            return r;
        }
        if (t == null || !t.IsClass || !t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(object).Assembly)
            return v;
        var d = t.GetConstructor(Members & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        CopyFields(v, d, map);
        return d;
    }
}

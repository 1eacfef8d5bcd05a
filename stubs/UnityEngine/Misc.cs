// Stand-in for the Unity engine: Time, Input, Screen, PlayerPrefs, Debug, attributes, Animator, audio,
// sprites, renderers and materials.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine;

public static class Time
{
    public static float time => (float)Engine.time;
    public static float deltaTime { get; internal set; }
    public static float unscaledDeltaTime { get; internal set; }
    /// <summary>
    /// This stub always gives 0.02 and has no setter, unlike Unity, where fixedDeltaTime can be
    /// assigned.
    /// </summary>
    public static float fixedDeltaTime => 0.02f;
}

// The host holds or releases a button; GetMouseButtonDown/Up are true in the first frame after the change.
public static class Input
{
    static readonly bool[] held = new bool[3];
    static readonly bool[] now = new bool[3];
    static readonly bool[] before = new bool[3];

    public static Vector3 mousePosition { get; set; }
    public static void SetMouseButton(int button, bool held) => Input.held[button] = held;
    public static bool GetMouseButtonDown(int button) => now[button] && !before[button];
    public static bool GetMouseButtonUp(int button) => !now[button] && before[button];

    internal static void NextFrame()
    {
        Array.Copy(now, before, 3);
        Array.Copy(held, now, 3);
    }

    internal static void Reset()
    {
        Array.Clear(held);
        Array.Clear(now);
        Array.Clear(before);
        mousePosition = Vector3.zero;
    }
}

public static class Screen
{
    /// <summary>
    /// These sizes are fixed defaults that any code may set, unlike Unity, where Screen.width and
    /// Screen.height are read-only and report the real window.
    /// </summary>
    public static int width { get; set; } = 1280;
    public static int height { get; set; } = 720;
}

public static class PlayerPrefs
{
    static readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public static string FilePath { get; set; } = Path.Combine(Path.GetTempPath(), "PlayerPrefs.txt");
    public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    public static void SetInt(string key, int value) => values[key] = value;
    public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    public static void SetString(string key, string value) => values[key] = value;
    public static void DeleteAll() => values.Clear();

    public static void Save()
    {
        var lines = new List<string>();
        foreach (var pair in values)
            lines.Add(pair.Key + "=" + pair.Value);
        // Save only writes key=value lines, and nothing in this stub reads FilePath back, unlike
        // Unity, whose saved prefs are loaded again on the next run.
        File.WriteAllLines(FilePath, lines);
    }
}

public static class Debug
{
    public static void Log(object message) => Console.Error.WriteLine(message);
    internal static void LogException(Exception exception) => Console.Error.WriteLine(exception);
}

[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public abstract class PropertyAttribute : Attribute
{
}

public class HeaderAttribute(string header) : PropertyAttribute
{
    public readonly string header = header;
}

public class TooltipAttribute(string tooltip) : PropertyAttribute
{
    public readonly string tooltip = tooltip;
}

public class RangeAttribute(float min, float max) : PropertyAttribute
{
    public readonly float min = min;
    public readonly float max = max;
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute
{
}

[AttributeUsage(AttributeTargets.Field)]
public class HideInInspector : Attribute
{
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class ExecuteInEditMode : Attribute
{
}

// Parameters of every type are kept as numbers, so a set trigger reads back as true through GetBool.
public class Animator : Behaviour
{
    [NonSerialized] readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

    public void SetFloat(string name, float value) => parameters[name] = value;
    public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? v : 0;
    public void SetBool(string name, bool value) => parameters[name] = value ? 1 : 0;
    public bool GetBool(string name) => GetFloat(name) != 0;
    public void SetInteger(string name, int value) => parameters[name] = value;
    public int GetInteger(string name) => (int)GetFloat(name);
    public void SetTrigger(string name) => SetBool(name, true);
}

public class AudioClip : Object
{
    public float length { get; set; }
}

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float volume = 1;
    public bool loop;

    /// <summary>
    /// Play does nothing in this stub, unlike Unity, which starts playing clip.
    /// </summary>
    public void Play()
    {
    }
}

public class Sprite : Object
{
}

public class Material : Object
{
    public Color color = Color.white;
}

public class Renderer : Component
{
    public Material sharedMaterial;
    [NonSerialized] bool instanced;

    // As in Unity, reading material gives this renderer its own copy of the shared one.
    public Material material
    {
        get
        {
            if (!instanced && sharedMaterial != null)
            {
                var copy = (Material)sharedMaterial.Copy();
                copy.name = sharedMaterial.name + " (Instance)";
                sharedMaterial = copy;
                instanced = true;
            }
            return sharedMaterial;
        }
        set
        {
            sharedMaterial = value;
            instanced = false;
        }
    }
}

public class MeshRenderer : Renderer
{
}

public class SpriteRenderer : Renderer
{
    public Sprite sprite;
    public Color color = Color.white;
}

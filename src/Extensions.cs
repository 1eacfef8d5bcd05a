/*
 * Small helpers for lists, arrays, vectors and transforms. The vector helpers build a new Vector3
 * and never change the one passed in.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Extensions
{
    public static T RandomItem<T>(this List<T> list)
    {
        // An empty list gives default, null for classes, instead of throwing.
        if (list.Count == 0)
        {
            return default(T);
        }
        // The integer Random.Range excludes its upper bound, so every index from 0 to Count-1 can
        // come up.
        return list[Random.Range(0, list.Count)];
    }

    public static T RandomItem<T>(this T[] array)
    {
        if (array.Length == 0)
        {
            return default(T);
        }
        return array[Random.Range(0, array.Length)];
    }

    public static T LastItem<T>(this List<T> list)
    {
        // An empty list throws, because index -1 is out of range.
        return list[list.Count - 1];
    }

    public static Vector3 XZ(this Vector3 v)
    {
        return new Vector3(v.x, 0, v.z);
    }

    public static Vector3 XZ(this Vector3 v, Vector3 other)
    {
        // Keeps x and z of v and takes y from other.
        return new Vector3(v.x, other.y, v.z);
    }

    public static Vector3 Y(this Vector3 v)
    {
        return new Vector3(0, v.y, 0);
    }

    public static Vector3 XY(this Vector3 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }

    public static Vector3 YZ(this Vector3 v, float x)
    {
        return new Vector3(x, v.y, v.z);
    }

    public static Vector3 RandomizeXZ(this Vector3 v, float r)
    {
        // Offsets x and z independently by up to r either way; y is unchanged.
        return new Vector3(v.x + Random.Range(-r, r), v.y, v.z + Random.Range(-r, r));
    }

    public static void Set(this Transform transform, Transform parent)
    {
        transform.SetParent(parent);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    public static void Set(this Transform transform, Transform parent, Transform point)
    {
        transform.Set(parent);
        // When point is a descendant of transform, this shift lands point exactly on the parent's
        // position: if point is 0.5 ahead of transform, transform ends up 0.5 behind the parent.
        transform.position += parent.position - point.position;
    }
}

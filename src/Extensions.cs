using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers the views call on objects, components and lists: the show, hide and enable ones set the
/// state only when it differs from the present one.
/// </summary>
public static class Extensions
{
    public static void SetActiveBetter(this GameObject go, bool active)
    {
        if (go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }

    public static void SetEnable(this Behaviour behaviour, bool enable)
    {
        if (behaviour.enabled != enable)
        {
            behaviour.enabled = enable;
        }
    }

    public static void SetEnable(this Collider collider, bool enable)
    {
        if (collider.enabled != enable)
        {
            collider.enabled = enable;
        }
    }

    public static void SetLocalPositionX(this Transform transform, float x)
    {
        Vector3 position = transform.localPosition;
        position.x = x;
        transform.localPosition = position;
    }

    public static void SetLocalPosition(this Transform transform, float x, float y, float z)
    {
        transform.localPosition = new Vector3(x, y, z);
    }

    /// <summary>
    /// The list itself, or an empty one in its place when it is null, so a loop over it runs no times.
    /// </summary>
    public static IEnumerable<T> CheckNull<T>(this IEnumerable<T> items)
    {
        return items ?? new List<T>();
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers the views call on engine objects and collections.
/// </summary>
public static class Extensions
{
    /// <summary>
    /// Sets the object active or inactive only when its state changes, so no needless OnEnable/OnDisable runs.
    /// </summary>
    public static void SetActiveBetter(this GameObject go, bool active)
    {
        if (go != null && go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }

    public static void SetEnable(this Behaviour behaviour, bool enable)
    {
        if (behaviour != null && behaviour.enabled != enable)
        {
            behaviour.enabled = enable;
        }
    }

    public static void SetEnable(this Collider collider, bool enable)
    {
        if (collider != null && collider.enabled != enable)
        {
            collider.enabled = enable;
        }
    }

    public static void SetLocalPosition(this Transform trans, float x, float y, float z)
    {
        trans.localPosition = new Vector3(x, y, z);
    }

    public static void SetLocalPositionX(this Transform trans, float x)
    {
        Vector3 pos = trans.localPosition;
        trans.localPosition = new Vector3(x, pos.y, pos.z);
    }

    /// <summary>
    /// The list itself, or an empty one when it is null, so it can be enumerated directly.
    /// </summary>
    public static List<T> CheckNull<T>(this List<T> list)
    {
        return list ?? new List<T>();
    }

    /// <summary>
    /// Copies the entries of other into dict; an existing key is overwritten when replace is set, else kept.
    /// </summary>
    public static void AddRange<TKey, TValue>(this Dictionary<TKey, TValue> dict, Dictionary<TKey, TValue> other, bool replace)
    {
        if (other == null)
        {
            return;
        }
        foreach (KeyValuePair<TKey, TValue> pair in other)
        {
            if (replace || !dict.ContainsKey(pair.Key))
            {
                dict[pair.Key] = pair.Value;
            }
        }
    }
}

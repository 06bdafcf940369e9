using UnityEngine;

/// <summary>
/// GameObject helpers the views use while binding a prefab.
/// </summary>
public static class GameObjectExtension
{
    /// <summary>
    /// Returns the object's component T, adding one first when it has none.
    /// </summary>
    public static T AddComponentIfNotExist<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        return comp;
    }
}

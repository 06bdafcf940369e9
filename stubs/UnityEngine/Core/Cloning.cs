// Stand-in for the Unity engine's object copying behind Instantiate: serialized fields are copied, references into the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloning
    {
        // Builds an inactive copy of the hierarchy: objects, transforms and components; map holds original -> copy.
        internal static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false) { layer = src.layer, tag = src.tag, isStatic = src.isStatic, hideFlags = src.hideFlags };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            if (src.transform is RectTransform) go.AddComponent(typeof(RectTransform));
            var st = src.transform; var t = go.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (st is RectTransform sr && t is RectTransform r)
            {
                r.anchorMin = sr.anchorMin; r.anchorMax = sr.anchorMax; r.pivot = sr.pivot; r.sizeDelta = sr.sizeDelta;
                r.localPosition = sr.localPosition;
            }
            map[st] = t;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = go.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (var child in st.m_Children)
            {
                CloneHierarchy(child.gameObject, map).transform.SetParent(t, false);
            }
            go.m_Placeholder = src.m_Placeholder;
            go.m_PlaceholderDepth = src.m_PlaceholderDepth;
            return go;
        }

        // Copies the serialized fields of every copied component (all fields of the engine's own components; events start empty).
        internal static void CopyFields(Dictionary<Object, Object> map)
        {
            foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
                if (pair.Key is Component && !(pair.Key is Transform))
                    foreach (var f in SerializedFields(pair.Key.GetType()))
                    {
                        var v = Copy(f.GetValue(pair.Key), map, IsEngine(f.DeclaringType), 0);
                        if (v != Skip) f.SetValue(pair.Value, v);
                    }
        }

        static bool IsEngine(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        static bool IsEvent(Type t) { for (; t != null; t = t.BaseType) if (t.Namespace == "UnityEngine.Events") return true; return false; }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (IsEngine(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.FieldType.IsPointer && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        // Marks a value the engine does not serialize: the copy keeps what its constructor gave it.
        static readonly object Skip = new object();

        // Copies a field's value as the engine's serializer would; the engine's own components keep their other references.
        static object Copy(object value, Dictionary<Object, Object> map, bool engine, int depth)
        {
            // Null is kept for every field here, but Unity's serializer keeps null only for object
            // references: the copy gets an empty array or list, or a new default instance of a
            // serializable class, in place of null.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string || vt.IsValueType) return value;
            // Events come back as new empty instances here, whereas Unity's Instantiate also
            // copies the persistent listeners of a UnityEvent that were set in the Inspector.
            if (IsEvent(vt)) return Activator.CreateInstance(vt, true);
            if (depth > 8) return Skip;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(vt.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var v = Copy(a.GetValue(i), map, engine, depth + 1); copy.SetValue(v == Skip ? null : v, i); }
                return copy;
            }
            if (value is IList list && vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(vt);
                foreach (var item in list) { var v = Copy(item, map, engine, depth + 1); copy.Add(v == Skip ? null : v); }
                return copy;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(vt) && vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var copy = Activator.CreateInstance(vt, true);
                for (var t = vt; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        {
                            var v = Copy(f.GetValue(value), map, false, depth + 1);
                            if (v != Skip) f.SetValue(copy, v);
                        }
                return copy;
            }
            return engine ? value : Skip;
        }
    }
}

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
                var cc = CloneHierarchy(child.gameObject, map);
                cc.transform.SetParent(t, false);
            }
            go.m_Placeholder = src.m_Placeholder;
            go.m_PlaceholderDepth = src.m_PlaceholderDepth;
            return go;
        }

        // Copies the serialized fields of every copied component (all fields of the engine's own components; events start empty).
        internal static void CopyFields(Dictionary<Object, Object> map)
        {
            foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
                if (pair.Key is MonoBehaviour || (pair.Key is Component && !(pair.Key is Transform)))
                    foreach (var f in SerializedFields(pair.Key.GetType()))
                        f.SetValue(pair.Value, Copy(f.GetValue(pair.Key), f.FieldType, map, 0));
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.FieldType.IsPointer && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
            }
        }

        static object Copy(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || depth > 8) return value;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string || vt.IsValueType && vt.Namespace == "UnityEngine") return value;
            if (vt.Namespace == "UnityEngine.Events") return Activator.CreateInstance(vt, true);
            if (value is Array a)
            {
                var copy = Array.CreateInstance(vt.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), vt.GetElementType(), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(vt);
                foreach (var item in list) copy.Add(Copy(item, vt.GetGenericArguments()[0], map, depth + 1));
                return copy;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !vt.IsGenericType && !typeof(IEnumerable).IsAssignableFrom(vt))
            {
                object copy;
                try { copy = Activator.CreateInstance(vt, true); } catch (MissingMethodException) { return value; }
                for (var t = vt; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                            f.SetValue(copy, Copy(f.GetValue(value), f.FieldType, map, depth + 1));
                return copy;
            }
            return value;
        }
    }
}

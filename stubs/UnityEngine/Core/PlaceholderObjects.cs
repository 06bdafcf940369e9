// Stand-in for prefabs and art that are not on disk: blank assets, and placeholder objects whose components, children and serialized fields are made on first use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class PlaceholderObjects
    {
        // How deep fields of placeholder components are filled with further placeholders.
        const int MaxDepth = 4;

        /// <summary>A placeholder prefab: an asset (not in the scene, not awake) whose clones are placeholders too.</summary>
        internal static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name, false);
            GameObject.s_All.Remove(go);
            go.m_Asset = true;
            go.AddComponent(typeof(RectTransform));
            go.m_Placeholder = true;
            return go;
        }

        /// <summary>A blank asset of the given type (texture, sprite, material, shader, font, clip...).</summary>
        internal static Object BlankAsset(Type type, string name)
        {
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            Object o;
            try { o = (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { o = (Object)RuntimeHelpers.GetUninitializedObject(type); }
            o.name = name ?? "";
            return o;
        }

        static GameObject CreateChild(GameObject parent, string name)
        {
            var go = new GameObject(name, false);
            if (parent.m_Asset) { GameObject.s_All.Remove(go); go.m_Asset = true; }
            go.AddComponent(typeof(RectTransform));
            go.m_Placeholder = true;
            go.m_PlaceholderDepth = parent.m_PlaceholderDepth + 1;
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        internal static Component MakeComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform)) return go.transform;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            return go.AddComponent(type);
        }

        internal static Component MakeChildComponent(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            return MakeComponent(CreateChild(go, type.Name), type);
        }

        internal static Transform MakePath(Transform from, string path)
        {
            var t = from;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                var next = t.m_Children.Find(c => c.name == part);
                t = next ?? CreateChild(t.gameObject, part).transform;
            }
            return t;
        }

        // Fills the serialized fields a scene would have set: strings, lists and serializable classes as the engine's
        // loading leaves them (empty, not null), objects and components as placeholder children named after the field.
        internal static void FillFields(Component c, GameObject go)
        {
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(c) != null) continue;
                    var v = Blank(f.FieldType, f.Name, go);
                    if (v != null) f.SetValue(c, v);
                }
        }

        static object Blank(Type type, string name, GameObject go)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (go.m_PlaceholderDepth >= MaxDepth) return null;
                if (type == typeof(GameObject)) return CreateChild(go, name);
                if (typeof(Component).IsAssignableFrom(type)) return MakeComponent(CreateChild(go, name), type);
                if (typeof(ScriptableObject).IsAssignableFrom(type)) return type.IsAbstract ? null : ScriptableObject.CreateInstance(type);
                return BlankAsset(type, name);
            }
            if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(type);
            return null;
        }
    }
}

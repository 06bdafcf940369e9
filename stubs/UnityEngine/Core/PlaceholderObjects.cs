// Stand-in for prefabs and art that are not on disk: blank assets, and placeholder objects whose components, children and serialized fields are made on first use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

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

        /// <summary>A blank asset of the given type (texture, sprite, material, shader, font, clip...): made with its smallest constructor, sizes 1.</summary>
        internal static Object BlankAsset(Type type, string name)
        {
            if (type == typeof(Texture)) type = typeof(Texture2D); // an image asset asked for by its base type
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            Object o;
            if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
            else
            {
                var ctor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(c => c.GetParameters().All(p => p.ParameterType != type))
                    .OrderBy(c => c.GetParameters().Length).FirstOrDefault();
                if (ctor == null) return null;
                o = (Object)ctor.Invoke(ctor.GetParameters().Select(p => BlankArgument(p.ParameterType)).ToArray());
            }
            o.name = name ?? "";
            return o;
        }

        static object BlankArgument(Type t) =>
            t == typeof(int) ? 1 : t == typeof(string) ? "" : typeof(Object).IsAssignableFrom(t) ? null : t.IsValueType ? Activator.CreateInstance(t) : null;

        internal static GameObject CreateChild(GameObject parent, string name)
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
            if (type == typeof(UI.Graphic)) type = typeof(UI.Image); // a blank graphic is a plain image
            type = HeldSubclass(go, type) ?? type;
            if (type.IsAbstract) type = OnlyConcrete(type);
            if (type == null || !typeof(Component).IsAssignableFrom(type)) return null;
            var c = go.AddComponent(type);
            if (c is Renderer r) r.sharedMaterial = (Material)BlankAsset(typeof(Material), go.name); // a prefab's renderer holds its material
            return c;
        }

        static readonly Dictionary<Type, Type> s_Concrete = new Dictionary<Type, Type>();

        // A prefab holds concrete components: an abstract type stands for its one concrete subclass in its own assembly (none when it has several).
        static Type OnlyConcrete(Type type)
        {
            lock (s_Concrete)
            {
                if (!s_Concrete.TryGetValue(type, out var found))
                {
                    var all = type.Assembly.GetTypes().Where(t => !t.IsAbstract && !t.IsGenericTypeDefinition && type.IsAssignableFrom(t)).Take(2).ToArray();
                    s_Concrete[type] = found = all.Length == 1 ? all[0] : null;
                }
                return found;
            }
        }

        // A type asked for by its base class and then taken as one subclass: a component the placeholder already holds
        // declares a field of that subclass (as a console keeps its own kind of UI data), so the prefab held that subclass.
        static Type HeldSubclass(GameObject go, Type type)
        {
            var found = new HashSet<Type>();
            foreach (var c in go.m_Components)
                for (var t = c.GetType(); t != null && !IsEngine(t); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.FieldType != type && type.IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract) found.Add(f.FieldType);
            return found.Count == 1 ? found.First() : null;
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
                if (next == null)
                {
                    // A path the program names is not field recursion: its nodes keep their parent's depth.
                    next = CreateChild(t.gameObject, part).transform;
                    next.gameObject.m_PlaceholderDepth = t.gameObject.m_PlaceholderDepth;
                }
                t = next;
            }
            return t;
        }

        // Fills the serialized fields a scene would have set: strings, lists and serializable classes as the engine's
        // loading leaves them (empty, not null), objects and components as placeholder children named after the field,
        // art in the program's own components as blank assets.
        internal static void FillFields(Component c, GameObject go)
        {
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsEngine(t) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && f.GetValue(c) is IList entries) FillEntries(entries, go);
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(c) != null || DeclaredNull(f) || LinksBack(f.FieldType, t)) continue;
                    var v = Blank(f.FieldType, f.Name, go, !IsEngine(t));
                    if (v != null) f.SetValue(c, v);
                }
        }

        // A list the declaration fills with entries (a panel's buttons) is the prefab's list: each entry's serialized
        // objects and components are placeholder children named after the field, as for a component's own fields.
        static void FillEntries(IList entries, GameObject go)
        {
            foreach (var e in entries)
                if (e != null && !(e is Object) && e.GetType().IsDefined(typeof(SerializableAttribute), false))
                    foreach (var f in e.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(e) == null)
                            f.SetValue(e, Blank(f.FieldType, f.Name, go, false));
        }

        // A field of the program's own component type refers back to one the placeholder already holds on the way up (as a
        // scroll bar's view is the view that holds the bar), so references that go round end.
        static Component Above(GameObject go, Type type)
        {
            if (IsEngine(type)) return null;
            for (var t = go.transform; t != null && t.gameObject.m_Placeholder; t = t.parent)
                if (t.gameObject.Find(type) is Component c) return c;
            return null;
        }

        // A reference its declaration sets to null (`= null`: ldnull, stfld in a constructor) is one no prefab links.
        static readonly Dictionary<FieldInfo, bool> s_DeclaredNull = new Dictionary<FieldInfo, bool>();
        static bool DeclaredNull(FieldInfo f)
        {
            if (!typeof(Object).IsAssignableFrom(f.FieldType)) return false;
            lock (s_DeclaredNull)
            {
                if (s_DeclaredNull.TryGetValue(f, out var known)) return known;
                var token = BitConverter.GetBytes(f.MetadataToken);
                bool found = f.DeclaringType.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(ctor =>
                {
                    var il = ctor.GetMethodBody()?.GetILAsByteArray() ?? new byte[0];
                    for (int i = 0; i + 5 < il.Length; i++)
                        if (il[i] == 0x14 && il[i + 1] == 0x7D && il[i + 2] == token[0] && il[i + 3] == token[1] && il[i + 4] == token[2] && il[i + 5] == token[3]) return true;
                    return false;
                });
                return s_DeclaredNull[f] = found;
            }
        }

        // A component type that holds a field of the declaring type is a peer the code links at run time (each pointing
        // at the other), not a part the prefab holds: it stays null, as an unset reference loads.
        static bool LinksBack(Type fieldType, Type declaring) =>
            typeof(Component).IsAssignableFrom(fieldType) && !IsEngine(fieldType)
            && fieldType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(g => g.FieldType.IsAssignableFrom(declaring) && g.FieldType != typeof(object) && !IsEngine(g.FieldType));

        static bool IsEngine(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

        static object Blank(Type type, string name, GameObject go, bool assets, int depth = 0)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (go.m_PlaceholderDepth >= MaxDepth) return null;
                if (type == typeof(GameObject)) return CreateChild(go, name);
                if (typeof(Component).IsAssignableFrom(type)) return Above(go, type) ?? MakeComponent(CreateChild(go, name), type);
                return assets ? BlankAsset(type, name) : null;
            }
            if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null && depth < MaxDepth)
            {
                var o = Activator.CreateInstance(type);
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(o) == null)
                        f.SetValue(o, Blank(f.FieldType, f.Name, go, false, depth + 1));
                return o;
            }
            return null;
        }
    }
}

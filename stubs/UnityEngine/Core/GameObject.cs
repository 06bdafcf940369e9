// Stand-in for the Unity engine's GameObject: components, activation, tags, layers and Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true, m_ActiveInHierarchy, m_DontDestroyOnLoad, m_Placeholder, m_Asset;
        internal int m_PlaceholderDepth;
        Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            if (components != null)
                foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool activate)
        {
            this.name = name;
            s_All.Add(this);
            m_Transform = new Transform();
            Attach(m_Transform);
            m_ActiveInHierarchy = activate;
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept as the layer here, where Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is taken as a tag here; Unity throws when the tag is not defined in its tag
        /// list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveInHierarchy;
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            transform.UpdateActive();
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            if (c is Transform t)
            {
                if (m_Transform != null && m_Transform != t) { t.CopyFrom(m_Transform); m_Components[0] = t; m_Transform.m_Destroyed = true; }
                else m_Components.Insert(0, t);
                m_Transform = t;
            }
            else m_Components.Add(c);
        }

        // Called on a freshly copied hierarchy (Instantiate): awakes what is active.
        internal void ActivateNew()
        {
            var p = transform.parent;
            transform.SetActiveRecursive(p == null || p.gameObject.m_ActiveInHierarchy);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return transform;
            if (componentType == typeof(RectTransform) && transform is RectTransform) return transform;
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (req != null && !req.IsAbstract && Find(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (m_Placeholder) PlaceholderObjects.FillFields(c, this);
            if (c is Behaviour b) EngineLoop.Register(b);
            if (m_ActiveInHierarchy) EngineLoop.Enable(c, true);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            // On a placeholder, a type the object lacks is made and added on first request instead
            // of giving null, which Unity's GetComponent never does.
            return m_Placeholder ? PlaceholderObjects.MakeComponent(this, type) : null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in m_Components) if (!c.m_Destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = (T)(object)Find(typeof(T)); return component != null; }
        internal Component Find(Type type) => m_Components.FirstOrDefault(c => !c.m_Destroyed && type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var found = Collect(type, includeInactive, true).FirstOrDefault();
            // On a placeholder, the search falls back to inactive children and then to a new child
            // holding the type, where Unity returns null.
            if (found == null && m_Placeholder) found = Collect(type, true, true).FirstOrDefault() ?? PlaceholderObjects.MakeChildComponent(this, type);
            return found;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Collect(typeof(T), includeInactive, true).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> result) => GetComponentsInChildren(false, result);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Collect(type, includeInactive, true).ToArray();

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type) => Collect(type, false, false).FirstOrDefault();

        IEnumerable<Component> Collect(Type type, bool includeInactive, bool down)
        {
            if (!includeInactive && !m_ActiveInHierarchy) yield break;
            foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            if (down)
            {
                foreach (var child in transform.m_Children.ToArray())
                    foreach (var c in child.gameObject.Collect(type, includeInactive, true)) yield return c;
            }
            else if (transform.parent != null)
                foreach (var c in transform.parent.gameObject.Collect(type, includeInactive, false)) yield return c;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        /// <summary>
        /// The options argument is ignored, so a message that no component handles passes silently,
        /// where Unity logs an error under RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !c.m_Destroyed) Messages.Send(mb, methodName, value);
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains('/'))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (var go in s_All.ToArray())
                {
                    if (go.m_Destroyed || go.transform.parent != null || go.name != rootName) continue;
                    var t = slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.m_ActiveInHierarchy) return t.gameObject;
                }
                return null;
            }
            return s_All.FirstOrDefault(g => !g.m_Destroyed && g.m_ActiveInHierarchy && g.name == name);
        }
    }
}

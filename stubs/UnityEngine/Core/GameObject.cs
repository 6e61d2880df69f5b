// Stand-in for UnityEngine.GameObject (Unity engine object model): name, tag, layer, active state,
// components (lookup by base type or interface, AddComponent honouring [RequireComponent]) and the
// scene lookup Find of active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal Transform transformRef;
        internal bool activeSelfValue = true;
        internal bool dontDestroyOnLoad;
        // True for objects outside the running scene (prefabs): no messages, no physics, not found.
        internal bool isPrefab;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transformRef = new Transform();
            transformRef.go = this;
            this.components.Add(transformRef);
            Engine.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform => transformRef;
        public GameObject gameObject => this;

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfValue) return false;
                Transform p = transformRef.parentRef;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            Engine.OnActivityChanged(this, was);
        }

        /// <summary>
        /// Here a tag that is not defined only compares unequal, unlike Unity, which reports that
        /// the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            CollectInChildren(this, includeInactive, list);
            return list.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T t && !c.destroyed) list.Add(t);
            foreach (Transform child in go.transformRef.children.ToArray())
                CollectInChildren(child.gameObject, includeInactive, list);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.requiredComponent != null && GetComponent(rc.requiredComponent) == null) AddComponent(rc.requiredComponent);

            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            if (c is Transform newTransform)
            {
                // A RectTransform replaces the plain Transform, as in the engine.
                newTransform.TakeOver(transformRef);
                components[components.IndexOf(transformRef)] = newTransform;
                transformRef = newTransform;
            }
            else
            {
                components.Add(c);
            }
            Cloner.FillSerializedDefaults(c);
            c.Engine_OnAdded();
            if (c is MonoBehaviour mb) Engine.OnBehaviourAdded(mb);
            return c;
        }

        /// <summary>
        /// Here the whole name is matched as one string, so a path such as "Parent/Child" finds
        /// nothing, unlike Unity, which walks such a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.SceneObjects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }
}

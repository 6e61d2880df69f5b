// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine object model): a part of a
// GameObject; lookups go to its GameObject; a Behaviour can be enabled or disabled.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transformRef;

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public bool CompareTag(string tag) => go.CompareTag(tag);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        // Called right after the component is created by AddComponent and wired to its GameObject.
        internal virtual void Engine_OnAdded() { }

        // Called on a copy made by Instantiate, after all its fields were remapped.
        internal virtual void Engine_OnCloned(Component original) { }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;

        public bool isActiveAndEnabled => enabled && go.activeInHierarchy;
    }
}

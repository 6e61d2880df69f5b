// Stand-in for the Unity engine's object copying and serialization defaults: Instantiate copies a
// GameObject hierarchy with all its components, pointing references inside the copied hierarchy at the
// copies; and new script components get their serialized string/array/List fields set to empty values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, FieldInfo[]> referenceFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original, Transform parent, bool hasParent)
        {
            GameObject sourceObject = original as GameObject;
            if (original is Component component) sourceObject = component.gameObject;
            if (sourceObject == null)
            {
                // Unity copies such an object through serialization, so its serialized lists and
                // arrays become new ones; this stub makes a shallow copy, so reference fields such
                // as lists stay shared with the original.
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> copies = new List<GameObject>();
            List<KeyValuePair<Component, Component>> componentPairs = new List<KeyValuePair<Component, Component>>();
            ShallowCopyHierarchy(sourceObject, map, copies, componentPairs);
            foreach (GameObject go in copies)
            {
                RemapFields(go, map);
                go.components.RemoveAll(c => c.destroyed);
                foreach (Component c in go.components) RemapFields(c, map);
            }

            GameObject root = (GameObject)map[sourceObject];
            root.name = sourceObject.name + "(Clone)";
            Transform rootTransform = root.transformRef;
            rootTransform.parentRef = null;
            if (hasParent && parent != null)
            {
                // Local values kept under the new parent.
                rootTransform.parentRef = parent;
                parent.children.Add(rootTransform);
            }
            else
            {
                rootTransform.localPosition = sourceObject.transformRef.position;
                rootTransform.localRotation = sourceObject.transformRef.rotation;
            }

            bool prefab = hasParent && parent != null && parent.gameObject.isPrefab;
            foreach (GameObject go in copies)
            {
                go.isPrefab = prefab;
                Engine.Register(go);
            }
            foreach (KeyValuePair<Component, Component> pair in componentPairs)
                pair.Value.Engine_OnCloned(pair.Key);
            foreach (KeyValuePair<Component, Component> pair in componentPairs)
                if (pair.Value is MonoBehaviour mb) Engine.OnBehaviourAdded(mb, false);
            // Awake at once for the active copies (Start comes before their first Update).
            Engine.WakeUp(root);
            return (Object)map[original];
        }

        private static void ShallowCopyHierarchy(GameObject source, Dictionary<object, object> map, List<GameObject> copies,
            List<KeyValuePair<Component, Component>> componentPairs)
        {
            GameObject copy = (GameObject)source.ShallowCopy();
            copy.destroyed = false;
            copy.dontDestroyOnLoad = false;
            map[source] = copy;
            copies.Add(copy);
            foreach (Component c in source.components)
            {
                if (c.destroyed) continue;
                // Copies every field, including private unserialized ones, and RemapFields then
                // copies the collections among them; Unity's Instantiate copies only serialized
                // fields, so a field it does not serialize (a Dictionary, a delegate, a private
                // field without SerializeField) starts over at the value its initializer gives.
                Component cc = (Component)c.ShallowCopy();
                cc.destroyed = false;
                if (cc is MonoBehaviour mb) mb.awoken = mb.started = false;
                map[c] = cc;
                componentPairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in source.transformRef.children)
                ShallowCopyHierarchy(child.gameObject, map, copies, componentPairs);
        }

        // Points every reference field of a copy at the copies: Objects inside the hierarchy, arrays,
        // lists and dictionaries (copied), [Serializable] data classes (deep-copied); others are shared.
        private static void RemapFields(object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in ReferenceFields(target.GetType()))
            {
                object value = f.GetValue(target);
                object remapped = Remap(value, map);
                if (!ReferenceEquals(value, remapped)) f.SetValue(target, remapped);
            }
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value is Delegate || value is MemberInfo) return value;
            object copy;
            if (map.TryGetValue(value, out copy)) return copy;
            if (value is Object) return value;

            Type type = value.GetType();
            if (value is Array array)
            {
                Array arrayCopy = (Array)array.Clone();
                map[value] = arrayCopy;
                Type element = type.GetElementType();
                if (array.Rank == 1 && !element.IsValueType)
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(Remap(array.GetValue(i), map), i);
                return arrayCopy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList listCopy = (IList)Activator.CreateInstance(type);
                map[value] = listCopy;
                foreach (object item in (IList)value) listCopy.Add(Remap(item, map));
                return listCopy;
            }
            if (value is IDictionary dictionary && type.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary dictionaryCopy = (IDictionary)Activator.CreateInstance(type);
                map[value] = dictionaryCopy;
                foreach (DictionaryEntry entry in dictionary) dictionaryCopy[Remap(entry.Key, map)] = Remap(entry.Value, map);
                return dictionaryCopy;
            }
            // The map keeps a shared instance shared, so two fields pointing at the same data
            // object still point at one copy; Unity serializes such objects by value unless
            // SerializeReference is used, giving each field its own copy.
            if (!type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                object dataCopy = memberwiseClone.Invoke(value, null);
                map[value] = dataCopy;
                RemapFields(dataCopy, map);
                return dataCopy;
            }
            return value;
        }

        // Instance fields of every class of the hierarchy that can hold a reference.
        private static FieldInfo[] ReferenceFields(Type type)
        {
            FieldInfo[] fields;
            if (referenceFields.TryGetValue(type, out fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                    if (!f.FieldType.IsValueType && f.FieldType != typeof(string)) list.Add(f);
            fields = list.ToArray();
            referenceFields[type] = fields;
            return fields;
        }

        // Unity's "serialized fields are never null" for script components: public or [SerializeField]
        // fields (not static, readonly or [NonSerialized]) of type string, one-dimensional array or List<T>.
        internal static void FillSerializedDefaults(Component component)
        {
            if (!(component is MonoBehaviour)) return;
            foreach (FieldInfo f in SerializedFields(component.GetType()))
            {
                if (f.GetValue(component) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(component, "");
                else if (t.IsArray) f.SetValue(component, Array.CreateInstance(t.GetElementType(), 0));
                else f.SetValue(component, Activator.CreateInstance(t));
            }
        }

        private static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (serializedFields.TryGetValue(type, out fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    Type ft = f.FieldType;
                    bool list1 = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
                    bool array1 = ft.IsArray && ft.GetArrayRank() == 1;
                    if (ft == typeof(string) || array1 || list1) list.Add(f);
                }
            fields = list.ToArray();
            serializedFields[type] = fields;
            return fields;
        }
    }
}

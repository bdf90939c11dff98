// What the scene and prefab files would hold: when one of the project's components is added, each of
// its null public or [SerializeField] fields of type GameObject, Transform or an engine component gets
// a new child named after the field; and Instantiate clones a hierarchy with its components' fields,
// references inside the clone pointing into the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Wiring
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t.Assembly != engine; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static bool Serialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute));
        }

        static bool EngineComponent(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && t.Assembly == engine && !t.IsAbstract && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        }

        internal static void Wire(Component c)
        {
            if (c.GetType().Assembly == engine) return;
            foreach (FieldInfo f in Fields(c.GetType()).Where(Serialized))
            {
                if (f.GetValue(c) != null && !(f.GetValue(c) is Object o && !o)) continue;
                Type t = f.FieldType;
                if (t != typeof(GameObject) && t != typeof(Transform) && t != typeof(RectTransform) && !EngineComponent(t)) continue;
                GameObject child = c.transform.Find(f.Name).gameObject;
                object value = t == typeof(GameObject) ? child : t == typeof(Transform) || t == typeof(RectTransform) ? (object)child.transform : child.GetComponent(t) ?? child.AddComponent(t);
                f.SetValue(c, value);
            }
        }

        // ---------- Instantiate ----------

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original is Component comp)
            {
                GameObject go = (GameObject)Clone(comp.gameObject, parent, worldPositionStays);
                return go.components[comp.gameObject.components.IndexOf(comp)];
            }
            // Unity's Instantiate also clones other objects such as ScriptableObjects; here
            // anything but a GameObject or component throws.
            if (!(original is GameObject source)) throw new ArgumentException("Instantiate: only GameObjects and components can be cloned here");
            var map = new Dictionary<Object, Object>();
            var flags = new List<(GameObject clone, bool active)>();
            GameObject root = CloneTree(source, parent, map, flags);
            root.name = source.name + "(Clone)";
            if (!worldPositionStays && parent != null) root.transform.localPosition = source.transform.localPosition;
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            bool was = root.activeInHierarchy;
            foreach (var f in flags) f.clone.activeFlag = f.active;
            Player.HierarchyChanged(root, was);
            return root;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(GameObject, bool)> flags)
        {
            var clone = new GameObject(source.name, parent, false) { tag = source.tag };
            flags.Add((clone, source.activeFlag));
            map[source] = clone;
            RectTransform from = (RectTransform)source.transform, to = (RectTransform)clone.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            to.pivot = from.pivot;
            to.anchorMin = from.anchorMin;
            to.anchorMax = from.anchorMax;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = clone;
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children.ToArray()) CloneTree(child.gameObject, to, map, flags);
            return clone;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == engine;
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Event and delegate fields keep what the new instance's initializers gave
                    // them; Unity copies a UnityEvent's persistent listeners into the clone.
                    if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engineType && t.Assembly != engine && !Serialized(f)) continue;
                    if (f.IsInitOnly && !engineType) continue;
                    object v = f.GetValue(from);
                    object copied = CopyValue(v, map, engineType || t.Assembly == engine);
                    if (copied != Skip) f.SetValue(to, copied);
                }
            }
        }

        static readonly object Skip = new object();

        static object CopyValue(object v, Dictionary<Object, Object> map, bool anyReference)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, true), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map, true));
                return copy;
            }
            // Any other object in a project field, such as an instance of a [Serializable] class,
            // is skipped so the clone keeps its own initial value; Unity deep-copies such
            // serializable objects.
            return anyReference ? v : Skip;
        }
    }
}

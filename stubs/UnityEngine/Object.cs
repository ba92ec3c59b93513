// Stand-in for the Unity engine's UnityEngine.Object, GameObject and Component: only the members the game and its player call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(Object obj)
        {
            // Unlike Unity, nothing is destroyed here: the GameObject is only detached from its
            // parent. Passing a component detaches its whole GameObject, where Unity would remove
            // just that component.
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            go?.transform.SetParent(null);
        }

        // copies the whole object of the original, its components and children, under the parent
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original as GameObject ?? (original as Component).gameObject, map);
            foreach (var c in map.Values)
                foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    var v = f.GetValue(c);
                    // UnityEvent fields in every copy are replaced with new, empty events, so
                    // their listeners are dropped. Unity's Instantiate keeps the persistent
                    // listeners.
                    if (v is Object o && map.ContainsKey(o)) f.SetValue(c, map[o]);
                    else if (v is Events.UnityEvent) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
            copy.transform.SetParent(parent);
            return (T)map[original];
        }

        static GameObject Copy(GameObject go, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(go.name);
            copy.SetActive(go.activeSelf);
            map[go] = copy;
            map[go.transform] = copy.transform;
            foreach (var c in go.components)
            {
                var k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in go.transform)
                Copy(child.gameObject, map).transform.SetParent(copy.transform);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (var c in components)
                if (c is T t) return t;
            return transform as T;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }
}

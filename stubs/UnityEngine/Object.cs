// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject, Transform, RectTransform): plain objects in one list of live objects that the
// host in host/ builds, updates and clears; no engine runs here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>Clones a GameObject with copies of its components; a cloned Button gets its own empty onClick.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject;
            var copy = new GameObject(source.name + "(Clone)");
            copy.components.Clear();
            foreach (var c in source.components)
            {
                var k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                if (k is UI.Button b) b.onClick = new UI.Button.ButtonClickedEvent();
                if (k is Transform t) copy.transform = t;
                copy.components.Add(k);
            }
            copy.transform.position = position;
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            return copy as T;
        }

        /// <summary>Marks a GameObject destroyed; the host drops it at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g) g.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }
    }

    public class GameObject : Object
    {
        public static List<GameObject> live = new List<GameObject>();

        public List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf = true;
        public bool destroyed;
        public bool kept;
        public Transform transform;

        public GameObject(string name) : this(name, true) { }

        /// <summary>An object outside the scene (a prefab) is not live: nothing finds or updates it.</summary>
        public GameObject(string name, bool live)
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
            if (live) GameObject.live.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) { activeSelf = value; }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public static GameObject Find(string name) => live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) => live.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        /// <summary>Calls the named method, public or not, on every script of this object that has it.</summary>
        public void SendMessage(string methodName)
        {
            foreach (var c in components.OfType<MonoBehaviour>().ToList())
            {
                c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(c, null);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object { }

    public class Transform : Component
    {
        public Vector3 position;
        public Transform parent;

        public void SetParent(Transform p, bool worldPositionStays) { parent = p; }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMin;
        public Vector2 anchorMax;
    }
}

// Stand-in for the Unity engine: objects, GameObject, components and the transform hierarchy.
// Only the members that src/ and host/ call, written from those callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object o, float t = 0) => PlayerLoop.destroys.Add((o, Time.time + t));
        public static void DestroyImmediate(Object o) => PlayerLoop.DestroyNow(o);

        public static T Instantiate<T>(T original) where T : Object => Copy(original, null, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Copy(original, position, rotation);

        // Copies the original's whole GameObject, places it, and wakes it before it returns.
        static T Copy<T>(T original, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = (GameObject)source.CopyTree(map);
            foreach (object o in map.Values)
                PlayerLoop.Remap(o, map);
            copy.transform.parent = null;
            if (position != null)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            PlayerLoop.roots.Add(copy);
            PlayerLoop.Enable(copy);
            return (T)map[original];
        }

        Object CopyTree(Dictionary<object, object> map)
        {
            // Every field is copied, private ones too, so a copy of an object that was already
            // woken or started keeps those flags and gets no Awake or Start here; Unity runs them
            // on each new instance.
            var copy = (Object)MemberwiseClone();
            map[this] = copy;
            if (this is GameObject g)
            {
                foreach (Component c in g.components)
                    c.CopyTree(map);
                foreach (Transform child in g.transform.children)
                    child.gameObject.CopyTree(map);
            }
            return copy;
        }
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform;
        bool active = true;

        /// <summary>
        /// Components named here get no Awake or OnEnable when the object is made, because the
        /// object joins roots only after they are added. A scene build wakes them afterwards;
        /// otherwise only Start reaches them. Unity wakes them at once.
        /// </summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = (Transform)AddComponent(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type type in types.Where(t => t != typeof(RectTransform)))
                AddComponent(type);
            PlayerLoop.roots.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Deactivating sends no OnDisable here, unlike Unity.
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
                PlayerLoop.Enable(this);
        }

        // A prefab is kept out of the scene: it gets no messages and Instantiate copies it.
        public GameObject AsPrefab()
        {
            PlayerLoop.roots.Remove(this);
            return this;
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy && PlayerLoop.InScene(this))
                PlayerLoop.Wake(b);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
                PlayerLoop.Send(b, methodName, value == null ? new object[0] : new[] { value });
        }

        public static GameObject Find(string name) => PlayerLoop.Live<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) => Console.WriteLine(message);

        public void StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine, null);

        public void StartCoroutine(string methodName, object value = null) =>
            PlayerLoop.StartCoroutine(this, (IEnumerator)PlayerLoop.Send(this, methodName, value == null ? new object[0] : new[] { value }), methodName);

        public void StopCoroutine(string methodName)
        {
            foreach (PlayerLoop.Routine r in PlayerLoop.routines.Where(r => r.owner == this && r.name == methodName))
                r.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (PlayerLoop.Routine r in PlayerLoop.routines.Where(r => r.owner == this))
                r.done = true;
        }
    }

    public class Transform : Component
    {
        public Transform parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            // Only parent positions are added, with no parent rotation or scale; Unity applies
            // both.
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }
        public Quaternion rotation { get => new Quaternion { euler = localEulerAngles }; set => localEulerAngles = value.euler; }
        public Transform root => parent == null ? this : parent.root;

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 world = position;
            if (parent == null)
                PlayerLoop.roots.Remove(gameObject);
            else
                parent.children.Remove(this);
            parent = p;
            if (p == null)
                PlayerLoop.roots.Add(gameObject);
            else
                p.children.Add(this);
            if (worldPositionStays)
                position = world;
        }

        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            // Only the yaw is set, with no pitch, while Unity's LookAt also tilts toward a target
            // that is above or below.
            localEulerAngles = new Vector3(0, (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI + 360) % 360, 0);
        }

        public void Translate(Vector3 translation) => localPosition += translation;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = value; }
    }
}

// Stand-in for Unity's engine, not Unity: objects, components, the hierarchy and Unity's lifecycle,
// with only the members that the project's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // as Unity: a destroyed object equals null
        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || b.destroyed;
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        // clones the hierarchy and its components; references inside the clone point at the cloned parts
        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, null, map);
            clone.name = original.name + "(Clone)";
            foreach (Object copy in map.Values)
            {
                if (!(copy is Component) || copy is Transform) continue;
                for (Type t = copy.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Every field of the clone is copied, private or not; Unity's Instantiate
                        // copies only serialized fields and leaves the others at their defaults.
                        f.SetValue(copy, Remap(f.GetValue(copy), map));
                    }
                }
            }
            clone.Awaken();
            return clone;
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.active = source.active;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.localEulerAngles = source.transform.localEulerAngles;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null)
            {
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }
            foreach (Component c in source.components)
            {
                Component copy = (Component)c.MemberwiseClone();
                copy.gameObject = go;
                copy.awakened = copy.started = false;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                Copy(child.gameObject, go.transform, map);
            }
            return go;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : value;
            }
            if (value is Events.UnityEventBase)
            {
                // Each event becomes a new empty one, so the clone has no listeners; Unity carries
                // over the listeners set in the Inspector.
                return Activator.CreateInstance(value.GetType());
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        // destroys the object and its children at once, calling OnDestroy of those that woke up
        public static void Destroy(GameObject obj)
        {
            // Here the object equals null as soon as this returns; Unity delays the actual
            // destruction until after the current Update loop.
            if (obj == null) return;
            obj.transform.parent?.children.Remove(obj.transform);
            obj.Kill();
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            // The Transform is not put in components, so GetComponent<Transform>() returns null
            // here, while Unity returns the object's Transform.
            transform = new Transform { gameObject = this };
            FrameDriver.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            active = value;
            Awaken();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Awaken();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found) return found;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            // The object's own components are searched even when it is inactive; Unity, with
            // includeInactive false, returns only components on active objects.
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found != null) break;
                if (includeInactive || child.gameObject.active) found = child.gameObject.GetComponentInChildren<T>(includeInactive);
            }
            return found;
        }

        // Awake, once, for each script that is now active in the hierarchy
        internal void Awaken()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.awakened && !mb.destroyed)
                {
                    mb.awakened = true;
                    FrameDriver.Call(mb, "Awake");
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Awaken();
            }
        }

        internal void Kill()
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awakened) FrameDriver.Call(mb, "OnDestroy");
                c.destroyed = true;
            }
            destroyed = transform.destroyed = true;
            FrameDriver.objects.Remove(this);
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Kill();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awakened, started;

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            FrameDriver.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            FrameDriver.StopCoroutines(this);
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        internal Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles;

        // the stand-in has no world space: world angles are the local ones
        public Vector3 eulerAngles { get { return localEulerAngles; } set { localEulerAngles = value; } }
        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }

        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            gameObject.Awaken();
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string childName)
        {
            // Only direct children are matched, by exact name; Unity also takes a path such as
            // "a/b" to reach deeper children.
            return children.Find(c => c.gameObject.name == childName);
        }

        public Transform FindChild(string childName)
        {
            return Find(childName);
        }

        public void SetAsLastSibling()
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Add(this);
        }
    }
}

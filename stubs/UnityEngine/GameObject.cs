// A stand-in for the Unity engine: GameObject and its Transform / RectTransform hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A named, tagged object in the scene (or a prefab outside it) holding components.</summary>
    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        internal GameObject parentObj;
        internal readonly List<GameObject> kids = new List<GameObject>();
        internal bool inScene;

        public GameObject(string name = "New Game Object") : this(name, true) { }

        internal GameObject(string name, bool scene)
        {
            this.name = name;
            // Every object gets a RectTransform, so casts to RectTransform and anchoredPosition
            // work on any object here, whereas Unity gives non-UI objects a plain Transform.
            components.Add(new RectTransform { gameObject = this });
            if (scene) { inScene = true; Host.scene.Add(this); }
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (parentObj == null || parentObj.activeInHierarchy);

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is sent, unlike Unity; turning an object on only runs Awake
            // on scripts that never had it.
            activeSelf = value;
            if (value && inScene && !Host.building && activeInHierarchy) Host.AwakeTree(this);
        }


        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            var t = GetComponent<T>();
            if (t != null) return t;
            foreach (var k in kids)
            {
                t = k.GetComponentInChildren<T>(includeInactive);
                if (t != null) return t;
            }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            for (var g = this; g != null; g = g.parentObj)
            {
                var t = g.GetComponent<T>();
                if (t != null) return t;
            }
            return default;
        }

        /// <summary>Adds a component; on a scene object it gets serializer defaults and Awake.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            if (typeof(Transform).IsAssignableFrom(typeof(T))) return transform as T;
            var c = new T { gameObject = this };
            components.Add(c);
            if (inScene && !Host.building)
            {
                Host.Defaults(c);
                if (activeInHierarchy) Host.Awake(c);
            }
            return c;
        }

        /// <summary>Calls the named method (0 or 1 parameter) on every script of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A method name that no script defines is skipped silently, whereas Unity by default
            // logs an error when a message has no receiver.
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb) Host.Call(mb, methodName, value, true);
        }

        public static GameObject Find(string name)
        {
            foreach (var g in Host.scene) if (g.activeInHierarchy && g.name == name) return g;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Host.scene.FindAll(g => g.activeInHierarchy && g.tag == tag).ToArray();

        public static GameObject FindGameObjectWithTag(string tag) =>
            Host.scene.Find(g => g.activeInHierarchy && g.tag == tag);
    }

    /// <summary>Position, rotation and scale; world position = parent's world position + local position.</summary>
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => gameObject.parentObj?.transform; set => SetParent(value); }
        public Transform root => parent == null ? this : parent.root;
        public int childCount => gameObject.kids.Count;

        public Vector3 position
        {
            // Parent rotation and scale do not affect the world position here, unlike Unity, where
            // they transform the local offset.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /// <summary>
        /// World rotation is just the local rotation and ignores parents, unlike Unity.
        /// </summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }

        public Vector3 lossyScale
        {
            get
            {
                if (parent == null) return localScale;
                var p = parent.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var world = position;
            var g = gameObject;
            g.parentObj?.kids.Remove(g);
            g.parentObj = p?.gameObject;
            p?.gameObject.kids.Add(g);
            if (worldPositionStays) position = world;
        }

        public Transform GetChild(int index) => gameObject.kids[index].transform;

        /// <summary>A child by name, or a path of names separated by '/'.</summary>
        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
            {
                var k = t.gameObject.kids.Find(g => g.name == part);
                if (k == null) return null;
                t = k.transform;
            }
            return t;
        }

        public IEnumerator GetEnumerator()
        {
            foreach (var k in gameObject.kids.ToArray()) yield return k.transform;
        }
    }

    /// <summary>Every object's transform: the UI layout values (rect = parent's rect over the anchors + sizeDelta).</summary>
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

        public Rect rect
        {
            get
            {
                var p = parent is RectTransform r ? r.rect.size : Vector2.zero;
                float w = p.x * (anchorMax.x - anchorMin.x) + sizeDelta.x, h = p.y * (anchorMax.y - anchorMin.y) + sizeDelta.y;
                return new Rect(-w / 2, -h / 2, w, h);
            }
        }
    }
}

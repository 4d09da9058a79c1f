// A stand-in for the Unity engine: 2D colliders, renderers, animator, audio, camera and canvas.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Every 2D collider is a circle here.</summary>
    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Only CircleCollider2D overrides this, so any other collider type has radius 0 here and
        /// never overlaps or gets picked, whereas Unity uses the collider's real shape.
        /// </summary>
        internal virtual float LocalRadius => 0f;
        internal Vector2 Center => (Vector2)transform.position;
        internal float WorldRadius
        {
            get { var s = transform.lossyScale; return LocalRadius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
        }

        /// <summary>Enabled colliders of active objects in other root hierarchies that overlap this one, nearest first.</summary>
        List<Collider2D> Contacts()
        {
            var found = new List<Collider2D>();
            if (!enabled || !gameObject.activeInHierarchy) return found;
            var root = transform.root;
            foreach (var g in Host.scene)
                if (g.activeInHierarchy && g.transform.root != root)
                    foreach (var c in g.components)
                        if (c is Collider2D o && o.enabled && Vector2.Distance(Center, o.Center) < WorldRadius + o.WorldRadius) found.Add(o);
            return found.OrderBy(o => Vector2.Distance(Center, o.Center)).ToList();
        }

        /// <summary>
        /// The layer mask is ignored and overlap is measured when this is called, unlike Unity,
        /// which filters by layer and reports contacts from the last physics step.
        /// </summary>
        public bool IsTouchingLayers(int layerMask = -1) => Contacts().Count > 0;

        public int GetContacts(Collider2D[] results)
        {
            var found = Contacts();
            int n = System.Math.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = found[i];
            return n;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float LocalRadius => radius;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";
    }

    /// <summary>Records the last trigger set.</summary>
    public class Animator : Behaviour
    {
        public string lastTrigger;
        /// <summary>
        /// Only records the name: unlike Unity, no state machine reacts to the trigger.
        /// </summary>
        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class AudioClip : Object { }

    /// <summary>Records every clip played.</summary>
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public List<AudioClip> played = new List<AudioClip>();
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    /// <summary>An orthographic camera centred on its position: sees 2 * orthographicSize of world height.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The active, enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var g in Host.scene)
                    if (g.activeInHierarchy && g.tag == "MainCamera" && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            float h = orthographicSize * 2, w = h * aspect;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * w, c.y + (p.y / Screen.height - 0.5f) * h, c.z + p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var c = transform.position;
            float h = orthographicSize * 2, w = h * aspect;
            return new Vector3((p.x - c.x) / w + 0.5f, (p.y - c.y) / h + 0.5f, p.z - c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    /// <summary>A screen canvas: its pixelRect is the whole screen.</summary>
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}

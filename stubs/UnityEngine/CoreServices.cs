// Stand-in for the Unity engine's services the game's scripts call: PlayerPrefs (kept in a file),
// Input (keys the start program presses), Resources (blank placeholders), 2D physics (colliders,
// linecasts, trigger enter/exit), renderers, sprites and cameras.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        /// <summary>Stand-in only: where the values are kept (null: in memory only). Reads what the file holds.</summary>
        public static string FilePath
        {
            get => file;
            set
            {
                file = value; values.Clear();
                if (file == null || !File.Exists(file)) return;
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] p = line.Split('\t');
                    if (p.Length < 3) continue;
                    string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
                    values[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                        : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                }
            }
        }

        static PlayerPrefs() { Engine.Resetting += () => { if (file == null) values.Clear(); }; }

        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { values[key] = value; Save(); }
        public static void SetString(string key, string value) { values[key] = value; Save(); }
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) { values.Remove(key); Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }

        public static void Save()
        {
            if (file == null) return;
            File.WriteAllLines(file, values.Select(p =>
                (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(p.Key) + "\t" +
                Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
        }
    }

    public enum KeyCode
    {
        None, Space, Return, Escape, Backspace, Tab, LeftArrow, RightArrow, UpArrow, DownArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9
    }

    public static partial class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static int downFrame = -1;

        static Input() { Engine.Resetting += () => { down.Clear(); downFrame = -1; }; }

        /// <summary>Stand-in only: the key goes down in the next frame and up after it.</summary>
        public static void Press(KeyCode key)
        {
            if (downFrame != Time.frameCount + 1) down.Clear();
            downFrame = Time.frameCount + 1;
            down.Add(key);
        }
        public static bool GetKeyDown(KeyCode key) => downFrame == Time.frameCount && down.Contains(key);
        /// <summary>
        /// True only in the frame the key goes down, unlike Unity, where GetKey stays true for
        /// every frame the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => GetKeyDown(key);
        public static bool GetKeyUp(KeyCode key) => downFrame == Time.frameCount - 1 && down.Contains(key);
    }

    public static partial class Resources
    {
        /// <summary>Assets are art: every path gives a blank placeholder of the asked type, named after the path's last part.</summary>
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        /// <summary>
        /// Never null: a path that names no asset still gives a new placeholder, where Unity gives
        /// null; a call without a type gives a Sprite.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            if (type == typeof(Object)) type = typeof(Sprite);
            Object o = type == typeof(GameObject) ? new GameObject(path, true) { isAsset = true } : (Object)Activator.CreateInstance(type, true);
            o.name = path.Substring(path.LastIndexOf('/') + 1);
            return o;
        }
    }

    [Serializable]
    public partial struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        /// <summary>
        /// Always 0 whatever the names, unlike Unity, which sets the bit of each named layer; such
        /// a mask makes Linecast hit nothing.
        /// </summary>
        public static int GetMask(params string[] names) => 0;
    }

    public partial class Sprite : Object
    {
        Vector2 size = Vector2.one;
        /// <summary>Stand-in only: a blank placeholder sprite of the given size in world units.</summary>
        public static Sprite Create(string name, float width, float height) => new Sprite { name = name, size = new Vector2(width, height) };
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(size.x, size.y, 0));
    }

    public partial class Texture : Object { public int width = 1, height = 1; }
    public partial class Texture2D : Texture { }
    public partial class RenderTexture : Texture { public void Release() { } }
    public partial class Material : Object { public Color color = Color.white; public Texture mainTexture; }

    public partial class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material material = new Material(), sharedMaterial;
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.Scale(Vector3.one, transform.lossyScale));
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public override Bounds bounds => sprite == null ? base.bounds
            : new Bounds(transform.position, Abs(Vector3.Scale(sprite.bounds.size, transform.lossyScale)));
        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public partial class TrailRenderer : Renderer { public float time = 1; public void Clear() { } }
    public partial class LineRenderer : Renderer { }

    public partial class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public partial class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public bool orthographic = true;
        public Color backgroundColor = Color.black;
        public float aspect => (float)Screen.width / Screen.height;
        /// <summary>The first live camera tagged MainCamera.</summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera") && c.isActiveAndEnabled);

        /// <summary>
        /// Orthographic math is used whatever orthographic holds, and the camera's rotation is
        /// ignored; Unity projects through perspective when orthographic is false.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unitsPerPixel = orthographicSize * 2 / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float pixelsPerUnit = Screen.height / (orthographicSize * 2);
            Vector3 c = transform.position;
            return new Vector3(Screen.width / 2f + (p.x - c.x) * pixelsPerUnit, Screen.height / 2f + (p.y - c.y) * pixelsPerUnit, p.z - c.z);
        }
    }

    public partial class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal Vector2 Center => transform.position + (Vector3)Vector2.Scale(offset, transform.lossyScale);
        public virtual Bounds bounds => new Bounds(Center, Vector3.zero);
        internal virtual float SegmentHit(Vector2 a, Vector2 b)
        {
            // Slab test against the bounds; 0 when the start lies inside (queries start in colliders).
            Bounds bb = bounds;
            float t0 = 0, t1 = 1;
            for (int axis = 0; axis < 2; axis++)
            {
                float s = axis == 0 ? a.x : a.y, d = axis == 0 ? b.x - a.x : b.y - a.y;
                float lo = axis == 0 ? bb.min.x : bb.min.y, hi = axis == 0 ? bb.max.x : bb.max.y;
                if (Math.Abs(d) < 1e-7f) { if (s < lo || s > hi) return -1; continue; }
                float u = (lo - s) / d, v = (hi - s) / d;
                if (u > v) (u, v) = (v, u);
                t0 = Math.Max(t0, u); t1 = Math.Min(t1, v);
                if (t0 > t1) return -1;
            }
            return t0;
        }
        internal virtual bool Overlaps(Collider2D o)
        {
            if (o is CircleCollider2D) return o.Overlaps(this);
            Bounds a = bounds, b = o.bounds;
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
        }
    }

    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// The box stays aligned to the world axes; Unity turns it with the object's rotation.
        /// </summary>
        public override Bounds bounds =>
            new Bounds(Center, new Vector3(Math.Abs(size.x * transform.lossyScale.x), Math.Abs(size.y * transform.lossyScale.y), 0));
    }

    public partial class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        float WorldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
        public override Bounds bounds => new Bounds(Center, new Vector3(WorldRadius * 2, WorldRadius * 2, 0));
        internal override bool Overlaps(Collider2D o)
        {
            Bounds b = o.bounds;
            Vector2 c = Center;
            float nx = Mathf.Clamp(c.x, b.min.x, b.max.x), ny = Mathf.Clamp(c.y, b.min.y, b.max.y);
            if (o is CircleCollider2D oc) return Vector2.Distance(c, oc.Center) <= WorldRadius + oc.WorldRadius;
            return Vector2.Distance(c, new Vector2(nx, ny)) <= WorldRadius;
        }
        internal override float SegmentHit(Vector2 a, Vector2 b)
        {
            Vector2 d = b - a, f = a - Center;
            float r = WorldRadius;
            if (f.magnitude <= r) return 0;
            float A = d.x * d.x + d.y * d.y, B = 2 * (f.x * d.x + f.y * d.y), C = f.x * f.x + f.y * f.y - r * r;
            float disc = B * B - 4 * A * C;
            if (A < 1e-9f || disc < 0) return -1;
            float t = (-B - (float)Math.Sqrt(disc)) / (2 * A);
            return t >= 0 && t <= 1 ? t : -1;
        }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public partial class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public bool simulated = true;
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        /// <summary>
        /// The force is added to velocity as it is; Unity divides it by the mass and scales it by
        /// the time step.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force;
        public Vector2 position => transform.position;
        /// <summary>
        /// The move happens at once; Unity applies MovePosition during the next physics step.
        /// </summary>
        public void MovePosition(Vector2 p) => transform.position = new Vector3(p.x, p.y, transform.position.z);
    }

    public partial struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance, fraction;
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static partial class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        public const int AllLayers = -1;
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static Physics2D()
        {
            Engine.FixedStep += Simulate;
            Engine.Resetting += () => touching.Clear();
        }

        static IEnumerable<Collider2D> Live() =>
            Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled);

        /// <summary>
        /// The default mask here takes every layer, while Unity's Linecast skips the Ignore Raycast
        /// layer by default.
        /// </summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end) => Linecast(start, end, AllLayers);
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) => LinecastAll(start, end, layerMask).FirstOrDefault();
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end) => LinecastAll(start, end, AllLayers);
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask)
        {
            float length = Vector2.Distance(start, end);
            return Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0)
                .Select(c => (c, t: c.SegmentHit(start, end))).Where(h => h.t >= 0).OrderBy(h => h.t)
                .Select(h => new RaycastHit2D { collider = h.c, fraction = h.t, distance = h.t * length, point = start + (end - start) * h.t })
                .ToArray();
        }

        /// <summary>Moves dynamic bodies, then raises OnTriggerEnter2D/Exit2D when colliders, one of them
        /// a trigger and one with a Rigidbody2D, start or stop overlapping.</summary>
        static void Simulate()
        {
            // Only dynamic bodies move, so kinematic bodies ignore their velocity, unlike Unity;
            // there is no collision response, no OnCollision messages and no OnTriggerStay2D.
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>().Where(r => r.simulated && r.bodyType == RigidbodyType2D.Dynamic))
            {
                rb.velocity += gravity * rb.gravityScale * Time.fixedDeltaTime;
                rb.transform.position += (Vector3)(rb.velocity * Time.fixedDeltaTime);
            }
            List<Collider2D> all = Live().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in all.Where(c => c.attachedRigidbody != null && c.attachedRigidbody.simulated))
                foreach (Collider2D b in all)
                {
                    if (a == b || !(a.isTrigger || b.isTrigger) || a.attachedRigidbody == b.attachedRigidbody) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    if (now.Contains(key) || !a.Overlaps(b)) continue;
                    now.Add(key);
                }
            foreach (var (a, b) in now.Where(k => !touching.Contains(k)).ToList()) Tell(a, b, "OnTriggerEnter2D");
            foreach (var (a, b) in touching.Where(k => !now.Contains(k)).ToList()) Tell(a, b, "OnTriggerExit2D");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Tell(Collider2D a, Collider2D b, string message)
        {
            if (a && b) { Send(a, b, message); Send(b, a, message); }
        }
        static void Send(Collider2D self, Collider2D other, string message)
        {
            if (!self || !other) return;
            // Disabled scripts are skipped, while Unity sends trigger messages to disabled
            // MonoBehaviours as well.
            foreach (MonoBehaviour m in self.gameObject.GetComponents<MonoBehaviour>().Where(m => m.isActiveAndEnabled))
                Engine.Send(m, message, other);
        }
    }
}

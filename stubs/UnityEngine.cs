/*
 * Stand-in for the Unity engine (UnityEngine and UnityEngine.UI), the host that is not rebuilt here.
 * It holds only the members that the project calls, as plain objects: a GameObject tree whose
 * objects all carry a RectTransform, components, and FrameLoop, which does the engine's part of
 * stepping started coroutines one frame at a time, advancing Time.time and destroying objects at
 * the end of the frame. Nothing is drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Object.Destroy accepts any Object, including a component, whereas this stub casts
    /// its argument to GameObject, so destroying a component or any other Object throws an
    /// InvalidCastException.
    /// </summary>
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0f, 0f);
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }
        public override string ToString() => $"({x:F1}, {y:F1})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1f, 1f, 1f);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 1f / 60f;
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public class Object
    {
        public string name;
        static readonly List<GameObject> toDestroy = new List<GameObject>();

        /// <summary>Destroys a GameObject at the end of the current frame, as the engine does.</summary>
        public static void Destroy(Object obj) => toDestroy.Add((GameObject)obj);

        internal static void DestroyPending()
        {
            foreach (GameObject lObject in toDestroy)
            {
                lObject.transform.SetParent(null);
                lObject.MarkDestroyed();
            }
            toDestroy.Clear();
        }
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            // Only destruction ends a coroutine in this stub; Unity also stops a MonoBehaviour's
            // coroutines when its GameObject is deactivated, but SetActive(false) here leaves them
            // running.
            transform = AddComponent<RectTransform>();
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T lComponent = new T { gameObject = this };
            components.Add(lComponent);
            return lComponent;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        internal void MarkDestroyed()
        {
            destroyed = true;
            for (int i = 0; i < transform.childCount; i++)
                transform.GetChild(i).gameObject.MarkDestroyed();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>Looks at this object, then depth first at its active children.</summary>
        public T GetComponentInChildren<T>()
        {
            T lFound = GetComponent<T>();
            for (int i = 0; lFound == null && i < transform.childCount; i++)
            {
                if (transform.GetChild(i).gameObject.activeSelf)
                    lFound = transform.GetChild(i).GetComponentInChildren<T>();
            }
            return lFound;
        }
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>Finds a child, active or not, by name or by a path such as "a/b".</summary>
        public Transform Find(string path)
        {
            Transform lFound = this;
            foreach (string lName in path.Split('/'))
                lFound = lFound?.children.Find(c => c.gameObject.name == lName);
            return lFound;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Vector2 sizeDelta { get; set; }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
    }

    public class Texture2D : Object
    {
        readonly Color[] pixels;
        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }

    public class MonoBehaviour : Component
    {
        /// <summary>Runs the routine up to its first yield now, then one step a frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine lCoroutine = new Coroutine { owner = this, routine = routine };
            if (routine.MoveNext())
                FrameLoop.running.Add(lCoroutine);
            return lCoroutine;
        }
    }

    /// <summary>The engine's frame loop; any value a coroutine yields waits one frame.</summary>
    public static class FrameLoop
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        public static bool Idle => running.Count == 0;

        public static void Step()
        {
            Time.time += Time.deltaTime;
            foreach (Coroutine lCoroutine in running.ToList())
            {
                // The tests open FicheRando sheets through Program on a canvas of their own, drive
                // the stubbed frame loop until no coroutine is left, then read the built hierarchy
                // by child path. They check the labels and sprites of the blocs, which blocs are
                // hidden, the open and close slides, the QR code, the registration with the
                // simulation, download and 3D modules, and the printed output of Program.Main.
                // Time.time, the running coroutines and the application's modules are static and
                // live across tests, so the tests run one at a time and each one opens its own
                // sheets.
                if (lCoroutine.owner.gameObject.destroyed || !lCoroutine.routine.MoveNext())
                    running.Remove(lCoroutine);
            }
            Object.DestroyPending();
        }

        public static void Run(int maxFrames = 1000)
        {
            for (int i = 0; i < maxFrames && !Idle; i++)
                Step();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture2D texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; }
        public int fontSize { get; set; } = 14;
    }
}

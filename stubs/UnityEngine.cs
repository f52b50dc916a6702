// Stand-in for the Unity engine (not Unity's code): objects, the scene, the lifecycle and the frame
// loop that the game's scripts run on. Only the members that src/ and the start program call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>A deep copy of the object and its children, placed in the scene; Awake runs on the copy.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = CopyTree(original, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    // Every field keeps its value; references into the copied tree point at the copy.
                    for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                    {
                        // Every instance field is copied, private and non-serialized ones too, and
                        // Dictionary<string, bool> values get a fresh dictionary; Unity's
                        // Instantiate copies only serialized fields, so the others start from
                        // their initializers there.
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            object v = f.GetValue(from);
                            if (v is Dictionary<string, bool> d) v = new Dictionary<string, bool>(d);
                            else if (v != null && map.TryGetValue(v, out object mapped)) v = mapped;
                            f.SetValue(pair.Value, v);
                        }
                    }
                }
            }
            if (EngineLoop.loaded) EngineLoop.Awake(map.Values.OfType<MonoBehaviour>());
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<object, object> map)
        {
            // The copy keeps the original's name unchanged; Unity's Instantiate appends "(Clone)",
            // so GameObject.Find by the template's name can match a copy here but not in Unity.
            var copy = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.SetActive(original.activeSelf);
            Transform from = original.transform, to = copy.transform;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.rotation = from.rotation;
            if (from is RectTransform rect) ((RectTransform)to).sizeDelta = rect.sizeDelta;
            map[original] = copy;
            map[from] = to;
            foreach (Component c in original.components)
            {
                if (!(c is Transform)) map[c] = copy.AddComponent(c.GetType());
            }
            foreach (Transform child in from.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(to);
            }
            return copy;
        }

        /// <summary>Removes the object and its children at the end of the frame.</summary>
        public static void Destroy(GameObject obj)
        {
            // This only queues the object, and nothing is called on its behaviours when it goes,
            // whereas Unity calls OnDisable and OnDestroy on them.
            EngineLoop.toDestroy.Add(obj);
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab, destroyed;
        bool active = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform)) AddComponent(t);
            }
            EngineLoop.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>In the scene: not destroyed and not part of a prefab that the start program keeps aside.</summary>
        internal bool inScene => !destroyed && (transform.parent == null ? !isPrefab : transform.parent.gameObject.inScene);

        public void SetActive(bool value)
        {
            // This only sets the flag: no OnEnable or OnDisable runs, and a first Awake waits for
            // the next Step, whereas Unity's SetActive runs these callbacks at once.
            active = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            // Outside Instantiate, Awake for a new behaviour waits for Load or the next Step;
            // Unity's AddComponent calls Awake at once on an active object.
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b) EngineLoop.behaviours.Add(b);
            return c;
        }

        /// <summary>The first active scene object of that name.</summary>
        public static GameObject Find(string name)
        {
            return EngineLoop.objects.FirstOrDefault(o => o.name == name && o.inScene && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine up to its first yield now; the frame loop resumes it after Update.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var r = new EngineLoop.Routine { owner = this, body = routine };
            if (EngineLoop.Advance(r)) EngineLoop.routines.Add(r);
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        internal Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            // Parent rotations play no part, only parent positions and scales; Unity's world
            // position also turns the local position by each parent's rotation.
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                if (parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 s = parent.lossyScale, d = value - parent.position;
                localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            }
        }

        /// <summary>Moves under a new parent and keeps the world position.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            // Only the world position is kept: localScale stays as it was, so the world scale
            // changes with the new parent, whereas Unity's SetParent keeps the world scale too.
            position = world;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Input
    {
        /// <summary>Set by the start program before each frame.</summary>
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        static bool down, up, held;

        /// <summary>
        /// Only button 0 is tracked, so any other button always reads false; Unity also reports the
        /// right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        internal static void NextFrame()
        {
            down = mouseHeld && !held;
            up = !mouseHeld && held;
            held = mouseHeld;
        }
    }

    /// <summary>
    /// The player loop for the start program and the tests: loads the scene, runs frames and keeps
    /// the log of what the game reported.
    /// </summary>
    public static class EngineLoop
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float resumeAt;
            public int frame;
        }

        public static readonly List<string> log = new List<string>();
        public static readonly string[] layerNames = new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" }.Concat(new string[26]).ToArray();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>(), started = new HashSet<MonoBehaviour>();
        internal static bool loaded;
        static int frameCount;

        /// <summary>A coroutine or a tween is still running.</summary>
        public static bool Pending => routines.Count > 0 || LeanTween.pending;

        /// <summary>An empty scene, time 0 and an empty PlayerPrefs store.</summary>
        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            toDestroy.Clear();
            awoken.Clear();
            started.Clear();
            log.Clear();
            loaded = false;
            frameCount = 0;
            Time.time = Time.deltaTime = 0;
            Input.mouseHeld = false;
            Input.NextFrame();
            Application.targetFrameRate = -1;
            PlayerPrefs.Load(null);
            LeanTween.tweens.Clear();
            GameAnalyticsSDK.GameAnalytics.events.Clear();
            IronSource.Agent.interstitialsShown = 0;
        }

        /// <summary>Keeps a template out of the scene until it is instantiated.</summary>
        public static void MakePrefab(GameObject template)
        {
            template.isPrefab = true;
        }

        /// <summary>Loads the scene: Awake on every behaviour of the active objects.</summary>
        public static void Load()
        {
            loaded = true;
            Awake(behaviours.ToArray());
        }

        internal static void Awake(IEnumerable<MonoBehaviour> list)
        {
            foreach (MonoBehaviour b in list)
            {
                if (b.gameObject.inScene && b.gameObject.activeInHierarchy && awoken.Add(b)) Call(b, "Awake");
            }
        }

        /// <summary>One frame: Start and Update, coroutines, tweens, then the destroys of the frame.</summary>
        public static void Step(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.NextFrame();
            MonoBehaviour[] live = behaviours.Where(b => b.gameObject.inScene && b.gameObject.activeInHierarchy).ToArray();
            Awake(live);
            foreach (MonoBehaviour b in live)
            {
                if (b.enabled && started.Add(b)) Call(b, "Start");
            }
            foreach (MonoBehaviour b in live)
            {
                if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");
            }
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner.gameObject.destroyed) routines.Remove(r);
                else if (r.frame < frameCount && Time.time >= r.resumeAt && !Advance(r)) routines.Remove(r);
            }
            LeanTween.update(deltaTime);
            foreach (GameObject go in toDestroy.ToArray())
            {
                go.transform.SetParent(null);
                Remove(go);
            }
            toDestroy.Clear();
        }

        static void Remove(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            behaviours.RemoveAll(b => b.gameObject == go);
            foreach (Transform child in go.transform.children) Remove(child.gameObject);
        }

        internal static bool Advance(Routine r)
        {
            try
            {
                if (!r.body.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Error(e);
                return false;
            }
            r.frame = frameCount;
            r.resumeAt = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            return true;
        }

        static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try
            {
                m?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Error(e.InnerException);
            }
        }

        internal static void Log(string line)
        {
            log.Add(line);
        }

        /// <summary>An exception from a script's callback is reported and the frame goes on.</summary>
        internal static void Error(Exception e)
        {
            Console.Error.WriteLine(e);
        }
    }
}

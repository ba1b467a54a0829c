// Stand-in for the Unity engine's player loop, which the host drives: Engine.Step(seconds) runs one
// frame, Engine.Reset() starts clean. Nothing is rendered, animated or simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Behaviour> waitingForAwake = new List<Behaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int awakeHeld;
        internal static int frame;
        static float fixedTimeLeft;
        static string sceneToLoad;
        static AsyncOperation sceneLoad;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float resumeAt;
            public bool realtime;
            public int frame;
        }

        /// <summary>
        /// One frame: Start, the fixed steps with their contacts, Update, coroutines, LateUpdate,
        /// OnAnimatorIK, OnGUI, then the due destroys and a requested scene load.
        /// </summary>
        public static void Step(float seconds)
        {
            frame++;
            Time.unscaledDeltaTime = seconds;
            Time.realtimeSinceStartup += seconds;
            float delta = seconds * Time.timeScale;
            Time.deltaTime = delta;
            Time.time += delta;
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.awoken && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Invoke(b, "Start", null);
                }
            }
            fixedTimeLeft += delta;
            // Every owed fixed step runs, however many there are; Unity limits this catch-up per
            // frame with Time.maximumDeltaTime, and this loop has no such limit.
            while (fixedTimeLeft >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                Physics.UpdateContacts();
            }
            Time.deltaTime = delta;
            CallAll("Update");
            RunRoutines();
            CallAll("LateUpdate");
            foreach (Behaviour b in behaviours.ToArray())
            {
                // Every started script on an object with an Animator gets OnAnimatorIK once, with
                // layer 0; Unity calls it only for layers whose IK Pass is on, once for each such
                // layer.
                if (b.started && b.isActiveAndEnabled && b is MonoBehaviour && b.GetComponent<Animator>())
                {
                    Invoke(b, "OnAnimatorIK", 0);
                }
            }
            GUI.DrawnTextures.Clear();
            // OnGUI runs once per frame here, while Unity calls it once for each GUI event, so
            // several times per frame.
            CallAll("OnGUI");
            Input.EndFrame();
            foreach (KeyValuePair<Object, float> pair in destroys.ToArray())
            {
                if (pair.Value <= Time.time)
                {
                    destroys.Remove(pair);
                    DestroyNow(pair.Key);
                }
            }
            LoadRequestedScene();
        }

        /// <summary>
        /// Destroys every object and sets time, input and contacts back to their start.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                DestroyNow(go);
            }
            routines.Clear();
            destroys.Clear();
            kept.Clear();
            waitingForAwake.Clear();
            sceneToLoad = null;
            fixedTimeLeft = 0f;
            Time.time = 0f;
            Time.realtimeSinceStartup = 0f;
            Time.timeScale = 1f;
            Input.Clear();
            Physics.Clear();
        }

        static void CallAll(string methodName)
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Invoke(b, methodName, null);
                }
            }
        }

        static MethodInfo FindMethod(Type type, string methodName)
        {
            string key = type.FullName + ":" + methodName;
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = Array.Find(t.GetMethods(flags), m => m.Name == methodName && m.GetParameters().Length <= 1);
                }
                methods[key] = method;
            }
            return method;
        }

        /// <summary>
        /// Calls the named method, private ones too; an exception is printed and the frame goes on,
        /// as in Unity's console.
        /// </summary>
        static bool Invoke(Behaviour b, string methodName, object argument)
        {
            MethodInfo method = FindMethod(b.GetType(), methodName);
            if (method == null)
            {
                return false;
            }
            try
            {
                method.Invoke(b, method.GetParameters().Length == 1 ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
            return true;
        }

        internal static bool SendMessage(GameObject go, string methodName, object argument)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    received |= Invoke(b, methodName, argument);
                }
            }
            return received;
        }

        internal static void Register(Behaviour b)
        {
            behaviours.Add(b);
            if (b.gameObject.activeInHierarchy)
            {
                Awaken(b);
            }
        }

        /// <summary>
        /// The object has become active in the hierarchy: scripts never awoken get Awake.
        /// </summary>
        internal static void Activated(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b)
                {
                    Awaken(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Activated(child.gameObject);
                }
            }
        }

        static void Awaken(Behaviour b)
        {
            if (b.awoken || b.destroyed)
            {
                return;
            }
            if (awakeHeld > 0)
            {
                waitingForAwake.Add(b);
                return;
            }
            b.awoken = true;
            // Only Awake is sent; unlike Unity, no OnEnable follows it for an enabled script.
            Invoke(b, "Awake", null);
        }

        /// <summary>
        /// While a scene is built or an object copied, Awake waits until every field is in place,
        /// as when Unity loads serialized objects.
        /// </summary>
        static void ReleaseAwake()
        {
            if (--awakeHeld > 0)
            {
                return;
            }
            Behaviour[] waiting = waitingForAwake.ToArray();
            waitingForAwake.Clear();
            foreach (Behaviour b in waiting)
            {
                if (b.gameObject.activeInHierarchy)
                {
                    Awaken(b);
                }
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            if (Advance(routine))
            {
                routines.Add(routine);
            }
        }

        /// <summary>
        /// The owner's coroutines end before their next step.
        /// </summary>
        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Routine routine in routines)
            {
                if (routine.owner == owner)
                {
                    routine.owner = null;
                }
            }
        }

        static bool Advance(Routine routine)
        {
            routine.frame = frame;
            try
            {
                if (!routine.body.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return false;
            }
            object current = routine.body.Current;
            routine.realtime = current is WaitForSecondsRealtime;
            routine.resumeAt = 0f;
            // Only these two wait types delay a coroutine; any other yielded value, a nested
            // coroutine included, resumes it in the next frame's pass, whereas Unity waits until a
            // nested coroutine ends.
            if (current is WaitForSeconds wait)
            {
                routine.resumeAt = Time.time + wait.seconds;
            }
            else if (current is WaitForSecondsRealtime realtimeWait)
            {
                routine.resumeAt = Time.realtimeSinceStartup + realtimeWait.seconds;
            }
            return true;
        }

        /// <summary>
        /// A coroutine ends with its object, or when the object goes inactive.
        /// </summary>
        static void RunRoutines()
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.owner || !routine.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(routine);
                    continue;
                }
                float now = routine.realtime ? Time.realtimeSinceStartup : Time.time;
                if (routine.frame == frame || now < routine.resumeAt - 1e-4f)
                {
                    continue;
                }
                if (!Advance(routine))
                {
                    routines.Remove(routine);
                }
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj)
            {
                destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                // No OnDisable or OnDestroy is sent to the scripts being destroyed, unlike Unity,
                // which calls them.
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                    if (c is Behaviour b)
                    {
                        behaviours.Remove(b);
                    }
                }
                Transform parent = go.transform.parentTransform;
                if (!ReferenceEquals(parent, null))
                {
                    parent.children.Remove(go.transform);
                }
                objects.Remove(go);
                kept.Remove(go);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                if (component is Behaviour b)
                {
                    behaviours.Remove(b);
                }
            }
            obj.destroyed = true;
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // The root of whatever object is given is kept; Unity's DontDestroyOnLoad works only
            // on root objects and leaves a child to be destroyed with its scene.
            kept.Add(go.transform.root.gameObject);
        }

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            awakeHeld++;
            GameObject copy = Copy(source, null, copies);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = position.HasValue ? rotation : source.transform.rotation;
            foreach (Object value in copies.Values)
            {
                if (value is Component c)
                {
                    Remap(c, copies);
                }
            }
            ReleaseAwake();
            return (T)copies[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelf;
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            Transform t = copy.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            foreach (Component c in source.components.ToArray())
            {
                if (c is Transform)
                {
                    continue;
                }
                Component clone = (Component)c.CloneMembers();
                clone.gameObject = copy;
                clone.OnCloned();
                copy.components.Add(clone);
                copies[c] = clone;
                if (clone is Behaviour b)
                {
                    b.awoken = false;
                    b.started = false;
                    Register(b);
                }
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                Copy(child.gameObject, t, copies);
            }
            return copy;
        }

        /// <summary>
        /// Fields that point into the copied hierarchy point at the copies, as in Unity.
        /// </summary>
        static void Remap(Component c, Dictionary<Object, Object> copies)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    if (typeof(Object).IsAssignableFrom(field.FieldType) && field.GetValue(c) is Object value && copies.TryGetValue(value, out Object copy))
                    {
                        field.SetValue(c, copy);
                    }
                }
            }
        }

        internal static AsyncOperation RequestScene(string sceneName)
        {
            sceneToLoad = sceneName;
            sceneLoad = new AsyncOperation();
            return sceneLoad;
        }

        /// <summary>
        /// Every object not kept by DontDestroyOnLoad goes, then sceneLoaded lets the host build the
        /// new scene; its scripts wake once it is built.
        /// </summary>
        static void LoadRequestedScene()
        {
            if (sceneToLoad == null)
            {
                return;
            }
            string sceneName = sceneToLoad;
            AsyncOperation operation = sceneLoad;
            sceneToLoad = null;
            foreach (GameObject go in objects.ToArray())
            {
                if (ReferenceEquals(go.transform.parentTransform, null) && !kept.Contains(go))
                {
                    DestroyNow(go);
                }
            }
            awakeHeld++;
            try
            {
                SceneManager.Loaded(sceneName);
            }
            finally
            {
                ReleaseAwake();
            }
            operation.isDone = true;
        }
    }
}

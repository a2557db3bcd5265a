// Stand-in for the Unity engine's player loop. The host (the example, the tests) plays the
// engine's part through this class: it loads a scene, steps frames, sends the messages that
// physics would send, and restarts the "process".
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static List<Component> pendingWake;
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static GameObject prefabs;
        static string folder = Path.Combine(Environment.CurrentDirectory, "UnityData");

        /// <summary>Exceptions thrown by scripts: logged and kept, and the frame goes on, as in Unity.</summary>
        public static List<Exception> errors = new List<Exception>();

        /// <summary>The folder under which persistentDataPath, temporaryCachePath and dataPath lie.
        /// Setting it reads that folder's saved PlayerPrefs, as a process start would.</summary>
        public static string dataFolder
        {
            get { return folder; }
            set
            {
                folder = value;
                PlayerPrefs.Load();
            }
        }

        /// <summary>A prefab: an asset, kept out of the scene, that Object.Instantiate copies into it.</summary>
        public static GameObject NewPrefab(string name)
        {
            if (prefabs == null)
            {
                prefabs = new GameObject("[Prefabs]");
                prefabs.SetActive(false);
            }
            GameObject prefab = new GameObject(name);
            prefab.transform.SetParent(prefabs.transform, false);
            return prefab;
        }

        /// <summary>Builds a scene: Awake and OnEnable wait until build returns, so fields set in
        /// build are in place when they run, as for a scene that Unity loads.</summary>
        public static void Load(Action build)
        {
            List<Component> outer = pendingWake;
            pendingWake = new List<Component>();
            try
            {
                build();
            }
            finally
            {
                List<Component> wake = pendingWake;
                pendingWake = outer;
                foreach (Component c in wake)
                {
                    Wake(c);
                }
            }
        }

        /// <summary>Runs one frame of dt seconds: Start, Update, coroutines, LateUpdate, then
        /// destruction of the objects whose time has come.</summary>
        public static void Step(float dt = 1f / 60f)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Time.realtimeSinceStartup += dt;
            Time.frameCount++;
            foreach (MonoBehaviour m in Live())
            {
                if (!m.started && m.isActiveAndEnabled)
                {
                    m.started = true;
                    Send(m, "Start");
                }
            }
            foreach (MonoBehaviour m in Live())
            {
                if (m.started && m.isActiveAndEnabled)
                {
                    Send(m, "Update");
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(c);
                }
                else if (Time.frameCount >= c.resumeFrame && Time.time >= c.resumeTime)
                {
                    Advance(c);
                }
            }
            foreach (MonoBehaviour m in Live())
            {
                if (m.started && m.isActiveAndEnabled)
                {
                    Send(m, "LateUpdate");
                }
            }
            foreach (KeyValuePair<Object, float> d in doomed.ToArray())
            {
                if (Time.time >= d.Value)
                {
                    doomed.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            Input.EndFrame();
        }

        /// <summary>Steps frames of dt seconds until the given game time has passed or the
        /// application asked to quit.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            float end = Time.time + seconds - dt / 2f;
            while (Time.time < end && !Application.quitRequested)
            {
                Step(dt);
            }
        }

        /// <summary>Ends the "process": every object goes, time, input and quit state start over,
        /// and PlayerPrefs are read back from disk, as when the game starts again.</summary>
        public static void Restart()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            prefabs = null;
            coroutines.Clear();
            doomed.Clear();
            errors.Clear();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
            Input.Clear();
            Application.quitRequested = false;
            Application.lastURL = null;
            PlayerPrefs.Load();
        }

        /// <summary>Sets a finger's touch for the coming frames. Began and Moved become Stationary
        /// after a frame; an Ended touch is gone after the frame that saw it.</summary>
        public static void Touch(int fingerId, Vector2 position, TouchPhase phase)
        {
            Input.Set(new Touch { fingerId = fingerId, position = position, phase = phase });
        }

        /// <summary>Sends a trigger message (OnTriggerEnter, OnTriggerStay, OnTriggerExit) about
        /// other to every script on self's object, as physics does when two colliders meet.</summary>
        public static void Trigger(string message, Component self, Collider other)
        {
            if (self.gameObject.activeInHierarchy)
            {
                self.gameObject.SendMessage(message, other);
            }
        }

        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is MonoBehaviour m && m.awoken && !m.destroyed)
                        {
                            list.Add(m);
                        }
                    }
                }
            }
            return list;
        }

        internal static void Wake(Component c)
        {
            if (pendingWake != null)
            {
                pendingWake.Add(c);
                return;
            }
            if (c.awoken || c.destroyed || !c.gameObject.activeInHierarchy)
            {
                return;
            }
            c.awoken = true;
            if (c is MonoBehaviour m)
            {
                Send(m, "Awake");
                if (m.enabled && !m.destroyed)
                {
                    Send(m, "OnEnable");
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!c.awoken)
                {
                    Wake(c);
                }
                else if (c is MonoBehaviour m && m.enabled)
                {
                    Send(m, nowActive ? "OnEnable" : "OnDisable");
                }
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    ActiveChanged(child.gameObject, nowActive);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float when)
        {
            doomed.Add(new KeyValuePair<Object, float>(obj, when));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is Component c && !(obj is Transform))
            {
                if (c is MonoBehaviour m && m.awoken)
                {
                    if (m.isActiveAndEnabled)
                    {
                        Send(m, "OnDisable");
                    }
                    Send(m, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                StopCoroutines(c as MonoBehaviour);
            }
            else if (obj is GameObject go)
            {
                foreach (Transform child in go.transform)
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component k in go.components.ToArray())
                {
                    DestroyNow(k);
                }
                go.transform.SetParent(null, true);
                go.destroyed = true;
                go.transform.destroyed = true;
                objects.Remove(go);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            coroutines.RemoveAll(c => c.owner == owner);
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                coroutines.Remove(c);
                return;
            }
            c.resumeFrame = Time.frameCount + 1;
            c.resumeTime = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }

        /// <summary>Calls a message method found by name on the script, whatever its access, as
        /// the engine does. Scripts without that method are skipped.</summary>
        internal static void Send(MonoBehaviour m, string name, object arg = null)
        {
            Type type = m.GetType();
            string key = type.FullName + "." + name;
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (mi.Name == name && mi.GetParameters().Length <= 1)
                        {
                            method = mi;
                            break;
                        }
                    }
                }
                methods[key] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(m, method.GetParameters().Length == 0 ? null : new object[] { arg });
                if (result is IEnumerator routine)
                {
                    StartCoroutine(m, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        static void Report(Exception e)
        {
            errors.Add(e);
            Console.Error.WriteLine(e);
        }
    }
}

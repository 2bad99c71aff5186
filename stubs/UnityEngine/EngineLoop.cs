// Part of the engine stand-in: the player loop that a host (the start program or a test)
// advances one frame at a time, with Unity's message order: Start before the first Update,
// Update, invokes and coroutines, LateUpdate, destroys, end-of-frame coroutines, level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's player loop, frames run only when the host calls Frame, Frames or RunUntil,
    /// and each one adds the same FrameStep of game time, where Unity's frame times vary.
    /// </summary>
    public static class EngineLoop
    {
        private class PendingInvoke
        {
            internal MonoBehaviour target;
            internal string methodName;
            internal float time;
            internal float repeatRate;
        }

        private static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static string pendingLevel;
        private static bool pendingAdditive;

        /// <summary>Seconds of game time that each frame adds.</summary>
        public static float FrameStep = 0.05f;

        /// <summary>Exceptions thrown by scripts during messages, logged as Unity logs them.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Registers the code that builds a scene, run by Application.LoadLevel(name).</summary>
        public static void RegisterScene(string name, Action builder)
        {
            sceneBuilders[name] = builder;
        }

        /// <summary>
        /// Destroys every object, as quitting does (OnDisable and OnDestroy are sent), drops the
        /// coroutines and invokes and starts the clock again.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.destroyed && go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            foreach (GameObject go in scene.ToArray())
            {
                foreach (Transform t in GameObject.AllInTree(go.transform))
                {
                    t.gameObject.destroyed = true;
                    foreach (Component c in t.gameObject.components)
                    {
                        c.destroyed = true;
                    }
                }
            }
            scene.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            sceneBuilders.Clear();
            Exceptions.Clear();
            pendingLevel = null;
            Time.Reset();
            Application.Reset();
            Screen.Reset();
            PlayerPrefs.Reload();
            Resources.ClearCache();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        /// <summary>Advances frames until the condition holds; false if it still fails after maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Frame();
            }
            return condition();
        }

        /// <summary>
        /// Unlike Unity, no FixedUpdate or physics step is run here; a frame sends only Start,
        /// Update and LateUpdate, runs invokes, coroutines and destroys, and loads any pending
        /// level.
        /// </summary>
        public static void Frame()
        {
            Time.Advance(FrameStep);
            RunStarts();
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.started && mb.isLive)
                {
                    Messenger.Call(mb, "Update", null);
                }
            }
            RunInvokes();
            RunCoroutines(false);
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.started && mb.isLive)
                {
                    Messenger.Call(mb, "LateUpdate", null);
                }
            }
            RunDestroys();
            RunCoroutines(true);
            RunDestroys();
            RunLevelLoad();
        }

        /// <summary>Sends OnApplicationPause to every live script, as the device does.</summary>
        public static void ApplicationPause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
        }

        /// <summary>Sends OnApplicationQuit to every live script, then writes PlayerPrefs, as Unity does on quitting.</summary>
        public static void ApplicationQuit()
        {
            Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        private static void Broadcast(string message, object value)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                Messenger.Call(mb, message, value);
            }
        }

        internal static void ReportException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static void Register(GameObject go)
        {
            scene.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return scene.Where(go => !go.destroyed).ToArray();
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && !mb.destroyed && mb.enabled)
                        {
                            list.Add(mb);
                        }
                    }
                }
            }
            return list;
        }

        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in LiveBehaviours())
                {
                    if (!mb.started && mb.isLive)
                    {
                        mb.started = true;
                        any = true;
                        Messenger.Call(mb, "Start", null);
                    }
                }
            }
        }

        /// <summary>Sends Awake, OnEnable and OnDisable to the scripts of a tree whose state changed.</summary>
        internal static void RefreshTree(GameObject root)
        {
            if (root.isAsset || root.destroyed)
            {
                return;
            }
            foreach (Transform t in GameObject.AllInTree(root.transform))
            {
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    RefreshComponent(c);
                }
            }
        }

        internal static void RefreshComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.destroyed || mb.owner == null || mb.owner.isAsset)
            {
                return;
            }
            bool active = mb.owner.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Messenger.Call(mb, "Awake", null);
            }
            if (active && mb.enabled && !mb.onEnableSent && !mb.destroyed)
            {
                mb.onEnableSent = true;
                Messenger.Call(mb, "OnEnable", null);
            }
            else if ((!active || !mb.enabled) && mb.onEnableSent)
            {
                mb.onEnableSent = false;
                if (!active)
                {
                    StopCoroutines(mb, co => true);
                }
                Messenger.Call(mb, "OnDisable", null);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> pending in destroys.ToArray())
            {
                if (pending.Value <= Time.time)
                {
                    destroys.Remove(pending);
                    if (pending.Key)
                    {
                        DestroyNow(pending.Key);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (component is Transform)
            {
                go = component.gameObject;
                component = null;
            }
            if (go != null)
            {
                List<Transform> tree = GameObject.AllInTree(go.transform);
                foreach (Transform t in tree)
                {
                    foreach (Component c in t.gameObject.components.ToArray())
                    {
                        DestroyComponent(c);
                    }
                }
                foreach (Transform t in tree)
                {
                    t.gameObject.destroyed = true;
                }
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                scene.RemoveAll(o => o.destroyed);
            }
            else if (component != null)
            {
                DestroyComponent(component);
                component.owner.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !mb.destroyed && !(mb.owner != null && mb.owner.isAsset))
            {
                if (mb.onEnableSent)
                {
                    mb.onEnableSent = false;
                    Messenger.Call(mb, "OnDisable", null);
                }
                if (mb.awoken)
                {
                    Messenger.Call(mb, "OnDestroy", null);
                }
                StopCoroutines(mb, co => true);
                invokes.RemoveAll(i => i.target == mb);
            }
            c.destroyed = true;
        }

        internal static void AddInvoke(MonoBehaviour target, string methodName, float time, float repeatRate)
        {
            invokes.Add(new PendingInvoke { target = target, methodName = methodName, time = Time.time + time, repeatRate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour target, string methodName)
        {
            invokes.RemoveAll(i => i.target == (object)target && (methodName == null || i.methodName == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour target, string methodName)
        {
            return invokes.Any(i => i.target == (object)target && i.methodName == methodName);
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke invoke in invokes.ToArray())
            {
                if (invoke.time > Time.time || !invokes.Contains(invoke))
                {
                    continue;
                }
                if (!invoke.target)
                {
                    invokes.Remove(invoke);
                    continue;
                }
                if (invoke.repeatRate > 0f)
                {
                    invoke.time += invoke.repeatRate;
                }
                else
                {
                    invokes.Remove(invoke);
                }
                if (!Messenger.Call(invoke.target, invoke.methodName, null))
                {
                    Debug.LogError("Trying to Invoke method: " + invoke.target.GetType().Name + "." + invoke.methodName + " couldn't be called.");
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner.owner == null || !owner.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner == (object)owner && which(co))
                {
                    co.finished = true;
                    coroutines.Remove(co);
                }
            }
        }

        /// <summary>Runs the routine to its next yield and notes what it waits for.</summary>
        private static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                ReportException(e);
                more = false;
            }
            if (!more || co.finished)
            {
                co.finished = true;
                coroutines.Remove(co);
                return;
            }
            object current = co.routine.Current;
            co.waitFor = current;
            co.atEndOfFrame = current is WaitForEndOfFrame;
            co.resumeFrame = Time.frameCount + 1;
            if (current is WaitForSeconds)
            {
                co.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
            }
            else if (current is IEnumerator)
            {
                co.waitFor = StartCoroutine(co.owner, (IEnumerator)current, null);
            }
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.atEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (co.waitFor is WaitForSeconds)
            {
                return Time.time >= co.resumeTime && Time.frameCount >= co.resumeFrame;
            }
            if (co.waitFor is Coroutine)
            {
                return ((Coroutine)co.waitFor).finished;
            }
            if (co.waitFor is AsyncOperation)
            {
                return ((AsyncOperation)co.waitFor).isDone;
            }
            return Time.frameCount >= co.resumeFrame;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.finished && coroutines.Contains(co) && co.owner && Ready(co, endOfFrame))
                {
                    Step(co);
                }
                else if (!co.owner)
                {
                    coroutines.Remove(co);
                }
            }
        }

        internal static void LoadLevel(string name, bool additive)
        {
            pendingLevel = name;
            pendingAdditive = additive;
        }

        private static void RunLevelLoad()
        {
            if (pendingLevel == null)
            {
                return;
            }
            string name = pendingLevel;
            bool additive = pendingAdditive;
            pendingLevel = null;
            if (!additive)
            {
                foreach (GameObject go in SceneObjects())
                {
                    if (go.transform.parent == null && !go.keptOnLoad && !go.destroyed)
                    {
                        DestroyNow(go);
                    }
                }
                Application.SetLoadedLevel(name);
            }
            Action builder;
            if (sceneBuilders.TryGetValue(name, out builder))
            {
                builder();
            }
            if (!additive)
            {
                // Unlike Unity, which sends the scene's build index, the number sent is the
                // scene's place in registration order, or 0 when the scene was never registered.
                int index = sceneBuilders.Keys.ToList().IndexOf(name);
                Broadcast("OnLevelWasLoaded", Math.Max(index, 0));
            }
        }
    }
}

// Stand-in for the Unity engine: the scene and its frame loop (Awake, Start, Update, OnDisable,
// OnDestroy, coroutines, Invoke, Destroy, scene loads), and StandIn.Host, the small loop that a
// host program drives. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class World
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double resumeAt;
            public int frame;
            public bool done;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        private static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        internal static double time;
        internal static int frame;
        internal static bool loading;
        internal static string sceneName;
        internal static Action build;
        internal static bool loadPending;

        internal static void AddToScene(GameObject go)
        {
            go.inScene = true;
            objects.Add(go);
            foreach (var child in go.transform.children)
            {
                AddToScene(child.gameObject);
            }
            Wake(go);
        }

        internal static void RemoveFromScene(GameObject go)
        {
            go.inScene = false;
            objects.Remove(go);
            foreach (var child in go.transform.children)
            {
                RemoveFromScene(child.gameObject);
            }
        }

        // Visits the object and the children that are active themselves.
        private static IEnumerable<MonoBehaviour> Active(GameObject go) =>
            go.components.OfType<MonoBehaviour>().Concat(go.transform.children.Where(c => c.gameObject.activeSelf).SelectMany(c => Active(c.gameObject)));

        internal static void Wake(GameObject go)
        {
            if (loading || !go.inScene || !go.activeInHierarchy) return;
            foreach (var mb in Active(go).Where(mb => !mb.awoken).ToList())
            {
                mb.awoken = true;
                mb.Send("Awake");
            }
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (wasActive && !go.activeInHierarchy)
            {
                foreach (var mb in Active(go).Where(mb => mb.awoken && mb.enabled).ToList())
                {
                    mb.Send("OnDisable");
                }
                StopRoutines();
            }
            else if (!wasActive)
            {
                // Reactivation only wakes behaviours that were never awoken. Unity also sends
                // OnEnable to each enabled behaviour that becomes active, and this path sends no
                // OnEnable at all.
                Wake(go);
            }
        }

        private static void StopRoutines()
        {
            foreach (var r in routines.Where(r => r.owner == null || !r.owner.gameObject.activeInHierarchy))
            {
                r.done = true;
            }
        }

        internal static void DestroyLater(Object obj, float delay) => destroys.Add((obj, time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            var go = obj as GameObject ?? ((Component)obj).gameObject;
            var targets = obj is GameObject ? All(go).ToList() : new List<Component> { (Component)obj };
            foreach (var mb in targets.OfType<MonoBehaviour>().Where(mb => mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy))
            {
                mb.Send("OnDisable");
            }
            foreach (var mb in targets.OfType<MonoBehaviour>().Where(mb => mb.awoken))
            {
                mb.Send("OnDestroy");
            }
            foreach (var component in targets)
            {
                component.destroyed = true;
            }
            if (obj is GameObject)
            {
                foreach (var t in targets.OfType<Transform>())
                {
                    t.gameObject.destroyed = true;
                    t.gameObject.inScene = false;
                    objects.Remove(t.gameObject);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else
            {
                go.components.Remove((Component)obj);
            }
            StopRoutines();
        }

        private static IEnumerable<Component> All(GameObject go) =>
            go.components.Concat(go.transform.children.SelectMany(c => All(c.gameObject))).ToList();

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator steps)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var routine = new Routine { owner = owner, steps = steps };
            Advance(routine);
            routines.Add(routine);
            return new Coroutine();
        }

        // Runs the routine to its next yield: null waits a frame, WaitForSeconds its time.
        private static void Advance(Routine r)
        {
            try
            {
                r.done = !r.steps.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                r.done = true;
            }
            r.frame = frame;
            r.resumeAt = time + (r.steps.Current is WaitForSeconds wait ? wait.seconds : 0f);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, time + delay));

        internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(call => call.owner == owner && call.method == method);

        internal static void Step(float deltaTime)
        {
            if (loadPending)
            {
                Load();
            }
            frame++;
            time += deltaTime;
            Time.deltaTime = deltaTime;
            var behaviours = Behaviours();
            foreach (var mb in behaviours.Where(mb => !mb.started))
            {
                if (mb.isActiveAndEnabled && mb != null)
                {
                    mb.started = true;
                    mb.Send("Start");
                }
            }
            foreach (var mb in behaviours)
            {
                if (mb.started && mb.isActiveAndEnabled && mb != null)
                {
                    mb.Send("Update");
                }
            }
            foreach (var call in invokes.Where(call => Due(call.at)).ToList())
            {
                invokes.Remove(call);
                if (call.owner != null)
                {
                    call.owner.Send(call.method);
                }
            }
            foreach (var r in routines.ToList())
            {
                if (!r.done && r.frame < frame && Due(r.resumeAt))
                {
                    Advance(r);
                }
            }
            routines.RemoveAll(r => r.done);
            foreach (var d in destroys.Where(d => Due(d.at)).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            foreach (var layout in Object.FindObjectsOfType<GridLayoutGroup>())
            {
                layout.Layout();
            }
        }

        private static bool Due(double at) => at <= time + 1e-6;

        private static List<MonoBehaviour> Behaviours() =>
            objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();

        internal static void Clear()
        {
            DestroyRoots(go => true);
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            time = 0;
            frame = 0;
        }

        private static void DestroyRoots(Func<GameObject, bool> which)
        {
            foreach (var go in objects.Where(go => go.transform.parent == null && which(go)).ToList())
            {
                DestroyNow(go);
            }
        }

        // Destroys what the last scene made, except what DontDestroyOnLoad keeps, builds the scene
        // again and wakes it: every Awake before any Start.
        internal static void Load()
        {
            loadPending = false;
            DestroyRoots(go => !go.keptOnLoad);
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (var go in objects.Where(go => go.transform.parent == null).ToList())
            {
                Wake(go);
            }
        }
    }
}

namespace StandIn
{
    using UnityEngine;

    /// <summary>
    /// What a host program does around the engine: loads a scene from a builder, runs frames and
    /// hands in the player's input.
    /// </summary>
    public static class Host
    {
        public static string ResourcesPath { get; set; } = "Resources";

        public static bool QuitRequested { get; internal set; }

        /// <summary>Starts afresh: clears everything, then loads the scene that build makes.</summary>
        public static void Start(string sceneName, Action build, string persistentDataPath)
        {
            World.Clear();
            QuitRequested = false;
            Application.persistentDataPath = persistentDataPath;
            World.sceneName = sceneName;
            World.build = build;
            World.Load();
        }

        /// <summary>Makes an object an asset, such as a prefab: outside the scene, given no calls and not found.</summary>
        public static T MakePrefab<T>(T prefab) where T : Object
        {
            World.RemoveFromScene(prefab is Component c ? c.gameObject : (GameObject)(Object)prefab);
            return prefab;
        }

        public static void Step(float deltaTime) => World.Step(deltaTime);

        public static void Run(float seconds, float deltaTime)
        {
            for (var end = World.time + seconds - 1e-6; World.time < end && !QuitRequested;)
            {
                World.Step(deltaTime);
            }
        }

        public static void PointerDown(IPointerDownHandler handler, Vector2 position) =>
            Guard(() => handler.OnPointerDown(new PointerEventData { position = position }));

        public static void Click(Button button) => Guard(button.onClick.Invoke);

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}

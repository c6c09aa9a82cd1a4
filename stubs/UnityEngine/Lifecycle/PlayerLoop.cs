// Stand-in for the Unity player loop: object registry, scenes, lifecycle messages (Awake..OnDisable) and the frame order.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A loaded scene, the DontDestroyOnLoad scene, or the store of assets (never loaded: nothing runs there).
    internal sealed class SceneSlot
    {
        public int buildIndex;
        public bool loaded;
        public bool dontDestroy;
    }

    internal static class PlayerLoop
    {
        /// <summary>
        /// Time moves by this fixed step once per frame (Now is s_Frame times it), while Unity's
        /// time follows the real duration of each frame.
        /// </summary>
        internal const double FrameTime = 1.0 / 60.0;

        static readonly List<GameObject> s_Objects = new List<GameObject>();        // creation order
        static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();       // creation order
        static readonly List<Behaviour> s_StartQueue = new List<Behaviour>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly HashSet<Object> s_DestroyQueued = new HashSet<Object>(ReferenceEqualityComparer.Instance);

        static readonly Dictionary<int, Action> s_Registered = new Dictionary<int, Action>();
        static readonly List<SceneSlot> s_Loaded = new List<SceneSlot>();
        static readonly List<Action> s_SceneOps = new List<Action>();
        static readonly SceneSlot s_AssetSlot = new SceneSlot { buildIndex = -1 };
        static SceneSlot s_Active, s_Building, s_DontDestroy;
        static int s_AssetDepth;

        static int s_DeferDepth;
        static List<GameObject> s_DeferredObjects;
        static List<Component> s_DeferredComponents;

        internal static int s_Frame;
        internal static double s_LevelLoadTime;
        internal static bool s_InFrame, s_PastEndOfFrame;

        internal static double Now { get { return s_Frame * FrameTime; } }

        // ---- objects and components ----

        internal static void RegisterObject(GameObject go)
        {
            go.m_Scene = CreationSlot();
            s_Objects.Add(go);
            if (s_DeferDepth > 0)
            {
                go.m_Pending = true;
                s_DeferredObjects.Add(go);
            }
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            Component c = CreateDetachedComponent(go, type);
            go.m_Components.Add(c);
            if (c is Behaviour b) s_Behaviours.Add(b);
            if (go.m_Pending) s_DeferredComponents.Add(c);
            if (c is RectTransform rt) rt.m_LastSize = rt.Size();
            return c;
        }

        // Constructs the component for go (field initializers and constructor run) without attaching it.
        internal static Component CreateDetachedComponent(GameObject go, Type type)
        {
            GameObject prev = Component.s_Constructing;
            Component.s_Constructing = go;
            try
            {
                var c = (Component)Activator.CreateInstance(type, true);
                c.m_GameObject = go;
                return c;
            }
            catch (System.Reflection.TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            finally { Component.s_Constructing = prev; }
        }

        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }

        internal static bool IsLive(GameObject go)
        {
            if (ReferenceEquals(go, null) || go.m_Destroyed) return false;
            SceneSlot s = go.Slot;
            return s != null && s.loaded;
        }

        // Live, active objects (GameObjects or their components) of the loaded scenes, in creation order.
        internal static IEnumerable<Object> FindLive(Type type)
        {
            bool wantObjects = type.IsAssignableFrom(typeof(GameObject));
            for (int i = 0; i < s_Objects.Count; i++)
            {
                GameObject go = s_Objects[i];
                if (go.m_Destroyed || !IsLive(go) || !go.activeInHierarchy) continue;
                if (wantObjects) { yield return go; continue; }
                for (int j = 0; j < go.m_Components.Count; j++)
                {
                    Component c = go.m_Components[j];
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        // ---- lifecycle ----

        // Brings one behaviour's Awake/OnEnable/OnDisable state in line with its object and enabled flag.
        internal static void Reconcile(Behaviour b)
        {
            GameObject go = b.m_GameObject;
            if (b.m_Destroyed || ReferenceEquals(go, null) || go.m_Pending || go.m_Destroying) return;
            bool active = IsLive(go) && go.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Messages.Send(b, "Awake");
                if (b.m_Destroyed || go.m_Destroying) return;
                active = IsLive(go) && go.activeInHierarchy;
            }
            bool shouldEnable = active && b.m_Enabled && b.m_Awoken;
            if (shouldEnable && !b.m_EnabledState)
            {
                b.m_EnabledState = true;
                if (!b.m_Started) s_StartQueue.Add(b);
                Messages.Send(b, "OnEnable");
            }
            else if (!shouldEnable && b.m_EnabledState)
            {
                b.m_EnabledState = false;
                Messages.Send(b, "OnDisable");
            }
            // Coroutines stop when their object is deactivated, not when the behaviour is disabled.
            if (!active && b is MonoBehaviour mb) CoroutineRunner.StopAll(mb);
        }

        internal static void ReconcileTree(GameObject go)
        {
            var objects = new List<GameObject>();
            CollectTree(go.m_Transform, objects);
            foreach (GameObject g in objects)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is Behaviour b) Reconcile(b);
        }

        static void CollectTree(Transform t, List<GameObject> into)
        {
            into.Add(t.m_GameObject);
            foreach (Transform child in t.m_Children) CollectTree(child, into);
        }

        // OnRectTransformDimensionsChange (to the awoken behaviours of a live, active object) for a rect
        // whose size changed, then for its children.
        internal static void CheckRectSize(RectTransform rt)
        {
            Vector2 size = rt.Size();
            if (Math.Abs(size.x - rt.m_LastSize.x) < 1e-4f && Math.Abs(size.y - rt.m_LastSize.y) < 1e-4f) return;
            rt.m_LastSize = size;
            GameObject g = rt.m_GameObject;
            if (!g.m_Destroyed && IsLive(g) && g.activeInHierarchy)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is Behaviour b && b.m_Awoken && !b.m_Destroyed) Messages.Send(b, "OnRectTransformDimensionsChange");
            foreach (Transform child in rt.m_Children.ToArray())
                if (child is RectTransform crt) CheckRectSize(crt);
        }

        // Objects created until EndDefer wait for their Awake/OnEnable; then they run in creation order.
        internal static void BeginDefer()
        {
            if (s_DeferDepth++ == 0)
            {
                s_DeferredObjects = new List<GameObject>();
                s_DeferredComponents = new List<Component>();
            }
        }

        internal static void EndDefer()
        {
            if (--s_DeferDepth > 0) return;
            List<GameObject> objects = s_DeferredObjects;
            List<Component> components = s_DeferredComponents;
            s_DeferredObjects = null;
            s_DeferredComponents = null;
            foreach (GameObject go in objects) go.m_Pending = false;
            foreach (Component c in components)
                if (c is Behaviour b) Reconcile(b);
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj)
        {
            if (s_DestroyQueued.Add(obj)) s_DestroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            // Any Object that is neither a GameObject nor a Component is only flagged as
            // destroyed, with no OnDisable or OnDestroy message, whereas Unity sends those
            // messages to a ScriptableObject when it is destroyed.
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Component c) DestroyComponent(c);
            else obj.m_Destroyed = true;
        }

        // OnDisable (where enabled) over the hierarchy, then OnDestroy (where awoken), then it is gone.
        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed || go.m_Destroying) return;
            var objects = new List<GameObject>();
            CollectTree(go.m_Transform, objects);
            foreach (GameObject g in objects) g.m_Destroying = true;
            foreach (GameObject g in objects)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is Behaviour b) Disable(b);
            foreach (GameObject g in objects)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is Behaviour b && b.m_Awoken) Messages.Send(b, "OnDestroy");
            Transform parent = go.m_Transform.m_Parent;
            if (parent != null) RemoveRef(parent.m_Children, go.m_Transform);
            foreach (GameObject g in objects)
            {
                foreach (Component c in g.m_Components) c.m_Destroyed = true;
                g.m_Destroyed = true;
            }
        }

        static void Disable(Behaviour b)
        {
            if (b.m_EnabledState)
            {
                b.m_EnabledState = false;
                Messages.Send(b, "OnDisable");
            }
            if (b is MonoBehaviour mb) CoroutineRunner.StopAll(mb);
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (c is Behaviour b)
            {
                Disable(b);
                if (b.m_Awoken) Messages.Send(b, "OnDestroy");
            }
            RemoveRef(c.m_GameObject.m_Components, c);
            c.m_Destroyed = true;
        }

        static void FlushDestroyQueue()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object[] batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                s_DestroyQueued.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        internal static void MarkDontDestroy(GameObject go)
        {
            if (!IsLive(go)) return;
            if (s_DontDestroy == null)
            {
                s_DontDestroy = new SceneSlot { buildIndex = -1, loaded = true, dontDestroy = true };
                s_Loaded.Add(s_DontDestroy);
            }
            go.m_Scene = s_DontDestroy;
        }

        // ---- scenes ----

        // Objects go to the asset store inside Host.Asset, to the scene being built, else to the active scene.
        static SceneSlot CreationSlot()
        {
            if (s_AssetDepth > 0) return s_AssetSlot;
            if (s_Building != null) return s_Building;
            if (s_Active == null || !s_Active.loaded)
            {
                s_Active = new SceneSlot { buildIndex = -1, loaded = true };
                s_Loaded.Add(s_Active);
            }
            return s_Active;
        }

        internal static void RegisterScene(int buildIndex, Action build) { s_Registered[buildIndex] = build; }

        internal static bool IsRegistered(int buildIndex) { return s_Registered.ContainsKey(buildIndex); }

        internal static void LoadSceneNow(int buildIndex, bool additive)
        {
            Action build;
            if (!s_Registered.TryGetValue(buildIndex, out build))
            {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (!additive)
            {
                foreach (SceneSlot s in s_Loaded.ToArray())
                    if (!s.dontDestroy) UnloadNow(s);
                s_LevelLoadTime = Now;
            }
            var slot = new SceneSlot { buildIndex = buildIndex, loaded = true };
            s_Loaded.Add(slot);
            SceneSlot prevBuilding = s_Building;
            s_Building = slot;
            BeginDefer();
            try
            {
                try { build?.Invoke(); }
                catch (Exception e) { Debug.LogException(e); }
                finally { s_Building = prevBuilding; }
                s_Active = slot;
            }
            finally { EndDefer(); }
        }

        internal static SceneSlot FindLoaded(int buildIndex)
        {
            foreach (SceneSlot s in s_Loaded)
                if (!s.dontDestroy && s.buildIndex == buildIndex) return s;
            return null;
        }

        internal static void UnloadNow(SceneSlot slot)
        {
            if (!slot.loaded) return;
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && ReferenceEquals(go.m_Scene, slot))
                    DestroyGameObject(go);
            slot.loaded = false;
            RemoveRef(s_Loaded, slot);
            if (ReferenceEquals(s_Active, slot))
            {
                s_Active = null;
                foreach (SceneSlot s in s_Loaded)
                    if (!s.dontDestroy) s_Active = s;
            }
        }

        // Scene loads and unloads asked for in a frame complete at the start of the next one.
        internal static AsyncOperation QueueSceneOp(Action work)
        {
            s_SceneOps.Add(work);
            return new AsyncOperation();
        }

        static void RunSceneOps()
        {
            Action[] ops = s_SceneOps.ToArray();
            s_SceneOps.Clear();
            foreach (Action op in ops)
            {
                try { op(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void BuildAsset(Action build)
        {
            s_AssetDepth++;
            try { build(); }
            finally { s_AssetDepth--; }
        }

        // ---- the frame ----

        internal static void RunFrame()
        {
            s_Frame++;
            s_InFrame = true;
            s_PastEndOfFrame = false;
            try
            {
                RunSceneOps();
                Input.BeginFrame();
                Host.RaisePhysicsStep();
                RunStarts();
                SendToAll("Update");
                CoroutineRunner.ResumeFrame();
                SendToAll("LateUpdate");
                Host.RaiseGuiFrame();
                // OnGUI is sent once per frame here, while Unity calls it at least twice per
                // frame, once for the layout event and once for the repaint event.
                SendToAll("OnGUI");
                s_PastEndOfFrame = true;
                CoroutineRunner.ResumeEndOfFrame();
                FlushDestroyQueue();
            }
            finally
            {
                Input.EndFrame();
                Compact();
                s_InFrame = false;
            }
        }

        static void RunStarts()
        {
            while (s_StartQueue.Count > 0)
            {
                Behaviour[] batch = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (Behaviour b in batch)
                {
                    if (b.m_Destroyed || !b.m_EnabledState || b.m_Started) continue;
                    b.m_Started = true;
                    Messages.Send(b, "Start");
                }
            }
        }

        // Update/LateUpdate/OnGUI go to started, enabled behaviours of active objects.
        static void SendToAll(string message)
        {
            int count = s_Behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                Behaviour b = s_Behaviours[i];
                if (!b.m_Destroyed && b.m_EnabledState && b.m_Started) Messages.Send(b, message);
            }
        }

        // OnApplicationFocus/OnApplicationPause go to awoken behaviours of active objects.
        internal static void SendApplicationMessage(string message, bool value)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Destroyed || !b.m_Awoken) continue;
                GameObject go = b.m_GameObject;
                if (IsLive(go) && go.activeInHierarchy) Messages.Send(b, message, value);
            }
        }

        static void Compact()
        {
            s_Objects.RemoveAll(o => o.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        internal static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyGameObject(go);
            foreach (GameObject go in s_Objects) go.m_Destroyed = true;
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_StartQueue.Clear();
            s_DestroyQueue.Clear();
            s_DestroyQueued.Clear();
            s_Registered.Clear();
            foreach (SceneSlot s in s_Loaded) s.loaded = false;
            s_Loaded.Clear();
            s_SceneOps.Clear();
            s_Active = s_Building = s_DontDestroy = null;
            s_AssetDepth = 0;
            s_DeferDepth = 0;
            s_DeferredObjects = null;
            s_DeferredComponents = null;
            CoroutineRunner.Clear();
            s_Frame = 0;
            s_LevelLoadTime = 0;
            s_InFrame = false;
            s_PastEndOfFrame = false;
        }
    }
}

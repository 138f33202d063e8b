// Stand-in for the Unity player: the host-side plumbing that steps frames and feeds the engine stand-in.
//
// Host-side API (UnityEngine.Engine), for host/ and tests only; game code never calls it:
//   void  Engine.Reset(string persistentDataPath = null)
//           A clean engine: every object is dropped (no messages), scene and resource registrations cleared,
//           time 0 and timeScale 1, input cleared, screen 1280x720, platform Android, internetReachability
//           ReachableViaLocalAreaNetwork, Social signed out, OpenURL records, Social UI records
//           and errors cleared; PlayerPrefs reloaded from the given folder (created; null = a folder under
//           the user's home).
//   void  Engine.RegisterScene(string name, Action build)
//           SceneManager.LoadScene(name) runs build at the end of the frame, after every object not kept by
//           DontDestroyOnLoad is destroyed. While build runs, AddComponent/Instantiate run no messages; when it
//           returns, Awake then OnEnable run per component in creation order (active objects), Start before
//           their first Update. An unregistered name makes LoadScene throw.
//   void  Engine.RegisterResource(string path, Func<Object> build)
//           Resources.Load(path) returns what build returns; build runs once, at the first Load, in asset mode:
//           every GameObject it creates is an asset (no messages, not in the scene, kept through scene loads);
//           only Instantiate copies of it live.
//   void  Engine.RegisterResource(string path, Object asset)
//           A plain asset (Sprite, Mesh, AudioClip, Material, Texture2D...); a GameObject given here becomes an asset.
//           Both overloads name the asset after the path's last segment, as Unity names assets after their file.
//   void  Engine.SetAnimationLength(string name, float seconds)
//           Length of an Animator state or legacy Animation clip of that name (default 1 s).
//   A frame is 0.02 real seconds; deltaTime = 0.02 * timeScale.
//   void  Engine.Frame()              one frame: Destroys asked for between frames, Start of new components,
//                                     FixedUpdate + physics steps for the frame's scaled time, Update, coroutines
//                                     and Invokes due, animation clocks, LateUpdate, Destroys, WaitForEndOfFrame
//                                     coroutines, then a pending scene load.
//   void  Engine.Frames(int n)
//   void  Engine.RunSeconds(float seconds)      frames until that much real (unscaled) time has passed.
//   bool  Engine.RunUntil(Func<bool> done, int maxFrames = 10000)   true once done() holds (checked before each frame).
//   void  Engine.SetMouse(Vector3 position, bool leftButtonDown)
//           Input.GetMouseButtonDown/Up(0) are true for exactly the next frame after a change (no other button).
//   void  Engine.SetReachability(NetworkReachability reachability)
//   void  Engine.SetUIHits(params GameObject[] hits)   what EventSystem.RaycastAll returns (default nothing).
//   void  Engine.SendMessage(GameObject target, string message, object arg = null)
//           Calls that Unity message on every enabled MonoBehaviour of the (active) object that has it, as the
//           physics engine would deliver OnTriggerEnter(Collider), OnCollisionEnter(Collision), OnMouseDown...
//           new Collision(Collider other, params Vector3[] points) builds the argument: gameObject, collider,
//           rigidbody are the other side's, contacts[i].point/otherCollider.
//   void  Engine.SendApplicationPause(bool paused)   OnApplicationPause(paused) to every active object's scripts.
//   List<string>    Engine.openedURLs     every Application.OpenURL.
//   List<string>    Engine.socialUI       "achievements" for each Social.ShowAchievementsUI call.
//   List<Exception> Engine.errors         exceptions thrown by messages, coroutines and Invokes (Unity logs and
//                                         goes on; so does this, and keeps them here).
// Notes for scene and resource builders: build only objects and field values there (as a scene file would);
// AddComponent gives a script Unity's serializer defaults (null serialized strings, arrays, Lists and
// [Serializable] objects filled in); UI components turn the object's Transform into a RectTransform; a WWW
// request answered within 2 s completes by the frame after it was made, a slower one holds frames to real time.
// Other non-Unity public members, for builders and tests:
// new AudioClip() (a blank placeholder) and the Collision constructor above.
// Non-Unity member that game code may read: Animator.IsPlaying(string stateName) is true while that state was
// the last one played and its length has not run out (scaled time, only while the Animator is active and enabled).
// Social stand-in: the local user "local-player" (id "local-player-id"); achievements "achievement_0" ..
// "achievement_14" (one per 20-stage block); progress and scores kept in memory for the run.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static partial class Engine
    {
        const float FrameTime = 0.02f;
        public static readonly List<string> openedURLs = new List<string>();
        public static readonly List<string> socialUI = new List<string>();
        public static readonly List<Exception> errors = new List<Exception>();

        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<Object>> s_resourceBuilders = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> s_resources = new Dictionary<string, Object>();
        static readonly Dictionary<string, float> s_animationLengths = new Dictionary<string, float>();
        static string s_pendingScene;
        static AsyncOperation s_pendingOp;
        internal static string s_activeScene = "";

        public static void Reset(string persistentDataPath = null)
        {
            foreach (var g in s_objects) g.m_destroyed = true;
            foreach (var c in s_components) c.m_destroyed = true;
            foreach (var r in s_resources.Values)
            {
                var go = r as GameObject ?? (r as Component)?.m_go;
                if (go != null) foreach (var g in Subtree(go)) { g.m_destroyed = true; foreach (var c in g.m_components) c.m_destroyed = true; }
                r.m_destroyed = true;
            }
            s_objects.Clear(); s_components.Clear(); s_dirty = false; s_assetMode = 0; s_plainAssets.Clear();
            s_building = null; s_coroutines.Clear(); s_invokes.Clear(); s_destroys.Clear();
            s_frame = 0; s_inFrame = false; s_phase = Phase.None;
            s_scenes.Clear(); s_resourceBuilders.Clear(); s_resources.Clear(); s_animationLengths.Clear();
            s_pendingScene = null; s_pendingOp = null; s_activeScene = "";
            openedURLs.Clear(); socialUI.Clear(); errors.Clear();
            Time.ResetState(); Input.ResetState(); Screen.ResetState(); Physics.ResetState();
            AudioListener.volume = 1f; RenderTexture.active = null;
            EventSystems.EventSystem.ResetState();
            Social.ResetState();
            Application.ResetState(persistentDataPath);
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action build) => s_scenes[name] = build;

        public static void RegisterResource(string path, Func<Object> build)
        {
            s_resources.Remove(path);
            s_resourceBuilders[path] = build;
        }

        public static void RegisterResource(string path, Object asset)
        {
            s_resourceBuilders.Remove(path);
            var go = asset as GameObject ?? (asset as Component)?.m_go;
            if (go != null) MakeAsset(go);
            else if (asset != null) s_plainAssets.Add(asset);
            if (asset != null) asset.name = Path.GetFileName(path);
            s_resources[path] = asset;
        }

        internal static Object LoadResource(string path)
        {
            if (!s_resources.TryGetValue(path, out var o) && s_resourceBuilders.TryGetValue(path, out var build))
            {
                s_assetMode++;
                try { o = build(); }
                finally { s_assetMode--; }
                RegisterResource(path, o);
            }
            return o ? o : null;
        }

        public static void SetAnimationLength(string name, float seconds) => s_animationLengths[name] = seconds;

        internal static float AnimationLength(string name, string fallbackName = null)
        {
            if (name != null && s_animationLengths.TryGetValue(name, out var s)) return s;
            if (fallbackName != null && s_animationLengths.TryGetValue(fallbackName, out s)) return s;
            return 1f;
        }

        internal static AsyncOperation RequestScene(string name)
        {
            if (name == null || !s_scenes.ContainsKey(name))
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been registered with Engine.RegisterScene.");
            s_pendingScene = name;
            s_pendingOp = new AsyncOperation();
            return s_pendingOp;
        }

        static void LoadPendingScene()
        {
            var name = s_pendingScene;
            var op = s_pendingOp;
            s_pendingScene = null;
            s_pendingOp = null;
            foreach (var g in s_objects.ToArray())
                if (!g.m_destroyed && g.m_transform.m_parent == null && !g.m_ddol) DestroyNow(g, true);
            s_destroys.RemoveAll(d => !d.Key);
            Compact();
            s_activeScene = name;
            var built = s_building = new List<MonoBehaviour>();
            try { s_scenes[name](); }
            finally { s_building = null; }
            foreach (var mb in built) mb.m_deferred = false;
            foreach (var mb in built) RefreshComponent(mb);
            op.m_done = true;
            ProcessDestroys();
        }

        public static void Frame()
        {
            s_frame++;
            s_inFrame = true;
            try
            {
                Time.Advance(FrameTime);
                Input.NextFrame();
                ProcessDestroys();
                RunStarts();
                while (Time.s_fixedTime + Time.s_fixedDeltaTime <= Time.s_time + 1e-6)
                {
                    Time.s_fixedTime += Time.s_fixedDeltaTime;
                    s_phase = Phase.Fixed;
                    Broadcast(1);
                    PhysicsStep(Time.s_fixedDeltaTime);
                    s_phase = Phase.None;
                }
                RunStarts();
                Broadcast(2);
                RunCoroutines(false);
                RunInvokes();
                TickAnimations(Time.deltaTime);
                Broadcast(3);
                ProcessDestroys();
                s_phase = Phase.EndOfFrame;
                RunCoroutines(true);
                ProcessDestroys();
                if (s_pendingScene != null) LoadPendingScene();
            }
            finally
            {
                s_phase = Phase.None;
                s_inFrame = false;
            }
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        public static void RunSeconds(float seconds)
        {
            double end = Time.s_realtime + seconds - 1e-6;
            while (Time.s_realtime < end) Frame();
        }

        public static bool RunUntil(Func<bool> done, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                Frame();
            }
            return done();
        }

        static void PhysicsStep(float dt)
        {
            foreach (var c in s_components.ToArray())
                if (c is Rigidbody rb && !rb.m_destroyed && rb.m_go.activeInHierarchy) rb.Step(dt);
        }

        static void TickAnimations(float dt)
        {
            foreach (var c in s_components.ToArray())
            {
                if (c is Animator a && a.m_enabled && !a.m_destroyed && a.m_go.activeInHierarchy) a.Tick(dt);
                else if (c is Animation an && an.m_enabled && !an.m_destroyed && an.m_go.activeInHierarchy) an.Tick(dt);
            }
        }

        public static void SetMouse(Vector3 position, bool leftButtonDown)
        {
            Input.s_mousePosition = position;
            Input.s_requested = leftButtonDown;
        }

        public static void SetReachability(NetworkReachability reachability) => Application.s_reachability = reachability;

        public static void SetUIHits(params GameObject[] hits) => EventSystems.EventSystem.s_hits = hits ?? new GameObject[0];

        public static void SendMessage(GameObject target, string message, object arg = null)
        {
            if (!target || !target.activeInHierarchy) return;
            foreach (var c in target.m_components.ToArray())
                if (c is MonoBehaviour mb && mb.m_enabled && !mb.m_destroyed) SendMessageTo(mb, message, arg);
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (var c in s_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed && mb.m_go.activeInHierarchy)
                {
                    var m = FindMethod(mb.GetType(), "OnApplicationPause", 1);
                    if (m != null) Call(mb, m, new object[] { paused });
                }
        }
    }
}

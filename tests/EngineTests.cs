// Tests of the engine stand-in's behaviours that the game's jobs rest on (lifecycle, coroutines, scenes, Instantiate, PlayerPrefs...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace EngineTests
{
    public class Probe : MonoBehaviour
    {
        public static readonly List<string> log = new List<string>();
        public string id = "p";
        public GameObject child;
        public Probe self;
        public List<Transform> parts = new List<Transform>();
        private int hits;
        public int Hits => hits;
        public void Hit() { hits++; }
        void Awake() { log.Add(id + ".Awake"); }
        void OnEnable() { log.Add(id + ".OnEnable"); }
        void Start() { log.Add(id + ".Start"); }
        void Update() { log.Add(id + ".Update"); }
        void OnDisable() { log.Add(id + ".OnDisable"); }
        void OnDestroy() { log.Add(id + ".OnDestroy"); }
        void Ping() { log.Add(id + ".Ping@" + Time.time.ToString("F2")); }
        IEnumerator Wait(float seconds)
        {
            log.Add(id + ".wait");
            yield return new WaitForSeconds(seconds);
            log.Add(id + ".waited@" + Time.time.ToString("F2"));
        }
        public IEnumerator Count()
        {
            for (int i = 0; ; i++) { log.Add(id + ".n" + i); yield return null; }
        }
    }

    public class EngineTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "engine-tests-" + Guid.NewGuid().ToString("N"));

        public EngineTests()
        {
            Engine.Reset(dir);
            Probe.log.Clear();
        }

        public void Dispose() => Directory.Delete(dir, true);

        [Fact]
        public void AwakeAtOnceStartBeforeFirstUpdateAndDestroyAtEndOfFrame()
        {
            var go = new GameObject("x");
            var p = go.AddComponent<Probe>();
            Assert.Equal(new[] { "p.Awake", "p.OnEnable" }, Probe.log);
            Engine.Frame();
            Assert.Equal(new[] { "p.Awake", "p.OnEnable", "p.Start", "p.Update" }, Probe.log);
            Probe.log.Clear();
            go.SetActive(false);
            Engine.Frame();
            go.SetActive(true);
            Assert.Equal(new[] { "p.OnDisable", "p.OnEnable" }, Probe.log);
            Probe.log.Clear();
            Engine.Frame();
            Object.Destroy(go);
            Assert.True(p != null);
            Engine.Frame();
            Assert.Equal(new[] { "p.Update", "p.OnDisable", "p.OnDestroy" }, Probe.log);
            Assert.True(p == null);
            Assert.False(go);
        }

        [Fact]
        public void InactiveObjectWaitsForActivation()
        {
            var parent = new GameObject("parent");
            parent.SetActive(false);
            var go = new GameObject("x");
            go.transform.SetParent(parent.transform);
            go.AddComponent<Probe>();
            Engine.Frame();
            Assert.Empty(Probe.log);
            parent.SetActive(true);
            Assert.Equal(new[] { "p.Awake", "p.OnEnable" }, Probe.log);
            Engine.Frame();
            Assert.Equal(new[] { "p.Awake", "p.OnEnable", "p.Start", "p.Update" }, Probe.log);
        }

        [Fact]
        public void CoroutinesByNameAndInvokeRunOnScaledTime()
        {
            var p = new GameObject().AddComponent<Probe>();
            Probe.log.Clear();
            p.StartCoroutine("Wait", 0.5f);
            Assert.Equal(new[] { "p.wait" }, Probe.log);
            p.Invoke("Ping", 0.3f);
            Time.timeScale = 0f;
            Engine.Frames(100);
            Assert.Equal(new[] { "p.wait" }, Probe.log.FindAll(s => s.Contains("wait") || s.Contains("Ping")));
            Time.timeScale = 1f;
            Engine.RunSeconds(1f);
            Assert.Contains("p.Ping@0.30", Probe.log);
            Assert.Contains("p.waited@0.50", Probe.log);
        }

        [Fact]
        public void StopCoroutineNeedsTheSameEnumeratorAndDeactivationStopsIt()
        {
            var p = new GameObject().AddComponent<Probe>();
            Probe.log.Clear();
            var routine = p.Count();
            p.StartCoroutine(routine);
            p.StopCoroutine(p.Count());
            Engine.Frame();
            Assert.Equal(new[] { "p.n0", "p.Update", "p.n1" }, Probe.log.FindAll(s => s != "p.Start"));
            p.StopCoroutine(routine);
            p.StartCoroutine(p.Count());
            p.gameObject.SetActive(false);
            p.gameObject.SetActive(true);
            Probe.log.Clear();
            Engine.Frames(3);
            Assert.DoesNotContain(Probe.log, s => s.StartsWith("p.n"));
        }

        [Fact]
        public void SceneLoadKeepsDontDestroyOnLoadAndAwakesAfterTheBuild()
        {
            var kept = new GameObject("kept").AddComponent<Probe>();
            kept.id = "k";
            Object.DontDestroyOnLoad(kept.gameObject);
            var dropped = new GameObject("dropped").AddComponent<Probe>();
            dropped.id = "d";
            var seenWhileBuilding = new List<string>();
            Engine.RegisterScene("Main", () =>
            {
                new GameObject("a").AddComponent<Probe>().id = "a";
                new GameObject("b").AddComponent<Probe>().id = "b";
                seenWhileBuilding.AddRange(Probe.log);
            });
            Assert.Throws<ArgumentException>(() => SceneManager.LoadScene("Unknown"));
            Probe.log.Clear();
            var op = SceneManager.LoadSceneAsync("Main");
            Assert.True(dropped);
            Engine.Frame();
            Assert.True(op.isDone);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.True(kept);
            Assert.False(dropped);
            Assert.Empty(seenWhileBuilding.FindAll(s => s.StartsWith("a.") || s.StartsWith("b.")));
            int i = Probe.log.IndexOf("d.OnDestroy");
            Assert.Equal(new[] { "d.OnDestroy", "a.Awake", "a.OnEnable", "b.Awake", "b.OnEnable" }, Probe.log.GetRange(i, 5));
            Assert.DoesNotContain("k.OnDestroy", Probe.log);
        }

        [Fact]
        public void InstantiateCopiesARegisteredPrefabAndRemapsItsReferences()
        {
            Engine.RegisterResource("Prefab/Thing", () =>
            {
                var root = new GameObject("Root");
                var child = new GameObject("Child");
                child.transform.SetParent(root.transform);
                child.transform.localPosition = new Vector3(1f, 0f, 0f);
                var button = child.AddComponent<Button>();
                var p = root.AddComponent<Probe>();
                p.child = child;
                p.self = p;
                p.parts.Add(child.transform);
                button.onClick.AddListener(p.Hit);
                return root;
            });
            var prefab = Resources.Load<GameObject>("Prefab/Thing");
            Assert.Equal("Thing", prefab.name);
            Assert.Null(Resources.Load("Prefab/Missing"));
            Engine.Frame();
            Assert.Empty(Probe.log);

            var copy = Object.Instantiate(prefab, new Vector3(10f, 0f, 0f), Quaternion.identity);
            Assert.Equal(new[] { "p.Awake", "p.OnEnable" }, Probe.log);
            Assert.Equal("Thing(Clone)", copy.name);
            var probe = copy.GetComponent<Probe>();
            var child = copy.transform.GetChild(0);
            Assert.Same(child.gameObject, probe.child);
            Assert.Same(probe, probe.self);
            Assert.Same(child, probe.parts[0]);
            Assert.Equal(new Vector3(11f, 0f, 0f), child.position);
            child.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(1, probe.Hits);
            Assert.Equal(0, prefab.GetComponent<Probe>().Hits);
            Assert.Throws<ArgumentException>(() => Object.Instantiate((GameObject)null));
        }

        [Fact]
        public void PlayerPrefsSurviveAReload()
        {
            PlayerPrefs.SetInt("IsDoneTutorial", 1);
            PlayerPrefs.SetString("DailyBonusTimer", "abc");
            PlayerPrefs.Save();
            Engine.Reset(dir);
            Assert.Equal(1, PlayerPrefs.GetInt("IsDoneTutorial", 0));
            Assert.Equal("abc", PlayerPrefs.GetString("DailyBonusTimer", ""));
            Assert.Equal(5, PlayerPrefs.GetInt("Missing", 5));
        }

        [Fact]
        public void RigidbodyMovesByImpulseAndGravityEachFixedStep()
        {
            var body = new GameObject().AddComponent<Rigidbody>();
            body.AddForce(new Vector3(4f, 0f, 0f), ForceMode.Impulse);
            Engine.RunSeconds(1f);
            Assert.InRange(body.transform.position.x, 3.99f, 4.01f);
            Assert.InRange(body.velocity.y, -9.82f, -9.80f);
            body.isKinematic = true;
            var at = body.transform.position;
            Engine.RunSeconds(1f);
            Assert.Equal(at, body.transform.position);
        }

        [Fact]
        public void AnimationsEndAfterTheirLength()
        {
            var go = new GameObject();
            var animation = go.AddComponent<Animation>();
            Assert.False(animation.Play("Ball_2"));
            Assert.False(animation.isPlaying);
            animation.AddClip(new AnimationClip(), "Ball_2");
            Engine.SetAnimationLength("Ball_2", 0.5f);
            animation.Play("Ball_2");
            Assert.True(Engine.RunUntil(() => !animation.isPlaying, 100));
            Assert.InRange(Time.time, 0.49f, 0.53f);
            var animator = go.AddComponent<Animator>();
            animator.Play("Intro");
            Assert.True(animator.IsPlaying("Intro"));
            Engine.RunSeconds(1f);
            Assert.False(animator.IsPlaying("Intro"));
        }

        [Fact]
        public void MouseButtonDownAndUpLastOneFrame()
        {
            Engine.SetMouse(new Vector3(100f, 200f, 0f), true);
            Engine.Frame();
            Assert.True(Input.GetMouseButtonDown(0));
            Engine.Frame();
            Assert.False(Input.GetMouseButtonDown(0));
            Assert.True(Input.GetMouseButton(0));
            Engine.SetMouse(new Vector3(100f, 200f, 0f), false);
            Engine.Frame();
            Assert.True(Input.GetMouseButtonUp(0));
            Engine.Frame();
            Assert.False(Input.GetMouseButtonUp(0));
        }

        [Fact]
        public void ToggleFiresOnlyOnChange()
        {
            var toggle = new GameObject().AddComponent<Toggle>();
            var values = new List<bool>();
            toggle.onValueChanged.AddListener(values.Add);
            toggle.isOn = true;
            toggle.isOn = true;
            toggle.isOn = false;
            Assert.Equal(new[] { true, false }, values);
        }

        [Fact]
        public void PerspectiveCameraProjectsBothWays()
        {
            var camera = new GameObject("cam").AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 0f, -10f);
            Assert.Same(camera, Camera.main);
            var point = new Vector3(2f, -1f, 3f);
            Assert.True(camera.ViewportToWorldPoint(camera.WorldToViewportPoint(point)) == point);
            var ray = camera.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
            Assert.True(new Plane(-Vector3.forward, Vector3.zero).Raycast(ray, out float distance));
            Assert.True(ray.GetPoint(distance) == Vector3.zero);
        }
    }
}

// Stand-in for Unity's engine (not the real engine): the player loop the host drives (Engine, not a
// Unity API), and the engine's static services the scripts call: Time, Input, KeyCode, Debug,
// Application, Screen, Resources, Random.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Each Frame moves the clock by exactly this step, and Time.deltaTime and fixedDeltaTime
		/// both report it. So, unlike Unity, the step never follows real time, and exactly one
		/// FixedUpdate runs per frame.
		/// </summary>
		public static float FrameStep = 0.02f;
		public static TextWriter Out = Console.Out;
		public static List<string> PlayedSounds = new List<string>();
		public static bool QuitRequested;

		internal static double clock;
		internal static int frame;
		internal static readonly List<GameObject> objects = new List<GameObject>();      // scene objects, creation order
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		internal static string pendingLevel;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static int assetBuild;
		static List<GameObject> sceneBuild; // objects made while a scene builds, null otherwise

		public static void RegisterScene(string name, Action build) => scenes[name] = build;
		public static void RegisterPrefab(string path, Func<GameObject> build) => prefabs[path] = build;
		public static void PressKey(KeyCode key) => pressed.Add(key);

		/// <summary>Destroys the scene objects not kept by DontDestroyOnLoad, then builds the scene; the
		/// new objects get Awake/OnEnable in creation order once the build is complete.</summary>
		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
			foreach (var g in objects.ToArray())
				if (!g.destroyed && g.transform.parentT == null && !g.keep) DestroyNow(g);
			Cleanup();
			var made = sceneBuild = new List<GameObject>();
			try { build(); }
			finally { sceneBuild = null; }
			foreach (var g in made) g.deferred = false;
			foreach (var g in made)
				foreach (var c in g.components.ToArray()) c.Wake();
		}

		public static void Run(float seconds)
		{
			double end = clock + seconds - FrameStep * 0.5;
			while (clock < end) Frame();
		}

		/// <summary>FixedUpdate, physics and trigger messages, WaitForFixedUpdate, Update, coroutines,
		/// LateUpdate, then the end of the frame: destroys, WaitForEndOfFrame, a pending LoadLevel.</summary>
		public static void Frame()
		{
			frame++;
			clock += FrameStep;
			keys = pressed;
			pressed = new HashSet<KeyCode>();
			Starts();
			Broadcast(FixedUpdate);
			Physics2D.Step(FrameStep);
			Resume(c => c.wait is WaitForFixedUpdate);
			Starts();
			Broadcast(Update);
			Resume(c => c.frame < frame && (c.wait is WaitForSeconds ? clock >= c.until - 1e-6
				: c.wait is Coroutine sub ? sub.done : !(c.wait is WaitForFixedUpdate || c.wait is WaitForEndOfFrame)));
			Broadcast(LateUpdate);
			Destroys();
			Resume(c => c.wait is WaitForEndOfFrame);
			Destroys();
			keys = new HashSet<KeyCode>();
			Cleanup();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		internal static void Created(GameObject g)
		{
			if (assetBuild > 0) { g.asset = true; return; }
			objects.Add(g);
			if (sceneBuild != null) { g.deferred = true; sceneBuild.Add(g); }
		}

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour m) behaviours.Add(m);
			else if (c is Collider2D col) colliders.Add(col);
			else if (c is Rigidbody2D b) bodies.Add(b);
		}

		static void Cleanup()
		{
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(o => o.destroyed);
			colliders.RemoveAll(o => o.destroyed);
			bodies.RemoveAll(o => o.destroyed);
			coroutines.RemoveAll(c => c.done);
		}

		// ---- messages ----
		internal const int Awake = 0, OnEnable = 1, Start = 2, FixedUpdate = 3, Update = 4, LateUpdate = 5,
			OnDisable = 6, OnDestroy = 7, OnTriggerEnter2D = 8, OnTriggerStay2D = 9;
		static readonly string[] messageNames = { "Awake", "OnEnable", "Start", "FixedUpdate", "Update", "LateUpdate",
			"OnDisable", "OnDestroy", "OnTriggerEnter2D", "OnTriggerStay2D" };
		static readonly Dictionary<Type, MethodInfo[]> methodCache = new Dictionary<Type, MethodInfo[]>();

		// The most derived declaration of each message, at any access level (a virtual override is called once).
		static MethodInfo[] Methods(Type type)
		{
			if (methodCache.TryGetValue(type, out var ms)) return ms;
			ms = new MethodInfo[messageNames.Length];
			for (int i = 0; i < ms.Length; i++)
				for (Type t = type; ms[i] == null && t != typeof(Component); t = t.BaseType)
					foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == messageNames[i] && m.GetParameters().Length == (i >= OnTriggerEnter2D ? 1 : 0)) { ms[i] = m; break; }
			return methodCache[type] = ms;
		}

		internal static void Send(Component c, int message, object arg = null)
		{
			var m = Methods(c.GetType())[message];
			if (m == null) return;
			// A Start written as an IEnumerator is invoked, but the iterator it returns is
			// dropped, so none of its body runs. Unity runs such a Start as a coroutine.
			try { m.Invoke(c, arg == null ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
		}

		internal static void SendToObject(GameObject g, int message, object arg)
		{
			foreach (var c in g.components.ToArray())
				if (c.eLive && c is MonoBehaviour) Send(c, message, arg);
		}

		static void Starts()
		{
			foreach (var b in behaviours.ToArray())
				if (b.eLive && !b.eStarted) { b.eStarted = true; Send(b, Start); }
		}

		static void Broadcast(int message)
		{
			foreach (var b in behaviours.ToArray())
				if (b.eLive && b.eStarted) Send(b, message);
		}

		internal static void Wake(GameObject g)
		{
			if (!g.activeInHierarchy) return;
			foreach (var c in g.components.ToArray()) c.Wake();
			foreach (var ch in g.transform.children.ToArray()) Wake(ch.gameObject);
		}

		internal static void Sleep(GameObject g)
		{
			foreach (var c in g.components.ToArray()) c.Sleep();
			foreach (var ch in g.transform.children.ToArray()) Sleep(ch.gameObject);
		}

		// ---- destroy ----
		static void Destroys()
		{
			for (;;)
			{
				var due = destroyQueue.FindAll(d => d.at <= clock + 1e-6);
				if (due.Count == 0) return;
				destroyQueue.RemoveAll(d => d.at <= clock + 1e-6);
				foreach (var d in due) DestroyNow(d.obj);
			}
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				Sleep(g);
				Kill(g);
				g.transform.parentT?.children.Remove(g.transform);
			}
			else if (o is Component c)
			{
				// Destroying a Transform is silently skipped here. Unity refuses it too, but logs
				// an error.
				if (c is Transform) return;
				c.Sleep();
				if (c.eAwake) Send(c, OnDestroy);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Kill(GameObject g)
		{
			foreach (var ch in g.transform.children.ToArray()) Kill(ch.gameObject);
			foreach (var c in g.components.ToArray())
			{
				if (c.eAwake) Send(c, OnDestroy);
				c.eLive = false;
				c.destroyed = true;
			}
			g.destroyed = true;
		}

		// ---- coroutines ----
		internal static void Step(Coroutine co)
		{
			try
			{
				if (!co.it.MoveNext()) { co.done = true; return; }
			}
			catch (Exception e) { Debug.LogError(e); co.done = true; return; }
			co.wait = co.it.Current;
			co.frame = frame;
			if (co.wait is WaitForSeconds w) co.until = clock + w.seconds;
			else if (co.wait is IEnumerator nested) co.wait = co.owner.StartCoroutine(nested);
		}

		static void Resume(Predicate<Coroutine> ready)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				// Stopped when the owner is destroyed or its object deactivated.
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (ready(co)) Step(co);
			}
		}

		// ---- assets ----
		internal static Object Load(string path)
		{
			if (assets.TryGetValue(path, out var a)) return a;
			string last = path.Substring(path.LastIndexOf('/') + 1);
			if (prefabs.TryGetValue(path, out var build))
			{
				assetBuild++;
				try { a = build(); }
				finally { assetBuild--; }
			}
			else if (path.StartsWith("uiTex/"))
			{
				assetBuild++;
				var g = new GameObject(last);
				g.AddComponent<UnityEngine.UI.Image>().sprite = new Sprite { name = last };
				assetBuild--;
				a = g;
			}
			else if (path.StartsWith("sound/")) a = new AudioClip { name = last };
			else return null;
			return assets[path] = a;
		}

		internal static void Played(AudioClip clip)
		{
			if (!clip) return;
			PlayedSounds.Add(clip.name);
			Out.WriteLine("[sound] " + clip.name);
		}
	}

	public static class Time
	{
		public static float deltaTime => Engine.FrameStep;
		public static float fixedDeltaTime => Engine.FrameStep;
		/// <summary>
		/// This is the simulated clock, not wall time as in Unity, so it only advances as Frame is
		/// called.
		/// </summary>
		public static float realtimeSinceStartup => (float)Engine.clock;
		public static int frameCount => Engine.frame;
	}

	public enum KeyCode
	{
		Return = 13, Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		JoystickButton0 = 330
	}

	public static class Input
	{
		/// <summary>
		/// Unlike Unity, no device is read. Only keys given to Engine.PressKey count, and only
		/// during the one Frame that follows.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Out.WriteLine(message);
		public static void LogWarning(object message) => Engine.Out.WriteLine("WARNING " + message);
		public static void LogError(object message) => Engine.Out.WriteLine("ERROR " + message);
	}

	public enum RuntimePlatform { WindowsEditor = 7, LinuxPlayer = 13 }

	public static class Application
	{
		/// <summary>
		/// Fixed to the working folder, where Unity gives a per-platform data folder.
		/// </summary>
		public static string persistentDataPath = ".";
		public static string streamingAssetsPath = ".";
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		/// <summary>Done at the end of the current frame.</summary>
		public static void LoadLevel(string name) => Engine.pendingLevel = name;
		/// <summary>
		/// Only raises a flag for the host to read. Unity ends the player.
		/// </summary>
		public static void Quit() => Engine.QuitRequested = true;
	}

	public static class Screen
	{
		/// <summary>
		/// A plain field: setting it changes nothing here, unlike Unity.
		/// </summary>
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Resources
	{
		/// <summary>A registered prefab; "uiTex/..." a blank sprite holder; "sound/..." a blank clip; else null.</summary>
		public static Object Load(string path) => Engine.Load(path);
		/// <summary>
		/// Does nothing and returns nothing, where Unity unloads unreferenced assets and returns an
		/// AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 0, so each run gives the same numbers until InitState is called. Unity seeds
		/// its generator randomly at startup.
		/// </summary>
		static System.Random rng = new System.Random(0);
		public static void InitState(int seed) => rng = new System.Random(seed);
		/// <summary>max is excluded.</summary>
		public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
		/// <summary>max is included.</summary>
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
	}
}

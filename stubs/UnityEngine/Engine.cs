// Stands in for the Unity engine: the engine's own side, which the host program drives. It keeps
// the scene, runs frames, timers and coroutines, sends messages by name, loads scenes and
// resources, and delivers key presses, triggers and collisions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		class Timer
		{
			public MonoBehaviour owner;
			public string method;
			public IEnumerator routine;
			public Object destroyed;
			public double due;
			public float repeat;
		}

		/// <summary>
		/// Every frame lasts exactly 1/30 second, unlike Unity, whose frame time varies with the
		/// machine.
		/// </summary>
		public const float FrameTime = 1f / 30f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<GameObject, Func<GameObject>> prefabs = new Dictionary<GameObject, Func<GameObject>>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<Component> awakeQueue = new List<Component>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static int building;

		internal static double time, realTime;
		internal static string pendingScene, prefsFile;
		internal static bool quitRequested;

		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string operatingSystem = Environment.OSVersion.VersionString;
		public static Action<string> Output = Console.WriteLine;
		public static bool HasQuit { get; private set; }
		public static IEnumerable<GameObject> Objects { get { return objects.ToList(); } }

		/// <summary>Starts afresh: the objects left are destroyed; no scenes or resources, time at zero,
		/// preferences read from the given file (none when null).</summary>
		public static void Reset(string preferencesFile)
		{
			DestroyRoots(false);
			objects.Clear();
			resources.Clear();
			scenes.Clear();
			prefabs.Clear();
			timers.Clear();
			awakeQueue.Clear();
			destroyQueue.Clear();
			keysDown.Clear();
			building = 0;
			time = realTime = 0;
			Time.timeScale = 1f;
			pendingScene = null;
			quitRequested = HasQuit = false;
			Application.loadedLevelName = null;
			prefsFile = preferencesFile;
			PlayerPrefs.Load();
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		public static void RegisterResource(string path, Object asset)
		{
			resources[path] = asset;
		}

		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			GameObject template = new GameObject(path, false);
			prefabs[template] = build;
			resources[path] = template;
		}

		public static void LoadScene(string name)
		{
			Application.LoadLevel(name);
			Flush();
		}

		public static void Log(string line)
		{
			Output(line);
		}

		/// <summary>Runs frames for the given number of seconds, or until the game quits.</summary>
		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !HasQuit; i--)
				Frame();
		}

		public static void Frame()
		{
			time += Time.deltaTime;
			realTime += FrameTime;
			List<MonoBehaviour> running = StartPass();
			foreach (MonoBehaviour b in running.Where(b => b.started))
			{
				if (Runs(b))
					Call(b, "Update");
			}
			RunTimers();
			keysDown.Clear();
			Flush();
		}

		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
			Frame();
		}

		/// <summary>A trigger enter (or exit) between target and other's collider.</summary>
		public static void Touch(GameObject target, GameObject other, bool enter)
		{
			Deliver(target, enter ? "OnTriggerEnter" : "OnTriggerExit", ColliderOf(other));
		}

		public static void Hit(GameObject target, GameObject other)
		{
			Deliver(target, "OnCollisionEnter", new Collision(ColliderOf(other)));
		}

		static Collider ColliderOf(GameObject other)
		{
			// An object without a collider gets a BoxCollider added on the spot, so any object can
			// be touched or hit.
			return other.GetComponent<Collider>() ?? AddComponent(other, new BoxCollider());
		}

		/// <summary>Destroys what was destroyed, then loads the asked scene or quits.</summary>
		public static void Flush()
		{
			while (destroyQueue.Count > 0)
			{
				Object next = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(next);
			}
			if (quitRequested)
			{
				DestroyRoots(false);
				HasQuit = true;
			}
			else if (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				DestroyRoots(true);
				Application.loadedLevelName = scene;
				Build(() => { scenes[scene](); return null; });
				// A scene's scripts start before its first frame is drawn.
				StartPass();
				Flush();
			}
		}

		/// <summary>The method a message of that name and argument count reaches, private ones
		/// included, as Unity finds them.</summary>
		public static MethodInfo Method(object target, string name, int argCount)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == argCount);
				if (m != null)
					return m;
			}
			return null;
		}

		public static object Call(object target, MethodInfo method, params object[] args)
		{
			try
			{
				object result = method.Invoke(target, args);
				if (result is IEnumerator routine && target is MonoBehaviour b)
					StartCoroutine(b, routine);
				return result;
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		internal static void Call(Component target, string name, params object[] args)
		{
			MethodInfo m = Method(target, name, args.Length);
			if (m != null)
				Call(target, m, args);
		}

		internal static T AddComponent<T>(GameObject go, T component) where T : Component
		{
			component.gameObject = go;
			go.components.Add(component);
			if (building > 0)
				awakeQueue.Add(component);
			else if (go.activeInHierarchy)
				Awake(component);
			return component;
		}

		internal static Object Instantiate(Object original)
		{
			Func<GameObject> build;
			// Only prefabs registered through RegisterPrefab can be instantiated, and each is
			// rebuilt by its builder. Unity's Instantiate clones any object.
			if (!(original is GameObject template) || !prefabs.TryGetValue(template, out build))
				throw new NotSupportedException("only registered prefabs can be instantiated");
			return Build(build);
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			foreach (Component c in go.transform.Subtree().Where(t => t.gameObject.active).SelectMany(t => t.gameObject.components.ToList()))
			{
				if (active && building > 0)
					awakeQueue.Add(c);
				else if (active)
					Awake(c);
				else if (c is Behaviour b && b.enabled && c.awoken)
					Call(c, "OnDisable");
			}
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (delay > 0f)
				timers.Add(new Timer { destroyed = obj, due = time + delay });
			else if (obj)
				destroyQueue.Add(obj);
		}

		internal static void Schedule(MonoBehaviour owner, string method, float delay, float repeat)
		{
			timers.Add(new Timer { owner = owner, method = method, due = time + delay, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			timers.RemoveAll(t => t.owner == (object)owner && t.routine == null && (method == null || t.method == method));
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Step(new Timer { owner = owner, routine = routine });
			return new Coroutine();
		}

		static void Step(Timer t)
		{
			if (!t.routine.MoveNext())
				return;
			WaitForSeconds wait = t.routine.Current as WaitForSeconds;
			t.due = time + (wait == null ? FrameTime / 2 : wait.seconds);
			timers.Add(t);
		}

		static void RunTimers()
		{
			while (true)
			{
				timers.RemoveAll(t => !ReferenceEquals(t.owner, null) && !t.owner);
				Timer next = timers.Where(t => t.due <= time + 1e-4).OrderBy(t => t.due).FirstOrDefault();
				if (next == null)
					return;
				timers.Remove(next);
				if (next.destroyed != null)
					Destroy(next.destroyed, 0f);
				else if (next.routine != null)
					Step(next);
				else
				{
					if (next.repeat > 0f)
					{
						next.due += next.repeat;
						timers.Add(next);
					}
					Call(next.owner, next.method);
				}
			}
		}

		/// <summary>Start, once, for each running behaviour that has not started.</summary>
		static List<MonoBehaviour> StartPass()
		{
			List<MonoBehaviour> running = Behaviours(objects.ToList());
			foreach (MonoBehaviour b in running)
			{
				if (Runs(b) && !b.started)
				{
					b.started = true;
					Call(b, "Start");
				}
			}
			return running;
		}

		static Object Build(Func<GameObject> build)
		{
			building++;
			GameObject built;
			try
			{
				built = build();
			}
			finally
			{
				building--;
			}
			while (building == 0 && awakeQueue.Count > 0)
			{
				List<Component> queued = awakeQueue.ToList();
				awakeQueue.Clear();
				foreach (Component c in queued.Where(c => c && c.gameObject.activeInHierarchy))
					Awake(c);
			}
			return built;
		}

		static void Awake(Component c)
		{
			if (c.awoken)
				return;
			c.awoken = true;
			Call(c, "Awake");
		}

		static bool Runs(MonoBehaviour b)
		{
			return b && b.enabled && b.awoken && b.gameObject.activeInHierarchy;
		}

		static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> gameObjects)
		{
			return gameObjects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		/// <summary>Physics messages reach the object and the nearest object above it that holds a
		/// Rigidbody.</summary>
		static void Deliver(GameObject target, string message, object argument)
		{
			List<GameObject> receivers = new List<GameObject> { target };
			Transform holder = target.transform;
			while (holder != null && !holder.GetComponent<Rigidbody>())
				holder = holder.parent;
			if (holder != null && holder.gameObject != target)
				receivers.Add(holder.gameObject);
			foreach (MonoBehaviour b in Behaviours(receivers))
			{
				if (b)
					Call(b, message, argument);
			}
		}

		/// <summary>Destroys every root object and what is under it, but for those kept across
		/// scene loads when asked.</summary>
		static void DestroyRoots(bool keepPersistent)
		{
			foreach (GameObject o in objects.Where(o => o.transform.parent == null && !(keepPersistent && o.keep)).ToList())
				DestroyNow(o);
		}

		static void DestroyNow(Object obj)
		{
			if (!obj)
				return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				if (c is Behaviour b && b.enabled && c.awoken && c.gameObject.activeInHierarchy)
					Call(c, "OnDisable");
				c.destroyed = true;
				if (c.awoken)
					Call(c, "OnDestroy");
				c.gameObject.components.Remove(c);
				return;
			}
			foreach (Transform child in go.transform.children.ToList())
				DestroyNow(child.gameObject);
			foreach (Component c in go.components.ToList().Where(c => c != go.transform))
				DestroyNow(c);
			go.destroyed = go.transform.destroyed = true;
			go.transform.parent = null;
			objects.Remove(go);
		}
	}
}

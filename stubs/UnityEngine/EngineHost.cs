// The stand-in engine's host-facing class (not a Unity API): it keeps the scene's objects, runs the
// frame loop (messages, coroutines, fixed steps and physics, destruction, scene loads), holds the
// registered scene and prefab builders, and lets the host set input (pointer events here; keys
// on Input, virtual axes on CrossPlatformInputManager).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 1f / 60f;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static List<Component> deferred;
		static int deferDepth;
		static float fixedAccumulator;
		internal static AsyncOperation pendingLoad;
		internal static string activeScene = "";
		internal static bool BuildingAsset;

		/// <summary>Set by Application.Quit: the host's loop ends.</summary>
		public static bool QuitRequested { get; internal set; }
		/// <summary>Makes an exception in the game's messages and coroutines fail the host, not only be logged as Unity does.</summary>
		public static bool ThrowExceptions;

		public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }
		/// <summary>Puts a state machine behaviour on the animator's controller, as the editor's controller asset holds it.</summary>
		public static void AddStateMachineBehaviour(Animator animator, StateMachineBehaviour behaviour) { animator.behaviours.Add(behaviour); }
		public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; prefabs.Remove(path); }

		/// <summary>Destroys every object, drops the built prefabs and restarts time: a fresh player.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList()) DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			destroyQueue.Clear();
			prefabs.Clear();
			pendingLoad = null;
			activeScene = "";
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			fixedAccumulator = 0f;
			Random.InitState(12345);
			PhotonNetwork.ResetState();
			AppodealAds.Unity.Api.Appodeal.ResetState();
			UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.ResetState();
			ObjectPool.ResetState();
			Social.ResetState();
			GooglePlayGames.PlayGamesPlatform.ResetState();
		}

		/// <summary>Loads a scene at once, as the player does with its first scene.</summary>
		public static void LoadSceneNow(string name)
		{
			SceneManager.LoadSceneAsync(name);
			FinishSceneLoad();
		}

		internal static GameObject Prefab(string path)
		{
			if (prefabs.TryGetValue(path, out GameObject go)) return go;
			if (!prefabBuilders.TryGetValue(path, out Func<GameObject> build)) return null;
			bool was = BuildingAsset;
			BuildingAsset = true;
			try { go = build(); }
			finally { BuildingAsset = was; }
			prefabs[path] = go;
			return go;
		}

		/// <summary>Builds objects with their messages held back until the block ends, as a scene or a prefab copy arrives whole.</summary>
		public static IDisposable DeferMessages()
		{
			if (deferDepth++ == 0) deferred = new List<Component>();
			return new Release();
		}

		sealed class Release : IDisposable
		{
			bool done;
			public void Dispose()
			{
				if (done) return;
				done = true;
				if (--deferDepth > 0) return;
				List<Component> list = deferred;
				deferred = null;
				foreach (Component c in list) Wake(c);
			}
		}

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(o => !o.destroyed).ToList(); }

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.isAsset) return;
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			if (deferred != null) deferred.Add(c);
			else Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.destroyed || !(c is MonoBehaviour mb) || !c.gameObject.activeInHierarchy) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Messages.Send(mb, "Awake");
			}
			if (mb.enabled && !mb.enabledCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.enabledCalled = true;
				Messages.Send(mb, "OnEnable");
			}
		}

		internal static void OnHierarchyActivated(GameObject go)
		{
			foreach (GameObject g in go.SelfAndDescendants(false).ToList())
				foreach (Component c in g.components.ToList())
					if (deferred != null && c is MonoBehaviour) deferred.Add(c); else Wake(c);
		}

		internal static void OnHierarchyDeactivated(GameObject go)
		{
			foreach (GameObject g in go.SelfAndDescendants(true).ToList())
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
					Disable(mb);
		}

		static void Disable(MonoBehaviour mb)
		{
			mb.StopAllCoroutines();
			if (!mb.enabledCalled) return;
			mb.enabledCalled = false;
			Messages.Send(mb, "OnDisable");
		}

		internal static void BehaviourEnabledChanged(MonoBehaviour mb, bool enabled)
		{
			if (enabled) Wake(mb);
			else if (mb.enabledCalled)
			{
				mb.enabledCalled = false;
				Messages.Send(mb, "OnDisable");
			}
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			destroyQueue.Add((obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToList()) DestroyComponent(c);
				if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform) DestroyNow(c.gameObject);
				else
				{
					DestroyComponent(c);
					c.gameObject.components.Remove(c);
				}
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				Disable(mb);
				if (mb.awoken) Messages.Send(mb, "OnDestroy");
				behaviours.Remove(mb);
			}
			c.destroyed = true;
		}

		// ---- pointer input: what a finger on a UI control does ----

		/// <summary>Whether a finger reaches the control: active, under enabled canvases and interactable groups, on the screen.</summary>
		public static bool Reachable(GameObject go)
		{
			if (!go.activeInHierarchy) return false;
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				Canvas canvas = t.GetComponent<Canvas>();
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if ((canvas != null && !canvas.enabled) || (group != null && (!group.interactable || !group.blocksRaycasts))) return false;
			}
			Vector3 p = go.transform.position;
			return p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
		}

		// The finger stands in Input.touches as finger 0 from down until up, as on a phone.
		static void Pointer<T>(GameObject target, Vector2 position, Action<T, EventSystems.PointerEventData> call, TouchPhase phase = TouchPhase.Moved)
		{
			Input.mousePosition = position;
			Input.touches = new[] { new Touch { position = position, phase = phase } };
			var data = new EventSystems.PointerEventData(EventSystems.EventSystem.current) { pointerId = 0, position = position };
			foreach (Component c in target.components.ToList())
				if (c is T handler && c is Behaviour b && b.isActiveAndEnabled) call(handler, data);
		}

		public static void PointerDown(GameObject target, Vector2 position) { Pointer<EventSystems.IPointerDownHandler>(target, position, (h, d) => h.OnPointerDown(d), TouchPhase.Began); }
		public static void PointerDrag(GameObject target, Vector2 position) { Pointer<EventSystems.IDragHandler>(target, position, (h, d) => h.OnDrag(d)); }
		public static void PointerUp(GameObject target, Vector2 position)
		{
			Pointer<EventSystems.IPointerUpHandler>(target, position, (h, d) => h.OnPointerUp(d), TouchPhase.Ended);
			Input.touches = new Touch[0];
		}

		// ---- the frame loop ----

		/// <summary>Runs one frame of game time.</summary>
		public static void Frame()
		{
			Time.Advance(FrameTime);
			if (Time.timeScale > 0f)
			{
				fixedAccumulator += Time.deltaTime;
				while (fixedAccumulator >= Time.fixedDeltaTime)
				{
					fixedAccumulator -= Time.fixedDeltaTime;
					StartNew();
					foreach (MonoBehaviour mb in Live()) Messages.Send(mb, "FixedUpdate");
					Physics.Step(Time.fixedDeltaTime);
				}
			}
			StartNew();
			foreach (MonoBehaviour mb in Live()) if (mb.started) Messages.Send(mb, "Update");
			AI.NavMeshAgent[] agents = Object.FindObjectsOfType<AI.NavMeshAgent>();
			foreach (AI.NavMeshAgent agent in agents) agent.Step(Time.deltaTime, agents);
			// The animators' IK pass, on the behaviours beside each animator.
			foreach (Animator animator in Object.FindObjectsOfType<Animator>())
				if (animator.enabled)
					foreach (MonoBehaviour mb in animator.GetComponents<MonoBehaviour>())
						if (mb.isActiveAndEnabled && !Messages.Send(mb, "OnAnimatorIK", 0)) Messages.Send(mb, "OnAnimatorIK");
			RunCoroutines(false);
			foreach (MonoBehaviour mb in Live()) if (mb.started) Messages.Send(mb, "LateUpdate");
			RunCoroutines(true);
			Input.EndFrame();
			foreach (var entry in destroyQueue.Where(e => e.time <= Time.time).ToList())
			{
				destroyQueue.Remove(entry);
				DestroyNow(entry.obj);
			}
			FinishSceneLoad();
		}

		/// <summary>Runs frames for that many seconds of unscaled time.</summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
			for (int i = 0; i < frames && !QuitRequested; i++) Frame();
		}

		static List<MonoBehaviour> Live() { return behaviours.Where(b => b.isActiveAndEnabled).ToList(); }

		// Start runs before a behaviour's first physics step or Update.
		static void StartNew()
		{
			foreach (MonoBehaviour mb in Live())
			{
				if (mb.started) continue;
				mb.started = true;
				Messages.Send(mb, "Start");
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (MonoBehaviour mb in behaviours.ToList())
				foreach (Coroutine co in mb.coroutines.ToList())
				{
					if (co.finished || !co.Ready(endOfFrame)) continue;
					co.Step();
				}
			foreach (MonoBehaviour mb in behaviours) mb.coroutines.RemoveAll(c => c.finished);
		}

		static void FinishSceneLoad()
		{
			AsyncOperation op = pendingLoad;
			if (op == null || !op.allowSceneActivation) return;
			pendingLoad = null;
			foreach (GameObject go in objects.ToList())
				if (go.transform.parentTransform == null && !go.keptOnLoad) DestroyNow(go);
			destroyQueue.RemoveAll(e => e.obj.destroyed);
			activeScene = op.sceneName;
			if (!sceneBuilders.TryGetValue(op.sceneName, out Action build))
				throw new InvalidOperationException("Scene '" + op.sceneName + "' couldn't be loaded: no builder registered");
			using (DeferMessages()) build();
			op.progress = 1f;
			op.isDone = true;
		}

		internal static void ReportException(Exception e, object target, string where)
		{
			Debug.LogError(e.GetType().Name + " in " + target + "." + where + ": " + e.Message + "\n" + e.StackTrace);
			if (ThrowExceptions) throw new Exception("Exception in " + where, e);
		}
	}
}

// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject. Destroy takes effect at the end of the frame; Instantiate copies a whole
// hierarchy as Unity does (serialized fields copied, references into the copy pointed at the copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal readonly int instanceId = ++nextId;
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() { return instanceId; }
		/// <summary>
		/// The bare type name is used here, while Unity uses the namespace-qualified name, so a
		/// cube's GameObject reads "Cube (GameObject)" here and "Cube (UnityEngine.GameObject)" in
		/// Unity.
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a)) return IsNull(b);
			return !IsNull(b) && ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return instanceId; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			EngineHost.QueueDestroy(obj, t);
		}

		/// <summary>
		/// Whatever object is given, its root is marked here, while Unity only honours a root
		/// GameObject or a component on one, and otherwise logs a warning and does nothing.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keptOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return Instantiate(original, parent, worldPositionStays, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Instantiate(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return Instantiate(original, parent, true, position, rotation); }

		static T Instantiate<T>(T original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation) where T : Object
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is ScriptableObject so)
			{
				var copy = (ScriptableObject)Activator.CreateInstance(original.GetType(), true);
				Cloner.CopyFields(so, copy, new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return (T)(Object)copy;
			}
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<object, object>();
			GameObject clone;
			using (EngineHost.DeferMessages())
			{
				clone = Cloner.CloneHierarchy(source, map);
				clone.name = source.name + "(Clone)";
				clone.keptOnLoad = false;
				if (parent != null) clone.transform.SetParent(parent, worldStays);
				if (position.HasValue) clone.transform.position = position.Value;
				if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			}
			return original is GameObject ? (T)(Object)clone : (T)map[original];
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		// The array's element type is the requested type, as in Unity, so it can be cast to T[].
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = FindAll(type);
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		static List<Object> FindAll(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfState = true;
		internal bool isAsset;
		internal bool keptOnLoad;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; internal set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = EngineHost.BuildingAsset;
			transform = new Transform();
			Attach(transform);
			if (!isAsset) EngineHost.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public bool activeSelf { get { return activeSelfState; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && activeSelfState && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfState == value) return;
			bool was = activeInHierarchy;
			activeSelfState = value;
			if (isAsset) return;
			if (was && !value) EngineHost.OnHierarchyDeactivated(this);
			else if (!was && activeInHierarchy) EngineHost.OnHierarchyActivated(this);
		}

		/// <summary>
		/// The strings are compared plainly, so a tag that is not defined just gives false here,
		/// unlike Unity, which reports an error for an undefined tag.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return transform;
			if (type == typeof(RectTransform))
			{
				if (transform is RectTransform rt0) return rt0;
				var rt = new RectTransform();
				transform.ReplaceWith(rt);
				return rt;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			// As the serializer loads a behaviour, its serialized strings are never null.
			for (Type t = type; t != null && !Cloner.EngineOwned(t) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.FieldType == typeof(string) && Cloner.Serialized(f, false) && f.GetValue(c) == null) f.SetValue(c, "");
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.type != null && GetComponent(rc.type) == null) AddComponent(rc.type);
			Attach(c);
			EngineHost.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

		internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (GameObject go in child.gameObject.SelfAndDescendants(includeInactive))
					yield return go;
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return GetComponent<T>();
			foreach (GameObject go in SelfAndDescendants(includeInactive))
			{
				T c = go.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return SelfAndDescendants(includeInactive).SelectMany(go => go.GetComponents<T>()).ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = path.Length - 2; i >= 0 && match; i--)
				{
					t = t.parent;
					match = t != null && t.name == path[i];
				}
				if (match && (!name.StartsWith("/") || t.parent == null)) return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineHost.SceneObjects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
		}

	}

	public class Component : Object
	{
		GameObject owner;
		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner != null ? owner.name : base.name; } set { if (owner != null) owner.name = value; else base.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public bool CompareTag(string t) { return owner.tag == t; }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		bool enabledState = true;
		public bool enabled
		{
			get { return enabledState; }
			set
			{
				if (enabledState == value) return;
				enabledState = value;
				if (gameObject != null && !gameObject.isAsset && gameObject.activeInHierarchy && this is MonoBehaviour mb)
					EngineHost.BehaviourEnabledChanged(mb, value);
			}
		}
		public bool isActiveAndEnabled { get { return !destroyed && enabledState && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enabledCalled;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			var co = new Coroutine(this, routine);
			coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.Stop(); coroutines.Remove(routine); } }
		public void StopAllCoroutines()
		{
			foreach (Coroutine co in coroutines.ToList()) co.Stop();
			coroutines.Clear();
		}

	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Only OnEnable is called here, while Unity also calls Awake on a ScriptableObject it
		/// creates, before OnEnable.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			T so = (T)Activator.CreateInstance(typeof(T), true);
			MethodInfo onEnable = typeof(T).GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (onEnable != null) onEnable.Invoke(so, null);
			return so;
		}
	}

	// Finds and calls the engine's messages (Awake, Update, OnTriggerEnter...) by reflection,
	// private methods included, as Unity does.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			if (cache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
				if (found != null) break;
			}
			cache[key] = found;
			return found;
		}

		internal static bool Send(Component target, string name, params object[] args)
		{
			MethodInfo m = Find(target.GetType(), name, args.Length);
			if (m == null) return false;
			object result;
			try
			{
				result = m.Invoke(target, args.Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				EngineHost.ReportException(e.InnerException, target, name);
				return true;
			}
			if (result is IEnumerator routine && target is MonoBehaviour mb && !mb.destroyed) mb.StartCoroutine(routine);
			return true;
		}
	}

	// Copies GameObject hierarchies for Instantiate, following Unity's serialization rules.
	internal static class Cloner
	{
		// A listener wired to an object of the copied hierarchy calls the copy instead, as a
		// persistent listener does; a lambda's captured objects are pointed at the copies too.
		static Delegate Remap(Delegate d, Dictionary<object, object> map)
		{
			object target = d.Target;
			if (target == null) return d;
			if (target is Object o) return map.TryGetValue(o, out object mapped) ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d;
			FieldInfo[] fields = target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (!fields.Any(f => f.GetValue(target) is Object fo && map.ContainsKey(fo))) return d;
			object closure = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(target.GetType());
			foreach (FieldInfo f in fields)
			{
				object v = f.GetValue(target);
				f.SetValue(closure, v is Object fo && map.TryGetValue(fo, out object m) ? m : v);
			}
			return Delegate.CreateDelegate(d.GetType(), closure, d.Method);
		}

		internal static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
		{
			var clone = new GameObject(source.name);
			clone.tag = source.tag;
			clone.layer = source.layer;
			clone.activeSelfState = source.activeSelfState;
			map[source] = clone;
			if (source.transform is RectTransform) clone.AddComponent<RectTransform>();
			map[source.transform] = clone.transform;
			Transform st = source.transform, ct = clone.transform;
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
				clone.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.children)
				CloneHierarchy(child.gameObject, map).transform.SetParent(ct, false);
			if (source.transform.parent == null || !map.ContainsKey(source.transform.parent))
			{
				foreach (var pair in map.ToList())
					if (pair.Key is Component sc) CopyFields(sc, pair.Value, map);
				foreach (var pair in map)
					if (pair.Value is Component cc && !(cc is Transform)) EngineHost.ComponentAdded(cc);
			}
			return clone;
		}

		internal static bool EngineOwned(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
		}

		internal static bool Serialized(FieldInfo f, bool engineType)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			return engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		internal static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (Type t = source.GetType(); t != null && !EngineOwned(t) && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f, engineType)) f.SetValue(target, Copy(f.GetValue(source), map, engineType));
			}
		}

		static object Copy(object value, Dictionary<object, object> map, bool engineType)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			if (value is Events.UnityEventBase ev) return ev.CloneRemapped(d => Remap(d, map));
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
			if (value is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, engineType), i);
				return copy;
			}
			if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(Copy(item, map, engineType));
				return copy;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) || engineType)
			{
				// As the serializer does, a class without a parameterless constructor is made bare.
				object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (Serialized(f, engineType)) f.SetValue(copy, Copy(f.GetValue(value), map, engineType));
				return copy;
			}
			return value;
		}
	}
}

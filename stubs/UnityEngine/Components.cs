// Stand-in for UnityEngine's drawing, sound and animation components (Animator, AudioSource,
// AudioMixer, ParticleSystem, Renderer, Material, Light, LineRenderer, TrailRenderer, Mesh, Camera,
// Canvas, GUI): they hold their state and draw or play nothing. Also the attributes, the
// Android bridge (no Android runtime here: every call throws) and StateMachineBehaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object { }
	public class Texture : Object { }
	public class AudioClip : Object { }
	public class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		public static int PropertyToID(string name)
		{
			if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
			return id;
		}
	}

	public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		// The controller's state machine behaviours: a trigger enters the state machine they sit on.
		internal List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
		public float speed = 1f;

		/// <summary>
		/// string.GetHashCode is randomised for each process on .NET Core, so these ids differ from
		/// run to run, unlike Unity's stable name hash. They must not be stored or compared across
		/// runs.
		/// </summary>
		public static int StringToHash(string name) { return name.GetHashCode(); }
		/// <summary>
		/// Nothing is played, so the animator has no current state and no state machine behaviour
		/// is entered by this call.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { }
		public void SetTrigger(int id)
		{
			parameters[id] = true;
			// Every behaviour on the animator is entered at once, inside SetTrigger, and receives
			// the trigger's hash as the path hash. Unity enters a state machine during the
			// animator's update, when a transition reaches it, and passes that state machine's own
			// path hash.
			foreach (StateMachineBehaviour b in behaviours) b.OnStateMachineEnter(this, id);
		}
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void ResetTrigger(int id) { parameters[id] = false; }
		public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
		public void SetBool(int id, bool value) { parameters[id] = value; }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetFloat(int id, float value) { parameters[id] = value; }
		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetInteger(int id, int value) { parameters[id] = value; }
		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public void SetIKPosition(AvatarIKGoal goal, Vector3 position) { }
		public void SetIKPositionWeight(AvatarIKGoal goal, float weight) { }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion rotation) { }
		public void SetIKRotationWeight(AvatarIKGoal goal, float weight) { }
		public void SetLookAtPosition(Vector3 position) { }
		public void SetLookAtWeight(float weight) { }
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;

		public float volume = 1f, pitch = 1f;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop is called, because no clip ever runs out here. In Unity
		/// it turns false when a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float half = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float aspect = (float)Screen.width / Screen.height;
			float z = Mathf.Abs(local.z) < 1e-5f ? 1e-5f : local.z;
			return new Vector3(0.5f + local.x / (z * half * aspect) * 0.5f, 0.5f + local.y / (z * half) * 0.5f, local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public class Canvas : Behaviour
	{
		public float scaleFactor = 1f;
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true;
	}

	public class Material : Object
	{
		readonly Dictionary<int, object> properties = new Dictionary<int, object>();
		public Vector2 mainTextureOffset;
		public Material() { }
		public Material(Material source) { mainTextureOffset = source.mainTextureOffset; foreach (var p in source.properties) properties[p.Key] = p.Value; }
		public bool HasProperty(int id) { return properties.ContainsKey(id); }
		public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
		public void SetFloat(int id, float value) { properties[id] = value; }
		public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
		public float GetFloat(int id) { return properties.TryGetValue(id, out object v) && v is float f ? f : 0f; }
		public Color GetColor(int id) { return properties.TryGetValue(id, out object v) && v is Color c ? c : Color.clear; }
	}

	namespace Rendering
	{
		public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public Material sharedMaterial;
		Material instance;
		// Drawn nowhere: an enabled renderer on an active object counts as seen.
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Material material
		{
			get
			{
				if (instance == null) instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
				return instance;
			}
			set { instance = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		/// <summary>
		/// The target mesh is left unchanged. Unity fills it with the combined geometry.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices) { }
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	public struct GradientAlphaKey
	{
		public float alpha, time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	public class Gradient
	{
		public GradientColorKey[] colorKeys = new GradientColorKey[0];
		public GradientAlphaKey[] alphaKeys = new GradientAlphaKey[0];
		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }
	}

	public class LineRenderer : Renderer
	{
		public Gradient colorGradient = new Gradient();
		public Color startColor = Color.white, endColor = Color.white;
		public float startWidth = 1f, endWidth = 1f;
		public bool useWorldSpace = true;
		Vector3[] positions = new Vector3[0];
		public int positionCount { get { return positions.Length; } set { Array.Resize(ref positions, value); } }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
		public void Clear() { }
	}

	public class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constant, constantMin, constantMax;
			public MinMaxCurve(float value) { constant = constantMin = constantMax = value; }
			public static implicit operator MinMaxCurve(float value) { return new MinMaxCurve(value); }
		}

		public struct MinMaxGradient
		{
			public Gradient gradient;
			public MinMaxGradient(Gradient g) { gradient = g; }
			public static implicit operator MinMaxGradient(Gradient g) { return new MinMaxGradient(g); }
		}

		// The modules are views onto the system's own state, as in Unity.
		public struct MainModule
		{
			internal ParticleSystem system;
			public MinMaxCurve startLifetime { get { return system.startLifetime; } set { system.startLifetime = value; } }
		}

		public struct EmissionModule
		{
			internal ParticleSystem system;
			public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
			public MinMaxCurve rateOverTime { get { return system.rateOverTime; } set { system.rateOverTime = value; } }
		}

		public struct ColorOverLifetimeModule
		{
			internal ParticleSystem system;
			public MinMaxGradient color { get { return system.lifetimeColor; } set { system.lifetimeColor = value; } }
		}

		MinMaxCurve startLifetime = 5f, rateOverTime = 10f;
		MinMaxGradient lifetimeColor;
		bool emissionEnabled = true;

		public MainModule main { get { return new MainModule { system = this }; } }
		public EmissionModule emission { get { return new EmissionModule { system = this }; } }
		public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule { system = this }; } }
		public void Clear() { }

	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		/// <summary>
		/// Nothing is drawn, and the call is accepted from anywhere, not only during OnGUI.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } public SpaceAttribute() { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	// No Android runtime here: every call throws, as on any player that is not Android.
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { throw NoRuntime(); }
		protected AndroidJavaObject() { }
		internal static Exception NoRuntime() { return new Exception("AndroidJavaObject: no Android runtime on this platform"); }
		public void Call(string methodName, params object[] args) { throw NoRuntime(); }
		public T Call<T>(string methodName, params object[] args) { throw NoRuntime(); }
		public T Get<T>(string fieldName) { throw NoRuntime(); }
		public T GetStatic<T>(string fieldName) { throw NoRuntime(); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { throw NoRuntime(); }
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		/// <summary>
		/// Any name is accepted and true is always returned. Unity returns false for a name that is
		/// not an exposed parameter.
		/// </summary>
		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		/// <summary>
		/// A name that was never set gives false and 0. Unity reports the current value of any
		/// exposed parameter, set or not.
		/// </summary>
		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
	}
}

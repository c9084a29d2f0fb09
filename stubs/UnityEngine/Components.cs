// Stand-in for the Unity engine's rendering, audio and animation components: plain state, no rendering or sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
		public bool isSupported => true;
	}
	public class Texture : Object { public int width = 1, height = 1; public FilterMode filterMode; public TextureWrapMode wrapMode; }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public void SetPixel(int x, int y, Color c) { }
		public void Apply() { }
	}
	public class RenderTexture : Texture
	{
		public RenderTexture() { }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height, 0);
		public static void ReleaseTemporary(RenderTexture t) { }
		public static RenderTexture active { get; set; }
		public bool Create() => true;
		public void Release() { }
	}
	public class Sprite : Object { public Texture2D texture; public Rect rect; }
	public class Mesh : Object { public Vector3[] vertices = new Vector3[0]; public Bounds bounds; }
	public class PhysicMaterial : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale = Vector2.one;
		public int renderQueue = 2000;
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; foreach (var p in source.props) props[p.Key] = p.Value; }
		public void SetFloat(string n, float v) { props[n] = v; }
		public float GetFloat(string n) => props.TryGetValue(n, out object v) ? (float)v : 0f;
		public void SetInt(string n, int v) { props[n] = (float)v; }
		public void SetColor(string n, Color v) { props[n] = v; }
		public Color GetColor(string n) => props.TryGetValue(n, out object v) ? (Color)v : Color.white;
		public void SetVector(string n, Vector4 v) { props[n] = v; }
		public void SetTexture(string n, Texture t) { props[n] = t; }
		public Texture GetTexture(string n) => props.TryGetValue(n, out object v) ? v as Texture : null;
		public void SetTextureOffset(string n, Vector2 v) { props[n + "_ST"] = v; }
		public Vector2 GetTextureOffset(string n) => props.TryGetValue(n + "_ST", out object v) ? (Vector2)v : Vector2.zero;
		public void SetMatrix(string n, Matrix4x4 m) { props[n] = m; }
		public bool HasProperty(string n) => true;
		public void EnableKeyword(string k) { }
		public void DisableKeyword(string k) { }
	}

	public struct Matrix4x4
	{
		public static Matrix4x4 identity => new Matrix4x4();
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4();
	}

	public static class Graphics
	{
		/// <summary>Number of blits done, so that image effects can be seen at work.</summary>
		public static int BlitCount;
		public static void Blit(Texture source, RenderTexture dest) { BlitCount++; }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { BlitCount++; }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { BlitCount++; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		public Material material { get { return mat ?? (mat = new Material { name = name }); } set { mat = value; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return new[] { material }; } set { if (value.Length > 0) material = value[0]; } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
		public bool isVisible => enabled && gameObjectRef.activeInHierarchy;
		public Bounds bounds => new Bounds(transform.position, Vector3.one);
		public bool receiveShadows = true;
		public int sortingOrder;
		public UnityEngine.Rendering.ShadowCastingMode shadowCastingMode;
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
	public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
	public class ParticleSystemRenderer : Renderer { }
	public class LineRenderer : Renderer { public void SetPosition(int i, Vector3 p) { } public int positionCount; }
	public class TrailRenderer : Renderer { public float time; public bool emitting; public void Clear() { } }
	public class MeshFilter : Component { public Mesh mesh; public Mesh sharedMesh; }

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
		public int fontSize;
		public float characterSize = 1f;
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth, orthographicSize = 5f, aspect = 1280f / 720f;
		public int cullingMask = -1;
		public float[] layerCullDistances = new float[32];
		public bool orthographic;
		public RenderTexture targetTexture;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = Color.black;
		public Rect rect = new Rect(0, 0, 1, 1);
		public bool useOcclusionCulling = true;
		public DepthTextureMode depthTextureMode;
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		public static Camera main => Engine.Objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
			.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
		public static Camera current => main;
		public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
		public static int allCamerasCount => allCameras.Length;

		float Focal => pixelHeight * 0.5f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			if (Math.Abs(l.z) < 1e-6f) l.z = 1e-6f;
			return new Vector3(pixelWidth * 0.5f + l.x / l.z * Focal, pixelHeight * 0.5f + l.y / l.z * Focal, l.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 p) { Vector3 s = WorldToScreenPoint(p); return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 l = new Vector3((s.x - pixelWidth * 0.5f) / Focal * s.z, (s.y - pixelHeight * 0.5f) / Focal * s.z, s.z);
			return transform.position + transform.rotation * l;
		}
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 d = new Vector3((s.x - pixelWidth * 0.5f) / Focal, (s.y - pixelHeight * 0.5f) / Focal, 1f);
			return new Ray(transform.position, transform.rotation * d);
		}
		public Ray ViewportPointToRay(Vector3 v) => ScreenPointToRay(new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z));
		public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z));
		public void Render() { }

		static readonly RenderTexture screen = new RenderTexture(1280, 720, 24);
		/// <summary>The frame's rendering: each enabled camera hands its picture to the image effects on it (OnRenderImage).</summary>
		internal static void RenderImageEffects()
		{
			foreach (Camera c in allCameras.Where(c => c.gameObjectRef.activeInHierarchy))
				foreach (MonoBehaviour mb in c.GetComponents<MonoBehaviour>())
					if (mb.enabled) Engine.MessageArgs(mb, "OnRenderImage", screen, screen);
		}
	}
	[Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

	public enum LightType { Spot, Directional, Point }
	public enum LightShadows { None, Hard, Soft }
	public class Light : Behaviour
	{
		public float intensity = 1f, range = 10f, spotAngle = 30f, shadowStrength = 1f;
		public Color color = Color.white;
		public LightType type = LightType.Point;
		public LightShadows shadows;
	}
	public class LensFlare : Behaviour { public float brightness = 1f; }
	public class Projector : Behaviour { }
	public class Skybox : Behaviour { public Material material; }

	public class ParticleSystem : Component
	{
		bool playing;
		public bool isPlaying => playing;
		public bool isStopped => !playing;
		public bool playOnAwake = true;
		public bool loop = true;
		public float startSpeed = 1f, startSize = 1f, startLifetime = 1f, duration = 1f;
		public Color startColor = Color.white;
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public int particleCount => playing ? 1 : 0;
		public void Play() { playing = true; }
		public void Play(bool withChildren) { playing = true; }
		public void Stop() { playing = false; }
		public void Stop(bool withChildren) { playing = false; }
		public void Pause() { playing = false; }
		public void Clear() { }
		public void Emit(int count) { playing = true; }
		public void Simulate(float t) { }
		public EmissionModule emission => new EmissionModule(this);
		public MainModule main => new MainModule(this);
		public struct EmissionModule
		{
			readonly ParticleSystem ps;
			public EmissionModule(ParticleSystem ps) { this.ps = ps; }
			public bool enabled { get { return ps.enableEmission; } set { ps.enableEmission = value; } }
			public float rateOverTimeMultiplier { get { return ps.emissionRate; } set { ps.emissionRate = value; } }
		}
		public struct MainModule
		{
			readonly ParticleSystem ps;
			public MainModule(ParticleSystem ps) { this.ps = ps; }
			public bool loop { get { return ps.loop; } set { ps.loop = value; } }
			public float duration => ps.duration;
		}
		internal override void OnEngineAwake() { if (playOnAwake) playing = true; }
	}

	public class Terrain : Behaviour
	{
		/// <summary>Flat ground: the terrain's height above its own position, everywhere.</summary>
		public float flatHeight;
		public float detailObjectDensity = 1f, treeDistance = 5000f, basemapDistance = 1000f, heightmapPixelError = 5f, detailObjectDistance = 80f;
		public TerrainData terrainData = new TerrainData();
		static Terrain active;
		/// <summary>The terrain enabled last, as Unity keeps it.</summary>
		public static Terrain activeTerrain => active != null ? active : null;
		internal override void OnEngineEnable() { active = this; }
		internal override void OnEngineDisable() { if (active == this) active = Object.FindObjectOfType<Terrain>(); }
		public float SampleHeight(Vector3 worldPosition) => flatHeight;
	}
	public class TerrainData : Object { public Vector3 size = new Vector3(2000, 600, 2000); }
	public class TerrainCollider : Collider { }

	public class Flare : Object { }

	// ---------------- audio ----------------
	public class AudioClip : Object
	{
		public float length = 1f;
		public int samples = 44100, channels = 1, frequency = 44100;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, length = lengthSamples / (float)frequency };
	}
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f, time, dopplerLevel = 1f, panStereo;
		public bool loop, mute, playOnAwake = true, spatialize, bypassEffects;
		public int priority = 128;
		public AudioRolloffMode rolloffMode;
		float startedAt = -1f;
		AudioClip oneShot;
		/// <summary>The clip that played last, with Play or PlayOneShot.</summary>
		public AudioClip lastPlayed;
		public bool isPlaying => startedAt >= 0f && enabled && gameObjectRef.activeInHierarchy && (loop || Time.time - startedAt < Math.Max((clip ?? oneShot)?.length ?? 0f, Time.FrameLength) / Math.Max(Math.Abs(pitch), 0.01f));
		public void Play() { startedAt = Time.time; oneShot = null; lastPlayed = clip; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale) { if (!isPlaying) { startedAt = Time.time; oneShot = c; } lastPlayed = c; }
		public void Stop() { startedAt = -1f; }
		public void Pause() { startedAt = -1f; }
		public void UnPause() { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
		internal override void OnEngineEnable() { if (playOnAwake && clip != null && startedAt < 0f) Play(); }
	}

	// ---------------- legacy animation ----------------
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend, Additive }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
		public bool legacy = true;
		public float frameRate = 30f;
		/// <summary>Messages sent to the animated object when a playing state passes their time.</summary>
		public AnimationEvent[] events = new AnimationEvent[0];
	}
	public class AnimationEvent { public float time; public string functionName; }

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public bool enabled;
		public float speed = 1f, weight, time;
		public int layer;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
		public float length => clip?.length ?? 1f;
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recursive) { }
		public void RemoveMixingTransform(Transform mix) { }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		public bool playAutomatically = true, animatePhysics;
		public AnimationClip[] clips = new AnimationClip[0];
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] => State(name);
		AnimationState State(string name)
		{
			if (name == null) return null;
			if (states.TryGetValue(name, out AnimationState s)) return s;
			AnimationClip c = clips.FirstOrDefault(x => x != null && x.name == name) ?? (clip != null && clip.name == name ? clip : null);
			if (c == null) return null;
			s = new AnimationState { name = name, clip = c, wrapMode = c.wrapMode };
			states[name] = s;
			return s;
		}
		public void AddClip(AnimationClip c, string newName)
		{
			if (c == null) return;
			var list = clips.ToList(); list.Add(c); clips = list.ToArray();
			states[newName] = new AnimationState { name = newName, clip = c, wrapMode = c.wrapMode };
		}
		public AnimationClip GetClip(string name) => State(name)?.clip;
		public int GetClipCount() => clips.Length;
		public bool isPlaying => states.Values.Any(s => s.enabled);
		public bool IsPlaying(string name) => State(name)?.enabled ?? false;
		public bool Play() => clip != null && Play(clip.name);
		public bool Play(string name) => Play(name, PlayMode.StopSameLayer);
		public bool Play(PlayMode mode) => clip != null && Play(clip.name, mode);
		public bool Play(string name, PlayMode mode)
		{
			AnimationState s = State(name);
			if (s == null) return false;
			foreach (AnimationState o in states.Values) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.enabled = false;
			s.enabled = true; s.time = 0f; s.weight = 1f;
			return true;
		}
		public void CrossFade(string name) { CrossFade(name, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string name, float fadeLength) { CrossFade(name, fadeLength, PlayMode.StopSameLayer); }
		public void CrossFade(string name, float fadeLength, PlayMode mode)
		{
			AnimationState s = State(name);
			if (s == null) return;
			if (!s.enabled) { Play(name, mode); }
			else foreach (AnimationState o in states.Values) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.enabled = false;
		}
		public void Blend(string name) { Blend(name, 1f, 0.3f); }
		public void Blend(string name, float targetWeight) { Blend(name, targetWeight, 0.3f); }
		public void Blend(string name, float targetWeight, float fadeLength) { AnimationState s = State(name); if (s != null) { s.enabled = true; s.weight = targetWeight; } }
		public AnimationState PlayQueued(string name) { Play(name); return State(name); }
		public AnimationState PlayQueued(string name, QueueMode mode) { Play(name); return State(name); }
		public AnimationState CrossFadeQueued(string name) { CrossFade(name); return State(name); }
		public void Stop() { foreach (AnimationState s in states.Values) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s = State(name); if (s != null) { s.enabled = false; s.time = 0f; } }
		public void Rewind(string name) { AnimationState s = State(name); if (s != null) s.time = 0f; }
		public void Sample() { }
		public IEnumerator GetEnumerator() { foreach (AnimationClip c in clips) State(c.name); return states.Values.ToList().GetEnumerator(); }

		internal void Advance(float dt)
		{
			foreach (AnimationState s in states.Values)
			{
				if (!s.enabled) continue;
				float before = s.time;
				s.time += dt * s.speed;
				foreach (AnimationEvent e in s.clip.events)
					if (e.time > before && e.time <= s.time) gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
				WrapMode w = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				if ((w == WrapMode.Once || w == WrapMode.Default) && s.time >= s.length) { s.enabled = false; s.time = 0f; }
			}
		}
		internal override void OnEngineAwake() { Animators.Register(this); }
		internal override void OnEngineEnable() { if (playAutomatically && clip != null && !isPlaying) Play(); }
	}

	// ---------------- Mecanim ----------------
	public class RuntimeAnimatorController : Object
	{
		/// <summary>State names; the first is the entry state.</summary>
		public string[] states = new string[0];
		/// <summary>Rules that move to a state when an int parameter takes a value: (parameter, value, state).</summary>
		public List<(string parameter, int value, string state)> intTransitions = new List<(string, int, string)>();
	}
	public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public struct AnimatorStateInfo
	{
		internal string stateName;
		internal float time, len;
		public bool IsName(string name) => stateName == name || (stateName != null && stateName.EndsWith("." + name));
		public float normalizedTime => len > 0 ? time / len : 0f;
		public float length => len;
		public int fullPathHash => Animator.StringToHash(stateName ?? "");
		public int shortNameHash => Animator.StringToHash(stateName ?? "");
		public int nameHash => fullPathHash;
		public bool loop => false;
		public bool IsTag(string tag) => false;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly HashSet<string> triggers = new HashSet<string>();
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		public bool applyRootMotion;
		public AnimatorCullingMode cullingMode;
		public AnimatorUpdateMode updateMode;
		public Avatar avatar;
		public float stateLength = 1f;
		string state;
		float stateTime;
		public Vector3 deltaPosition => Vector3.zero;
		public Quaternion deltaRotation => Quaternion.identity;
		public bool isInitialized => true;

		public static int StringToHash(string name) { unchecked { int h = 17; foreach (char c in name) h = h * 31 + c; return h; } }
		public void SetFloat(string n, float v) { floats[n] = v; }
		public void SetFloat(string n, float v, float dampTime, float deltaTime) { floats[n] = v; }
		public float GetFloat(string n) => floats.TryGetValue(n, out float v) ? v : 0f;
		public void SetInteger(string n, int v)
		{
			ints[n] = v;
			if (runtimeAnimatorController != null)
				foreach (var t in runtimeAnimatorController.intTransitions)
					if (t.parameter == n && t.value == v && state != t.state) { state = t.state; stateTime = 0f; }
		}
		public int GetInteger(string n) => ints.TryGetValue(n, out int v) ? v : 0;
		public void SetBool(string n, bool v) { bools[n] = v; }
		public bool GetBool(string n) => bools.TryGetValue(n, out bool v) && v;
		public void SetTrigger(string n) { triggers.Add(n); }
		public void ResetTrigger(string n) { triggers.Remove(n); }
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { state = stateName; stateTime = normalizedTime * stateLength; }
		public void CrossFade(string stateName, float duration) { Play(stateName); }
		public void CrossFade(string stateName, float duration, int layer) { Play(stateName); }
		public void CrossFadeInFixedTime(string stateName, float duration) { Play(stateName); }
		public bool IsInTransition(int layer) => false;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { stateName = CurrentState, time = stateTime, len = stateLength };
		public string CurrentState => state ?? runtimeAnimatorController?.states.FirstOrDefault();
		public void Rebind() { }
		public void Update(float deltaTime) { Advance(deltaTime); }

		internal void Advance(float dt) { stateTime += dt * speed; }
		internal override void OnEngineAwake() { Animators.Register(this); }
	}
	public class Avatar : Object { }

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
	}

	/// <summary>Advances legacy Animations and Animators once a frame and sends OnAnimatorMove.</summary>
	static class Animators
	{
		static readonly List<Behaviour> all = new List<Behaviour>();
		static bool hooked;
		internal static void Register(Behaviour b)
		{
			if (!hooked) { hooked = true; Engine.FrameHooks += Tick; Engine.OnReset += () => all.Clear(); }
			all.Add(b);
		}
		static void Tick()
		{
			all.RemoveAll(b => b.isDestroyed);
			foreach (Behaviour b in all.ToList())
			{
				if (!b.isActiveAndEnabled) continue;
				if (b is Animation a) a.Advance(Time.deltaTime);
				else if (b is Animator an) { an.Advance(Time.deltaTime); b.gameObject.SendMessage("OnAnimatorMove", SendMessageOptions.DontRequireReceiver); }
			}
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

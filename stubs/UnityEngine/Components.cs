// Stand-in for the Unity engine's rendering, audio and animation components: plain state, no rendering or sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Always true here; in Unity it depends on the graphics hardware.
		/// </summary>
		public bool isSupported => true;
	}
	public class Texture : Object { public int width = 1, height = 1; }
	public class RenderTexture : Texture
	{
		public RenderTexture() { }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}
	public class Sprite : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public int renderQueue = 2000;
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public void SetFloat(string n, float v) { props[n] = v; }
		public void SetColor(string n, Color v) { props[n] = v; }
		public Color GetColor(string n) => props.TryGetValue(n, out object v) ? (Color)v : Color.white;
		public void SetVector(string n, Vector4 v) { props[n] = v; }
		public void SetTextureOffset(string n, Vector2 v) { props[n + "_ST"] = v; }
		public Vector2 GetTextureOffset(string n) => props.TryGetValue(n + "_ST", out object v) ? (Vector2)v : Vector2.zero;
	}

	public static class Graphics
	{
		/// <summary>Number of blits done, so that image effects can be seen at work.</summary>
		public static int BlitCount;
		/// <summary>
		/// Only counts the call: nothing is drawn into dest, unlike Unity, which renders source
		/// through the material.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) { BlitCount++; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		public Material material { get { return mat ?? (mat = new Material { name = name }); } set { mat = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }

	public class TextMesh : Component
	{
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, farClipPlane = 1000f, orthographicSize = 5f;
		public float[] layerCullDistances = new float[32];
		public bool orthographic;
		public RenderTexture targetTexture;
		/// <summary>
		/// The screen's size even when a targetTexture is set, where Unity uses the texture's size.
		/// </summary>
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		public static Camera main => Engine.Objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
			.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
		public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();

		float Focal => pixelHeight * 0.5f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			if (Math.Abs(l.z) < 1e-6f) l.z = 1e-6f;
			return new Vector3(pixelWidth * 0.5f + l.x / l.z * Focal, pixelHeight * 0.5f + l.y / l.z * Focal, l.z);
		}
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 d = new Vector3((s.x - pixelWidth * 0.5f) / Focal, (s.y - pixelHeight * 0.5f) / Focal, 1f);
			return new Ray(transform.position, transform.rotation * d);
		}
		public Ray ViewportPointToRay(Vector3 v) => ScreenPointToRay(new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z));

		static readonly RenderTexture screen = new RenderTexture(1280, 720, 24);
		/// <summary>The frame's rendering: each enabled camera hands its picture to the image effects on it (OnRenderImage).</summary>
		internal static void RenderImageEffects()
		{
			foreach (Camera c in allCameras.Where(c => c.gameObjectRef.activeInHierarchy))
				foreach (MonoBehaviour mb in c.GetComponents<MonoBehaviour>())
					if (mb.enabled) Engine.MessageArgs(mb, "OnRenderImage", screen, screen);
		}
	}

	public class Light : Behaviour
	{
	}

	public class ParticleSystem : Component
	{
		public float startSize = 1f;
		public float emissionRate = 10f;
		/// <summary>
		/// Both do nothing here; in Unity they start and stop emission.
		/// </summary>
		public void Play() { }
		public void Stop() { }
	}

	public class Terrain : Behaviour
	{
		/// <summary>Flat ground: the terrain's height above its own position, everywhere.</summary>
		public float flatHeight;
		public float detailObjectDensity = 1f;
		public TerrainData terrainData = new TerrainData();
		static Terrain active;
		/// <summary>The terrain enabled last, as Unity keeps it.</summary>
		public static Terrain activeTerrain => active != null ? active : null;
		internal override void OnEngineEnable() { active = this; }
		internal override void OnEngineDisable() { if (active == this) active = Object.FindObjectOfType<Terrain>(); }
		/// <summary>
		/// Ignores the position and gives flatHeight everywhere, where Unity samples the terrain's
		/// heightmap.
		/// </summary>
		public float SampleHeight(Vector3 worldPosition) => flatHeight;
	}
	public class TerrainData : Object { public Vector3 size = new Vector3(2000, 600, 2000); }
	public class TerrainCollider : Collider { }

	// ---------------- audio ----------------
	public class AudioClip : Object
	{
		public float length = 1f;
	}
	public enum AudioRolloffMode { Logarithmic }
	public class AudioListener : Behaviour
	{
	}
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f;
		public bool loop, playOnAwake = true;
		public AudioRolloffMode rolloffMode;
		float startedAt = -1f;
		AudioClip oneShot;
		/// <summary>The clip that played last, with Play or PlayOneShot.</summary>
		public AudioClip lastPlayed;
		public bool isPlaying => startedAt >= 0f && enabled && gameObjectRef.activeInHierarchy && (loop || Time.time - startedAt < Math.Max((clip ?? oneShot)?.length ?? 0f, Time.FrameLength) / Math.Max(Math.Abs(pitch), 0.01f));
		public void Play() { startedAt = Time.time; oneShot = null; lastPlayed = clip; }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale) { if (!isPlaying) { startedAt = Time.time; oneShot = c; } lastPlayed = c; }
		public void Stop() { startedAt = -1f; }
		internal override void OnEngineEnable() { if (playOnAwake && clip != null && startedAt < 0f) Play(); }
	}

	// ---------------- legacy animation ----------------
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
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
		public float length => clip?.length ?? 1f;
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
		/// <summary>
		/// Does nothing in this stub.
		/// </summary>
		public void AddMixingTransform(Transform mix) { }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		public bool playAutomatically = true;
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
		public bool isPlaying => states.Values.Any(s => s.enabled);
		public bool IsPlaying(string name) => State(name)?.enabled ?? false;
		public bool Play() => clip != null && Play(clip.name);
		public bool Play(string name) => Play(name, PlayMode.StopSameLayer);
		public bool Play(string name, PlayMode mode)
		{
			AnimationState s = State(name);
			if (s == null) return false;
			foreach (AnimationState o in states.Values) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.enabled = false;
			s.enabled = true; s.time = 0f; s.weight = 1f;
			return true;
		}
		public void CrossFade(string name) { CrossFade(name, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string name, float fadeLength, PlayMode mode)
		{
			AnimationState s = State(name);
			if (s == null) return;
			// Switches at once: fadeLength is ignored, where Unity fades the weights over it.
			if (!s.enabled) { Play(name, mode); }
			else foreach (AnimationState o in states.Values) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.enabled = false;
		}
		public void Blend(string name, float targetWeight) { Blend(name, targetWeight, 0.3f); }
		/// <summary>
		/// The weight is set at once and fadeLength is ignored, where Unity blends toward the
		/// target weight over that time.
		/// </summary>
		public void Blend(string name, float targetWeight, float fadeLength) { AnimationState s = State(name); if (s != null) { s.enabled = true; s.weight = targetWeight; } }
		public void Stop(string name) { AnimationState s = State(name); if (s != null) { s.enabled = false; s.time = 0f; } }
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

	public struct AnimatorStateInfo
	{
		internal string stateName;
		internal float time, len;
		public bool IsName(string name) => stateName == name || (stateName != null && stateName.EndsWith("." + name));
		public float normalizedTime => len > 0 ? time / len : 0f;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		public float stateLength = 1f;
		string state;
		float stateTime;

		public void SetFloat(string n, float v) { floats[n] = v; }
		public void SetInteger(string n, int v)
		{
			ints[n] = v;
			if (runtimeAnimatorController != null)
				foreach (var t in runtimeAnimatorController.intTransitions)
					if (t.parameter == n && t.value == v && state != t.state) { state = t.state; stateTime = 0f; }
		}
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		/// <summary>
		/// layer is ignored, and one stateLength serves every state, where Unity uses each state's
		/// own length.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime) { state = stateName; stateTime = normalizedTime * stateLength; }
		/// <summary>
		/// Jumps straight to the state with no blend, unlike Unity, which fades over the duration.
		/// </summary>
		public void CrossFade(string stateName, float duration) { Play(stateName); }
		/// <summary>
		/// Always false here, since no state blends over time.
		/// </summary>
		public bool IsInTransition(int layer) => false;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { stateName = CurrentState, time = stateTime, len = stateLength };
		public string CurrentState => state ?? runtimeAnimatorController?.states.FirstOrDefault();

		internal void Advance(float dt) { stateTime += dt * speed; }
		internal override void OnEngineAwake() { Animators.Register(this); }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
	public class ScriptableObject : Object
	{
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
}

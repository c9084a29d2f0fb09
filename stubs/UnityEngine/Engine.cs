// Stand-in for the Unity engine's player loop: object registry, lifecycle messages, coroutines, Invoke,
// Destroy, Instantiate, scene loading and the frame loop that the host program drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps static lists of game objects, scripts, coroutines, pending invokes and timed destroys,
	/// and drives them through Frame, which the host calls once per frame: pending Start calls,
	/// FixedUpdate, physics, Update, invokes, coroutines, LateUpdate, frame hooks, end-of-frame
	/// coroutines, due destroys and then any requested scene load. Lifecycle messages are looked up
	/// by reflection and cached by type, name and argument count. The awoken and enabledCalled sets
	/// stop Awake from firing twice and OnEnable from firing again before an OnDisable. Instantiate
	/// clones a hierarchy and points copied references at the clones through a source-to-copy map,
	/// and Reset clears all of this state.
	/// </summary>
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
		static readonly HashSet<Component> awoken = new HashSet<Component>();
		static readonly HashSet<Behaviour> enabledCalled = new HashSet<Behaviour>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
		static string pendingScene;

		/// <summary>Builds the named scene's objects; set by the host.</summary>
		public static Action<string> SceneBuilder;
		/// <summary>Called once a frame after LateUpdate (tweens, network pumps).</summary>
		public static event Action FrameHooks;
		/// <summary>Raised by Reset so that stand-ins clear their own state.</summary>
		public static event Action OnReset;
		/// <summary>Set once Application.Quit is called.</summary>
		public static bool QuitRequested;
		/// <summary>
		/// Build indices come only from this fixed table, whereas Unity takes them from the scene
		/// list in the build settings.
		/// </summary>
		public static readonly Dictionary<string, int> BuildIndex = new Dictionary<string, int> { { "testmenu", 0 }, { "testmain2", 1 } };
		public static string ActiveSceneName = string.Empty;

		internal class InvokeEntry { public MonoBehaviour owner; public string method; public float time; public float repeat; }

		public static IEnumerable<GameObject> Objects => objects.Where(g => !g.isDestroyed).ToList();

		internal static void Register(GameObject go) { objects.Add(go); }

		/// <summary>Makes a root object a prefab asset: it takes no part in the scene, survives scene loads and is cloned active.</summary>
		public static void MakePrefab(GameObject go)
		{
			bool wasActive = go.activeInHierarchy;
			go.isPrefab = true;
			go.dontDestroyOnLoad = true;
			if (wasActive) ActivationChanged(go, false);
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			if (type == typeof(GameObject)) return Objects.Where(g => g.activeInHierarchy);
			return Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => !c.isDestroyed && type.IsInstanceOfType(c)).Cast<Object>();
		}

		// ---------------- reflection messages ----------------
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			if (methodCache.TryGetValue(key, out MethodInfo found)) return found;
			MethodInfo m = null;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == argCount && !mi.IsGenericMethodDefinition);
			methodCache[key] = m;
			return m;
		}

		internal static object Call(object target, MethodInfo m, object arg)
		{
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		/// <summary>Calls a message on one component, as the engine does: private methods too.</summary>
		public static bool Message(Component c, string name, object arg = null, bool withArg = false)
		{
			if (c == null || c.isDestroyed) return false;
			MethodInfo m = withArg ? (FindMethod(c.GetType(), name, 1) ?? FindMethod(c.GetType(), name, 0)) : FindMethod(c.GetType(), name, 0);
			if (m == null) return false;
			object r = Call(c, m, arg);
			if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, null);
			return true;
		}

		/// <summary>Calls a method of that name taking these arguments, private ones too.</summary>
		public static bool MessageArgs(Component c, string name, params object[] args)
		{
			if (c == null || c.isDestroyed) return false;
			MethodInfo m = FindMethod(c.GetType(), name, args.Length);
			if (m == null) return false;
			try { m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			return true;
		}

		internal static bool SendMessageTo(GameObject go, string name, object value)
		{
			bool found = false;
			foreach (Component c in go.components.ToList())
				if (c is MonoBehaviour mb && !mb.isDestroyed)
					found |= Message(mb, name, value, true);
			return found;
		}

		/// <summary>Sends a message to every live script in the active objects (OnApplicationPause, OnApplicationQuit...).</summary>
		public static void Broadcast(string name, object arg = null, bool withArg = false)
		{
			foreach (MonoBehaviour mb in behaviours.ToList())
				if (!mb.isDestroyed && mb.gameObjectRef.activeInHierarchy) Message(mb, name, arg, withArg);
		}

		// ---------------- lifecycle ----------------
		internal static Component AddComponent(GameObject go, Type type, bool lifecycle)
		{
			if (type == typeof(Transform) || type == typeof(RectTransform)) return go.transformRef;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && go.GetComponent(req) == null) AddComponent(go, req, lifecycle);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectRef = go;
			go.components.Add(c);
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			if (lifecycle && go.activeInHierarchy) Awaken(c);
			return c;
		}

		static void Awaken(Component c)
		{
			if (c.isDestroyed) return;
			if (awoken.Add(c)) { c.OnEngineAwake(); if (c is MonoBehaviour) Message(c, "Awake"); }
			if (c is Behaviour b && b.enabledFlag && !b.isDestroyed && b.gameObjectRef.activeInHierarchy && enabledCalled.Add(b))
				if (b is MonoBehaviour) Message(b, "OnEnable"); else b.OnEngineEnable();
		}

		static void Disable(Behaviour b)
		{
			if (!enabledCalled.Remove(b)) return;
			if (b is MonoBehaviour) Message(b, "OnDisable"); else b.OnEngineDisable();
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			var list = go.Descendants(true).ToList();
			if (nowActive)
			{
				foreach (GameObject g in list)
					if (g.activeInHierarchy)
						foreach (Component c in g.components.ToList()) Awaken(c);
			}
			else
			{
				foreach (GameObject g in list)
					foreach (Component c in g.components.ToList())
					{
						if (c is Behaviour b) Disable(b);
						if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
					}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.gameObjectRef == null || !b.gameObjectRef.activeInHierarchy) return;
			if (b.enabledFlag) Awaken(b); else Disable(b);
		}

		// ---------------- destroy ----------------
		internal static void ScheduleDestroy(Object obj, float t)
		{
			pendingDestroy.Add((obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null || obj.isDestroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy)
					foreach (GameObject g in go.Descendants(false).ToList())
						foreach (Component c in g.components.ToList()) if (c is Behaviour b) Disable(b);
				// every OnDestroy of the tree runs while its objects and components are still there, as in Unity
				List<GameObject> tree = go.Descendants(true).Reverse().ToList();
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToList()) DestroyComponent(c, false, false);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components) c.isDestroyed = true;
					g.isDestroyed = true;
				}
				go.transformRef.parentRef?.children.Remove(go.transformRef);
				objects.RemoveAll(g => g.isDestroyed);
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component c) { DestroyComponent(c, true); c.gameObjectRef.components.Remove(c); }
			else obj.isDestroyed = true;
		}

		static void DestroyComponent(Component c, bool disable, bool mark = true)
		{
			if (c.isDestroyed) return;
			if (disable && c is Behaviour b) Disable(b);
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb, x => true);
				CancelInvokes(mb, null);
				if (awoken.Contains(c)) Message(mb, "OnDestroy");
				behaviours.Remove(mb);
			}
			else c.OnEngineDestroy();
			awoken.Remove(c);
			if (c is Behaviour be) enabledCalled.Remove(be);
			c.isDestroyed = mark;
		}

		// ---------------- coroutines and invokes ----------------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner.gameObjectRef.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, name = name, root = routine };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.resumeFrame = 0; co.waitUntil = 0; co.endOfFrame = false; co.waitFor = null;
			while (!co.done && co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; break; }
				if (co.done) break;
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				switch (y)
				{
					case IEnumerator inner: co.stack.Push(inner); continue;
					case WaitForSeconds w: co.waitUntil = Time.time + w.seconds; co.resumeFrame = Time.frameCount + 1; return;
					case WaitForEndOfFrame _: co.endOfFrame = true; return;
					case Coroutine c: co.waitFor = () => c.done; co.resumeFrame = Time.frameCount + 1; return;
					case WWW www: co.waitFor = () => www.WaitDone(); return;
					case AsyncOperation op: co.waitFor = () => op.isDone; co.resumeFrame = Time.frameCount + 1; return;
					default: co.resumeFrame = Time.frameCount + 1; return;
				}
			}
			co.done = true;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines) if (c.owner == (object)owner && !c.done && which(c)) c.done = true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done) continue;
				if (co.owner.isDestroyed || !co.owner.gameObjectRef.activeInHierarchy) { co.done = true; continue; }
				if (co.endOfFrame != endOfFrame) continue;
				if (!endOfFrame)
				{
					if (Time.frameCount < co.resumeFrame || Time.time < co.waitUntil) continue;
					if (co.waitFor != null && !co.waitFor()) continue;
				}
				Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToList())
			{
				if (!invokes.Contains(e)) continue;
				if (e.owner.isDestroyed) { invokes.Remove(e); continue; }
				if (Time.time < e.time) continue;
				if (e.repeat > 0f) e.time += e.repeat; else invokes.Remove(e);
				if (e.owner.gameObjectRef.activeInHierarchy) Message(e.owner, e.method);
			}
		}

		// ---------------- instantiate ----------------
		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObjectRef;
			if (srcRoot == null) { var copy = (Object)Activator.CreateInstance(original.GetType(), true); copy.name = original.name + "(Clone)"; CopyFields(original, copy, new Dictionary<Object, Object>()); return copy; }
			var map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(srcRoot, map, true);
			root.name = srcRoot.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
			Transform rt = root.transformRef;
			if (parent != null) rt.SetParent(parent, worldPositionStays);
			if (position.HasValue) rt.position = position.Value;
			if (rotation.HasValue) rt.rotation = rotation.Value;
			if (srcRoot.activeSelfFlag) root.SetActive(true);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, bool isRoot)
		{
			var go = new GameObject(src.name, isRoot ? false : src.activeSelfFlag, src.transformRef is RectTransform ? new[] { typeof(RectTransform) } : null);
			go.tag = src.tag; go.layer = src.layer;
			map[src] = go; map[src.transformRef] = go.transformRef;
			go.transformRef.localPos = src.transformRef.localPos;
			go.transformRef.localRot = src.transformRef.localRot;
			go.transformRef.localScl = src.transformRef.localScl;
			if (src.transformRef is RectTransform sr && go.transformRef is RectTransform dr) CopyFields(sr, dr, map);
			foreach (Component c in src.components)
			{
				if (c is Transform || c.isDestroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObjectRef = go;
				go.components.Add(nc);
				if (nc is MonoBehaviour mb) behaviours.Add(mb);
				if (c is Behaviour b) ((Behaviour)nc).enabledFlag = b.enabledFlag;
				map[c] = nc;
			}
			foreach (Transform child in src.transformRef.children.ToList())
			{
				GameObject cg = CloneTree(child.gameObjectRef, map, false);
				cg.transformRef.parentRef = go.transformRef;
				go.transformRef.children.Add(cg.transformRef);
			}
			return go;
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if (f.DeclaringType.Assembly == typeof(Engine).Assembly) return !f.Name.Contains("k__BackingField") || f.IsPublic;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		public static IEnumerable<FieldInfo> SerializedFields(Type t)
		{
			for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) yield return f;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case string _: return v;
				case Array a:
					{
						var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
						for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
						return na;
					}
				case IList l when v.GetType().IsGenericType:
					{
						var nl = (IList)Activator.CreateInstance(v.GetType());
						foreach (object e in l) nl.Add(CopyValue(e, map, depth + 1));
						return nl;
					}
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || depth > 8) return v;
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is IDictionary) && t.GetConstructor(Type.EmptyTypes) != null || t.IsValueType)
			{
				object n = t.IsValueType ? v : Activator.CreateInstance(t);
				if (t.IsValueType && t.Assembly == typeof(Engine).Assembly) return v;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsStatic && !f.IsInitOnly) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}

		// ---------------- scenes ----------------
		internal static void RequestScene(string name) { pendingScene = name; }

		/// <summary>Unloads the current scene (all but DontDestroyOnLoad objects) and builds the named one.</summary>
		public static void LoadSceneNow(string name)
		{
			pendingScene = null;
			var old = SceneManagement.SceneManager.GetActiveScene();
			// PlayerPrefs are written to disk on every scene load here; Unity writes them on quit
			// or on an explicit Save, not when a scene loads.
			PlayerPrefs.Save();
			foreach (GameObject g in objects.ToList())
				if (!g.isDestroyed && g.transformRef.parentRef == null && !g.dontDestroyOnLoad) DestroyNow(g);
			pendingDestroy.RemoveAll(p => p.obj.isDestroyed);
			ActiveSceneName = name;
			SceneBuilder?.Invoke(name);
			var now = SceneManagement.SceneManager.GetActiveScene();
			SceneManagement.SceneManager.RaiseLoaded(old, now);
			Broadcast("OnLevelWasLoaded", now.buildIndex, true);
		}

		// ---------------- frame ----------------
		public static void Frame()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			// scripts made or enabled by a Start start in the same frame, as in Unity
			for (List<MonoBehaviour> due; (due = behaviours.Where(b => !b.started && Live(b)).ToList()).Count > 0;)
				foreach (MonoBehaviour mb in due)
					if (!mb.started && Live(mb)) { mb.started = true; Message(mb, "Start"); }
			// FixedUpdate runs exactly once per frame here, whereas Unity runs it zero or more
			// times per frame to keep pace with its fixed timestep.
			foreach (MonoBehaviour mb in behaviours.ToList()) if (Live(mb)) Message(mb, "FixedUpdate");
			Physics.Step();
			foreach (MonoBehaviour mb in behaviours.ToList()) if (Live(mb) && mb.started) Message(mb, "Update");
			RunInvokes();
			RunCoroutines(false);
			foreach (MonoBehaviour mb in behaviours.ToList()) if (Live(mb) && mb.started) Message(mb, "LateUpdate");
			Camera.RenderImageEffects();
			FrameHooks?.Invoke();
			RunCoroutines(true);
			foreach (var p in pendingDestroy.ToList())
				if (Time.time >= p.time) { pendingDestroy.Remove(p); DestroyNow(p.obj); }
			if (pendingScene != null) LoadSceneNow(pendingScene);
			Input.EndFrame();
		}

		static bool Live(MonoBehaviour mb) => !mb.isDestroyed && mb.enabledFlag && mb.gameObjectRef.activeInHierarchy && awoken.Contains(mb);

		/// <summary>Destroys everything and clears the engine's state, for a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.ToList()) if (!g.isDestroyed && g.transformRef.parentRef == null) DestroyNow(g);
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
			awoken.Clear(); enabledCalled.Clear();
			pendingScene = null; QuitRequested = false; ActiveSceneName = string.Empty; OnReset?.Invoke();
			SceneManagement.SceneManager.ClearEvents();
			Time.Reset(); Input.Reset(); PlayerPrefs.Reload();
		}
	}
}

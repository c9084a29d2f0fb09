// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[Flags] public enum HideFlags { None = 0, HideAndDontSave = 61 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public class Object
	{
		static int nextId;
		internal readonly int instanceId = ++nextId;
		internal bool isDestroyed;
		string objectName = string.Empty;
		public HideFlags hideFlags;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object o) => o is Object ob ? this == ob : (o == null && isDestroyed);
		public override int GetHashCode() => instanceId;

		static bool IsNull(Object o) => (object)o == null || o.isDestroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Marks the root of the target's hierarchy, so a child keeps its whole tree, unlike
			// Unity, which only honours a root object and warns for a child.
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null, null, false);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, position, rotation, true);

		public static Object FindObjectOfType(Type type) => Engine.FindObjects(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T)).Cast<T>().ToArray();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool dontDestroyOnLoad;
		internal bool isPrefab;
		internal Transform transformRef;
		string tagName = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true, components) { }
		internal GameObject(string name, bool active, params Type[] types)
		{
			this.name = name;
			activeSelfFlag = active;
			bool rect = types != null && types.Contains(typeof(RectTransform));
			transformRef = rect ? new RectTransform() : new Transform();
			transformRef.gameObjectRef = this;
			components.Add(transformRef);
			Engine.Register(this);
			if (types != null)
				foreach (Type t in types)
					if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
		}

		public Transform transform => transformRef;
		public GameObject gameObject => this;
		/// <summary>
		/// Any tag is accepted and null becomes Untagged, unlike Unity, which throws for a tag that
		/// is not defined in its tag manager.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
		public bool activeSelf => activeSelfFlag;
		public bool activeInHierarchy => !isDestroyed && activeSelfFlag && (transformRef.parentRef == null ? !isPrefab : transformRef.parentRef.gameObjectRef.activeInHierarchy);
		[Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value || isDestroyed) return;
			bool before = activeInHierarchy;
			activeSelfFlag = value;
			bool after = activeInHierarchy;
			if (before != after) Engine.ActivationChanged(this, after);
		}
		/// <summary>
		/// Sets only this object's own flag and leaves its children as they are, unlike Unity,
		/// which sets every child as well.
		/// </summary>
		[Obsolete] public void SetActiveRecursively(bool state) { SetActive(state); }

		public Component AddComponent(Type type) => Engine.AddComponent(this, type, true);
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.isDestroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => components.Where(c => !c.isDestroyed && c is T).Cast<T>().ToArray();

		internal IEnumerable<GameObject> Descendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform c in transformRef.children.ToArray())
				foreach (GameObject g in c.gameObjectRef.Descendants(includeInactive)) yield return g;
		}
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (GameObject g in Descendants(includeInactive)) { Component c = g.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		/// <summary>
		/// Looks at inactive objects too, whereas Unity's GetComponentInParent without
		/// includeInactive returns components on active objects only.
		/// </summary>
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transformRef; t != null; t = t.parentRef) { Component c = t.gameObjectRef.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = Engine.SendMessageTo(this, methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject root in Engine.Objects.Where(g => g.transformRef.parentRef == null && g.activeInHierarchy && g.name == parts[0]))
				{
					Transform t = parts.Length == 1 ? root.transformRef : root.transformRef.Find(string.Join("/", parts.Skip(1)));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		internal GameObject gameObjectRef;
		public GameObject gameObject => gameObjectRef;
		public Transform transform => gameObjectRef?.transformRef;
		internal virtual void OnEngineAwake() { }
		internal virtual void OnEngineDestroy() { }
		public override string name { get { return gameObjectRef != null ? gameObjectRef.name : base.name; } set { if (gameObjectRef != null) gameObjectRef.name = value; else base.name = value; } }
		public string tag { get { return gameObjectRef.tag; } set { gameObjectRef.tag = value; } }
		public bool CompareTag(string t) => gameObjectRef.tag == t;
		public T GetComponent<T>() => gameObjectRef.GetComponent<T>();
		public T[] GetComponents<T>() => gameObjectRef.GetComponents<T>();
		public T GetComponentInChildren<T>() => gameObjectRef.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => gameObjectRef.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectRef.GetComponentsInChildren<T>(includeInactive);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { gameObjectRef.GetComponentsInChildren(includeInactive, results); }
		public T GetComponentInParent<T>() => gameObjectRef.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				Engine.EnabledChanged(this);
			}
		}
		internal virtual void OnEngineEnable() { }
		internal virtual void OnEngineDisable() { }
		public bool isActiveAndEnabled => enabledFlag && gameObjectRef != null && gameObjectRef.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value != null ? 1 : 0);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object r = Engine.Call(this, m, value);
			return r is IEnumerator e ? Engine.StartCoroutine(this, e, methodName) : null;
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.name == methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal int resumeFrame;
		internal float waitUntil;
		internal bool endOfFrame;
		internal Func<bool> waitFor;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	/// <summary>
	/// The menu name is dropped, while Unity keeps it for the editor's Add Component menu.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}

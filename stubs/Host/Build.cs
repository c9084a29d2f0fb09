// Part of the host program that plays the engine's part: helpers that build scene objects, UI and prefabs
// as the game's scenes would hold them, and give unset art fields blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static class Build
	{
		static readonly Type[] uiTypes = { typeof(Graphic), typeof(Selectable), typeof(CanvasGroup), typeof(UIBehaviour), typeof(RectTransform), typeof(Canvas) };
		static bool IsUi(Type t) => uiTypes.Any(u => u.IsAssignableFrom(t));

		/// <summary>A new object under a parent (null for a scene root), inactive until its root is activated.</summary>
		public static GameObject Obj(string name, Transform parent, params Type[] components)
		{
			bool ui = parent is RectTransform || components.Any(IsUi);
			var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
			if (parent == null) go.SetActive(false);
			else go.transform.SetParent(parent, false);
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}
		public static GameObject Obj(string name, GameObject parent, params Type[] components) => Obj(name, parent?.transform, components);

		/// <summary>Adds a script, lets the caller set its fields, then gives every unset art field a placeholder.</summary>
		public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
		{
			T c = go.GetComponent<T>() ?? go.AddComponent<T>();
			init?.Invoke(c);
			Fill(c);
			return c;
		}

		/// <summary>Gives each unset serialized field of an engine object type that the inspector shows a blank placeholder named after the field.</summary>
		public static void Fill(Component c, int depth = 0)
		{
			foreach (FieldInfo f in Engine.SerializedFields(c.GetType()))
			{
				Type t = f.FieldType;
				if (!typeof(UnityEngine.Object).IsAssignableFrom(t) || t.IsArray) continue;
				if (!f.IsPublic && f.DeclaringType.Assembly == typeof(Engine).Assembly) continue;	// a stand-in base class's own cache
				if (f.IsDefined(typeof(HideInInspector), false)) continue;	// runtime state, which a scene cannot set
				if (f.GetValue(c) is UnityEngine.Object o && o != null) continue;
				f.SetValue(c, Placeholder(f.Name, t, c.gameObject, depth));
			}
		}

		public static UnityEngine.Object Placeholder(string name, Type t, GameObject owner, int depth = 0)
		{
			if (t == typeof(GameObject)) return Obj(name, owner);
			if (t == typeof(Transform) || t == typeof(RectTransform)) return Obj(name, owner).transform;
			if (typeof(Component).IsAssignableFrom(t))
			{
				Type concrete = t == typeof(Collider) ? typeof(BoxCollider) : t == typeof(Renderer) ? typeof(MeshRenderer)
					: t == typeof(Graphic) || t == typeof(MaskableGraphic) ? typeof(Image) : t == typeof(Selectable) ? typeof(Button)
					: t == typeof(Component) || t == typeof(Behaviour) || t == typeof(UnityEngine.MonoBehaviour) ? typeof(Transform) : t;
				if (concrete.IsAbstract || depth > 1) return null;
				GameObject go = Obj(name, owner, IsUi(concrete) ? new[] { typeof(RectTransform) } : new Type[0]);
				Component c = go.GetComponent(concrete) ?? go.AddComponent(concrete);
				if (!(c is Transform) && !(c.GetType().Assembly == typeof(Engine).Assembly)) Fill(c, depth + 1);
				return c;
			}
			if (t.IsAbstract) return null;
			var asset = (UnityEngine.Object)Activator.CreateInstance(t, true);
			asset.name = name;
			return asset;
		}

		public static Text Text(string name, Transform parent, string text = "")
		{
			Text t = Obj(name, parent, typeof(Text)).GetComponent<Text>();
			t.text = text;
			return t;
		}
		public static InputField Input(string name, Transform parent, string text = "")
		{
			GameObject go = Obj(name, parent, typeof(Text), typeof(InputField));
			InputField f = go.GetComponent<InputField>();
			f.text = text;
			return f;
		}
		public static Button Button(string name, Transform parent, Action onClick = null, string label = null)
		{
			GameObject go = Obj(name, parent, typeof(Image), typeof(Button));
			Button b = go.GetComponent<Button>();
			b.targetGraphic = go.GetComponent<Image>();
			if (onClick != null) b.onClick.AddListener(() => onClick());
			if (label != null) Text("Text", go.transform, label);
			return b;
		}
		public static Toggle Toggle(string name, Transform parent, bool isOn = false, Action<bool> onChange = null)
		{
			Toggle t = Obj(name, parent, typeof(Toggle)).GetComponent<Toggle>();
			t.isOn = isOn;
			if (onChange != null) t.onValueChanged.AddListener(v => onChange(v));
			return t;
		}
		public static Slider Slider(string name, Transform parent, float min, float max, float value = 0f)
		{
			Slider s = Obj(name, parent, typeof(Slider)).GetComponent<Slider>();
			s.minValue = min; s.maxValue = max; s.value = value;
			return s;
		}
		public static Image Image(string name, Transform parent, bool filled = false)
		{
			Image i = Obj(name, parent, typeof(Image)).GetComponent<Image>();
			if (filled) i.type = UnityEngine.UI.Image.Type.Filled;
			return i;
		}
		public static GameObject Panel(string name, Transform parent, bool active = true)
		{
			GameObject go = Obj(name, parent, typeof(RectTransform));
			go.SetActive(active);
			return go;
		}

		/// <summary>An Animation holding a clip for each AnimationClip field of the given scripts.</summary>
		public static Animation AnimationFor(GameObject model, params Component[] owners)
		{
			Animation anim = model.GetComponent<Animation>() ?? model.AddComponent<Animation>();
			var clips = anim.clips.ToList();
			foreach (Component owner in owners)
				foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
					if (f.FieldType == typeof(AnimationClip))
					{
						var clip = f.GetValue(owner) as AnimationClip ?? new AnimationClip { name = f.Name };
						f.SetValue(owner, clip);
						if (!clips.Contains(clip)) clips.Add(clip);
					}
			anim.clips = clips.ToArray();
			return anim;
		}

		public static GameObject Find(GameObject root, string name) => root.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == name)?.gameObject;

		/// <summary>A root object kept out of the scene as a prefab asset.</summary>
		public static GameObject Prefab(string name, params Type[] components)
		{
			GameObject go = Obj(name, (Transform)null, components);
			Engine.MakePrefab(go);
			go.SetActive(true);
			return go;
		}
	}
}

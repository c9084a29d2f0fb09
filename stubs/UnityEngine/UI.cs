// Stand-in for Unity's uGUI (UnityEngine.UI), UnityEvents and the EventSystem: components keep their state and
// raise their events as the host presses, toggles and types; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
	}
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { foreach (UnityAction c in calls.ToList()) Run(() => c()); }
		internal static void Run(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }
	}
	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void Invoke(T0 arg) { foreach (UnityAction<T0> c in calls.ToList()) UnityEvent.Run(() => c(arg)); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() => isActiveAndEnabled;
	}
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position, pressPosition;
		public bool dragging;
	}
	public class EventSystem : UIBehaviour
	{
		static EventSystem cur;
		public static EventSystem current { get { if (cur == null) cur = FindObjectOfType<EventSystem>(); return cur; } set { cur = value; } }
		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject(GameObject go) { currentSelectedGameObject = go; }
	}

	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag }
	/// <summary>Holds the event handlers that a scene wires to pointer events; the host raises them.</summary>
	public class EventTrigger : MonoBehaviour
	{
		[Serializable] public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
		[Serializable] public class Entry { public EventTriggerType eventID; public TriggerEvent callback = new TriggerEvent(); }
		public List<Entry> triggers = new List<Entry>();
		public void Add(EventTriggerType type, Events.UnityAction<BaseEventData> call)
		{
			var e = new Entry { eventID = type }; e.callback.AddListener(call); triggers.Add(e);
		}
		public void Raise(EventTriggerType type, BaseEventData data) { foreach (Entry e in triggers.Where(t => t.eventID == type).ToList()) e.callback.Invoke(data); }
	}
}

namespace UnityEngine
{
	public class Canvas : Behaviour { }
	public class CanvasGroup : Component
	{
		public float alpha = 1f;
		/// <summary>
		/// Both values are only stored: a child Button's or Toggle's Press ignores them, where
		/// Unity's CanvasGroup fades its children and makes their Selectables non-interactable.
		/// </summary>
		public bool interactable = true;
	}
	/// <summary>Keeps the alpha that a graphic's cross-fade sets, apart from the graphic's colour.</summary>
	public class CanvasRenderer : Component
	{
		float alpha = 1f;
		public float GetAlpha() => alpha;
		public void SetAlpha(float a) { alpha = a; }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
		public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
		/// <summary>Fades the canvas renderer's alpha (not the colour) to this over the duration; an inactive graphic takes it at once.</summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			Engine.StopCoroutines(this, c => c.name == "CrossFadeAlpha");
			if (!gameObject.activeInHierarchy || duration <= 0f) canvasRenderer.SetAlpha(alpha);
			else Engine.StartCoroutine(this, Fade(canvasRenderer, alpha, duration, ignoreTimeScale), "CrossFadeAlpha");
		}
		static System.Collections.IEnumerator Fade(CanvasRenderer r, float to, float duration, bool ignoreTimeScale)
		{
			float from = r.GetAlpha();
			for (float t = 0f; t < duration; t += ignoreTimeScale ? Time.FrameLength : Time.deltaTime)
			{
				r.SetAlpha(Mathf.Lerp(from, to, t / duration));
				yield return null;
			}
			r.SetAlpha(to);
		}
	}
	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = string.Empty;
		public int fontSize = 14;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Type type;
		public float fillAmount = 1f;
	}
	public class RawImage : MaskableGraphic { public Texture texture; }

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		public virtual void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>A press, as a tap on the screen does it: the button is selected and clicked.</summary>
		public void Press() { if (IsActive() && interactable) { Select(); onClick.Invoke(); } }
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		public Graphic graphic;
		ToggleGroup toggleGroup;
		bool on;
		public ToggleGroup group
		{
			get { return toggleGroup; }
			// Registers and notifies the group even for an inactive toggle; Unity's Toggle does
			// both only while the toggle is active.
			set { toggleGroup?.UnregisterToggle(this); toggleGroup = value; toggleGroup?.RegisterToggle(this); if (on) toggleGroup?.NotifyToggleOn(this); }
		}
		public bool isOn { get { return on; } set { Set(value, true); } }
		void Set(bool value, bool send)
		{
			if (on == value) return;
			if (toggleGroup != null && !value && !toggleGroup.allowSwitchOff && toggleGroup.ActiveToggles().All(t => t == this) && isActiveAndEnabled) return;
			on = value;
			// The check graphic is switched on or off by enabling it, where Unity sets or fades
			// its canvas renderer's alpha to 1 or 0.
			if (graphic != null) graphic.enabled = on;
			if (on) toggleGroup?.NotifyToggleOn(this);
			if (send) onValueChanged.Invoke(on);
		}
		/// <summary>A press, as a tap on the screen does it.</summary>
		public void Press() { if (IsActive() && interactable) isOn = !isOn; }
		void OnEnable() { if (toggleGroup != null) toggleGroup.RegisterToggle(this); }
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff;
		readonly List<Toggle> toggles = new List<Toggle>();
		internal void RegisterToggle(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
		internal void UnregisterToggle(Toggle t) { toggles.Remove(t); }
		/// <summary>
		/// A toggle that never registered is taken here as it is, where Unity's ToggleGroup throws
		/// an ArgumentException.
		/// </summary>
		internal void NotifyToggleOn(Toggle t) { foreach (Toggle o in toggles.ToList()) if (o != t && o.isOn) { bool a = allowSwitchOff; allowSwitchOff = true; o.isOn = false; allowSwitchOff = a; } }
		public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t != null && t.isOn);
		public void SetAllTogglesOff() { bool a = allowSwitchOff; allowSwitchOff = true; foreach (Toggle t in toggles.ToList()) t.isOn = false; allowSwitchOff = a; }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue = 0f, maxValue = 1f;
		public bool wholeNumbers;
		public RectTransform fillRect;
		float v;
		public float value
		{
			get { return v; }
			set
			{
				float n = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) n = Mathf.Round(n);
				if (n == v) return;
				// fillRect is never resized here, unlike Unity's Slider, which updates its fill to
				// the new value.
				v = n; onValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		public SubmitEvent onEndEdit = new SubmitEvent();
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public Text textComponent;
		public int characterLimit;
		public bool isFocused { get; private set; }
		string value = string.Empty;
		public string text
		{
			get { return value; }
			set
			{
				string n = value ?? string.Empty;
				if (characterLimit > 0 && n.Length > characterLimit) n = n.Substring(0, characterLimit);
				bool changed = n != this.value;
				this.value = n;
				Text t = textComponent ?? GetComponent<Text>();
				if (t != null) t.text = n;
				if (changed) onValueChanged.Invoke(n);
			}
		}
		/// <summary>Typing a whole line and leaving the field, as the host does it.</summary>
		public void Type(string s) { isFocused = true; text = s; isFocused = false; onEndEdit.Invoke(this.value); }
	}

	public class LayoutElement : UIBehaviour { public float preferredHeight = -1; }
	public class LayoutGroup : UIBehaviour { }
	/// <summary>
	/// Children are not placed in cells; Unity's GridLayoutGroup sizes and positions them.
	/// </summary>
	public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize = new Vector2(100, 100); public int constraintCount; }
}

namespace UnityEngine
{
}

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
		public int GetPersistentEventCount() => 0;
	}
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public int ListenerCount => calls.Count;
		public void Invoke() { foreach (UnityAction c in calls.ToList()) Run(() => c()); }
		internal static void Run(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }
	}
	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public int ListenerCount => calls.Count;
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
		public GameObject selectedObject;
		public bool used { get; private set; }
		public void Use() { used = true; }
	}
	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position, delta, pressPosition;
		public int pointerId, clickCount;
		public InputButton button;
		public GameObject pointerPress, pointerDrag, pointerEnter;
		public bool dragging;
	}
	public class EventSystem : UIBehaviour
	{
		static EventSystem cur;
		public static EventSystem current { get { if (cur == null) cur = FindObjectOfType<EventSystem>(); return cur; } set { cur = value; } }
		public GameObject currentSelectedGameObject { get; private set; }
		public GameObject firstSelectedGameObject;
		public bool sendNavigationEvents = true;
		public void SetSelectedGameObject(GameObject go) { currentSelectedGameObject = go; }
		public void SetSelectedGameObject(GameObject go, BaseEventData data) { currentSelectedGameObject = go; }
		public bool IsPointerOverGameObject() => false;
		public bool IsPointerOverGameObject(int pointerId) => false;
	}
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel }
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
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public class Canvas : Behaviour { public RenderMode renderMode; public Camera worldCamera; public int sortingOrder; public float scaleFactor = 1f; }
	public class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
		public bool enabled = true;
	}
	public class CanvasRenderer : Component
	{
		float alpha = 1f;
		public void SetAlpha(float a) { alpha = a; }
		public float GetAlpha() => alpha;
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public Material material;
		public RectTransform rectTransform => transform as RectTransform;
		public Canvas canvas => GetComponentInParent<Canvas>();
		public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
		public void CrossFadeColor(Color target, float duration, bool ignoreTimeScale, bool useAlpha) { color = target; }
		public virtual void SetAllDirty() { }
		public virtual void SetVerticesDirty() { }
	}
	public class MaskableGraphic : Graphic { public bool maskable = true; }

	public class Font : Object { }
	public class Text : MaskableGraphic
	{
		public string text = string.Empty;
		public int fontSize = 14;
		public Font font;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool supportRichText = true, resizeTextForBestFit;
		public HorizontalWrapMode horizontalOverflow;
		public VerticalWrapMode verticalOverflow;
		public float lineSpacing = 1f;
		public float preferredHeight => fontSize * 1.2f * Math.Max(1, (text ?? "").Split('\n').Length);
		public float preferredWidth => fontSize * 0.6f * (text ?? "").Length;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
		public Sprite sprite, overrideSprite;
		public Type type;
		public FillMethod fillMethod;
		public float fillAmount = 1f;
		public bool preserveAspect, fillClockwise = true;
		public int fillOrigin;
		public Texture mainTexture => sprite?.texture;
		public void SetNativeSize() { }
	}
	public class RawImage : MaskableGraphic { public Texture texture; public Rect uvRect = new Rect(0, 0, 1, 1); }
	public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
	public class RectMask2D : UIBehaviour { }
	public class Outline : UIBehaviour { public Color effectColor; public Vector2 effectDistance; }
	public class Shadow : UIBehaviour { public Color effectColor; public Vector2 effectDistance; }

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		public bool IsInteractable() => interactable;
		public virtual void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>A press, as a tap on the screen does it: the button is selected and clicked.</summary>
		public void Press() { if (IsActive() && interactable) { Select(); onClick.Invoke(); } }
		public virtual void OnPointerClick(PointerEventData eventData) { Press(); }
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		public Graphic graphic;
		ToggleGroup toggleGroup;
		bool on;
		public ToggleGroup group
		{
			get { return toggleGroup; }
			set { toggleGroup?.UnregisterToggle(this); toggleGroup = value; toggleGroup?.RegisterToggle(this); if (on) toggleGroup?.NotifyToggleOn(this); }
		}
		public bool isOn { get { return on; } set { Set(value, true); } }
		void Set(bool value, bool send)
		{
			if (on == value) return;
			if (toggleGroup != null && !value && !toggleGroup.allowSwitchOff && toggleGroup.ActiveToggles().All(t => t == this) && isActiveAndEnabled) return;
			on = value;
			if (graphic != null) graphic.enabled = on;
			if (on) toggleGroup?.NotifyToggleOn(this);
			if (send) onValueChanged.Invoke(on);
		}
		/// <summary>A press, as a tap on the screen does it.</summary>
		public void Press() { if (IsActive() && interactable) isOn = !isOn; }
		public virtual void OnPointerClick(PointerEventData eventData) { Press(); }
		void OnEnable() { if (toggleGroup != null) toggleGroup.RegisterToggle(this); }
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff;
		readonly List<Toggle> toggles = new List<Toggle>();
		internal void RegisterToggle(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
		internal void UnregisterToggle(Toggle t) { toggles.Remove(t); }
		internal void NotifyToggleOn(Toggle t) { foreach (Toggle o in toggles.ToList()) if (o != t && o.isOn) { bool a = allowSwitchOff; allowSwitchOff = true; o.isOn = false; allowSwitchOff = a; } }
		public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t != null && t.isOn);
		public bool AnyTogglesOn() => ActiveToggles().Any();
		public void SetAllTogglesOff() { bool a = allowSwitchOff; allowSwitchOff = true; foreach (Toggle t in toggles.ToList()) t.isOn = false; allowSwitchOff = a; }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue = 0f, maxValue = 1f;
		public bool wholeNumbers;
		public RectTransform fillRect, handleRect;
		float v;
		public float value
		{
			get { return v; }
			set
			{
				float n = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) n = Mathf.Round(n);
				if (n == v) return;
				v = n; onValueChanged.Invoke(v);
			}
		}
		public float normalizedValue { get { return maxValue == minValue ? 0 : (v - minValue) / (maxValue - minValue); } set { this.value = minValue + value * (maxValue - minValue); } }
	}

	public class Scrollbar : Selectable { public float value, size = 1f; }
	public class ScrollRect : UIBehaviour
	{
		public RectTransform content, viewport;
		public bool horizontal = true, vertical = true;
		public float verticalNormalizedPosition, horizontalNormalizedPosition;
		public Scrollbar verticalScrollbar, horizontalScrollbar;
		public void StopMovement() { }
	}

	public class InputField : Selectable
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		public SubmitEvent onEndEdit = new SubmitEvent();
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public Text textComponent;
		public Graphic placeholder;
		public int characterLimit;
		public ContentType contentType;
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
		public void ActivateInputField() { isFocused = true; }
		public void DeactivateInputField() { isFocused = false; }
		/// <summary>Typing a whole line and leaving the field, as the host does it.</summary>
		public void Type(string s) { isFocused = true; text = s; isFocused = false; onEndEdit.Invoke(this.value); }
	}

	public class LayoutElement : UIBehaviour { public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1, flexibleWidth = -1, flexibleHeight = -1; public bool ignoreLayout; }
	public class LayoutGroup : UIBehaviour { public RectOffset padding = new RectOffset(); public TextAnchor childAlignment; }
	public class HorizontalOrVerticalLayoutGroup : LayoutGroup { public float spacing; public bool childForceExpandWidth = true, childForceExpandHeight = true, childControlWidth, childControlHeight; }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize = new Vector2(100, 100), spacing; public int constraintCount; }
	public class ContentSizeFitter : UIBehaviour { }
	public class CanvasScaler : UIBehaviour { }
	public class GraphicRaycaster : UIBehaviour { }
	public static class LayoutRebuilder { public static void ForceRebuildLayoutImmediate(RectTransform t) { } public static void MarkLayoutForRebuild(RectTransform t) { } }
}

namespace UnityEngine
{
	public class RectOffset { public int left, right, top, bottom; }
}

// Part of the host program that plays the engine's part: the typed commands (frames, tap, type, slide, key,
// pad, touch, hold, release, background, show, quit) as a player's hands and eyes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static class Commands
	{
		/// <summary>Runs one typed command and returns what it shows.</summary>
		public static string Execute(string line)
		{
			string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) return string.Empty;
			try
			{
				switch (w[0])
				{
					case "frames": Game.Frames(Int(w, 1, 1)); return string.Empty;
					case "tap": return Tap(w[1]);
					case "type": return Type(w[1], string.Join(" ", line.Trim().Split(new[] { ' ' }, 3).Skip(2)));
					case "slide": return Slide(w[1], Float(w, 2));
					case "key": return Key(w[1], Int(w, 2, 1));
					case "pad": return Pad(w[1], Float(w, 2), Float(w, 3), Int(w, 4, 1));
					case "touch": return Touch(Float(w, 1), Float(w, 2));
					case "hold": return Finger(w[1], EventTriggerType.PointerDown);
					case "release": return Finger(w[1], EventTriggerType.PointerUp);
					case "show": return Show();
					case "background": return Background();
					case "quit": Application.Quit(); return string.Empty;
					default: return "unknown command: " + w[0];
				}
			}
			catch (IndexOutOfRangeException) { return "missing arguments: " + line; }
			catch (FormatException) { return "bad number in: " + line; }
		}

		static int Int(string[] w, int i, int def) => w.Length > i ? int.Parse(w[i], CultureInfo.InvariantCulture) : def;
		static float Float(string[] w, int i) => float.Parse(w[i], CultureInfo.InvariantCulture);

		/// <summary>The component T of an active object named NAME.</summary>
		static T Active<T>(string name) where T : Component =>
			Engine.Objects.Where(g => g.name == name && g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

		public static string Tap(string name)
		{
			foreach (GameObject go in Engine.Objects.Where(g => g.name == name && g.activeInHierarchy))
			{
				Button b = go.GetComponent<Button>();
				if (b != null && b.enabled)
				{
					if (!b.interactable) return name + " is not interactable";
					b.Press();
					return string.Empty;
				}
				Toggle t = go.GetComponent<Toggle>();
				if (t != null && t.enabled)
				{
					if (!t.interactable) return name + " is not interactable";
					t.Press();
					return string.Empty;
				}
			}
			return "no active button or toggle " + name;
		}

		public static string Type(string name, string text)
		{
			InputField field = Active<InputField>(name);
			if (field == null) return "no active input field " + name;
			if (!field.interactable) return name + " is not interactable";
			field.Type(text);
			return string.Empty;
		}

		/// <summary>Drags the active slider NAME to a value.</summary>
		public static string Slide(string name, float value)
		{
			Slider s = Active<Slider>(name);
			if (s == null) return "no active slider " + name;
			if (!s.interactable) return name + " is not interactable";
			s.value = value;
			return string.Empty;
		}

		public static string Key(string key, int frames)
		{
			if (!Enum.TryParse(key, true, out KeyCode code)) return "unknown key " + key;
			for (int i = 0; i < frames && !Engine.QuitRequested; i++)
			{
				Input.HoldKey(code);
				Engine.Frame();
			}
			Game.Frames(1);
			return string.Empty;
		}

		/// <summary>Holds a pad's stick at (x, y), each from -1 to 1, for some frames, then lets go.</summary>
		public static string Pad(string name, float x, float y, int frames)
		{
			UI_DPad pad = Engine.Objects.Where(g => g.name == name).Select(g => g.GetComponent<UI_DPad>()).FirstOrDefault(p => p != null);
			if (pad == null) return "no pad " + name;
			// the pad's reach on the screen: its rect's, scaled with its canvas
			float radius = (pad.Background.rectTransform.rect.width * 0.5f - pad.Foreground.rectTransform.rect.width * 0.5f) * pad.Background.transform.lossyScale.x;
			// a pad that the keyboard stands in for is held with its keys
			bool arrows = pad.SubstitutionMode == UI_DPad.KeyboardSubstitution.Arrows;
			var keys = new List<KeyCode>();
			if (pad.SubstitutionMode != UI_DPad.KeyboardSubstitution.None)
			{
				if (x > 0.5f) keys.Add(arrows ? KeyCode.RightArrow : KeyCode.D);
				if (x < -0.5f) keys.Add(arrows ? KeyCode.LeftArrow : KeyCode.A);
				if (y > 0.5f) keys.Add(arrows ? KeyCode.UpArrow : KeyCode.W);
				if (y < -0.5f) keys.Add(arrows ? KeyCode.DownArrow : KeyCode.S);
			}
			for (int i = 0; i < frames && !Engine.QuitRequested; i++)
			{
				foreach (KeyCode k in keys) Input.HoldKey(k);
				Input.MouseButtons[0] = true;
				var data = new PointerEventData(EventSystem.current) { position = pad.Background.transform.position + new Vector3(x, y, 0) * radius };
				pad.OnDrag(data);
				Engine.Frame();
			}
			Game.Frames(1);
			return string.Empty;
		}

		/// <summary>A finger put down on (or lifted from) the event trigger of the active object NAME; it stays down while later commands run.</summary>
		public static string Finger(string name, EventTriggerType type)
		{
			EventTrigger trigger = Active<EventTrigger>(name);
			if (trigger == null) return "no active event trigger " + name;
			trigger.Raise(type, new PointerEventData(EventSystem.current));
			return string.Empty;
		}

		/// <summary>A tap at a screen point on the touch panel that takes presses on the world, or on a popup's dimmed background that lies over it.</summary>
		public static string Touch(float x, float y)
		{
			GameObject cover = UI.Instance != null && UI.Instance.PopupBackground.activeInHierarchy ? UI.Instance.PopupBackground : null;
			EventTrigger panel = Engine.Objects.Where(g => g.activeInHierarchy && (cover == null || g == cover)).Select(g => g.GetComponent<EventTrigger>())
				.FirstOrDefault(t => t != null && t.triggers.Any(e => e.eventID == EventTriggerType.PointerClick));
			if (panel == null) return "no touch panel";
			var data = new PointerEventData(EventSystem.current) { position = new Vector2(x, y), pressPosition = new Vector2(x, y) };
			panel.Raise(EventTriggerType.PointerDown, data);
			panel.Raise(EventTriggerType.PointerClick, data);
			panel.Raise(EventTriggerType.PointerUp, data);
			Game.Frames(1);
			return string.Empty;
		}

		/// <summary>The app goes to the background and comes back: the engine's focus and pause messages to every script.</summary>
		public static string Background()
		{
			Engine.Broadcast("OnApplicationFocus", false, true);
			Engine.Broadcast("OnApplicationPause", true, true);
			Engine.Broadcast("OnApplicationPause", false, true);
			Engine.Broadcast("OnApplicationFocus", true, true);
			Game.Frames(1);
			return string.Empty;
		}

		public static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

		/// <summary>Each active object that holds a Text, InputField, Toggle, Slider, filled Image, shown icon, radio row or playing sound, as path: value.</summary>
		public static string Show()
		{
			var lines = new List<string>();
			foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy))
			{
				string p = Path(go.transform);
				InputField input = go.GetComponent<InputField>();
				Text text = go.GetComponent<Text>();
				Toggle toggle = go.GetComponent<Toggle>();
				Slider slider = go.GetComponent<Slider>();
				Image image = go.GetComponent<Image>();
				RadioButtons radio = go.GetComponent<RadioButtons>();
				if (input != null) lines.Add(p + ": " + input.text);
				else if (text != null && text.enabled) lines.Add(p + ": " + text.text);
				if (toggle != null) lines.Add(p + ": " + (toggle.isOn ? "on" : "off"));
				if (slider != null) lines.Add(p + ": " + slider.value.ToString(CultureInfo.InvariantCulture));
				if (image != null && image.type == Image.Type.Filled) lines.Add(p + ": " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
				else if (image != null && image.enabled && image.sprite != null) lines.Add(p + ": " + image.sprite.name);
				if (radio != null) lines.Add(p + ": " + radio.currentValue);
				foreach (AudioSource audio in go.GetComponents<AudioSource>())
					if (audio.isPlaying && audio.lastPlayed != null) lines.Add(p + ": playing " + audio.lastPlayed.name);
			}
			return string.Join("\n", lines);
		}

		public static void Run(TextReader input, TextWriter output)
		{
			string line;
			while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
			{
				string result = Execute(line);
				if (result.Length > 0) output.WriteLine(result);
				output.Flush();
			}
		}
	}
}

// Stand-in for the LeanTween tweening library: alpha, moveY and value tweens that advance with the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Only the first eight of LeanTween's easing types exist here; the library's enum goes on with
/// quartic, quintic, sine, expo, circ, bounce, back, elastic, punch and spring types and loop
/// styles.
/// </summary>
public enum LeanTweenType { notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic }

/// <summary>
/// Only setEase and setOnComplete are offered; LeanTween's LTDescr has many more setters, such as
/// setDelay, setLoopPingPong and setOnUpdate, none of which exist in this stub.
/// </summary>
public class LTDescr
{
	internal GameObject target;
	internal float from, to, time, passed;
	internal Action<float> apply;
	internal Action onComplete;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal bool done;
	public LTDescr setEase(LeanTweenType type) { ease = type; return this; }
	public LTDescr setOnComplete(Action action) { onComplete = action; return this; }

	internal static float Ease(LeanTweenType t, float x)
	{
		switch (t)
		{
			case LeanTweenType.easeOutQuad: return 1f - (1f - x) * (1f - x);
			case LeanTweenType.easeInQuad: return x * x;
			case LeanTweenType.easeInOutQuad: return x < 0.5f ? 2f * x * x : 1f - (float)Math.Pow(-2f * x + 2f, 2) / 2f;
			case LeanTweenType.easeInCubic: return x * x * x;
			case LeanTweenType.easeOutCubic: return 1f - (float)Math.Pow(1f - x, 3);
			case LeanTweenType.easeInOutCubic: return x < 0.5f ? 4f * x * x * x : 1f - (float)Math.Pow(-2f * x + 2f, 3) / 2f;
			default: return x;
		}
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static bool hooked;

	static LTDescr Add(GameObject target, float from, float to, float time, Action<float> apply)
	{
		if (!hooked) { hooked = true; Engine.FrameHooks += Update; Engine.OnReset += () => tweens.Clear(); }
		var d = new LTDescr { target = target, from = from, to = to, time = time, apply = apply };
		tweens.Add(d);
		return d;
	}

	public static LTDescr alpha(GameObject go, float to, float time)
	{
		CanvasGroup cg = go.GetComponent<CanvasGroup>();
		UnityEngine.UI.Graphic g = go.GetComponent<UnityEngine.UI.Graphic>();
		Renderer r = go.GetComponent<Renderer>();
		float from = cg != null ? cg.alpha : g != null ? g.color.a : r != null ? r.material.color.a : 1f;
		return Add(go, from, to, time, a =>
		{
			if (cg != null) cg.alpha = a;
			if (g != null) { Color c = g.color; c.a = a; g.color = c; }
			if (r != null) { Color c = r.material.color; c.a = a; r.material.color = c; }
		});
	}

	public static LTDescr moveY(GameObject go, float to, float time) =>
		Add(go, go.transform.position.y, to, time, y => { Vector3 p = go.transform.position; p.y = y; go.transform.position = p; });

	/// <summary>Sends the value to the named method of the object's scripts each frame.</summary>
	public static LTDescr value(GameObject go, string callOnUpdate, float from, float to, float time) =>
		Add(go, from, to, time, v => go.SendMessage(callOnUpdate, v, SendMessageOptions.DontRequireReceiver));

	public static void cancel(GameObject go) { foreach (LTDescr d in tweens.Where(t => t.target == go).ToList()) { d.done = true; tweens.Remove(d); } }

	static void Update()
	{
		foreach (LTDescr d in tweens.ToList())
		{
			if (d.done) continue;
			if (d.target == null) { tweens.Remove(d); continue; }
			d.passed += Time.deltaTime;
			if (d.passed < 0f) continue;
			float x = d.time <= 0f ? 1f : Math.Min(1f, d.passed / d.time);
			try { d.apply(d.from + (d.to - d.from) * LTDescr.Ease(d.ease, x)); } catch (Exception e) { Debug.LogException(e); }
			if (x >= 1f)
			{
				d.done = true; tweens.Remove(d);
				try { d.onComplete?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}

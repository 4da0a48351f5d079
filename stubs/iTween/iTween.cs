// Small working replacement of iTween (the tweening library): own code written from the game's calls, not iTween.
// Each tween is an iTween component on the tweened object that eases a value over its time with
// Robert Penner's easing equations, then sets the end value, sends oncomplete and removes itself.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutQuad, easeOutExpo, easeOutBack, easeOutElastic, easeInOutBounce }

	enum Kind { Move, Scale, Rotate, Value }

	// Running tweens, so that a new one can replace the one of its kind on the same object.
	static readonly List<iTween> running = new List<iTween>();

	Kind kind;
	bool isLocal;
	bool[] axes = { true, true, true };
	Vector3 from;
	Vector3 to;
	float time = 1f;
	float elapsed;
	bool done;
	EaseType ease = EaseType.easeOutExpo;
	string onUpdate;
	string onComplete;
	GameObject onUpdateTarget;
	GameObject onCompleteTarget;

	/// <summary>
	/// Key/value pairs; keys are matched whatever their case.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move, "position", false);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale, "scale", false);
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Rotate, null, false);
	}

	/// <summary>
	/// The amounts are whole turns, added to the current angles.
	/// </summary>
	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Rotate, null, true);
	}

	/// <summary>
	/// Eases a float from "from" to "to", sending it to "onupdate" every frame.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args, Kind.Value, null, false);
		tween.from = new Vector3(Number(args["from"]), 0f, 0f);
		tween.to = new Vector3(Number(args["to"]), 0f, 0f);
	}

	/// <summary>
	/// The length of the straight segments between the path's nodes.
	/// </summary>
	public static float PathLength(Transform[] path)
	{
		float length = 0f;
		for (int i = 1; i < path.Length; i++) length += Vector3.Distance(path[i - 1].position, path[i].position);
		return length;
	}

	/// <summary>
	/// The point at a fraction (0..1) of the path's whole length.
	/// </summary>
	public static Vector3 PointOnPath(Transform[] path, float percent)
	{
		if (path.Length == 0) return Vector3.zero;
		float left = Mathf.Clamp(percent, 0f, 1f) * PathLength(path);
		for (int i = 1; i < path.Length; i++)
		{
			Vector3 a = path[i - 1].position;
			Vector3 b = path[i].position;
			float segment = Vector3.Distance(a, b);
			if (left <= segment && segment > 0f) return Vector3.Lerp(a, b, left / segment);
			left -= segment;
		}
		return path[path.Length - 1].position;
	}

	static float Number(object value)
	{
		return value == null ? 0f : Convert.ToSingle(value);
	}

	/// <summary>
	/// Adds a tween to the target, in place of the one of the same kind running there. It goes
	/// from the current value to the whole vector under vectorKey, or else to the axes given as
	/// "x", "y" and "z" (whole turns added to the start when turns is set); other axes stay alone.
	/// </summary>
	static iTween Launch(GameObject target, Hashtable args, Kind kind, string vectorKey, bool turns)
	{
		running.RemoveAll(t => t == null || t.done);
		foreach (iTween old in running.FindAll(t => t.gameObject == target && t.kind == kind))
		{
			old.done = true;
			running.Remove(old);
			Destroy(old);
		}

		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.isLocal = kind == Kind.Scale || args["islocal"] is bool && (bool)args["islocal"];
		tween.from = tween.Current();
		tween.to = tween.from;
		if (vectorKey != null && args[vectorKey] is Vector3)
		{
			tween.to = (Vector3)args[vectorKey];
		}
		else
		{
			tween.axes = new bool[] { args.ContainsKey("x"), args.ContainsKey("y"), args.ContainsKey("z") };
			Vector3 given = new Vector3(Number(args["x"]), Number(args["y"]), Number(args["z"]));
			bool[] on = tween.axes;
			if (turns) tween.to += given * 360f;
			else tween.to = new Vector3(on[0] ? given.x : tween.to.x, on[1] ? given.y : tween.to.y, on[2] ? given.z : tween.to.z);
		}
		if (args.ContainsKey("time")) tween.time = Number(args["time"]);
		object ease = args["easetype"];
		if (ease is EaseType) tween.ease = (EaseType)ease;
		else if (ease is string) tween.ease = (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true);
		tween.onUpdate = args["onupdate"] as string;
		tween.onComplete = args["oncomplete"] as string;
		tween.onUpdateTarget = args["onupdatetarget"] as GameObject ?? target;
		tween.onCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
		running.Add(tween);
		return tween;
	}

	void Update()
	{
		if (done) return;
		elapsed += Time.deltaTime;
		// A small allowance, so that summed frame times reach a time such as 0.35 s on its frame.
		if (elapsed < time - 0.0001f)
		{
			Apply(from + (to - from) * Ease(ease, elapsed / time));
			return;
		}
		done = true;
		running.Remove(this);
		Apply(to);
		if (!string.IsNullOrEmpty(onComplete) && onCompleteTarget != null)
			onCompleteTarget.SendMessage(onComplete, null, SendMessageOptions.DontRequireReceiver);
		Destroy(this);
	}

	/// <summary>
	/// Sets the tweened value, on the moving axes only.
	/// </summary>
	void Apply(Vector3 value)
	{
		if (kind == Kind.Value)
		{
			if (!string.IsNullOrEmpty(onUpdate) && onUpdateTarget != null)
				onUpdateTarget.SendMessage(onUpdate, value.x, SendMessageOptions.DontRequireReceiver);
			return;
		}
		Vector3 v = Current();
		if (axes[0]) v.x = value.x;
		if (axes[1]) v.y = value.y;
		if (axes[2]) v.z = value.z;
		Transform t = transform;
		if (kind == Kind.Scale) t.localScale = v;
		else if (kind == Kind.Move && isLocal) t.localPosition = v;
		else if (kind == Kind.Move) t.position = v;
		else if (isLocal) t.localEulerAngles = v;
		else t.eulerAngles = v;
	}

	Vector3 Current()
	{
		Transform t = transform;
		if (kind == Kind.Scale) return t.localScale;
		if (kind == Kind.Move) return isLocal ? t.localPosition : t.position;
		if (kind == Kind.Rotate) return isLocal ? t.localEulerAngles : t.eulerAngles;
		return Vector3.zero;
	}

	/// <summary>
	/// Robert Penner's easing equations, on a fraction 0..1 of the time.
	/// </summary>
	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.linear: return t;
			case EaseType.easeOutQuad: return t * (2f - t);
			case EaseType.easeOutExpo: return 1f - (float)Math.Pow(2, -10 * t);
			case EaseType.easeOutBack: t -= 1f; return t * t * (2.70158f * t + 1.70158f) + 1f;
			case EaseType.easeOutElastic:
				if (t <= 0f || t >= 1f) return t;
				return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075f) * 2 * Math.PI / 0.3f)) + 1f;
			default:
				return t < 0.5f ? (1f - Bounce(1f - 2f * t)) * 0.5f : Bounce(2f * t - 1f) * 0.5f + 0.5f;
		}
	}

	static float Bounce(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}

// Stand-in for this project's iTween variant: a component that interpolates over the frames and calls back by delegate or by message.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInCubic, easeInQuint, easeOutExpo, easeOutBack, easeOutElastic }
	public enum LoopType { none, pingPong }

	enum Kind { Move, Scale, Value, Punch, Shake, Color }

	Kind m_Kind;
	Hashtable m_Args;
	EaseType m_Ease;
	LoopType m_Loop;
	float m_Time, m_Delay, m_Elapsed;
	bool m_Local, m_Started, m_Done, m_Back, m_IsFloat;
	// Every value is carried as four floats: float (x), Vector2/3 (xy/xyz), Color (rgba).
	Vector4 m_From, m_To, m_Cur;
	float m_Eased;
	Vector3[] m_Path;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		// With an odd count this stub still returns the pairs before the last argument, whereas
		// iTween's Hash logs its error and returns null.
		if (args.Length % 2 != 0) Debug.LogError("iTween.Hash: odd number of arguments");
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, Kind.Punch); }
	public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Color); }

	// Tweens start here without a warm-up, so there is nothing to prepare.
	public static void Init(GameObject target)
	{
	}

	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>()) t.Kill();
	}

	// A Catmull-Rom curve through the points, the ends held; percent spreads evenly over the segments.
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path == null || path.Length == 0) return Vector3.zero;
		int segs = path.Length - 1;
		if (segs == 0) return path[0];
		float u = Mathf.Clamp01(percent) * segs;
		int i = Mathf.Min((int)u, segs - 1);
		u -= i;
		Vector3 a = path[Mathf.Max(i - 1, 0)], b = path[i], c = path[i + 1], d = path[Mathf.Min(i + 2, segs)];
		return 0.5f * (2f * b + (c - a) * u + (2f * a - 5f * b + 4f * c - d) * (u * u) + (3f * b - a - 3f * c + d) * (u * u * u));
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		if (target == null) return;
		// Two tweens of one kind would fight over the same property, so the newer one wins.
		if (kind != Kind.Value)
		{
			foreach (iTween old in target.GetComponents<iTween>())
			{
				if (old.m_Kind == kind) old.Kill();
			}
		}
		iTween t = target.AddComponent<iTween>();
		t.m_Kind = kind;
		t.m_Args = args;
		t.m_Time = t.Float("time", 1f);
		t.m_Delay = t.Float("delay", 0f);
		t.m_Ease = args["easetype"] is EaseType ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		t.m_Loop = args["looptype"] is LoopType ? (LoopType)args["looptype"] : LoopType.none;
		t.m_Local = args["islocal"] is bool && (bool)args["islocal"];
	}

	void Kill()
	{
		if (m_Done) return;
		m_Done = true;
		enabled = false;
		Destroy(this);
	}

	float Float(string key, float def)
	{
		object o = m_Args[key];
		return o == null ? def : Convert.ToSingle(o);
	}

	void Update()
	{
		if (m_Done) return;
		// Time is never scaled here, so "ignoretimescale" changes nothing.
		float dt = Time.deltaTime;
		if (m_Delay > 0f)
		{
			m_Delay -= dt;
			if (m_Delay > 0f) return;
			dt = -m_Delay;
		}
		if (!m_Started)
		{
			m_Started = true;
			Begin();
		}
		m_Elapsed += dt;
		if (m_Elapsed < m_Time)
		{
			Apply(m_Elapsed / m_Time);
			return;
		}
		if (m_Loop == LoopType.none || m_Time <= 0f)
		{
			Apply(1f);
			Kill();
			Callback("oncomplete");
			return;
		}
		m_Elapsed %= m_Time;
		if (m_Loop == LoopType.pingPong) m_Back = !m_Back;
		Apply(m_Elapsed / m_Time);
	}

	// The start values are read when the tween begins, after any delay.
	void Begin()
	{
		Transform t = transform;
		switch (m_Kind)
		{
		case Kind.Move:
			Vector3 pos = m_Local ? t.localPosition : t.position;
			Vector3[] path = m_Args["path"] as Vector3[];
			if (path != null)
			{
				m_Path = new Vector3[path.Length + 1];
				m_Path[0] = pos;
				Array.Copy(path, 0, m_Path, 1, path.Length);
			}
			m_From = V4(pos);
			m_To = V4(Goal("position", pos));
			break;
		case Kind.Scale:
			m_From = V4(t.localScale);
			m_To = V4(Goal("scale", t.localScale));
			break;
		case Kind.Punch:
			m_From = V4(t.localScale);
			m_To = V4(Goal("amount", Vector3.zero));
			break;
		case Kind.Shake:
			m_From = V4(t.localEulerAngles);
			m_To = V4(Goal("amount", Vector3.zero));
			break;
		case Kind.Color:
			m_From = ToVector4(GetColor());
			m_To = m_Args["color"] is Color ? ToVector4(m_Args["color"]) : m_From;
			break;
		case Kind.Value:
			m_IsFloat = !(m_Args["to"] is Vector2 || m_Args["to"] is Vector3 || m_Args["to"] is Color);
			m_From = ToVector4(m_Args["from"]);
			m_To = ToVector4(m_Args["to"]);
			break;
		}
		if (m_Args.Contains("speed"))
		{
			Vector4 d = new Vector4(m_To.x - m_From.x, m_To.y - m_From.y, m_To.z - m_From.z, m_To.w - m_From.w);
			float dist = m_Path != null ? PathLength(m_Path) : Mathf.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z + d.w * d.w);
			float speed = Float("speed", 1f);
			m_Time = speed > 0f ? dist / speed : 0f;
		}
	}

	Vector3 Goal(string key, Vector3 cur)
	{
		object o = m_Args[key];
		Vector3 v = cur;
		if (o is Vector3) v = (Vector3)o;
		else if (o is Transform)
		{
			Transform tr = (Transform)o;
			v = m_Kind == Kind.Scale ? tr.localScale : (m_Local ? tr.localPosition : tr.position);
		}
		return new Vector3(Float("x", v.x), Float("y", v.y), Float("z", v.z));
	}

	static Vector4 ToVector4(object o)
	{
		if (o is Vector2) return V4((Vector2)o);
		if (o is Vector3) return V4((Vector3)o);
		if (o is Color) { Color c = (Color)o; return new Vector4(c.r, c.g, c.b, c.a); }
		return new Vector4(o == null ? 0f : Convert.ToSingle(o), 0f, 0f, 0f);
	}

	static Vector4 V4(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0f); }
	static Vector3 V3(Vector4 v) { return new Vector3(v.x, v.y, v.z); }

	// Unclamped, so easings that overshoot carry past the end value.
	static Vector4 Lerp(Vector4 a, Vector4 b, float e)
	{
		return new Vector4(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e, a.z + (b.z - a.z) * e, a.w + (b.w - a.w) * e);
	}

	static float PathLength(Vector3[] path)
	{
		float len = 0f;
		int steps = path.Length * 10;
		Vector3 prev = path[0];
		for (int i = 1; i <= steps; ++i)
		{
			Vector3 p = PointOnPath(path, i / (float)steps);
			len += Vector3.Distance(prev, p);
			prev = p;
		}
		return len;
	}

	void Apply(float p)
	{
		if (m_Back) p = 1f - p;
		m_Eased = Ease(m_Ease, p);
		Transform t = transform;
		if (m_Kind == Kind.Punch || m_Kind == Kind.Shake)
		{
			// Both die away and end on the start value.
			Vector3 a = V3(m_To);
			Vector3 off = m_Kind == Kind.Punch
				? a * (p >= 1f ? 0f : Mathf.Sin(p * Mathf.PI * 6f) * (1f - p))
				: new Vector3(UnityEngine.Random.Range(-a.x, a.x), UnityEngine.Random.Range(-a.y, a.y), UnityEngine.Random.Range(-a.z, a.z)) * (1f - p);
			m_Cur = V4(V3(m_From) + off);
		}
		else
		{
			m_Cur = Lerp(m_From, m_To, m_Eased);
		}
		switch (m_Kind)
		{
		case Kind.Move:
			Vector3 pos = m_Path != null ? PointOnPath(m_Path, m_Eased) : V3(m_Cur);
			m_Cur = V4(pos);
			if (m_Local) t.localPosition = pos;
			else t.position = pos;
			break;
		case Kind.Scale:
		case Kind.Punch:
			t.localScale = V3(m_Cur);
			break;
		case Kind.Shake:
			t.localEulerAngles = V3(m_Cur);
			break;
		case Kind.Color:
			SetColor(new Color(m_Cur.x, m_Cur.y, m_Cur.z, m_Cur.w));
			break;
		}
		Callback("onupdate");
	}

	static float Ease(EaseType type, float p)
	{
		switch (type)
		{
		case EaseType.easeInCubic: return p * p * p;
		case EaseType.easeInQuint: return p * p * p * p * p;
		case EaseType.easeOutExpo: return p >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * p);
		case EaseType.easeOutBack: p -= 1f; return p * p * (2.70158f * p + 1.70158f) + 1f;
		case EaseType.easeOutElastic: return p <= 0f || p >= 1f ? p : Mathf.Pow(2f, -10f * p) * Mathf.Sin((p - 0.075f) * 2f * Mathf.PI / 0.3f) + 1f;
		default: return p;
		}
	}

	Color GetColor()
	{
		if (renderer != null) return renderer.material.color;
		UIWidget w = GetComponent<UIWidget>();
		return w != null ? w.color : Color.white;
	}

	void SetColor(Color c)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (renderer != null) renderer.material.color = c;
		else if (w != null) w.color = c;
	}

	// A delegate gets the current value (an Action<float> on a non-float tween gets the eased
	// fraction); a method name goes by SendMessage to <key>target.
	void Callback(string key)
	{
		object cb = m_Args[key];
		if (cb == null) return;
		Vector4 v = m_Cur;
		if (cb is Action<float>) ((Action<float>)cb)(m_Kind == Kind.Value && m_IsFloat ? v.x : m_Eased);
		else if (cb is Action<Vector2>) ((Action<Vector2>)cb)(new Vector2(v.x, v.y));
		else if (cb is Action<Vector3>) ((Action<Vector3>)cb)(new Vector3(v.x, v.y, v.z));
		else if (cb is Action<Color>) ((Action<Color>)cb)(new Color(v.x, v.y, v.z, v.w));
		else
		{
			GameObject target = m_Args[key + "target"] as GameObject;
			if (target == null) target = gameObject;
			// This stub sends the message with no argument, so <key>params is ignored, unlike
			// iTween, which passes that value as the SendMessage argument.
			target.SendMessage(cb.ToString(), SendMessageOptions.DontRequireReceiver);
		}
	}
}

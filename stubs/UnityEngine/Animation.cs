// Stand-in for Unity's legacy Animation (clips and states that play for their length) and ParticleSystem/ParticleEmitter (alive for their timings); nothing moves or is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

	public class AnimationClip : Object
	{
		public WrapMode wrapMode;

		// Stub-only: a clip of the given length in seconds.
		public AnimationClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}

	[Serializable]
	public class AnimationState
	{
		internal string m_Name;
		internal AnimationClip m_Clip;
		internal float m_Speed = 1f;
		internal WrapMode m_WrapMode;
		[NonSerialized] bool m_Playing;
		[NonSerialized] float m_Time0;
		[NonSerialized] double m_T0;

		public float length { get { return m_Clip.length; } }

		WrapMode Wrap
		{
			get
			{
				WrapMode w = m_WrapMode != WrapMode.Default ? m_WrapMode : m_Clip.wrapMode;
				return w == WrapMode.Default ? WrapMode.Once : w;
			}
		}

		// Plays on its own until a Once clip reaches its end (then it stops and rewinds, as Unity does).
		void Tick()
		{
			if (!m_Playing || Wrap != WrapMode.Once || m_Speed == 0f) return;
			float t = m_Time0 + (float)(EngineLoop.s_Time - m_T0) * m_Speed;
			if (m_Speed > 0f ? t >= length - 1e-5f : t <= 1e-5f)
			{
				m_Playing = false;
				m_Time0 = 0f;
			}
		}

		void Rebase()
		{
			m_Time0 = time;
			m_T0 = EngineLoop.s_Time;
		}

		/// <summary>
		/// Read-only here; Unity's AnimationState.enabled can also be set to start or stop the
		/// state.
		/// </summary>
		public bool enabled { get { Tick(); return m_Playing; } }

		public float speed { get { return m_Speed; } set { Rebase(); m_Speed = value; } }

		/// <summary>
		/// time and normalizedTime can only be read here, whereas in Unity both can be set to seek
		/// the state.
		/// </summary>
		public float time
		{
			get
			{
				Tick();
				return m_Playing ? m_Time0 + (float)(EngineLoop.s_Time - m_T0) * m_Speed : m_Time0;
			}
		}

		public float normalizedTime { get { return length > 0f ? time / length : 0f; } }

		internal void Start()
		{
			if (enabled) return;
			m_Time0 = m_Speed < 0f ? length : 0f;
			m_T0 = EngineLoop.s_Time;
			m_Playing = true;
		}

		internal void Stop()
		{
			m_Playing = false;
			m_Time0 = 0f;
		}
	}

	public class Animation : Behaviour
	{
		List<AnimationState> m_States = new List<AnimationState>();

		AnimationState State(string name) { return m_States.Find(x => x.m_Name == name); }

		public AnimationState this[string name] { get { return State(name); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			m_States.RemoveAll(x => x.m_Name == newName);
			m_States.Add(new AnimationState { m_Name = newName, m_Clip = clip, m_WrapMode = clip.wrapMode });
		}

		public AnimationClip GetClip(string name) { AnimationState s = State(name); return s != null ? s.m_Clip : null; }

		public bool Play(string animation)
		{
			AnimationState s = State(animation);
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState o in m_States) if (o != s) o.Stop();
			s.Start();
			return true;
		}

		/// <summary>
		/// fadeLength is ignored: the state starts at once and the others stop, where Unity blends
		/// them over fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength = 0.3f) { Play(animation); }

		public void Stop() { foreach (AnimationState s in m_States) s.Stop(); }

		public bool IsPlaying(string name)
		{
			AnimationState s = State(name);
			return s != null && s.enabled;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in m_States) if (s.enabled) return true;
				return false;
			}
		}
	}

	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public bool loop = true;
		public float startLifetime = 5f;
		public float startSize = 1f;
		public float startSpeed = 5f;
		public float emissionRate = 10f;
		public bool playOnAwake = true;
		[NonSerialized] double m_PlayT = -1, m_StopT = -1;

		public bool isPlaying { get { return m_PlayT >= 0 && m_StopT < 0 && (loop || EngineLoop.s_Time < m_PlayT + duration - 1e-6); } }

		IEnumerable<ParticleSystem> Tree(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in Tree(withChildren))
			{
				if (p.isPlaying) continue;
				p.m_PlayT = EngineLoop.s_Time;
				p.m_StopT = -1;
			}
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem p in Tree(withChildren)) if (p.isPlaying) p.m_StopT = EngineLoop.s_Time;
		}

		// Alive while playing, then until the last particles' lifetime has passed.
		public bool IsAlive(bool withChildren = true)
		{
			foreach (ParticleSystem p in Tree(withChildren))
			{
				if (p.m_PlayT < 0) continue;
				if (p.m_StopT < 0 && p.loop) return true;
				double end = p.m_StopT >= 0 ? p.m_StopT + p.startLifetime : p.m_PlayT + p.duration + p.startLifetime;
				if (EngineLoop.s_Time < end - 1e-6) return true;
			}
			return false;
		}

		internal override void EngineAwake() { if (playOnAwake) Play(false); }
	}

	public class ParticleEmitter : Component
	{
		public bool enabled = true;
	}
}

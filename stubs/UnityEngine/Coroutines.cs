// Stand-in for Unity's coroutine scheduler: Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Coroutines live in the global s_All list and run to their first yield inside Start.
	/// EngineLoop.Step then calls ResumeAll once after Update and once at end of frame. A coroutine
	/// that waits on another is resumed directly by that one when it finishes.
	/// </summary>
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		enum Wait { Frame, Seconds, EndOfFrame, Www, Nested }

		internal static readonly List<Coroutine> s_All = new List<Coroutine>();

		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_Name;
		internal bool m_Done;
		readonly List<Coroutine> m_Waiters = new List<Coroutine>();
		Wait m_Wait;
		int m_Frame;
		double m_Until;
		WWW m_Www;

		Coroutine() { }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner.m_GameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m_Owner = owner, m_Routine = routine, m_Name = name };
			owner.m_Coroutines.Add(c);
			s_All.Add(c);
			c.Advance();
			return c;
		}

		internal void Stop()
		{
			m_Done = true;
			m_Owner.m_Coroutines.Remove(this);
		}

		// Runs up to the next yield and records what it waits for.
		void Advance()
		{
			while (!m_Done)
			{
				bool more;
				try { more = m_Routine.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
				}
				if (m_Done) return;
				if (!more)
				{
					Stop();
					foreach (Coroutine w in m_Waiters.ToArray()) w.Advance();
					m_Waiters.Clear();
					return;
				}
				object y = m_Routine.Current;
				m_Frame = Time.frameCount + 1;
				if (y is WaitForSeconds ws)
				{
					m_Wait = Wait.Seconds;
					m_Until = EngineLoop.s_Time + ws.m_Seconds;
				}
				else if (y is WaitForEndOfFrame)
				{
					m_Wait = Wait.EndOfFrame;
					if (EngineLoop.s_InStep && !EngineLoop.s_InEndOfFrame) m_Frame = Time.frameCount;
				}
				else if (y is WWW www)
				{
					m_Wait = Wait.Www;
					m_Www = www;
				}
				else if (y is Coroutine || y is IEnumerator)
				{
					Coroutine c = y as Coroutine ?? Start(m_Owner, (IEnumerator)y, null);
					if (c == null || c.m_Done) continue;
					m_Wait = Wait.Nested;
					c.m_Waiters.Add(this);
				}
				else m_Wait = Wait.Frame;
				return;
			}
		}

		internal static void ResumeAll(bool endOfFrame)
		{
			foreach (Coroutine c in s_All.ToArray())
			{
				if (c.m_Done) continue;
				if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.IsLive)
				{
					c.Stop();
					continue;
				}
				bool ready;
				if (endOfFrame) ready = c.m_Wait == Wait.EndOfFrame && Time.frameCount >= c.m_Frame;
				else if (c.m_Wait == Wait.Frame) ready = Time.frameCount >= c.m_Frame;
				else if (c.m_Wait == Wait.Seconds) ready = Time.frameCount >= c.m_Frame && EngineLoop.s_Time >= c.m_Until - 1e-6;
				else if (c.m_Wait == Wait.Www) ready = c.m_Www.isDone;
				else ready = false;
				if (ready) c.Advance();
			}
			s_All.RemoveAll(c => c.m_Done);
		}
	}
}

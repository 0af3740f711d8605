// Stand-in for Unity's player loop (stub-only EngineLoop: Step, LoadScene, Clear, CreatePrefab) and UnityEngine.Time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Time changes only in Step, which advances frameCount and the double s_Time by the dt the
	/// host passes, and in Clear. EngineLoop keeps objects, components and behaviours in creation
	/// order, marks destroyed ones, and drops them in Compact at frame end. Awake and OnEnable are
	/// held back while LoadScene builds. Unlike Unity, Step never calls FixedUpdate.
	/// </summary>
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get { return (float)EngineLoop.s_Time; } }
		public static int frameCount { get; internal set; }
	}

	public static class EngineLoop
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<Component> s_Components = new List<Component>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
		internal static double s_Time;
		internal static bool s_Loading, s_InStep, s_InEndOfFrame, s_Dirty;

		// One frame: time, input edges, collisions, Start, Update, coroutines, LateUpdate, end-of-frame coroutines, destroys.
		public static void Step(float dt)
		{
			s_InStep = true;
			try
			{
				Time.frameCount++;
				Time.deltaTime = dt;
				s_Time += dt;
				Input.NextFrame();
				Physics.StepCollisions();
				for (int i = 0; i < s_Behaviours.Count; i++)
				{
					MonoBehaviour b = s_Behaviours[i];
					if (!b.m_EnabledLive || b.m_Started) continue;
					b.m_Started = true;
					if (Script.Call(b.m_Script.Start, b) is System.Collections.IEnumerator e && b.m_GameObject.IsLive) Coroutine.Start(b, e, null);
				}
				foreach (MonoBehaviour b in s_Behaviours.ToArray())
				{
					if (b.m_EnabledLive && b.m_Started && b.m_Script.Update != null) Script.Call(b.m_Script.Update, b);
				}
				Coroutine.ResumeAll(false);
				foreach (MonoBehaviour b in s_Behaviours.ToArray())
				{
					if (b.m_EnabledLive && b.m_Started && b.m_Script.LateUpdate != null) Script.Call(b.m_Script.LateUpdate, b);
				}
				s_InEndOfFrame = true;
				Coroutine.ResumeAll(true);
				s_InEndOfFrame = false;
				for (;;)
				{
					// The loop repeats so that any entries queued during these destroys and
					// already due are destroyed in this frame too.
					var due = s_PendingDestroy.FindAll(p => p.Value <= s_Time + 1e-6);
					if (due.Count == 0) break;
					s_PendingDestroy.RemoveAll(p => p.Value <= s_Time + 1e-6);
					foreach (var p in due) DestroyNow(p.Key);
				}
				Compact();
			}
			finally
			{
				s_InStep = false;
				s_InEndOfFrame = false;
			}
		}

		static void Compact()
		{
			if (!s_Dirty) return;
			s_Dirty = false;
			s_Objects.RemoveAll(o => o.m_Destroyed);
			s_Components.RemoveAll(o => o.m_Destroyed);
			s_Behaviours.RemoveAll(o => o.m_Destroyed);
			Coroutine.s_All.RemoveAll(c => c.m_Done);
		}

		// Builds a scene: no Awake/OnEnable inside build; afterwards they run for every component in creation order.
		public static void LoadScene(Action build)
		{
			bool was = s_Loading;
			s_Loading = true;
			try { build(); }
			finally { s_Loading = was; }
			if (!was) foreach (Component c in s_Components.ToArray()) Refresh(c);
		}

		public static GameObject CreatePrefab(string name)
		{
			var go = new GameObject(name);
			go.m_PrefabRoot = true;
			return go;
		}

		// Destroys every object, forgets prefabs, resets Time, Input, Application's records and Debug.ErrorCount.
		public static void Clear()
		{
			foreach (GameObject go in s_Objects.ToArray()) if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyNow(go);
			s_Objects.Clear();
			s_Components.Clear();
			s_Behaviours.Clear();
			s_PendingDestroy.Clear();
			Coroutine.s_All.Clear();
			Resources.Forget();
			s_Time = 0;
			Time.deltaTime = 0f;
			Time.frameCount = 0;
			Input.Reset();
			Application.OpenedURLs.Clear();
			Application.QuitRequested = false;
			Debug.ErrorCount = 0;
		}

		internal static void RefreshTree(GameObject go)
		{
			if (s_Loading) return;
			foreach (Component c in go.m_Components.ToArray()) Refresh(c);
			foreach (Transform t in go.transform.m_Children.ToArray()) RefreshTree(t.m_GameObject);
		}

		// Brings a component's Awake/OnEnable/OnDisable state in line with its object's activity and its enabled flag.
		internal static void Refresh(Component c)
		{
			if (s_Loading || c.m_Destroyed) return;
			if (!c.m_GameObject.IsLive)
			{
				Disable(c);
				return;
			}
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				c.EngineAwake();
				if (c.m_Destroyed || !c.m_GameObject.IsLive) return;
			}
			bool want = c.EnabledFlag;
			if (want != c.m_EnabledLive)
			{
				c.m_EnabledLive = want;
				c.EngineEnable(want);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			if (o is GameObject go)
			{
				var all = new List<GameObject>();
				Collect(go, all);
				foreach (GameObject g in all) foreach (Component c in g.m_Components.ToArray()) Disable(c);
				foreach (GameObject g in all) foreach (Component c in g.m_Components.ToArray()) if (c.m_Awoken && !c.m_Destroyed) c.EngineDestroy();
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_Components) c.m_Destroyed = true;
					g.m_Destroyed = true;
				}
				Transform p = go.transform.m_Parent;
				if (p != null) p.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
			}
			else if (o is Transform)
			{
				Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
				return;
			}
			else if (o is Component c)
			{
				Disable(c);
				if (c.m_Awoken) c.EngineDestroy();
				c.m_GameObject.m_Components.Remove(c);
			}
			o.m_Destroyed = true;
			s_Dirty = true;
		}

		static void Collect(GameObject go, List<GameObject> all)
		{
			if (go.m_Destroyed) return;
			all.Add(go);
			foreach (Transform t in go.transform.m_Children) Collect(t.m_GameObject, all);
		}

		static void Disable(Component c)
		{
			if (c is MonoBehaviour mb) mb.StopAllCoroutines();
			if (!c.m_EnabledLive) return;
			c.m_EnabledLive = false;
			c.EngineEnable(false);
		}
	}
}

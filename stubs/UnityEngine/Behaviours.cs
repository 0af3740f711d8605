// Stand-in for UnityEngine.Component, Behaviour, MonoBehaviour, ScriptableObject and the script attributes; script messages found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken, m_EnabledLive, m_Started;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public Animation animation { get { return m_GameObject.animation; } }
		public Renderer renderer { get { return m_GameObject.renderer; } }
		public Camera camera { get { return m_GameObject.camera; } }
		public Collider collider { get { return m_GameObject.collider; } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			m_GameObject.SendMessage(methodName, value, options);
		}

		// Engine hooks for the lifecycle (scripts: the reflected messages; built-in components: their own work).
		internal virtual bool EnabledFlag { get { return true; } }
		internal virtual void EngineAwake() { }
		internal virtual void EngineEnable(bool on) { }
		internal virtual void EngineDestroy() { }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				EngineLoop.Refresh(this);
			}
		}

		internal override bool EnabledFlag { get { return m_Enabled; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal Script m_Script;
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

		public MonoBehaviour() { m_Script = Script.For(GetType()); }

		internal override void EngineAwake() { Script.Call(m_Script.Awake, this); }
		internal override void EngineEnable(bool on) { Script.Call(on ? m_Script.OnEnable : m_Script.OnDisable, this); }
		internal override void EngineDestroy() { Script.Call(m_Script.OnDestroy, this); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }

		/// <summary>
		/// Unity also has StartCoroutine(string, object) to pass the coroutine's parameter; here a
		/// one-parameter method always gets null, or the default value for a value-type parameter.
		/// </summary>
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo[] m = Script.Find(GetType(), methodName);
			MethodInfo mi = m[0] ?? m[1];
			if (mi == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started! (" + GetType().Name + ")");
				return null;
			}
			IEnumerator e;
			try
			{
				e = mi.Invoke(this, mi.GetParameters().Length == 1 ? new object[1] : null) as IEnumerator;
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException);
				return null;
			}
			return e == null ? null : Coroutine.Start(this, e, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in m_Coroutines.ToArray()) if (c.m_Name == methodName) c.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_Coroutines.ToArray()) c.Stop();
		}
	}

	/// <summary>
	/// Unity's ScriptableObject has the static CreateInstance; this stub declares nothing beyond
	/// Object.
	/// </summary>
	public class ScriptableObject : Object { }

	// Per-type cache of the script messages: the most derived declaration (public or not) wins.
	internal sealed class Script
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Script> s_Types = new Dictionary<Type, Script>();
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_Messages = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();
		static readonly object[] s_NoArgs = new object[0];

		internal MethodInfo Awake, OnEnable, OnDisable, Start, Update, LateUpdate, OnDestroy, OnCollisionEnter;

		internal static Script For(Type t)
		{
			lock (s_Types)
			{
				if (s_Types.TryGetValue(t, out Script s)) return s;
				s = new Script();
				s.Awake = Find(t, "Awake")[0];
				s.OnEnable = Find(t, "OnEnable")[0];
				s.OnDisable = Find(t, "OnDisable")[0];
				s.Start = Find(t, "Start")[0];
				s.Update = Find(t, "Update")[0];
				s.LateUpdate = Find(t, "LateUpdate")[0];
				s.OnDestroy = Find(t, "OnDestroy")[0];
				MethodInfo[] c = Find(t, "OnCollisionEnter");
				s.OnCollisionEnter = c[1] != null && c[1].GetParameters()[0].ParameterType.IsAssignableFrom(typeof(Collision)) ? c[1] : c[0];
				return s_Types[t] = s;
			}
		}

		// [0] = the 0-parameter method, [1] = the 1-parameter one (either may be null).
		internal static MethodInfo[] Find(Type type, string name)
		{
			var key = new KeyValuePair<Type, string>(type, name);
			lock (s_Messages)
			{
				if (s_Messages.TryGetValue(key, out MethodInfo[] r)) return r;
				r = new MethodInfo[2];
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(Flags))
					{
						if (m.Name != name || m.IsGenericMethodDefinition) continue;
						int n = m.GetParameters().Length;
						if (n < 2 && r[n] == null) r[n] = m;
					}
				}
				return s_Messages[key] = r;
			}
		}

		internal static object Call(MethodInfo m, object target, object arg = null, bool withArg = false)
		{
			if (m == null) return null;
			try
			{
				return m.Invoke(target, withArg ? new[] { arg } : s_NoArgs);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		// SendMessage to one script; true when it had a receiver.
		internal static bool Send(MonoBehaviour mb, string name, object value)
		{
			MethodInfo[] m = Find(mb.GetType(), name);
			if (m[1] != null)
			{
				Type pt = m[1].GetParameters()[0].ParameterType;
				bool fits = value == null ? m[0] == null : pt.IsInstanceOfType(value);
				if (fits)
				{
					Call(m[1], mb, value == null && pt.IsValueType ? Activator.CreateInstance(pt) : value, true);
					return true;
				}
			}
			if (m[0] != null)
			{
				Call(m[0], mb);
				return true;
			}
			if (m[1] != null) Debug.LogError("SendMessage " + name + ": argument type mismatch on " + mb.GetType().Name);
			return false;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type;
		/// <summary>
		/// Unity also accepts two or three types in one RequireComponent; only the one-type
		/// constructor exists here.
		/// </summary>
		public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
	}
}

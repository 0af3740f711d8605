// Stand-in for UnityEngine.Object: null-equality after destruction, Instantiate (hierarchy clone with field copy), Destroy, Find*.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		static bool Alive(Object o) { return (object)o != null && !o.m_Destroyed; }

		public static implicit operator bool(Object o) { return Alive(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool la = Alive(a), lb = Alive(b);
			if (!la || !lb) return !la && !lb;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && !Alive(this)); }

		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		public static Object Instantiate(Object original) { return Clone(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		public static void Destroy(Object obj)
		{
			if (Alive(obj)) EngineLoop.s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, EngineLoop.s_Time));
		}

		public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }

		/// <summary>
		/// Does nothing here, while Unity marks the object so it survives the loading of a new
		/// scene; this stub keeps no such mark.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			if (type == typeof(GameObject))
			{
				foreach (GameObject go in EngineLoop.s_Objects) if (go.IsLive) list.Add(go);
			}
			else
			{
				foreach (Component c in EngineLoop.s_Components)
				{
					if (type.IsInstanceOfType(c) && !c.m_Destroyed && c.m_GameObject.IsLive) list.Add(c);
				}
			}
			return list.ToArray();
		}

		// ---- cloning ----

		static readonly object Skip = new object();

		static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>();
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneGo(src, null, map, pairs);
			root.name = src.name + "(Clone)";
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			Transform t = root.transform;
			t.m_LocalPosition = pos ?? src.transform.position;
			t.m_LocalRotation = rot ?? src.transform.rotation;
			EngineLoop.RefreshTree(root);
			return original is GameObject ? root : map[original];
		}

		static GameObject CloneGo(GameObject s, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var d = new GameObject(s.name);
			d.m_Tag = s.m_Tag;
			d.layer = s.layer;
			d.isStatic = s.isStatic;
			d.m_ActiveSelf = s.m_ActiveSelf;
			map[s] = d;
			map[s.transform] = d.transform;
			Transform dt = d.transform, st = s.transform;
			dt.m_LocalPosition = st.m_LocalPosition;
			dt.m_LocalRotation = st.m_LocalRotation;
			dt.m_LocalScale = st.m_LocalScale;
			if (parent != null)
			{
				dt.m_Parent = parent;
				parent.m_Children.Add(dt);
			}
			foreach (Component c in s.m_Components.ToArray())
			{
				if (c is Transform || c.m_Destroyed) continue;
				var n = (Component)NewInstance(c.GetType());
				d.Attach(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform ch in st.m_Children.ToArray()) if (!ch.m_Destroyed) CloneGo(ch.gameObject, dt, map, pairs);
			return d;
		}

		internal static object NewInstance(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
		{
			if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
			foreach (FieldInfo f in Reflect.CopiedFields(src.GetType()))
			{
				object v = CopyValue(f.GetValue(src), map, depth);
				if (v != Skip) f.SetValue(dst, v);
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object r) ? r : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Delegate || depth > 7) return Skip;
			if (t.IsArray && t.GetArrayRank() == 1)
			{
				var a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e = CopyValue(a.GetValue(i), map, depth + 1);
					if (e != Skip) n.SetValue(e, i);
				}
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
				{
					object c = CopyValue(e, map, depth + 1);
					l.Add(c == Skip ? null : c);
				}
				return l;
			}
			if (Reflect.IsSerializableClass(t))
			{
				object n = NewInstance(t);
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			return Skip;
		}
	}

	// Reflection helpers shared by Instantiate, blank placeholders and Resources' JSON reader.
	internal static class Reflect
	{
		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> s_Copied = new Dictionary<Type, FieldInfo[]>(), s_Serialized = new Dictionary<Type, FieldInfo[]>();

		internal static bool IsStub(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static bool IsBase(Type t)
		{
			return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(ValueType);
		}

		internal static bool IsSerializableClass(Type t)
		{
			return !t.IsValueType && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !t.Assembly.GetName().Name.StartsWith("System")
				&& t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}

		static bool IsUserSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		// Fields Instantiate copies: Unity's serialized fields for program types, every field but [NonSerialized] ones for stand-ins.
		internal static FieldInfo[] CopiedFields(Type type) { return Fields(s_Copied, type, true); }

		// Unity's serialized fields of a type (public or [SerializeField], not static/readonly/[NonSerialized]).
		internal static FieldInfo[] SerializedFields(Type type) { return Fields(s_Serialized, type, false); }

		static FieldInfo[] Fields(Dictionary<Type, FieldInfo[]> cache, Type type, bool copied)
		{
			lock (cache)
			{
				if (cache.TryGetValue(type, out FieldInfo[] r)) return r;
				var list = new List<FieldInfo>();
				for (Type t = type; !IsBase(t); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(Inst))
					{
						if (copied && IsStub(t) ? (!f.IsStatic && !f.IsLiteral && !f.IsNotSerialized) : IsUserSerialized(f)) list.Add(f);
					}
				}
				return cache[type] = list.ToArray();
			}
		}
	}
}

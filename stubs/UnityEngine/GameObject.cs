// Stand-in for UnityEngine.GameObject: components, activation, tags, Find, SendMessage and blank placeholders for scene fields.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Each GameObject registers itself and every attached component in EngineLoop's lists.
	/// SetActive and AddComponent go through EngineLoop.Refresh for Awake and OnEnable. IsLive also
	/// excludes prefab roots made by CreatePrefab, and it gates finding and coroutines.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_PrefabRoot;
		internal string m_Tag = "Untagged";
		readonly Transform m_Transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			Attach(m_Transform);
			EngineLoop.s_Objects.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is stored, and null becomes "Untagged"; Unity throws when a tag is not
		/// defined in the project.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		// Active in the hierarchy, not destroyed, and not part of a prefab asset.
		internal bool IsLive
		{
			get
			{
				if (m_Destroyed) return false;
				for (Transform t = m_Transform; ; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf) return false;
					if (t.m_Parent == null) return !t.m_GameObject.m_PrefabRoot;
				}
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			EngineLoop.RefreshTree(this);
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			EngineLoop.s_Components.Add(c);
			if (c is MonoBehaviour mb) EngineLoop.s_Behaviours.Add(mb);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
			{
				Debug.LogError("AddComponent: cannot add " + type + " to " + name);
				return null;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (r.m_Type != null && GetComponent(r.m_Type) == null) AddComponent(r.m_Type);
			}
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (!Reflect.IsStub(type)) FillPlaceholders(c, c, 0);
			EngineLoop.Refresh(c);
			return c;
		}

		// Scene data can't be had: null serialized engine/plug-in fields get blank stand-ins.
		internal static void FillPlaceholders(Component owner, object target, int depth)
		{
			foreach (FieldInfo f in Reflect.SerializedFields(target.GetType()))
			{
				if (f.GetValue(target) != null) continue;
				Type ft = f.FieldType;
				object v = null;
				if (ft == typeof(string)) v = "";
				else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
				else if (Reflect.IsSerializableClass(ft))
				{
					if (depth >= 7) continue;
					v = NewInstance(ft);
					FillPlaceholders(owner, v, depth + 1);
				}
				else if (owner == null || !Reflect.IsStub(ft)) continue;
				else if (depth == 0 && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) && !ft.IsAbstract
					&& ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour))
				{
					// Unlike Unity, which leaves an unassigned reference field null, a null
					// GameObject, Transform or concrete component field gets a new child object
					// named after the field, carrying that component; this happens only at depth
					// 0, not inside nested serializable classes.
					var child = new GameObject(f.Name);
					child.transform.SetParentLocal(owner.transform);
					v = ft == typeof(GameObject) ? child : ft == typeof(Transform) ? child.transform : (object)child.AddComponent(ft);
				}
				else if (ft == typeof(Shader)) v = new Shader();
				if (v != null) f.SetValue(target, v);
			}
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return GetComponent(typeof(T)) is T r ? r : default(T); }

		public Component[] GetComponents(Type type)
		{
			return m_Components.FindAll(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray();
		}

		public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }

		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform ch in m_Transform.m_Children)
			{
				c = ch.m_GameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren(typeof(T)) is T r ? r : default(T); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (m_Destroyed || (!includeInactive && !activeInHierarchy)) return;
			list.AddRange(GetComponents(type));
			foreach (Transform ch in m_Transform.m_Children) ch.m_GameObject.CollectInChildren(type, includeInactive, list);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			// As in Unity, an inactive object receives no messages.
			if (activeInHierarchy) foreach (Component c in m_Components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.m_Destroyed) received |= Script.Send(mb, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = (rooted ? name.Substring(1) : name).Split('/');
			foreach (GameObject go in EngineLoop.s_Objects)
			{
				if (!go.IsLive || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.m_Transform.m_Parent;
				int i = parts.Length - 2;
				for (; i >= 0 && t != null && t.name == parts[i]; i--) t = t.m_Parent;
				if (i < 0 && (!rooted || t == null)) return go;
			}
			return null;
		}

		/// <summary>
		/// Neither tag finder checks the tag, so an undefined tag just finds nothing, where Unity
		/// throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in EngineLoop.s_Objects) if (go.m_Tag == tag && go.IsLive) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineLoop.s_Objects.FindAll(go => go.m_Tag == tag && go.IsLive).ToArray();
		}
	}
}

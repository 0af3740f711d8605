// Stand-in for UnityEngine.Resources: prefabs registered by the host, data assets read from JSON files, blank art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		static string Root
		{
			get
			{
				string r = Environment.GetEnvironmentVariable("GAME_RESOURCES_PATH");
				return string.IsNullOrEmpty(r) ? Path.Combine(AppContext.BaseDirectory, "Resources") : r;
			}
		}

		// Stub-only: Resources.Load(path) returns this prefab (a GameObject made with EngineLoop.CreatePrefab).
		public static void RegisterPrefab(string path, GameObject prefab) { s_Prefabs[path] = prefab; }

		internal static void Forget()
		{
			s_Prefabs.Clear();
			s_Loaded.Clear();
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type t = systemTypeInstance;
			if (s_Prefabs.TryGetValue(path, out GameObject go) && go != null)
			{
				if (t.IsInstanceOfType(go)) return go;
				if (typeof(Component).IsAssignableFrom(t)) return go.GetComponent(t);
			}
			if (t == typeof(Object) || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) return null;
			string key = t.FullName + ":" + path;
			if (s_Loaded.TryGetValue(key, out Object done)) return done;
			Object o = null;
			if (typeof(ScriptableObject).IsAssignableFrom(t))
			{
				string f = Path.Combine(Root, path + ".json");
				if (!File.Exists(f))
				{
					Debug.LogWarning("Resources.Load: no data file " + f);
					return null;
				}
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(f), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
				{
					o = (Object)Object.NewInstance(t);
					Populate(o, doc.RootElement, 0);
				}
			}
			else if (Reflect.IsStub(t) && !t.IsAbstract) o = (Object)Object.NewInstance(t);
			if (o == null) return null;
			o.name = Path.GetFileName(path);
			return s_Loaded[key] = o;
		}

		/// <summary>
		/// Does nothing and returns nothing here, while Unity unloads assets that nothing
		/// references and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }

		// Fills serialized fields from a JSON object (keys = field names); missing ones are made blank as Unity's serializer does.
		static void Populate(object target, JsonElement obj, int depth)
		{
			if (obj.ValueKind == JsonValueKind.Object)
			{
				foreach (FieldInfo f in Reflect.SerializedFields(target.GetType()))
				{
					if (obj.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(target, Convert(v, f.FieldType, depth));
				}
			}
			GameObject.FillPlaceholders(null, target, depth + 1);
		}

		static object Convert(JsonElement e, Type t, int depth)
		{
			if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
			if (t == typeof(bool)) return e.ValueKind == JsonValueKind.Number ? e.GetDouble() != 0 : e.GetBoolean();
			if (t.IsPrimitive || t == typeof(decimal))
			{
				string s = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
				return System.Convert.ChangeType(decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
			}
			if (e.ValueKind == JsonValueKind.Array)
			{
				bool isList = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
				Type et = t.IsArray ? t.GetElementType() : isList ? t.GetGenericArguments()[0] : null;
				if (et == null) return null;
				var items = new List<object>();
				foreach (JsonElement x in e.EnumerateArray()) items.Add(Convert(x, et, depth + 1));
				if (isList)
				{
					var l = (IList)Activator.CreateInstance(t);
					foreach (object x in items) l.Add(x);
					return l;
				}
				Array a = Array.CreateInstance(et, items.Count);
				for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
				return a;
			}
			if (e.ValueKind == JsonValueKind.Object && !typeof(Object).IsAssignableFrom(t) && depth < 8)
			{
				object o = Object.NewInstance(t);
				Populate(o, e, depth);
				return o;
			}
			return t.IsValueType ? Activator.CreateInstance(t) : null;
		}
	}
}

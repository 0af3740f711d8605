// Stand-in for Unity's rendering types (Renderer, Material, Shader, Texture2D, TextMesh, Gizmos, GUI): they keep their values; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material m_Shared, m_Own;

		public bool enabled = true;

		public Material sharedMaterial { get { return m_Own ?? m_Shared; } set { m_Shared = value; m_Own = null; } }

		// Like Unity: the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (m_Own == null) m_Own = m_Shared == null ? new Material((Shader)null) : new Material(m_Shared);
				return m_Own;
			}
			set { m_Own = value; }
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			name = source.name;
		}
	}

	public class Shader : Object { }

	public class Texture2D : Object { }

	public class TextMesh : Component
	{
		public string text = "";
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public static class GUI
	{
		public static bool Button(Rect position, string text) { return false; }
		public static void Label(Rect position, string text) { }
	}
}

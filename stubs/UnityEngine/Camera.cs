// Stand-in for UnityEngine.Camera: an orthographic projection over the whole screen; nothing is rendered.
namespace UnityEngine
{
	/// <summary>
	/// Orthographic-only camera math over the whole screen; unlike Unity, there is no perspective
	/// projection or viewport rect, and CameraClearFlags lacks Skybox and Nothing.
	/// </summary>
	public enum CameraClearFlags { SolidColor = 2, Depth = 3 }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public CameraClearFlags clearFlags;
		public float nearClipPlane = 0.3f;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// The active enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hw = Screen.width * 0.5f, hh = Screen.height * 0.5f;
			return new Vector3(l.x / (orthographicSize * aspect) * hw + hw, l.y / orthographicSize * hh + hh, l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float hw = Screen.width * 0.5f, hh = Screen.height * 0.5f;
			var l = new Vector3((position.x - hw) / hw * orthographicSize * aspect, (position.y - hh) / hh * orthographicSize, position.z);
			return transform.position + transform.rotation * l;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.rotation * Vector3.forward);
		}
	}
}

// Stand-in for UnityEngine.Input, Touch and Screen, fed by the host (stub-only Input.SetMouse, Input.PressKey).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Calls to SetMouse and PressKey are queued and become this frame's state only when Step calls
	/// NextFrame, which fakes at most one touch from the pointer. TouchPhase lacks Unity's
	/// Canceled, and only mouse button 0 ever reports pressed.
	/// </summary>
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

	public enum KeyCode { Escape = 27 }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static partial class Input
	{
		static Vector3 s_HostPos, s_Pos, s_PrevPos;
		static bool s_HostPressed, s_DownQueued, s_UpQueued, s_Pressed, s_Down, s_Up;
		static readonly HashSet<KeyCode> s_KeysQueued = new HashSet<KeyCode>(), s_KeysDown = new HashSet<KeyCode>(), s_KeysUp = new HashSet<KeyCode>();
		static Touch[] s_Touches = new Touch[0];

		// Stub-only: the host's pointer (touch 0 on the device); a press or release shows as an edge in the next frame.
		public static void SetMouse(Vector3 screenPos, bool pressed)
		{
			s_HostPos = screenPos;
			if (pressed && !s_HostPressed) s_DownQueued = true;
			if (!pressed && s_HostPressed) s_UpQueued = true;
			s_HostPressed = pressed;
		}

		// Stub-only: the key is down in the next frame and up in the one after.
		public static void PressKey(KeyCode key) { s_KeysQueued.Add(key); }

		internal static void Reset()
		{
			s_HostPos = s_Pos = s_PrevPos = Vector3.zero;
			s_HostPressed = s_DownQueued = s_UpQueued = s_Pressed = s_Down = s_Up = false;
			s_KeysQueued.Clear();
			s_KeysDown.Clear();
			s_KeysUp.Clear();
			s_Touches = new Touch[0];
		}

		internal static void NextFrame()
		{
			s_PrevPos = s_Pos;
			s_Pos = s_HostPos;
			s_Down = s_Up = false;
			if (s_DownQueued)
			{
				s_DownQueued = false;
				s_Down = s_Pressed = true;
				s_PrevPos = s_Pos;
			}
			else if (s_UpQueued)
			{
				s_UpQueued = false;
				s_Up = true;
				s_Pressed = false;
			}
			s_KeysUp.Clear();
			s_KeysUp.UnionWith(s_KeysDown);
			s_KeysDown.Clear();
			s_KeysDown.UnionWith(s_KeysQueued);
			s_KeysQueued.Clear();
			if (!s_Pressed && !s_Up) s_Touches = new Touch[0];
			else
			{
				Vector2 d = s_Pos - s_PrevPos;
				TouchPhase ph = s_Down ? TouchPhase.Began : s_Up ? TouchPhase.Ended : d.sqrMagnitude > 0f ? TouchPhase.Moved : TouchPhase.Stationary;
				s_Touches = new[] { new Touch { position = s_Pos, phase = ph } };
			}
		}

		public static Vector3 mousePosition { get { return s_Pos; } }
		public static bool GetMouseButton(int button) { return button == 0 && s_Pressed; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 640;
		public static int height { get; private set; } = 960;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}
}

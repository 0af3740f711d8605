// The host's part of a run, shared by Program and the tests: boots the scene, runs frames at a fixed step and carries
// out the player's commands (wait, push, down/move/up, key, type, page, show, quit).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;

public class HostRunner
{
	public const float FrameTime = 1f / 60f;

	readonly TextWriter m_Output;
	readonly bool m_RealTime;
	bool m_Quit;
	bool m_Pressed;

	// realTime: frames keep pace with the clock, so a player or another process sees real timing.
	public HostRunner(TextWriter output, bool realTime)
	{
		m_Output = output;
		m_RealTime = realTime;
	}

	public void Boot()
	{
		EngineLoop.Clear();
		m_Pressed = false;
		Screen.SetResolution(640, 960, false);
		GameScene.Build();
	}

	public void Step(float seconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		int frames = (int)Math.Round(seconds / FrameTime);
		for (int i = 1; i <= frames && !m_Quit; i++)
		{
			if (m_RealTime)
			{
				double ahead = i * (double)FrameTime - clock.Elapsed.TotalSeconds;
				if (ahead > 0)
				{
					Thread.Sleep(TimeSpan.FromSeconds(ahead));
				}
			}
			EngineLoop.Step(FrameTime);
			if (Application.QuitRequested)
			{
				m_Quit = true;
				m_Output.WriteLine("app quit");
			}
		}
	}

	// Carries out one command line; false once the run is over.
	public bool Execute(string line)
	{
		List<string> words = new List<string>();
		foreach (Match m in Regex.Matches(line, "\"([^\"]*)\"|(\\S+)"))
		{
			words.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Value);
		}
		if (words.Count == 0 || words[0].StartsWith("#") || m_Quit)
		{
			return !m_Quit;
		}
		string rest = Regex.Replace(line, "^\\s*\\S+\\s?", "");
		try
		{
			switch (words[0])
			{
			case "wait": Step(Number(words[1])); break;
			case "push": Push(words[1], words[2], words.Count > 3 ? words[3] : null); break;
			case "down":
			case "move":
			case "up":
				Vector3 at = new Vector3(Number(words[1]), Number(words[2]), 0f);
				m_Pressed = words[0] == "down" || (m_Pressed && words[0] == "move");
				Input.SetMouse(at, m_Pressed);
				break;
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
			case "type": TypeText(rest); break;
			case "page": Page(rest); break;
			case "show": Show(); break;
			case "quit": m_Quit = true; break;
			default: Error("unknown command " + words[0]); break;
			}
		}
		catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException)
		{
			Error("bad arguments: " + line.Trim());
		}
		return !m_Quit;
	}

	static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	void Error(string message)
	{
		m_Output.WriteLine("error: " + message);
	}

	// What a button's UIButtonMessage does: the message goes to the panel (or object), with the named child as the
	// pressed button when one is given, else with the word itself; a button a touch cannot reach is refused.
	void Push(string target, string method, string arg)
	{
		GameObject receiver = null;
		foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
		{
			if (b.GetType().Name == target)
			{
				receiver = b.gameObject;
				break;
			}
		}
		if (receiver == null)
		{
			receiver = GameObject.Find(target);
		}
		if (receiver == null)
		{
			Error("nothing active called " + target);
			return;
		}
		if (!Array.Exists(receiver.GetComponents<MonoBehaviour>(), b => Handles(b.GetType(), method)))
		{
			Error(target + " has no " + method);
			return;
		}
		object value = null;
		if (arg != null)
		{
			Transform child = FindChild(receiver.transform, arg);
			value = child != null ? (object)child.gameObject : arg;
		}
		// A touch reaches only an active button whose collider is on.
		GameObject button = arg == null ? receiver : value as GameObject;
		if (button != null && (!button.activeInHierarchy || (button.collider != null && !button.collider.enabled)))
		{
			Error(button.name + " cannot be pressed");
			return;
		}
		receiver.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}

	static bool Handles(Type type, string method)
	{
		for (; type != null; type = type.BaseType)
		{
			if (Array.Exists(type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == method))
			{
				return true;
			}
		}
		return false;
	}

	static Transform FindChild(Transform parent, string name)
	{
		Transform found = parent.Find(name);
		for (int i = 0; found == null && i < parent.childCount; i++)
		{
			found = FindChild(parent.GetChild(i), name);
		}
		return found;
	}

	static T Last<T>() where T : UnityEngine.Object
	{
		UnityEngine.Object[] all = UnityEngine.Object.FindObjectsOfType(typeof(T));
		return all.Length > 0 ? (T)all[all.Length - 1] : null;
	}

	void TypeText(string text)
	{
		UIInput input = Last<UIInput>();
		if (input == null)
		{
			Error("no text field is open");
			return;
		}
		input.text = text;
	}

	// The web view on top: the last one made of those showing.
	public static WebViewObject ShownWebView()
	{
		WebViewObject view = null;
		foreach (WebViewObject v in UnityEngine.Object.FindObjectsOfType(typeof(WebViewObject)))
		{
			if (v.Visible)
			{
				view = v;
			}
		}
		return view;
	}

	// A message from the page in the web view on top, as its Unity.call(message) sends it.
	void Page(string message)
	{
		WebViewObject view = ShownWebView();
		if (view == null)
		{
			Error("no web view is showing");
			return;
		}
		view.CallFromJS(message);
	}

	void Show()
	{
		ApplicationManager manager = ApplicationManager.GetInstance();
		string state = "-";
		if (manager != null && Array.Exists(manager.GetComponents<State<ApplicationManager>>(), s => s.enabled))
		{
			state = manager.State.CurrentStateNo.ToString();
		}
		m_Output.WriteLine("state " + state);
		string open = "";
		foreach (UIController panel in UnityEngine.Object.FindObjectsOfType(typeof(UIController)))
		{
			open += " " + panel.GetType().Name;
		}
		m_Output.WriteLine("open" + open);
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
		{
			if (label.text != "")
			{
				m_Output.WriteLine("label " + PathOf(label.transform) + ": " + label.text.Replace("\n", "\\n"));
			}
		}
		foreach (exSpriteFont font in UnityEngine.Object.FindObjectsOfType(typeof(exSpriteFont)))
		{
			if (font.text != "")
			{
				m_Output.WriteLine("label " + PathOf(font.transform) + ": " + font.text);
			}
		}
		foreach (UISprite sprite in UnityEngine.Object.FindObjectsOfType(typeof(UISprite)))
		{
			if (!string.IsNullOrEmpty(sprite.spriteName))
			{
				m_Output.WriteLine("sprite " + PathOf(sprite.transform) + ": " + sprite.spriteName);
			}
		}
		ShowRing();
		foreach (WebViewObject view in UnityEngine.Object.FindObjectsOfType(typeof(WebViewObject)))
		{
			if (view.Visible)
			{
				m_Output.WriteLine("webview " + view.Url);
			}
		}
		string bgm = App.Sound != null ? App.Sound.CurrentBGM : "";
		m_Output.WriteLine("bgm " + (bgm != "" ? bgm : "-"));
	}

	// The player's ring as the screen shows it: ball ids clockwise from the top, where a shot lands (^ marks the slot
	// the ghost shows), and the id of the shooter's next ball (0-3 colours, 5 item, 6 block, 7 blast); in versus also
	// the rival's ring as its moves are replayed.
	void ShowRing()
	{
		GameObject tagged = GameObject.FindGameObjectWithTag("Circle");
		Circle circle = tagged != null ? tagged.GetComponent<Circle>() : null;
		if (circle == null || circle.balls == null || circle.balls.Count == 0)
		{
			return;
		}
		m_Output.WriteLine("ring " + Ids(circle, circle.ghostBall.gameObject.activeSelf));
		Shooter shooter = (Shooter)UnityEngine.Object.FindObjectOfType(typeof(Shooter));
		if (shooter != null && shooter.GetCurrentBall() != null)
		{
			m_Output.WriteLine("next " + shooter.GetCurrentBall().id);
		}
		tagged = GameObject.FindGameObjectWithTag("RivalCircle");
		Circle rival = tagged != null ? tagged.GetComponent<Circle>() : null;
		if (App.GameControl.IsMultiPlaying && rival != null && rival.balls != null)
		{
			m_Output.WriteLine("rival " + Ids(rival, false));
		}
	}

	static string Ids(Circle circle, bool ghost)
	{
		List<Ball> balls = new List<Ball>(circle.balls);
		if (ghost)
		{
			balls.Add(circle.ghostBall);
		}
		balls.Sort((a, b) => Clockwise(a).CompareTo(Clockwise(b)));
		return string.Join(" ", balls.ConvertAll(b => b.isGhost ? "^" : b.id.ToString()));
	}

	static float Clockwise(Ball ball)
	{
		Vector3 p = ball.transform.localPosition;
		return (float)((Math.Atan2(p.x, p.y) * 180.0 / Math.PI + 360.0) % 360.0);
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}

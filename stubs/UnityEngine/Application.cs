// Stand-in for UnityEngine.Application and Debug: the host is "the device"; log lines go to stderr, errors are counted.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
	public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23 }

	public static class Application
	{
		// Stub-only: the URLs OpenURL was asked to open, and whether Quit was called.
		public static readonly List<string> OpenedURLs = new List<string>();
		public static bool QuitRequested { get; set; }

		public static bool isEditor { get { return false; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static string loadedLevelName { get { return "Main"; } }

		// No scene files here: the host builds every scene's objects itself.
		public static void LoadLevelAdditive(string name) { Debug.Log("LoadLevelAdditive(" + name + "): scenes are built by the host"); }

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
			OpenedURLs.Add(url);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			QuitRequested = true;
		}
	}

	public static class Debug
	{
		// Stub-only: how many errors and exceptions were logged.
		public static int ErrorCount;

		static void Write(string kind, object message)
		{
			string s = message == null ? "Null" : message.ToString();
			Console.Error.WriteLine("[" + kind + "] " + s.Replace("\r", "").Replace("\n", " | "));
		}

		public static void Log(object message) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }

		public static void LogError(object message)
		{
			Interlocked.Increment(ref ErrorCount);
			Write("Error", message);
		}

		public static void LogException(Exception exception)
		{
			Interlocked.Increment(ref ErrorCount);
			string[] lines = exception.ToString().Split('\n');
			Write("Exception", string.Join("\n", Array.FindAll(lines, l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_"))));
		}
	}
}

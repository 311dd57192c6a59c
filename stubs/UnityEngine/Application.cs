// Stand-in for the engine's Application, Time, Screen, Debug, Input, QualitySettings and RenderSettings (UnityEngine).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public delegate void LogCallback(string condition, string stackTrace, LogType type);

	public static class Application
	{
		static string s_dataPath;
		/// The game's data folder: ASSETS_PATH, else the nearest "Assets" folder above the working folder or the program.
		public static string dataPath
		{
			get
			{
				if (s_dataPath != null) return s_dataPath;
				string env = Environment.GetEnvironmentVariable("ASSETS_PATH");
				if (!string.IsNullOrEmpty(env)) return s_dataPath = Path.GetFullPath(env);
				foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Data")))
							return s_dataPath = Path.Combine(d.FullName, "Assets");
				return s_dataPath = Path.GetFullPath("Assets");
			}
			set { s_dataPath = value; }
		}
		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		public static bool quitRequested;
		public static void Quit() { quitRequested = true; }
		/// No browser here: the address is printed.
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		public static void CaptureScreenshot(string file) { File.WriteAllBytes(file, new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false).EncodeToPNG()); }
		internal static LogCallback s_log;
		public static void RegisterLogCallback(LogCallback cb) { s_log = cb; }
	}

	public static class Debug
	{
		static void Write(object message, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			if (Application.s_log != null) Application.s_log(text, "", type);
			Console.Error.WriteLine(type == LogType.Log ? text : type + ": " + text);
		}
		public static void Log(object message) { Write(message, LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void Break() { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c, float duration) { }
		public static void DrawLine(Vector3 a, Vector3 b) { }
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float timeScale = 1;
		/// Advanced by the frame loop, so a frame run faster than real time (tests) still sees its own seconds.
		public static float realtimeSinceStartup { get; private set; }
		internal static void Advance(float dt)
		{
			realtimeSinceStartup += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static bool showCursor = true;
		public static bool fullScreen;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static class QualitySettings
	{
		public static QualityLevel currentLevel = QualityLevel.Good;
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
	}

	/// Keys, axes and mouse as the player feeds them: Set* change the state, seen from the next frame on.
	public static class Input
	{
		static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_next = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
		static readonly List<Event> s_typed = new List<Event>();
		static readonly List<Event> s_events = new List<Event>();
		static bool s_mouse, s_mouseNext;
		public static Vector3 mousePosition;

		public static void SetKey(KeyCode k, bool down) { if (down) s_next.Add(k); else s_next.Remove(k); }
		public static void SetMouseButton(bool down) { s_mouseNext = down; }
		/// Queues typed text: each character reaches OnGUI as a KeyDown event on the next frame.
		public static void Type(string text)
		{
			foreach (char c in text) s_typed.Add(new Event { type = EventType.KeyDown, character = c, keyCode = c == '\n' ? KeyCode.Return : KeyCode.None });
		}
		internal static void BeginFrame()
		{
			s_down.Clear(); s_up.Clear(); s_events.Clear();
			// A pressed key types nothing: a field that press opens (the match chat, on Return) gets only the text typed after.
			foreach (KeyCode k in s_next) if (!s_held.Contains(k)) { s_down.Add(k); s_events.Add(new Event { type = EventType.KeyDown, keyCode = k }); }
			foreach (KeyCode k in s_held) if (!s_next.Contains(k)) { s_up.Add(k); s_events.Add(new Event { type = EventType.KeyUp, keyCode = k }); }
			s_held.Clear(); s_held.UnionWith(s_next);
			s_events.AddRange(s_typed); s_typed.Clear();
			s_mouse = s_mouseNext;
			s_events.Add(new Event { type = EventType.Repaint });
		}
		internal static IEnumerable<Event> GuiEvents() { return s_events.ToArray(); }
		internal static void Clear() { s_held.Clear(); s_next.Clear(); s_down.Clear(); s_up.Clear(); s_typed.Clear(); s_events.Clear(); s_mouse = s_mouseNext = false; }

		public static bool GetKey(KeyCode k) { return s_held.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return s_down.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return s_up.Contains(k); }
		public static bool GetMouseButton(int button) { return button == 0 && s_mouse; }
		/// "Horizontal" and "Vertical" from the arrows and WASD.
		public static float GetAxis(string name)
		{
			if (name == "Horizontal") return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1 : 0);
			if (name == "Vertical") return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1 : 0);
			return 0;
		}
	}
}

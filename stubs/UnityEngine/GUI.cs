// Stand-in for the engine's immediate-mode GUI (UnityEngine): GUI text fields edited by typed keys, skins and styles that hold values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		static string s_nextName = "";
		internal static string s_focused = "";

		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin = new GUISkin();

		public static void SetNextControlName(string name) { s_nextName = name ?? ""; }
		public static void FocusControl(string name) { s_focused = name ?? ""; }
		public static string GetNameOfFocusedControl() { return s_focused; }

		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return Edit(text, maxLength); }
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style) { return Edit(password, maxLength); }

		/// The field named by the last SetNextControlName takes the current key event when it has the focus:
		/// a printable character is added (up to maxLength), backspace removes one; after SelectAll the first key replaces the text.
		static string Edit(string text, int maxLength)
		{
			string name = s_nextName;
			s_nextName = "";
			text = text ?? "";
			Event e = Event.current;
			if (name == "" || name != s_focused || e == null || e.type != EventType.KeyDown) return text;
			TextEditor editor = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl);
			if (e.character == '\b' || e.keyCode == KeyCode.Backspace)
				text = editor.m_all ? "" : text.Substring(0, Math.Max(0, text.Length - 1));
			else if (e.character >= ' ' && e.character != (char)127)
			{
				if (editor.m_all) text = "";
				if (maxLength <= 0 || text.Length < maxLength) text += e.character;
			}
			else return text;
			editor.m_all = false;
			e.Use();
			return text;
		}
	}

	public class GUIUtility
	{
		static readonly Dictionary<KeyValuePair<Type, int>, object> s_states = new Dictionary<KeyValuePair<Type, int>, object>();

		/// The id of the focused control (0 when none has the focus).
		public static int keyboardControl { get { return GUI.s_focused == "" ? 0 : GUI.s_focused.GetHashCode() | 1; } }

		public static object GetStateObject(Type t, int controlID)
		{
			KeyValuePair<Type, int> key = new KeyValuePair<Type, int>(t, controlID);
			object o;
			if (!s_states.TryGetValue(key, out o)) s_states[key] = o = Activator.CreateInstance(t);
			return o;
		}
	}

	public class TextEditor
	{
		internal bool m_all;
		public void SelectAll() { m_all = true; }
	}

	public class GUISkin : ScriptableObject
	{
		public GUISettings settings = new GUISettings();
		public GUIStyle textField = new GUIStyle();
	}

	public class GUISettings
	{
		public Color cursorColor = Color.white, selectionColor = new Color(0.5f, 0.5f, 1f, 1f);
		public float cursorFlashSpeed = -1f;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), focused = new GUIStyleState();
		public RectOffset border = new RectOffset(), margin = new RectOffset();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}
}

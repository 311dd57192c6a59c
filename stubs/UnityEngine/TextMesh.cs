// Stand-in for the engine's TextMesh and Font (UnityEngine): hold the text and its settings, draw nothing.
using System;

namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public float characterSize = 1f, lineSpacing = 1f;
		public TextAnchor anchor;
		public TextAlignment alignment;

		/// The text's box in local space: an em is fontSize * characterSize / 10 units, a glyph half an em wide
		/// (the colour markers U+16A0-16FF take no room), a line an em times lineSpacing; placed by the anchor.
		internal bool LocalBounds(out Vector3 center, out Vector3 size)
		{
			center = size = Vector3.zero;
			if (string.IsNullOrEmpty(text)) return false;
			float em = (fontSize > 0 ? fontSize : 13) * characterSize * 0.1f;
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string l in lines)
			{
				int n = 0;
				foreach (char c in l) if (c < '\u16A0' || c > '\u16FF') n++;
				longest = Math.Max(longest, n);
			}
			size = new Vector3(longest * em * 0.5f, lines.Length * em * lineSpacing, 0f);
			int col = (int)anchor % 3, row = (int)anchor / 3;	// UpperLeft, UpperCenter, UpperRight, MiddleLeft...
			center = new Vector3((1 - col) * size.x * 0.5f, (row - 1) * size.y * 0.5f, 0f);
			return true;
		}
	}

	public class Font : Object
	{
		/// A font always comes with the material of its glyph texture.
		public Material material = new Material(Shader.Find("Font")) { mainTexture = new Texture2D(2, 2, TextureFormat.ARGB32, false) };
	}
}

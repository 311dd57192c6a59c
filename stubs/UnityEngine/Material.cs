// Stand-in for the engine's Material and Shader (UnityEngine): hold values, draw nothing.
namespace UnityEngine
{
	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset = new Vector2(0f, 0f), mainTextureScale = new Vector2(1f, 1f);

		public Material(Shader shader) { this.shader = shader; }
		/// From shader source text: the shader is named by the first quoted word (Shader "name" {...}).
		public Material(string contents)
		{
			string[] parts = (contents ?? "").Split('"');
			shader = new Shader(parts.Length > 1 ? parts[1] : "");
		}

		public void SetColor(string propertyName, Color value) { if (propertyName == "_Color") color = value; }
	}

	public class Shader : Object
	{
		internal Shader(string name) { this.name = name; }
		public static Shader Find(string name) { return new Shader(name); }
	}
}

// Stand-in for the engine's Rect and RectOffset (UnityEngine).
namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		// Setting a min edge keeps the opposite edge in place.
		public float xMin { get { return x; } set { width += x - value; x = value; } }
		public float yMin { get { return y; } set { height += y - value; y = value; } }
		public float xMax { get { return x + width; } set { width = value - x; } }
		public float yMax { get { return y + height; } set { height = value - y; } }

		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
	}
}

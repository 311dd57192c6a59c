// Stand-in for the engine's Graphics, Gizmos, ParticleEmitter and InteractiveCloth (UnityEngine): calls that draw or simulate nothing.
namespace UnityEngine
{
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets) { }
		public static void DrawTexture(Rect screenRect, Texture texture) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder) { }
	}

	public static class Gizmos
	{
		/// <summary>
		/// A plain field here, where Unity has a property; every draw call is empty, so the colour
		/// set here changes nothing.
		/// </summary>
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public class InteractiveCloth : Component
	{
		public bool enabled = true;
		public void AttachToCollider(Collider collider, bool tearable, bool twoWayInteraction) { }
	}
}

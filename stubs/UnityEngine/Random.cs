// Stand-in for the engine's Random (UnityEngine).
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random s_rng = new System.Random();

		// In 0..1, both ends included.
		public static float value { get { return (float)(s_rng.Next() / (double)(int.MaxValue - 1)); } }
		// Float range includes max; int range excludes max (and gives min when max <= min).
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max) { return max <= min ? min : s_rng.Next(min, max); }
	}
}

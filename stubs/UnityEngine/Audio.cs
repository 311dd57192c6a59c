// Stand-in for the engine's AudioSource and AudioClip (UnityEngine): hold values and play nothing; a clip "plays" for its length.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; internal set; }
		public bool isReadyToPlay { get; internal set; } = true;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f, minDistance = 1f, maxDistance = 500f, panLevel = 1f;
		public AudioRolloffMode rolloffMode;
		float m_started = -1f;

		/// From Play until Stop, or until the clip's length has passed (real time) when not looping.
		public bool isPlaying { get { return m_started >= 0f && clip != null && (loop || Time.realtimeSinceStartup - m_started < clip.length); } }
		public void Play() { m_started = Time.realtimeSinceStartup; }
		public void Stop() { m_started = -1f; }
	}
}

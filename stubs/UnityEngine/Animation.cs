// Stand-in for the engine's Animation and AnimationState (UnityEngine): clips are timed (length, wrap mode, events); no pose is moved.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationState
	{
		public string name;
		public bool enabled;
		public int layer;
		public float length, speed = 1f, time, weight;
		public WrapMode wrapMode;
		internal List<KeyValuePair<float, string[]>> events = new List<KeyValuePair<float, string[]>>();	// time -> {function, parameter}

		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		internal void Stop() { enabled = false; time = 0f; }
		internal AnimationState Clone()
		{
			AnimationState c = (AnimationState)MemberwiseClone();
			c.events = new List<KeyValuePair<float, string[]>>(events);
			return c;
		}
	}

	public class Animation : Behaviour
	{
		static readonly List<Animation> s_all = new List<Animation>();
		List<AnimationState> m_states = new List<AnimationState>();
		public WrapMode wrapMode;

		public AnimationState this[string name] { get { return m_states.Find(s => s.name == name); } }
		public bool isPlaying { get { return m_states.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		/// Starts the clip from where it is (a stopped clip is at 0); others on its layer, or all, stop.
		public bool Play(string name, PlayMode mode)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState o in m_states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.Stop();
			s.enabled = true;
			s.weight = 1f;
			return true;
		}
		/// No blending here: the fade is immediate.
		public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name, mode); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.Stop(); }
		public void Stop() { foreach (AnimationState s in m_states) s.Stop(); }

		/// For the asset loader (the first clip added is the default one). An event's function may carry its string parameter as "Function:parameter".
		internal void AddClip(string name, float length, WrapMode mode, params (float time, string function)[] events)
		{
			AnimationState s = this[name];
			if (s == null) m_states.Add(s = new AnimationState { name = name });
			s.length = length;
			s.wrapMode = mode;
			s.events.Clear();
			foreach ((float time, string function) e in events)
			{
				int colon = e.function.IndexOf(':');
				s.events.Add(new KeyValuePair<float, string[]>(e.time, colon < 0 ? new[] { e.function, null } : new[] { e.function.Substring(0, colon), e.function.Substring(colon + 1) }));
			}
			s.events.Sort((a, b) => a.Key.CompareTo(b.Key));
		}

		internal override void OnAddedToGameObject() { if (!gameObject.isPrefab && !s_all.Contains(this)) s_all.Add(this); }
		internal override void OnRemoved() { s_all.Remove(this); }
		/// The copy gets its own states; its first clip (the default one) starts playing, as it does when an object enters the scene.
		internal override void OnCloned(Component original)
		{
			m_states = m_states.ConvertAll(s => s.Clone());
			if (m_states.Count > 0 && !isPlaying) Play(m_states[0].name);
		}

		/// Advances the playing clips of every live, enabled Animation in the scene.
		internal static void StepAll(float dt)
		{
			foreach (Animation a in s_all.ToArray())
				if (a.isActiveAndEnabled) a.Step(dt);
		}

		/// time += dt * speed. Loop wraps; ClampForever holds at the end; Once/Default stop (enabled false, time 0)
		/// once past the length. Events crossed in the step fire afterwards, those at the end too when a clip ends.
		void Step(float dt)
		{
			List<string[]> fire = new List<string[]>();
			foreach (AnimationState s in m_states.ToArray())
			{
				if (!s.enabled) continue;
				float from = s.time, to = from + dt * s.speed;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (to < s.length || to == from)
				{
					Collect(s, from, to, false, fire);
					s.time = to;
				}
				else if ((mode == WrapMode.Loop || mode == WrapMode.PingPong) && s.length > 0f)
				{
					Collect(s, from, s.length, false, fire);
					to -= s.length * (int)(to / s.length);
					Collect(s, 0f, to, false, fire);
					s.time = to;
				}
				else
				{
					if (from < s.length || from == 0f) Collect(s, from, s.length, true, fire);
					if (mode == WrapMode.ClampForever) s.time = s.length; else s.Stop();
				}
			}
			foreach (string[] e in fire) gameObject.SendToBehaviours(e[0], e[1]);
		}
		static void Collect(AnimationState s, float from, float to, bool toInclusive, List<string[]> fire)
		{
			foreach (KeyValuePair<float, string[]> e in s.events)
				if (e.Key >= from && (e.Key < to || toInclusive && e.Key <= to)) fire.Add(e.Value);
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Match effects: prefab "Effect"+type from the Effects pack (100 ball trail, 200 talent light,
/// 300 steal/block flash...), one copy per target, named like the prefab and parented to it so it
/// follows: target 0 is the ball, any other is the player with that descriptor id. Each copy is kept
/// with its team until its duration runs out (updateEffects), it is cleaned or all are reset. The
/// same effect on the same target replaces the older one.
/// </summary>
public class effectManager
{
	class effect
	{
		public GameObject gameObject;
		public int team, type, target;
		public float time;
	}

	static List<effect> m_effects = new List<effect>();

	public static GameObject doEffect(int _team, int _type, int[] _targets, float _duration = 2f)
	{
		GameObject pref = StreamingDaemon.getPackFile("Effects").Load("Effect" + _type, typeof(GameObject)) as GameObject;
		if (pref == null)
		{
			MyDebug.LogError("Effect not available. Ensure that this effect ID: " + _type + " is correct");
			return null;
		}
		GameObject last = null;
		foreach (int target in _targets)
		{
			Transform parent = getTarget(target);
			if (parent == null)
				continue;
			cleanEffect(_type, new int[] { target }, _team);
			effect e = new effect();
			e.gameObject = last = (GameObject)GameObject.Instantiate(pref);
			last.name = "Effect" + _type;
			last.transform.parent = parent;
			last.transform.localPosition = Vector3.zero;
			e.team = _team; e.type = _type; e.target = target; e.time = _duration;
			m_effects.Add(e);
		}
		return last;
	}

	public static void cleanEffect(int _type, int[] _targets, int _team)
	{
		for (int i = m_effects.Count - 1; i >= 0; i--)
		{
			effect e = m_effects[i];
			if (e.type == _type && e.team == _team && System.Array.IndexOf(_targets, e.target) >= 0)
			{
				if (e.gameObject != null)
					GameObject.Destroy(e.gameObject);
				m_effects.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Counts the durations down; copies destroyed elsewhere (the trail on a score) are dropped.
	/// </summary>
	public static void updateEffects()
	{
		for (int i = m_effects.Count - 1; i >= 0; i--)
		{
			effect e = m_effects[i];
			e.time -= Time.deltaTime;
			if (e.gameObject == null || e.time <= 0)
			{
				if (e.gameObject != null)
					GameObject.Destroy(e.gameObject);
				m_effects.RemoveAt(i);
			}
		}
	}

	public static void resetEffects()
	{
		foreach (effect e in m_effects)
			if (e.gameObject != null)
				GameObject.Destroy(e.gameObject);
		m_effects.Clear();
	}

	static Transform getTarget(int _target)
	{
		if (_target == 0)
			return BasketCourt.ball.transform;
		foreach (BasketPlayer p in MatchManager.instance.players)
			if (p != null && p.descriptor != null && p.descriptor.id == _target)
				return p.transform;
		return null;
	}
}

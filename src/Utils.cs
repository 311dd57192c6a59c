using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Shared helpers: random draws, court distances, possession tracking, experience levels and text
/// formats.
/// </summary>
public static class Utils
{
	public static newColor ColorBitoons = new newColor(new Color(1f, 0.8f, 0.1f));
	public static newColor ColorDuddies = new newColor(new Color(0.4f, 0.8f, 1f));

	static Dictionary<int, string> m_references = new Dictionary<int, string>();
	static BasketTeam m_lastAttacking;
	static int m_lastPosesionTime;

	public struct VALUE_PLAYER
	{
		public byte index;
		public float value;
	}
	public class VALUE_PLAYER_Comparer : IComparer<VALUE_PLAYER>
	{
		int IComparer<VALUE_PLAYER>.Compare(VALUE_PLAYER player1, VALUE_PLAYER player2)
		{
			if(player1.value > player2.value)
				return 1;
			else if(player1.value < player2.value)
				return -1;
			else
				return 0;
		}
	}

	/// <summary>
	/// True with the given chance in percent: 0 or less never, 100 or more always.
	/// </summary>
	public static bool DicePonderation(int _percent)
	{
		return Random.Range(0, 100) < _percent;
	}

	public static float RandomRangeFloat(float _min, float _max)
	{
		return Random.Range(_min, _max);
	}

	/// <summary>
	/// Fisher-Yates shuffle in place.
	/// </summary>
	public static void Shuffle<T>(IList<T> _list)
	{
		for (int i = _list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T tmp = _list[i];
			_list[i] = _list[j];
			_list[j] = tmp;
		}
	}

	public static bool Contains(int[] _array, int _value)
	{
		return System.Array.IndexOf(_array, _value) >= 0;
	}

	/// <summary>
	/// Distance on the floor plane; heights are ignored.
	/// </summary>
	public static float Distance2D(Vector3 _a, Vector3 _b)
	{
		float dx = _a.x - _b.x, dz = _a.z - _b.z;
		return Mathf.Sqrt(dx * dx + dz * dz);
	}

	public static float DistanceBetweenPlayers(BasketPlayer _a, BasketPlayer _b)
	{
		return Distance2D(_a.position, _b.position);
	}

	/// <summary>
	/// Floor distance to each team-mate, with his index in team.players; the player himself is left
	/// out.
	/// </summary>
	public static IEnumerable<VALUE_PLAYER> DistanceToAllMyTeamMates(BasketPlayer _player)
	{
		List<VALUE_PLAYER> list = new List<VALUE_PLAYER>();
		BasketPlayer[] players = _player.team.players;
		for (int i = 0; i < players.Length; i++)
		{
			if (players[i] == null || players[i] == _player)
				continue;
			VALUE_PLAYER item; item.index = (byte)i; item.value = DistanceBetweenPlayers(_player, players[i]);
			list.Add(item);
		}
		return list;
	}

	/// <summary>
	/// The opponent that covers this player, or null when nobody does.
	/// </summary>
	public static BasketPlayer GetMyDefensor(BasketPlayer _player)
	{
		foreach (BasketPlayer p in _player.team.opponent.players)
			if (p != null && p.cover == _player)
				return p;
		return null;
	}

	/// <summary>
	/// Positive when the CPU team leads, e.g. 20 to 14 gives 6.
	/// </summary>
	public static int ScoreDifference(BasketTeam _cpu, BasketTeam _player)
	{
		return _cpu.score - _player.score;
	}

	/// <summary>
	/// True once per possession change: on the first call after the attacking team changed or the
	/// possession clock was restarted (it went up since the last call).
	/// </summary>
	public static bool OnPossessionChange()
	{
		MatchManager match = MatchManager.instance;
		bool changed = match.attackingTeam != m_lastAttacking || match.posesionTime > m_lastPosesionTime;
		m_lastAttacking = match.attackingTeam;
		m_lastPosesionTime = match.posesionTime;
		return changed;
	}

	/// <summary>
	/// Level L starts at 50*L*(L-1) experience (0, 100, 300, 600...), up to Stats.maxLevel.
	/// </summary>
	public static int levelByExp(int _exp)
	{
		int level = 1;
		while (level < Stats.maxLevel && _exp >= minimaExperiencia(level + 1))
			level++;
		return level;
	}

	public static int minimaExperiencia(int _level)
	{
		return 50 * _level * (_level - 1);
	}

	public static int maximaExperiencia(int _level)
	{
		return minimaExperiencia(_level + 1);
	}

	/// <summary>
	/// Amount as text; _grouped adds thousands separators (1,234,567). The coin is shown by the icon
	/// beside the text, not here.
	/// </summary>
	public static string currency(long _amount, Coins _coin, bool _grouped)
	{
		return _amount.ToString(_grouped ? "#,0" : "0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Media path part of a team or user id: millions/thousands/id, e.g. 1234567 gives
	/// "1/234/1234567".
	/// </summary>
	public static string idToURL(uint _id)
	{
		return (_id / 1000000) + "/" + (_id / 1000 % 1000) + "/" + _id;
	}

	/// <summary>
	/// False when the two colours are too close to tell the teams apart (the second kit is used).
	/// </summary>
	public static bool correctColors(Color _c1, Color _c2)
	{
		return new Vector3(_c1.r - _c2.r, _c1.g - _c2.g, _c1.b - _c2.b).sqrMagnitude >= 0.1f;
	}

	/// <summary>
	/// Weekly tournaments are numbered; 0 means none.
	/// </summary>
	public static string getWeeklyByID(int _id)
	{
		return _id == 0 ? "--" : string.Format(newLocalization.getTextByID(10137), _id);
	}

	public static void activeRecursive(GameObject _go, bool _active)
	{
		_go.SetActiveRecursively(_active);
	}

	/// <summary>
	/// Notes which pack a loaded bundle came from.
	/// </summary>
	public static void addReference(int _hash, string _pack)
	{
		m_references[_hash] = _pack;
	}

	/// <summary>
	/// Opens the address in the user's browser, through the engine.
	/// </summary>
	public static void openURL(string _url)
	{
		Application.OpenURL(_url);
	}
}

// Stand-in for the game's back end: accounts, teams, sessions and matches in memory, seeded from seed.xml; prices from the client's BBDD data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

/// An answer the client takes as an error: "-code|message".
class Fail : Exception
{
	public int Code;
	public Fail(int _code, string _msg) : base(_msg) { Code = _code; }
}

/// The state is the seed document itself, changed in place: &lt;cuenta&gt; holds its &lt;equipo&gt;s, an equipo
/// its &lt;jugador&gt;s (lineup order), held &lt;carta&gt;s, &lt;mazo&gt;, &lt;ropa&gt;s and &lt;torneo&gt;s. Every service
/// works under Lock.
static class State
{
	public class Match
	{
		public int id, equipo1, equipo2, tiempo, zona, puntos1, puntos2, estado;
		public bool enJuego = true;
	}

	public static readonly object Lock = new object();
	public static XElement Seed;
	public static readonly Dictionary<string, XElement> Sessions = new Dictionary<string, XElement>();
	public static readonly Dictionary<int, Match> Matches = new Dictionary<int, Match>();
	public static readonly Dictionary<int, byte[]> Logos = new Dictionary<int, byte[]>();
	// The newest local EULA's first 8 characters: what eula.jsp records as accepted.
	public static string Eula = string.Empty;
	public static readonly string[] Abilities = { "t2", "t3", "t1", "agresividad", "driblin", "pase", "rebote_ataque", "rebote_defensa", "robo", "tapon", "defensa", "resistencia", "velocidad", "sprint", "teamwork" };
	// BBDD nodes by "tag:id": jugador and sobre (Tienda), ropa, carta, talento.
	static readonly Dictionary<string, XElement> m_bbdd = new Dictionary<string, XElement>();
	static int m_nextId, m_nextMatch = 5001;

	public static void Load(string _seed, string _bbdd)
	{
		foreach (string f in new string[] { "Tienda", "Ropa", "Cartas", "Talentos" })
			foreach (XElement e in XElement.Load(Path.Combine(_bbdd, f + ".xml")).Elements())
				m_bbdd[e.Name.LocalName + ":" + (string)e.Attribute("id")] = e;
		foreach (string f in Directory.GetFiles(_bbdd, "Eula_*"))
		{
			string t = File.ReadAllText(f).Trim();
			if (string.CompareOrdinal(t.Substring(0, 8), Eula) > 0)
				Eula = t.Substring(0, 8);
		}
		Seed = XElement.Load(_seed);
		m_nextId = Seed.Descendants().Where(e => e.Name == "equipo" || e.Name == "jugador").Max(e => I(e, "id")) + 1;
		foreach (XElement t in Teams())
		{
			foreach (string m in Split(t, "modelos"))
				t.Add(new XElement("jugador", new XAttribute("modelo_id", m)));
			t.SetAttributeValue("modelos", null);
			foreach (XElement p in t.Elements("jugador"))
				fillPlayer(p, t);
		}
	}

	public static int I(XElement _e, string _attr)
	{
		string v = (string)_e.Attribute(_attr);
		return string.IsNullOrEmpty(v) ? 0 : (int)float.Parse(v, CultureInfo.InvariantCulture);
	}

	public static void Add(XElement _e, string _attr, int _n)
	{
		_e.SetAttributeValue(_attr, I(_e, _attr) + _n);
	}

	public static string[] Split(XElement _e, string _attr)
	{
		return ((string)_e.Attribute(_attr) ?? string.Empty).Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
	}

	public static IEnumerable<XElement> Teams()
	{
		return Seed.Descendants("equipo");
	}

	public static XElement Team(int _id)
	{
		return Teams().FirstOrDefault(t => I(t, "id") == _id) ?? throw new Fail(-2, "Equipo desconocido");
	}

	// The account owning a team; null for the CPU teams.
	public static XElement Owner(XElement _team)
	{
		return _team.Parent.Name == "cuenta" ? _team.Parent : null;
	}

	public static XElement Player(XElement _team, int _id)
	{
		return _team.Elements("jugador").FirstOrDefault(p => I(p, "id") == _id) ?? throw new Fail(-2, "Jugador desconocido");
	}

	public static XElement Bbdd(string _tag, int _id)
	{
		XElement e;
		return m_bbdd.TryGetValue(_tag + ":" + _id, out e) ? e : throw new Fail(-6, "Objeto desconocido");
	}

	public static List<XElement> BbddAll(string _tag)
	{
		return m_bbdd.Values.Where(e => e.Name == _tag).ToList();
	}

	/// Held count of a card or cloth; an entry reaching 0 goes, ids of 0 or less are no item.
	public static int Held(XElement _team, string _tag, int _id)
	{
		XElement e = _team.Elements(_tag).FirstOrDefault(x => I(x, "id") == _id);
		return e == null ? 0 : I(e, "cantidad");
	}

	public static void AddItem(XElement _team, string _tag, int _id, int _n)
	{
		if (_id <= 0)
			return;
		XElement e = _team.Elements(_tag).FirstOrDefault(x => I(x, "id") == _id);
		if (e == null)
			_team.Add(e = new XElement(_tag, new XAttribute("id", _id), new XAttribute("cantidad", 0)));
		Add(e, "cantidad", _n);
		if (I(e, "cantidad") <= 0)
			e.Remove();
	}

	/// A new player of a shop model for a team (crear_equipo, comprar).
	public static XElement NewPlayer(XElement _team, int _model)
	{
		Bbdd("jugador", _model);
		XElement p = new XElement("jugador", new XAttribute("modelo_id", _model));
		_team.Add(p);
		fillPlayer(p, _team);
		return p;
	}

	// What the seed leaves out comes from the model: abilities, position, level; a new id and the next free number.
	static void fillPlayer(XElement _p, XElement _team)
	{
		XElement m = Bbdd("jugador", I(_p, "modelo_id"));
		if (_p.Attribute("id") == null)
			_p.SetAttributeValue("id", m_nextId++);
		if (_p.Attribute("dorsal") == null)
		{
			int n = 4;
			while (_team.Elements("jugador").Any(x => I(x, "dorsal") == n))
				n++;
			_p.SetAttributeValue("dorsal", n);
		}
		foreach (string a in Abilities.Concat(new string[] { "posicion:posicion1", "nivel:nivel_ini" }))
			if (_p.Attribute(a.Split(':')[0]) == null)
				_p.SetAttributeValue(a.Split(':')[0], (string)m.Attribute(a.Split(':').Last()));
	}

	public static int NewTeamId()
	{
		return m_nextId++;
	}

	public static Match NewMatch(int _team1, int _team2, int _tiempo, int _zona)
	{
		Match m = new Match { id = m_nextMatch++, equipo1 = _team1, equipo2 = _team2, tiempo = _tiempo, zona = _zona };
		Matches[m.id] = m;
		return m;
	}
}

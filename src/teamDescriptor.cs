using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// The team the game works on: its data and roster, its cards, clothes and card deck as the web
/// service sends them, and the objects built from them (models, textures, in-game bars).
/// </summary>
public class teamDescriptor {
	public class itemDescriptor {
		public int id;
		public int count;
	}

	public class playerDescriptor {
		public int id;
		public int modelID;
		public int number;
		public int position;
		public int level;
		public int exp;
		public int faltas;
		public int demarcacion;
		public float fatige;
		// values = basics + powers, in the 15-slot order of playerModelDescriptor.values.
		public int[] values = new int[15];
		public int[] basics = new int[15];
		public int[] powers = new int[15];
		public int[] talents = new int[3];
		// Cloth slots: 0-1 tattoos, 2-3 armbands, 4-5 wristbands, 6 shoes; 0 is empty.
		public int[] inUse = new int[7];
		public int[] inUseUses = new int[7];
		public float[] stats;
		public GameObject gameObject;
		public AssetBundle bundle;
		public Texture2D texture;
		public Texture2D front;
		public newCharacter barraTalentos;
		public newCharacter barraTalentosSuperior;

		public playerModelDescriptor modelDescriptor {
			get { return playerModelDescriptor.getByID(modelID).GetValueOrDefault(); }
		}

		public void aplicarObjeto(int _clothId, bool _remove) {
			aplicarObjeto(clothDescriptor.getByID(_clothId), _remove);
		}

		/// <summary>
		/// Adds a cloth's modifiers to powers and values, or takes them off again with _remove.
		/// Property 1..15 is one ability (index property-1), 50 all of them; modifier 1/2 add or
		/// subtract value, 3/4 add or subtract value percent of the basic ability, so removing
		/// takes off exactly what applying added. Other properties leave the abilities alone.
		/// </summary>
		public void aplicarObjeto(clothDescriptor? _cloth, bool _remove) {
			if (_cloth == null || _cloth.Value.modifiers == null)
				return;
			foreach (clothDescriptor.Modifier mod in _cloth.Value.modifiers) {
				int first = mod.property - 1, last = mod.property - 1;
				if (mod.property == 50) {
					first = 0;
					last = 14;
				}
				else if (mod.property < 1 || mod.property > 15)
					continue;
				for (int i = first; i <= last; i++) {
					int delta = 0;
					switch (mod.modifier) {
						case 1: delta = mod.value; break;
						case 2: delta = -mod.value; break;
						case 3: delta = basics[i] * mod.value / 100; break;
						case 4: delta = -basics[i] * mod.value / 100; break;
					}
					if (_remove)
						delta = -delta;
					powers[i] += delta;
					values[i] += delta;
				}
			}
		}
	}

	public uint id;
	public string name = string.Empty;
	public string nick = string.Empty;
	public string shortName = string.Empty;
	public string userNick = string.Empty;
	public int bitoons;
	public int duddies;
	public int level;
	public int exp;
	public int pwp;
	public int ranking;
	public int play;
	public int win;
	public int talPoints;
	public int tshirt;
	public int shorts;
	public int teamFouls;
	public Color color11, color12, color13;
	public Color color21, color22, color23;
	// Set by screens that only show the team: its models get no BasketPlayer.
	public bool fake;
	public playerDescriptor[] players = new playerDescriptor[0];
	// Lineup saved at a quarter end or time-out, put back when the break is cancelled.
	public playerDescriptor[] oldPlayers = new playerDescriptor[0];
	public List<itemDescriptor> cards = new List<itemDescriptor>();
	public List<itemDescriptor> clothes = new List<itemDescriptor>();
	// Card deck: slot (quarter-1)*3+n holds a card id, 0 when empty; cardsUsed marks slots played.
	public int[] cardSlots = new int[12];
	public byte[] cardsUsed = new byte[12];
	public float[] stats;
	public List<LigueRival> ligueOpps = new List<LigueRival>();
	public Texture2D texture;
	public cartasTalentosGC barraCartas;
	public newCharacter barraCartasSuperior;

	teamDescriptor() {
	}

	/// <summary>
	/// A preview team (team creation, shop): one player per model id, ids 1..n so they get baked,
	/// both kits in the given colours. Preview models get no BasketPlayer.
	/// </summary>
	public teamDescriptor(int _tshirt, int _shorts, Color _c1, Color _c2, Color _c3, int[] _modelIDs) {
		tshirt = _tshirt;
		shorts = _shorts;
		color11 = color21 = _c1;
		color12 = color22 = _c2;
		color13 = color23 = _c3;
		fake = true;
		players = new playerDescriptor[_modelIDs.Length];
		for (int i = 0; i < players.Length; i++) {
			players[i] = new playerDescriptor();
			players[i].id = i + 1;
			players[i].demarcacion = i + 1;
			players[i].number = i + 1;
			players[i].modelID = _modelIDs[i];
		}
		oldPlayers = (playerDescriptor[])players.Clone();
	}

	/// <summary>
	/// Destroys what was built for the team (models, textures); the data stays.
	/// </summary>
	public void release() {
		foreach (playerDescriptor p in players) {
			if (p.gameObject != null)
				UnityEngine.Object.DestroyImmediate(p.gameObject);
			if (p.texture != null)
				UnityEngine.Object.DestroyImmediate(p.texture, true);
			if (p.front != null)
				UnityEngine.Object.DestroyImmediate(p.front, true);
			p.gameObject = null;
			p.texture = null;
			p.front = null;
			p.bundle = null;
		}
		if (texture != null)
			UnityEngine.Object.DestroyImmediate(texture, true);
		texture = null;
	}

	public playerDescriptor getPlayerByID(int _id) {
		foreach (playerDescriptor p in players)
			if (p.id == _id)
				return p;
		return null;
	}

	/// <summary>
	/// By lineup place counted from 0 (demarcacion counts from 1).
	/// </summary>
	public playerDescriptor getPlayerByDem(int _dem) {
		foreach (playerDescriptor p in players)
			if (p.demarcacion - 1 == _dem)
				return p;
		return null;
	}

	public playerDescriptor getPlayerByModelID(int _modelID) {
		foreach (playerDescriptor p in players)
			if (p.modelID == _modelID)
				return p;
		return null;
	}

	public int getSlotByID(int _id) {
		for (int i = 0; i < players.Length; i++)
			if (players[i].id == _id)
				return i;
		return -1;
	}

	public void addCard(int _id, int _count) {
		addItem(cards, _id, _count);
	}

	public void extractCard(int _id, int _count) {
		extractItem(cards, _id, _count);
	}

	public void addCloth(int _id, int _count) {
		addItem(clothes, _id, _count);
	}

	public void extractCloth(int _id, int _count) {
		extractItem(clothes, _id, _count);
	}

	// Ids of 0 or less are no item (an empty deck slot), so they are not added.
	static void addItem(List<itemDescriptor> _list, int _id, int _count) {
		if (_id <= 0)
			return;
		foreach (itemDescriptor item in _list) {
			if (item.id == _id) {
				item.count += _count;
				return;
			}
		}
		itemDescriptor added = new itemDescriptor();
		added.id = _id;
		added.count = _count;
		_list.Add(added);
	}

	// An item whose count reaches 0 leaves the list; an unknown id is ignored.
	static void extractItem(List<itemDescriptor> _list, int _id, int _count) {
		for (int i = 0; i < _list.Count; i++) {
			if (_list[i].id == _id) {
				_list[i].count -= _count;
				if (_list[i].count <= 0)
					_list.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// Puts a card in a deck slot. Refused (false, nothing changes): a slot out of 0..11, an
	/// unknown card, a manager card (type 2, worn by players, never in the deck), or a card
	/// already in another slot of the same quarter. 0 or less (no card) is always taken.
	/// </summary>
	public bool putCardSlot(int _card, int _slot) {
		if (_slot < 0 || _slot >= cardSlots.Length)
			return false;
		if (_card > 0) {
			cardDescriptor? cd = cardDescriptor.getByID(_card);
			if (cd == null || cd.Value.type == 2)
				return false;
			int first = _slot / 3 * 3;
			for (int i = first; i < first + 3; i++)
				if (i != _slot && Math.Abs(cardSlots[i]) == _card)
					return false;
		}
		cardSlots[_slot] = _card;
		return true;
	}

	/// <summary>
	/// Empties a deck slot and returns the card that was in it (0 if none).
	/// </summary>
	public int removeCardSlot(int _slot) {
		int card = cardSlots[_slot];
		cardSlots[_slot] = 0;
		return card;
	}

	// Web service answers and BBDD teams, XML read with xmlTools (missing attributes read as 0 or
	// empty; colours RRGGBB). A body that is not this XML is logged and changes nothing
	// (parseDescriptor gives null).
	// datos_equipo_alineacion.jsp, Fake1, Fake2:
	//   <equipo id nombre nick nombre_corto nick_usuario bitoones puntos nivel experiencia pwp
	//       ranking jugados ganados puntos_talento camiseta pantalon clr1 clr2 clr3 clr21 clr22 clr23>
	//     <jugador id modelo_id dorsal posicion(1..5) demarcacion(lineup place 1..n) nivel
	//         experiencia faltas t2 t3 t1 agresividad driblin pase rebote_ataque rebote_defensa robo
	//         tapon defensa resistencia velocidad sprint teamwork (basic abilities)
	//         talento1..3 slot1..7 (worn cloth ids, as vestir.jsp) usos1..7/>  (lineup order)
	// consultar_carta_equipo.jsp, Fake1Cartas: cards held out of the deck, and the deck (as grabar_mazo.jsp)
	//   <cartas><carta id cantidad/>...<mazo slot_q1_1 .. slot_q4_3/></cartas>  (no mazo: empty deck)
	// consultar_armario_equipo.jsp: <armario><ropa id cantidad/>...</armario>
	// estadisticas.jsp: <estadisticas><equipo e0..e16/><jugador id e0..e16/>...</estadisticas>
	static readonly string[] m_abilities = new string[15]{"t2","t3","t1","agresividad","driblin","pase","rebote_ataque","rebote_defensa","robo","tapon","defensa","resistencia","velocidad","sprint","teamwork"};

	static XmlDocument load(string _text) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(_text.Trim());
		return doc;
	}

	// The first node with that tag, made current; throws when there is none (not our answer).
	static XmlNode first(XmlDocument _doc, string _tag) {
		XmlNode node = _doc.GetElementsByTagName(_tag)[0];
		if (node == null)
			throw new FormatException("<" + _tag + "> missing");
		xmlTools.currentNode = node;
		return node;
	}

	public static teamDescriptor parseDescriptor(string _text) {
		try {
			XmlDocument doc = load(_text);
			first(doc, "equipo");
			teamDescriptor td = new teamDescriptor();
			td.id = xmlTools.UInt("id");
			td.name = xmlTools.String("nombre");
			td.nick = xmlTools.String("nick");
			td.shortName = xmlTools.String("nombre_corto");
			td.userNick = xmlTools.String("nick_usuario");
			td.bitoons = xmlTools.Int("bitoones");
			td.duddies = xmlTools.Int("puntos");
			td.level = xmlTools.Int("nivel");
			td.exp = xmlTools.Int("experiencia");
			td.pwp = xmlTools.Int("pwp");
			td.ranking = xmlTools.Int("ranking");
			td.play = xmlTools.Int("jugados");
			td.win = xmlTools.Int("ganados");
			td.talPoints = xmlTools.Int("puntos_talento");
			td.tshirt = xmlTools.Int("camiseta");
			td.shorts = xmlTools.Int("pantalon");
			td.color11 = xmlTools.Color("clr1");
			td.color12 = xmlTools.Color("clr2");
			td.color13 = xmlTools.Color("clr3");
			td.color21 = xmlTools.Color("clr21");
			td.color22 = xmlTools.Color("clr22");
			td.color23 = xmlTools.Color("clr23");

			XmlNodeList nodes = doc.GetElementsByTagName("jugador");
			td.players = new playerDescriptor[nodes.Count];
			for (int i = 0; i < nodes.Count; i++) {
				xmlTools.currentNode = nodes[i];
				playerDescriptor p = new playerDescriptor();
				p.id = xmlTools.Int("id");
				p.modelID = xmlTools.Int("modelo_id");
				p.number = xmlTools.Int("dorsal");
				// Kept from 0 like the position texts (10050 + position); the file counts from 1.
				p.position = xmlTools.Int("posicion") - 1;
				p.demarcacion = xmlTools.Int("demarcacion");
				p.level = xmlTools.Int("nivel");
				p.exp = xmlTools.Int("experiencia");
				p.faltas = xmlTools.Int("faltas");
				for (int n = 0; n < 15; n++)
					p.basics[n] = p.values[n] = xmlTools.Int(m_abilities[n]);
				for (int n = 0; n < 3; n++)
					p.talents[n] = xmlTools.Int("talento" + (n + 1));
				for (int n = 0; n < 7; n++) {
					p.inUse[n] = xmlTools.Int("slot" + (n + 1));
					p.inUseUses[n] = xmlTools.Int("usos" + (n + 1));
				}
				td.players[i] = p;
			}
			// Worn clothes are applied here, after the whole file is read (the lookup may load Ropa).
			foreach (playerDescriptor p in td.players)
				foreach (int cloth in p.inUse)
					if (cloth != 0)
						p.aplicarObjeto(cloth, false);
			td.oldPlayers = (playerDescriptor[])td.players.Clone();
			return td;
		}
		catch (Exception e) {
			MyDebug.LogError("Error al leer el equipo " + e);
			return null;
		}
	}

	public static void parseCardsDescriptor(string _text, teamDescriptor _team) {
		try {
			XmlDocument doc = load(_text);
			first(doc, "cartas");
			int[] slots = new int[12];
			if (doc.GetElementsByTagName("mazo").Count > 0) {
				first(doc, "mazo");
				for (int i = 0; i < 12; i++)
					slots[i] = xmlTools.Int("slot_q" + (i / 3 + 1) + "_" + (i % 3 + 1));
			}
			List<itemDescriptor> held = readItems(doc, "carta");
			_team.cards.Clear();
			_team.cards.AddRange(held);
			Array.Copy(slots, _team.cardSlots, 12);
			Array.Clear(_team.cardsUsed, 0, 12);
		}
		catch (Exception e) {
			MyDebug.LogError("Error al leer las cartas del equipo " + e);
		}
	}

	public static void parseInvetoryDescriptor(string _text, teamDescriptor _team) {
		try {
			XmlDocument doc = load(_text);
			first(doc, "armario");
			List<itemDescriptor> held = readItems(doc, "ropa");
			_team.clothes.Clear();
			_team.clothes.AddRange(held);
		}
		catch (Exception e) {
			MyDebug.LogError("Error al leer el armario del equipo " + e);
		}
	}

	public static void parseStatsDescriptor(string _text, teamDescriptor _team) {
		try {
			XmlDocument doc = load(_text);
			first(doc, "estadisticas");
			first(doc, "equipo");
			float[] teamStats = readStats();
			XmlNodeList nodes = doc.GetElementsByTagName("jugador");
			float[][] playerStats = new float[nodes.Count][];
			int[] ids = new int[nodes.Count];
			for (int i = 0; i < nodes.Count; i++) {
				xmlTools.currentNode = nodes[i];
				ids[i] = xmlTools.Int("id");
				playerStats[i] = readStats();
			}
			_team.stats = teamStats;
			for (int i = 0; i < ids.Length; i++) {
				playerDescriptor p = _team.getPlayerByID(ids[i]);
				if (p != null)
					p.stats = playerStats[i];
			}
		}
		catch (Exception e) {
			MyDebug.LogError("Error al leer las estadisticas del equipo " + e);
		}
	}

	static float[] readStats() {
		float[] s = new float[17];
		for (int i = 0; i < 17; i++)
			s[i] = xmlTools.Float("e" + i);
		return s;
	}

	static List<itemDescriptor> readItems(XmlDocument _doc, string _tag) {
		List<itemDescriptor> list = new List<itemDescriptor>();
		foreach (XmlNode node in _doc.GetElementsByTagName(_tag)) {
			xmlTools.currentNode = node;
			addItem(list, xmlTools.Int("id"), xmlTools.Int("cantidad"));
		}
		return list;
	}
}

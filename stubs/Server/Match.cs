// Stand-in for the game's match server (arbiter): sends the teams, echoes the time sync and rules every request from what it receives and its own clocks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;

/// One match on one connection: PVE, the human's team is side 0 and the CPU team (run by the same client, its
/// requests marked crc 1) side 1. Players are slots 0-9 (side = slot / 5); a side's slot i holds m_lineup[side][i].
/// The quarter and shot clocks (ms of Now) run while the ball is live: from the tip-off, a caught throw-in (or the
/// ball with someone but the inbounder) to the next stoppage; the shot clock stops at a shot and starts again for the
/// side that gets the ball next, afresh when the side changes or after a shot. Positions come from CHANGE_STATE and
/// the Echo stamps.
class Arbiter
{
	// The client's ids: its CMSGARB enum (src/CMSGARB.cs, from 1220 in declaration order) and fixed NetMessage ids.
	public const ushort BEGIN_GAME = 1220, BLOCK_JUMP = 1221, CHANGE_STATE = 1222, COURT_BACK = 1223, DRIBLING = 1224,
		END_POSESION = 1225, GET_BALL = 1227, JUMP_HIT_BALL = 1228, PASS = 1230, PICK_BALL = 1231, REBOUND = 1232,
		RECEIVE_PASS = 1233, SCORE = 1235, SHOT = 1236, STATISTICS = 1239, TAP = 1240, STEAL = 1205,
		WAIT_TO_RESTART = 1210, BALL_OUT = 1211, BEGIN_QUARTER = 1212, END_QUARTER = 1213, END_GAME = 1214, FATIGUE = 1298,
		CALL_TIMEOUT = 1401, ACTIVATE = 1402, START_TIMEOUT = 1404, END_TIMEOUT = 1405, DEACTIVATE = 1410, CONECTAR = 1001,
		CONEXION = 1002, ECHO = 1007, NTP = 1008, PING = 102;
	// A player's statistics, in the order STATISTICS sends a side's first 13 bytes.
	const int PTS = 0, FTA = 1, FTM = 2, A2 = 3, M2 = 4, A3 = 5, M3 = 6, REB = 7, AST = 8, STL = 9, TOV = 10, PF = 11, BLK = 12;
	enum Skill { Shot2, Shot3, Near, Defence, Steal, Rebound, Pass, Block, Speed, Rest }
	// What a card model (modelo_carta_id 1-12) and a talent effect (efecto_tipo 1-12) improve, as their texts say.
	static readonly Skill[][] m_cardSkills = { new[] { Skill.Shot2 }, new[] { Skill.Shot3 }, new[] { Skill.Defence }, new[] { Skill.Steal },
		new[] { Skill.Near, Skill.Rebound }, new[] { Skill.Rest }, new[] { Skill.Pass }, new[] { Skill.Near }, new[] { Skill.Speed },
		new[] { Skill.Block }, new[] { Skill.Rest }, new[] { Skill.Shot2, Skill.Shot3, Skill.Pass } };
	static readonly Dictionary<int, Skill[]> m_talentSkills = new Dictionary<int, Skill[]> { { 1, new[] { Skill.Shot2, Skill.Shot3 } },
		{ 2, new[] { Skill.Speed } }, { 3, new[] { Skill.Defence } }, { 4, new[] { Skill.Steal } }, { 5, new[] { Skill.Rebound, Skill.Block } },
		{ 6, new[] { Skill.Rest } }, { 7, new[] { Skill.Pass } }, { 8, new[] { Skill.Block } }, { 9, new[] { Skill.Shot2, Skill.Shot3, Skill.Pass } },
		{ 10, new[] { Skill.Shot2, Skill.Shot3 } }, { 11, new[] { Skill.Rebound } }, { 12, new[] { Skill.Near } },
		{ 53, new[] { Skill.Shot2, Skill.Shot3 } }, { 54, new[] { Skill.Speed } }, { 55, new[] { Skill.Rest } } };

	class Item { public int side, caster, slot, item, pct; public Skill[] skills; public double until; }

	static readonly System.Diagnostics.Stopwatch m_watch = System.Diagnostics.Stopwatch.StartNew();
	/// The arbiter's clock in seconds (tests put the game's own clock here).
	public static Func<double> Now = () => m_watch.Elapsed.TotalSeconds;
	public static Random Dice = new Random();
	public static double QuarterMs = 20000, ShotMs = 15000;
	static readonly List<Arbiter> m_matches = new List<Arbiter>();

	readonly Action<byte[]> m_out;
	readonly Action m_close;
	public readonly State.Match info;
	readonly XElement[] m_teams;
	readonly int[][] m_lineup = { new int[5], new int[5] };
	readonly float[] m_x = new float[10], m_z = new float[10];
	readonly Dictionary<int, int[]> m_stats = new Dictionary<int, int[]>();
	readonly Dictionary<int, float> m_fatigue = new Dictionary<int, float>();
	readonly List<Item> m_items = new List<Item>();
	// The human's cards by quarter (slot (q - 1) * 3 + i): the team's deck, then what each break sends.
	int[] m_deck = new int[12];
	readonly List<byte[]> m_jumps = new List<byte[]>();
	public readonly int[] score = new int[2];
	readonly int[] m_teamFouls = new int[2];
	public int quarter = 1, side = -1;
	int m_inbounder = -1, m_touch, m_tip, m_timeOut = -1, m_shooter = -1, m_points, m_passFrom = -1, m_passTo = -1;
	public bool live, over;
	bool m_shotClock, m_newShot, m_rebound, m_break, m_started;
	public double quarterLeft = QuarterMs;
	double m_shotLeft = ShotMs;
	double m_last = Now(), m_jumpAt, m_shotAt, m_lastPick = -9, m_lastOut = -9, m_nextFatigue;

	public static void Start()
	{
		string[] a = Program.GameAddress.Split(':');
		TcpListener l = new TcpListener(IPAddress.Parse(a[0]), int.Parse(a[1]));
		l.Start();
		new Thread(() => { while (true) { Socket s = l.AcceptSocket(); new Thread(() => serve(s)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
		new Thread(() => { while (true) { Thread.Sleep(10); lock (State.Lock) foreach (Arbiter m in m_matches.ToArray()) m.Tick(); } }) { IsBackground = true }.Start();
	}

	// A connection: its first 1001 names the match; until then only pings are echoed.
	static void serve(Socket _s)
	{
		Arbiter m = null;
		int side = 0;
		byte[] head = new byte[6];
		Action<byte[]> send = b => { try { _s.Send(b); } catch (Exception e) when (e is SocketException || e is ObjectDisposedException) { } };
		try
		{
			while (read(_s, head, 0))
			{
				byte[] frame = new byte[6 + BitConverter.ToUInt16(head, 0)];
				head.CopyTo(frame, 0);
				if (!read(_s, frame, 6))
					break;
				ushort id = BitConverter.ToUInt16(head, 4);
				lock (State.Lock)
				{
					if (m != null)
						m.Receive(side, id, BitConverter.ToUInt16(head, 2), frame);
					else if (id == CONECTAR)
						m_matches.Add(m = open(frame, send, () => _s.Shutdown(SocketShutdown.Send), out side));
					else if (id == PING)
						send(frame);
				}
			}
		}
		catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException || e is Fail || e is KeyNotFoundException) { Console.WriteLine("match: " + e.Message); }
		lock (State.Lock)
		{
			m_matches.Remove(m);
			m?.Leave(side);
		}
		_s.Close();
	}

	static bool read(Socket _s, byte[] _b, int _from)
	{
		for (int n = _from, r; n < _b.Length; n += r)
			if ((r = _s.Receive(_b, n, _b.Length - n, SocketFlags.None)) == 0)
				return false;
		return true;
	}

	// 1001 {u32 match, u32 team, str session}: the match the web service made (new_match_pve.jsp), or the lobby (online).
	static Arbiter open(byte[] _frame, Action<byte[]> _send, Action _close, out int _side)
	{
		BinaryReader r = reader(_frame);
		State.Match info = State.Matches[(int)r.ReadUInt32()];
		_side = r.ReadUInt32() == info.equipo2 ? 1 : 0;
		if (State.Owner(State.Team(info.equipo2)) != null)
			return seat(info, _side, _send, _close);
		return new Arbiter(info, _send, _close);
	}

	/// Sends both teams (1002 {i32 side, i32 user, u32 team}, own team first).
	public Arbiter(State.Match _info, Action<byte[]> _out, Action _close = null)
	{
		info = _info;
		m_out = _out;
		m_close = _close ?? (() => { });
		m_teams = new XElement[] { State.Team(info.equipo1), State.Team(info.equipo2) };
		for (int s = 0; s < 2; s++)
		{
			m_lineup[s] = m_teams[s].Elements("jugador").Take(5).Select(p => State.I(p, "id")).ToArray();
			foreach (XElement p in m_teams[s].Elements("jugador"))
			{
				m_stats[State.I(p, "id")] = new int[13];
				m_fatigue[State.I(p, "id")] = 0;
				// A talent that needs no key (tipo 1) is always in force for its player.
				foreach (XElement t in Enumerable.Range(1, 3).Select(i => talent(State.I(p, "talento" + i))).Where(t => t != null && State.I(t, "tipo") == 1))
					m_items.Add(new Item { side = s, caster = State.I(p, "id"), slot = -1, pct = State.I(t, "efecto_valor"), skills = m_talentSkills[State.I(t, "efecto_tipo")], until = double.PositiveInfinity });
			}
			XElement mazo = m_teams[s].Element("mazo");
			if (s == 0 && mazo != null)
				for (int i = 0; i < 12; i++)
					m_deck[i] = State.I(mazo, "slot_q" + (i / 3 + 1) + "_" + (i % 3 + 1));
			XElement owner = State.Owner(m_teams[s]);
			send(CONEXION, s, owner == null ? 0 : State.I(owner, "id"), (uint)State.I(m_teams[s], "id"));
		}
	}

	static BinaryReader reader(byte[] _frame)
	{
		return new BinaryReader(new MemoryStream(_frame, 6, _frame.Length - 6));
	}

	static float[] v3(BinaryReader _r)
	{
		return new float[] { _r.ReadSingle(), _r.ReadSingle(), _r.ReadSingle() };
	}

	// A frame of fields in order; a float[] is a Vector3 (no count), other arrays go with a u16 count.
	void send(ushort _id, params object[] _fields)
	{
		MemoryStream m = new MemoryStream();
		BinaryWriter w = new BinaryWriter(m);
		w.Write(0);
		w.Write(_id);
		foreach (object o in _fields)
			switch (o)
			{
				case byte v: w.Write(v); break;
				case sbyte v: w.Write(v); break;
				case ushort v: w.Write(v); break;
				case int v: w.Write(v); break;
				case uint v: w.Write(v); break;
				case float v: w.Write(v); break;
				case float[] v: foreach (float f in v) w.Write(f); break;
				case int[] v: w.Write((ushort)v.Length); foreach (int i in v) w.Write(i); break;
				case byte[] v: w.Write((ushort)v.Length); w.Write(v); break;
			}
		byte[] b = m.ToArray();
		BitConverter.GetBytes((ushort)(b.Length - 6)).CopyTo(b, 0);
		m_out(b);
	}

	XElement player(int _side, int _id)
	{
		return m_teams[_side].Elements("jugador").First(p => State.I(p, "id") == _id);
	}

	// A slot's ability (State.Abilities name) with the active items' percent for a skill.
	float ability(int _slot, string _name, Skill _skill)
	{
		return State.I(player(_slot / 5, m_lineup[_slot / 5][_slot % 5]), _name) * (1 + bonus(_slot / 5, m_lineup[_slot / 5][_slot % 5], _skill) / 100f);
	}

	// The percent a side's active items give a player (_id ANY: any of its players) for a skill.
	const int ANY = -2;
	int bonus(int _side, int _id, Skill _skill)
	{
		return m_items.Where(i => i.side == _side && (i.caster == -1 || i.caster == _id || _id == ANY) && i.skills.Contains(_skill)).Sum(i => i.pct);
	}

	void add(int _slot, int _stat, int _n = 1)
	{
		m_stats[m_lineup[_slot / 5][_slot % 5]][_stat] += _n;
	}

	bool roll(float _chance)
	{
		return Dice.NextDouble() < _chance;
	}

	/// 2 or 3 points for a shot from (x, z), at the nearer basket (x = ±14.908): three beyond 8.2 m, or beyond
	/// 7.23 m from the axis in the corners (|x| > 10.865), as the tutorial reckons it.
	public static int ShotPoints(float _x, float _z)
	{
		float px = Math.Abs(_x), pz = Math.Abs(_z);
		if (px > 10.865f)
			return pz > 7.23f ? 3 : 2;
		return (14.908f - px) * (14.908f - px) + pz * pz >= 8.2f * 8.2f ? 3 : 2;
	}

	/// A jump shot's chance: the shooter's skill (three-pointers above 55 scaled down to 70 at 100) less 20% of it at
	/// the worst release (_difficulty 0..1; 1 always misses) and a penalty growing from 0.5 m past the line to -0.8 at
	/// 6 m, times (1 + own bonus - the defence's bonus) in percent.
	static float ShotChance(int _points, float _skill, float _difficulty, float _x, float _z, int _bonus)
	{
		if (_difficulty >= 1)
			return 0;
		float p = Math.Clamp(_skill, 0, 100), pen = 0;
		if (_points == 3)
		{
			if (p > 54)
				p = p / 3 + 110 / 3f;
			float px = Math.Abs(_x), pz = Math.Abs(_z);
			float past = px > 10.865f ? pz - 7.23f : (float)Math.Sqrt((14.908f - px) * (14.908f - px) + pz * pz) - 8.2f;
			pen = past < 0.5f ? 0 : past < 6 ? past / -7.5f : -0.8f;
		}
		return (p - p * 0.2f * _difficulty + p * pen) * (1 + _bonus / 100f) / 100;
	}

	public void Handle(ushort _id, ushort _crc, byte[] _frame)
	{
		Tick();
		BinaryReader r = reader(_frame);
		int a, b;
		switch (_id)
		{
			case PING:
			case NTP:
				m_out(_frame);
				break;
			case ECHO:
				// {u8 mask, u8 control, i32 time, then per slot of the mask: i16 x, z (mm), 7 bytes more}: the sender's side (crc).
				byte[] st = r.ReadBytes(r.ReadUInt16());
				for (int i = 0, at = 6; i < 5 && at + 11 <= st.Length; i++)
					if ((st[0] & (1 << i)) != 0)
					{
						m_x[_crc * 5 + i] = BitConverter.ToInt16(st, at) / 1000f;
						m_z[_crc * 5 + i] = BitConverter.ToInt16(st, at + 2) / 1000f;
						at += 11;
					}
				break;
			case CHANGE_STATE:
				a = r.ReadByte();
				r.ReadUInt16();
				if (a < 10)
				{
					m_x[a] = r.ReadInt16() / 1000f;
					m_z[a] = r.ReadInt16() / 1000f;
				}
				break;
			case BEGIN_GAME:
				send(BEGIN_GAME, (int)(Now() * 1000));
				break;
			case JUMP_HIT_BALL:
				if (!m_started)
				{
					if (m_jumps.Count == 0)
						m_jumpAt = Now();
					m_jumps.Add(_frame);
				}
				break;
			case GET_BALL:
				getBall(r.ReadByte());
				break;
			case PICK_BALL:
				// The first to reach a loose ball has it; others within a second lose the race.
				if (Now() - m_lastPick > 1)
				{
					m_lastPick = Now();
					send(PICK_BALL, r.ReadByte());
				}
				break;
			case PASS:
				a = r.ReadByte();
				b = r.ReadByte();
				bool caught = roll(0.86f + ability(a, "pase", Skill.Pass) / 1000);
				send(PASS, (byte)a, (byte)b, r.ReadByte(), (byte)(caught ? 1 : 0));
				if (caught)
				{
					m_passFrom = a;
					m_passTo = b;
				}
				else
				{
					add(a, TOV);
					loose(a / 5);
				}
				break;
			case RECEIVE_PASS:
				m_out(_frame);
				// A caught throw-in puts the ball in play.
				if (m_started && !m_break && !over)
					live = true;
				break;
			case WAIT_TO_RESTART:
				m_inbounder = _frame[10];
				m_out(_frame);
				break;
			case DRIBLING:
				m_out(_frame);
				break;
			case SHOT:
				shot(r.ReadByte(), r.ReadByte(), r.ReadByte());
				break;
			case TAP:
				a = r.ReadByte();
				r.ReadByte();
				tap(r.ReadByte(), a, r.ReadByte());
				break;
			case SCORE:
				// The points of the last made shot, for its side; the other side throws in.
				if (m_points > 0)
				{
					int s = m_shooter / 5;
					send(SCORE, (byte)m_points, (byte)s, (byte)0);
					score[s] += m_points;
					add(m_shooter, PTS, m_points);
					add(m_shooter, m_points == 3 ? M3 : M2);
					if (m_passFrom >= 0 && m_passFrom != m_shooter && m_passFrom / 5 == s && m_passTo == m_shooter)
						add(m_passFrom, AST);
					m_points = 0;
					info.puntos1 = score[0];
					info.puntos2 = score[1];
					stoppage(1 - s);
					if (quarterLeft <= 0)
						endQuarter();
				}
				break;
			case REBOUND:
				rebound(r);
				break;
			case BLOCK_JUMP:
				// A dead ball is not blocked (as it is not stolen): no ruling comes for it.
				if (!live)
					break;
				a = r.ReadByte();
				r.ReadByte();
				float[] pos = v3(r), dir = v3(r);
				bool blocked = roll(ability(a, "tapon", Skill.Block) / 250);
				send(BLOCK_JUMP, (byte)a, (byte)(blocked ? 1 : 255), pos, dir.Select(f => f * 6).ToArray(), (ushort)0, (byte)0);
				if (blocked)
				{
					add(a, BLK);
					m_points = 0;
					loose(a / 5);
				}
				break;
			case STEAL:
				steal(r);
				break;
			case BALL_OUT:
				// Once: the side that touched the ball last lost it.
				if (Now() - m_lastOut > 0.5)
				{
					m_lastOut = Now();
					float[] p = v3(r);
					send(BALL_OUT, p, r.ReadByte(), (byte)m_touch);
					stoppage(1 - m_touch);
				}
				break;
			case COURT_BACK:
				a = r.ReadByte();
				send(COURT_BACK, (byte)a);
				if (a < 2)
					stoppage(1 - a);
				break;
			case CALL_TIMEOUT:
				a = r.ReadByte();
				send(CALL_TIMEOUT, (byte)a);
				if (m_started && !m_break && !over && a < 2)
				{
					m_timeOut = a;
					if (!live || side == a)
						timeOut();
				}
				break;
			case END_TIMEOUT:
				endTimeOut(r, _crc);
				break;
			case BEGIN_QUARTER:
				if (m_break && quarter < 4)
				{
					m_break = false;
					quarter++;
					info.estado = quarter;
					quarterLeft = QuarterMs;
					m_teamFouls[0] = m_teamFouls[1] = 0;
					stoppage((m_tip + quarter + 1) % 2);
					send(BEGIN_QUARTER, (byte)quarter, (byte)0);
					passiveCards();
				}
				break;
			case ACTIVATE:
				activate(r);
				break;
		}
	}

	// Ball to a slot (1227 {u8 id, i32 shot clock, i32 quarter clock, i32 game}): the remaining clocks.
	void getBall(int _slot)
	{
		int s = _slot / 5;
		// The ball is in play once someone but the inbounder has it (a throw-in lost and picked up).
		if (m_inbounder >= 0 && _slot != m_inbounder && m_started && !m_break && !over)
			live = true;
		if (m_rebound)
			add(_slot, REB);
		if (_slot != m_passTo)
			m_passFrom = -1;
		m_rebound = false;
		m_touch = s;
		if (s != side || m_newShot)
			m_shotLeft = ShotMs;
		side = s;
		m_newShot = false;
		m_shotClock = true;
		send(GET_BALL, (byte)_slot, (int)m_shotLeft, (int)quarterLeft, (int)((quarter - 1) * QuarterMs + QuarterMs - quarterLeft));
		if (m_timeOut == s)
			timeOut();
	}

	void loose(int _toucher)
	{
		m_touch = _toucher;
	}

	void shotTaken(int _shooter, int _points)
	{
		m_shooter = _shooter;
		m_points = _points;
		m_shotAt = Now();
		m_rebound = _points == 0;
		m_shotClock = false;
		m_newShot = true;
		loose(_shooter / 5);
	}

	// 1236 {u8 shooter, u8 difficulty x 20, u8 type (0 jump, 1 fadeaway, 2 hook), ...}: points 0 (a miss) or 2/3.
	void shot(int _slot, int _difficulty, int _type)
	{
		int pts = ShotPoints(m_x[_slot], m_z[_slot]), s = _slot / 5;
		float c = ShotChance(pts, State.I(player(s, m_lineup[s][_slot % 5]), pts == 3 ? "t3" : "t2"), _difficulty / 20f, m_x[_slot], m_z[_slot],
			bonus(s, m_lineup[s][_slot % 5], pts == 3 ? Skill.Shot3 : Skill.Shot2) - bonus(1 - s, ANY, Skill.Defence));
		double roll = Dice.NextDouble();
		bool made = roll < c;
		add(_slot, pts == 3 ? A3 : A2);
		// A miss is pushed up the more, the wider it missed.
		send(SHOT, (byte)_slot, (byte)(made ? pts : 0), (byte)_type, (byte)0, (sbyte)(made ? 0 : Math.Min(60, 10 + (int)((roll - c) * 100))), (ushort)0, (ushort)0, (byte)0);
		shotTaken(_slot, made ? pts : 0);
	}

	// 1240 {u8 points, board, shooter, type}: a dunk (type 0) or lay-up (1, 2) near the basket, 2 points or 0.
	void tap(int _slot, int _type, int _shotType)
	{
		int s = _slot / 5;
		float c = _type == 0 ? 0.55f + ability(_slot, "agresividad", Skill.Near) / 200 : 0.45f + ability(_slot, "t2", Skill.Near) / 200;
		bool made = roll(c * (1 - bonus(1 - s, ANY, Skill.Defence) / 100f));
		add(_slot, A2);
		send(TAP, (byte)(made ? 2 : 0), (byte)0, (byte)_slot, (byte)_shotType);
		shotTaken(_slot, made ? 2 : 0);
	}

	// 1232 {u8 rebounder, u8 team, V3 ball, V3 speed, f32 reach}: the likeliest player within reach of the ball
	// (rebound ability over distance), or 0xFF: nobody, the ball stays loose.
	void rebound(BinaryReader _r)
	{
		_r.ReadBytes(2);
		float[] pos = v3(_r), dir = v3(_r);
		float reach = _r.ReadSingle(), best = 0;
		int who = 0xFF;
		for (int i = 0; i < 10; i++)
		{
			float d = (float)Math.Sqrt((m_x[i] - pos[0]) * (m_x[i] - pos[0]) + (m_z[i] - pos[2]) * (m_z[i] - pos[2]));
			float w = (ability(i, i / 5 == m_touch ? "rebote_ataque" : "rebote_defensa", Skill.Rebound) + 10) / (1 + d) * (float)Dice.NextDouble();
			if (d <= reach && w > best)
			{
				best = w;
				who = i;
			}
		}
		send(REBOUND, (byte)who, (byte)(who < 10 ? who / 5 : 0), pos, dir, reach);
	}

	// 1205: 0xFD stolen (the ball flies off at 6 m/s), 0x01 a foul (throw-in for the victim's side), else (or the ball
	// dead) no answer.
	void steal(BinaryReader _r)
	{
		int a = _r.ReadByte();
		float[] pos = v3(_r), dir = v3(_r);
		_r.ReadBytes(3);
		int b = _r.ReadByte(), kind = 0;
		// A dead ball is not stolen.
		if (b > 9 || !live)
			return;
		if (roll(0.12f + (ability(a, "robo", Skill.Steal) - State.I(player(b / 5, m_lineup[b / 5][b % 5]), "driblin")) / 300))
		{
			kind = 0xFD;
			add(a, STL);
			add(b, TOV);
			loose(a / 5);
		}
		else if (roll(0.04f + State.I(player(a / 5, m_lineup[a / 5][a % 5]), "agresividad") / 1000f))
		{
			kind = 0x01;
			add(a, PF);
			m_teamFouls[a / 5]++;
		}
		else
			return;
		send(STEAL, (byte)a, pos, dir.Select(f => f * 6).ToArray(), (byte)(a / 5), (byte)kind, (byte)0, (byte)b, 0, 0, (ushort)0, (byte)0,
			(byte)m_stats[m_lineup[a / 5][a % 5]][PF], (byte)m_teamFouls[a / 5]);
		if (kind == 0x01)
			stoppage(b / 5);
	}

	// The ball is dead: the clocks stop until a throw-in is caught; _side throws in.
	void stoppage(int _side)
	{
		live = false;
		m_shotClock = false;
		m_inbounder = -1;
		if (_side != side)
			m_newShot = true;
		side = _side;
		m_touch = _side;
		if (m_timeOut >= 0)
			timeOut();
	}

	// 1404 {u8 side}: the time-out called is granted, the ball dead (its side keeps it).
	void timeOut()
	{
		send(START_TIMEOUT, (byte)m_timeOut);
		m_timeOut = -1;
		stoppage(side);
	}

	// 1405 {u8 team, u8 time-out (1) or quarter break (0), int[12] cards, int[5] players or -1s, int[5], byte[12]}:
	// the CPU side's (crc 1) only sets its five; the human's is answered with both fives, side 0 as reds.
	void endTimeOut(BinaryReader _r, int _crc)
	{
		_r.ReadByte();
		byte kind = _r.ReadByte();
		int[] cards = ints(_r), five = ints(_r);
		ints(_r);
		byte[] changed = _r.ReadBytes(_r.ReadUInt16());
		int s = _crc == 1 ? 1 : 0;
		if (five.Length == 5 && five.All(id => m_stats.ContainsKey(id)))
			m_lineup[s] = five;
		if (s == 0 && cards.Length == 12 && cards.Any(c => c != -1))
			m_deck = cards;
		if (s == 0)
			send(END_TIMEOUT, (byte)0, kind, cards, m_lineup[0], m_lineup[1], changed);
	}

	static int[] ints(BinaryReader _r)
	{
		int[] v = new int[_r.ReadUInt16()];
		for (int i = 0; i < v.Length; i++)
			v[i] = _r.ReadInt32();
		return v;
	}

	// 1402 {i32 caster (-1 a card), u8 slot (0-2 cards, 3-5 talents), u8 team, i32 item, ...}: answered with its
	// duration (a card without one lasts the quarter) and recharge; 1410 when it ends (all at the quarter's end).
	void activate(BinaryReader _r)
	{
		activate(_r.ReadInt32(), _r.ReadByte(), _r.ReadByte(), _r.ReadInt32());
	}

	void activate(int _caster, int _slot, int _team, int _item)
	{
		int d, cool = 0, pct;
		Skill[] skills;
		if (_team > 1)
			return;
		if (_slot < 3)
		{
			XElement c = card(_item);
			if (c == null)
				return;
			d = State.I(c, "duracion") > 0 ? State.I(c, "duracion") : (int)Math.Ceiling(quarterLeft / 1000);
			int.TryParse(((string)c.Attribute("resumen") ?? "").Trim('+', '%', ' '), out pct);
			skills = m_cardSkills[(State.I(c, "modelo_carta_id") - 1) % 12];
		}
		else
		{
			XElement t = talent(_item);
			if (t == null)
				return;
			d = State.I(t, "duracion");
			cool = State.I(t, "recarga");
			pct = State.I(t, "efecto_valor");
			skills = m_talentSkills[State.I(t, "efecto_tipo")];
		}
		d = Math.Min(d, 255);
		m_items.Add(new Item { side = _team, caster = _caster, slot = _slot, item = _item, pct = pct == 0 ? 10 : pct, skills = skills, until = Now() + d });
		send(ACTIVATE, _caster, (byte)_slot, (byte)_team, _item, (byte)d, (byte)cool, (ushort)0, new int[] { _caster });
	}

	// A quarter starts: the human's cards of that quarter that need no key (modelo_categoria_id 501) come into play.
	void passiveCards()
	{
		for (int i = 0; i < 3; i++)
		{
			XElement c = card(m_deck[(quarter - 1) * 3 + i]);
			if (c != null && State.I(c, "modelo_categoria_id") == 501)
				activate(-1, i, 0, State.I(c, "id"));
		}
	}

	static XElement card(int _id)
	{
		return State.BbddAll("carta").FirstOrDefault(x => _id > 0 && State.I(x, "id") == _id);
	}

	static XElement talent(int _id)
	{
		return State.BbddAll("talento").FirstOrDefault(x => State.I(x, "id") == _id && m_talentSkills.ContainsKey(State.I(x, "efecto_tipo")));
	}

	void deactivate(Item _i)
	{
		m_items.Remove(_i);
		send(DEACTIVATE, _i.caster, (byte)_i.slot, (byte)_i.side, _i.item, (ushort)0, new int[] { _i.caster });
	}

	// Both jumpers ask (1228 {i32, u8 jumper, u8 receiver, u8 timing 1 good, u8}: frame bytes 10-13): the better
	// timed wins, a tie by lot; the answer carries the quarter length. The quarter starts.
	void jump()
	{
		byte[] w = m_jumps.OrderByDescending(j => j[12] * 2 + Dice.Next(2)).First();
		m_jumps.Clear();
		m_started = true;
		m_tip = m_touch = w[11] / 5;
		quarterLeft = QuarterMs;
		send(JUMP_HIT_BALL, (int)QuarterMs, w[10], w[11], w[12], w[13]);
		live = true;
		passiveCards();
	}

	public void Tick()
	{
		double now = Now(), ms = (now - m_last) * 1000;
		m_last = now;
		if (over)
			return;
		if (m_jumps.Count > 0 && (m_jumps.Count > 1 || now - m_jumpAt > 0.3))
			jump();
		foreach (Item i in m_items.Where(i => i.until <= now).ToList())
			deactivate(i);
		if (!live)
			return;
		quarterLeft -= ms;
		if (m_shotClock)
			m_shotLeft -= ms;
		tire(ms);
		if (quarterLeft <= 0)
		{
			// A made shot in the air at the buzzer counts: the quarter ends once it is in.
			if (m_points == 0 || now - m_shotAt > 3)
				endQuarter();
		}
		else if (m_shotClock && m_shotLeft <= 0)
		{
			// The shot clock ran out: the other side throws in.
			send(END_POSESION, (byte)side);
			stoppage(1 - side);
		}
	}

	// Fatigue (0-9.4) grows on court by the quarter's share, less with stamina, and goes down on the bench; every
	// second 1298 {byte[20]}: speed x 100 and fatigue x 10 by slot.
	void tire(double _ms)
	{
		for (int s = 0; s < 2; s++)
			foreach (XElement p in m_teams[s].Elements("jugador"))
			{
				int id = State.I(p, "id");
				float f = (float)(_ms / QuarterMs) * (m_lineup[s].Contains(id) ? 2.5f * (2 - State.I(p, "resistencia") / 100f) * (1 - bonus(s, id, Skill.Rest) / 100f) : -3);
				m_fatigue[id] = Math.Clamp(m_fatigue[id] + f, 0, 9.4f);
			}
		if ((m_nextFatigue -= _ms) > 0)
			return;
		m_nextFatigue = 1000;
		byte[] b = new byte[20];
		for (int i = 0; i < 10; i++)
		{
			int id = m_lineup[i / 5][i % 5];
			b[i] = (byte)Math.Clamp(100 - 3 * m_fatigue[id] + bonus(i / 5, id, Skill.Speed), 50, 150);
			b[i + 10] = (byte)(m_fatigue[id] * 10);
		}
		send(FATIGUE, b);
	}

	// STATISTICS, then 1213 {u8 state, u8 side starting the next quarter, u8 0}, or after the fourth 1214 {u8, u8 0}.
	void endQuarter()
	{
		quarterLeft = 0;
		live = false;
		m_shotClock = false;
		m_timeOut = -1;
		foreach (Item i in m_items.Where(i => i.slot >= 0).ToList())
			deactivate(i);
		send(STATISTICS, sideStats(0).Concat(sideStats(1)).ToArray());
		if (quarter < 4)
		{
			m_break = true;
			foreach (int id in m_fatigue.Keys.ToList())
				m_fatigue[id] = Math.Max(0, m_fatigue[id] - 1);
			send(END_QUARTER, (byte)0, (byte)((m_tip + quarter) % 2), (byte)0);
			return;
		}
		over = true;
		send(END_GAME, (byte)0, (byte)0);
		info.enJuego = false;
		XElement t = m_teams[0];
		State.Add(t, "jugados", 1);
		State.Add(t, "ganados", score[0] > score[1] ? 1 : 0);
		m_close();
	}

	int rating(int[] _s)
	{
		return _s[PTS] + _s[REB] + _s[AST] + _s[STL] + _s[BLK] - (_s[A2] - _s[M2]) - (_s[A3] - _s[M3]) - (_s[FTA] - _s[FTM]) - _s[TOV];
	}

	// A side: its 13 totals (bytes), i32 rating, the best player's i32 id, u8 points, rebounds, assists, i32 rating.
	object[] sideStats(int _side)
	{
		List<int> ids = m_teams[_side].Elements("jugador").Select(p => State.I(p, "id")).ToList();
		int best = ids.OrderByDescending(id => rating(m_stats[id])).First();
		int[] s = m_stats[best];
		return Enumerable.Range(0, 13).Select(i => (object)(byte)ids.Sum(id => m_stats[id][i]))
			.Concat(new object[] { ids.Sum(id => rating(m_stats[id])), best, (byte)s[PTS], (byte)s[REB], (byte)s[AST], rating(s) }).ToArray();
	}

	// Online: two humans, side 0 (equipo1) and side 1 (equipo2), each on a connection of its own. Rulings go
	// to both; stamps, state changes, shot jumps and chat to the other only; BEGIN_GAME, END_TIMEOUT and BEGIN_QUARTER
	// are answered once both sides have sent theirs.
	const ushort DESCONEXION = 1012, GAME_CHAT = 1020, SHOT_JUMP = 1238;

	class Seats
	{
		public readonly Action<byte[]>[] outs = new Action<byte[]>[2];
		public readonly Action[] closes = new Action[2];
		public readonly Dictionary<ushort, byte[][]> asked = new Dictionary<ushort, byte[][]>();
		public int to = -1;

		public void Send(byte[] _b)
		{
			for (int s = 0; s < 2; s++)
				if (outs[s] != null && (to < 0 || to == s))
					outs[s](_b);
		}

		public void Close()
		{
			foreach (Action c in closes)
				c?.Invoke();
		}
	}

	Seats m_seats;

	// A human takes his side of the match (the first one opens it) and gets both teams, his own first.
	static Arbiter seat(State.Match _info, int _side, Action<byte[]> _send, Action _close)
	{
		Arbiter a = m_matches.FirstOrDefault(x => x.info == _info);
		if (a == null)
		{
			Seats seats = new Seats();
			a = new Arbiter(_info, seats.Send, () => a.finish()) { m_seats = seats };
		}
		a.m_seats.outs[_side] = _send;
		a.m_seats.closes[_side] = _close;
		a.m_seats.to = _side;
		for (int i = 0; i < 2; i++)
		{
			XElement owner = State.Owner(a.m_teams[_side ^ i]);
			a.send(CONEXION, _side ^ i, owner == null ? 0 : State.I(owner, "id"), (uint)State.I(a.m_teams[_side ^ i], "id"));
		}
		a.m_seats.to = -1;
		return a;
	}

	// A frame from a side: online as above, else the PVE arbiter's.
	void Receive(int _side, ushort _id, ushort _crc, byte[] _frame)
	{
		if (m_seats == null)
		{
			Handle(_id, _crc, _frame);
			return;
		}
		switch (_id)
		{
			case PING:
			case NTP:
				m_seats.outs[_side](_frame);
				return;
			case ECHO:
			case CHANGE_STATE:
			case SHOT_JUMP:
			case GAME_CHAT:
				m_seats.outs[1 - _side]?.Invoke(_frame);
				break;
			case BEGIN_GAME:
			case END_TIMEOUT:
			case BEGIN_QUARTER:
				byte[][] f;
				if (!m_seats.asked.TryGetValue(_id, out f))
					m_seats.asked[_id] = f = new byte[2][];
				f[_side] = _frame;
				if (f[1 - _side] == null)
					return;
				m_seats.asked.Remove(_id);
				// Side 1's five first: side 0's END_TIMEOUT is answered with both.
				if (_id == END_TIMEOUT)
					Handle(_id, 1, f[1]);
				_side = 0;
				_frame = f[0];
				break;
		}
		// The side goes as the crc: the stamps and fives are by side.
		Handle(_id, (ushort)_side, _frame);
	}

	// A connection closed: gone mid-match, the other is told (1012 {i32 user}) and his match ends.
	void Leave(int _side)
	{
		if (m_seats == null)
			return;
		m_seats.outs[_side] = null;
		m_seats.closes[_side] = null;
		if (over || m_seats.outs[1 - _side] == null)
			return;
		XElement owner = State.Owner(m_teams[_side]);
		send(DESCONEXION, owner == null ? 0 : State.I(owner, "id"));
		over = true;
		info.enJuego = false;
		if (m_started)
		{
			send(STATISTICS, sideStats(0).Concat(sideStats(1)).ToArray());
			send(END_GAME, (byte)0, (byte)1);
		}
		m_seats.Close();
	}

	// After the fourth quarter: side 1's record too (endQuarter keeps side 0's), and both connections close.
	void finish()
	{
		State.Add(m_teams[1], "jugados", 1);
		State.Add(m_teams[1], "ganados", score[1] > score[0] ? 1 : 0);
		m_seats.Close();
	}
}

// Stand-in for the game's lobby server: one TCP room per <lobby> of the seed (on the lobby port, +100, +200...), chat, challenges and "Play now".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

/// Frames as CNetwork reads them: u16 payload length, u16 crc, u16 id, the fields in order (strings u16 count +
/// UTF-8). A user is known once his 902 names a session; his id is the account's (the login's idUsuario).
static class Lobby
{
	class User
	{
		public Socket s;
		public int room;
		public XElement account, team;
		public User rival;
		public ushort tiempo;
		public bool buscando;
		public uint id { get { return (uint)State.I(account, "id"); } }
	}

	static readonly List<User> m_users = new List<User>();

	// Room _i listens on the lobby port + 100 _i.
	public static string Address(int _i)
	{
		string[] a = Program.LobbyAddress.Split(':');
		return a[0] + ":" + (int.Parse(a[1]) + 100 * _i);
	}

	public static void Start()
	{
		for (int i = 0; i < State.Seed.Elements("lobby").Count(); i++)
		{
			string[] a = Address(i).Split(':');
			TcpListener l = new TcpListener(IPAddress.Parse(a[0]), int.Parse(a[1]));
			l.Start();
			int room = i;
			new Thread(() => { while (true) { Socket s = l.AcceptSocket(); new Thread(() => serve(new User { s = s, room = room })) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
		}
	}

	static void serve(User _u)
	{
		byte[] head = new byte[6];
		try
		{
			while (read(_u.s, head))
			{
				byte[] body = new byte[BitConverter.ToUInt16(head, 0)];
				if (!read(_u.s, body))
					break;
				lock (State.Lock)
					handle(_u, BitConverter.ToUInt16(head, 4), head.Concat(body).ToArray(), new BinaryReader(new MemoryStream(body)));
			}
		}
		catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { }
		lock (State.Lock)
			leave(_u);
		_u.s.Close();
	}

	static bool read(Socket _s, byte[] _b)
	{
		for (int n = 0, r; n < _b.Length; n += r)
			if ((r = _s.Receive(_b, n, _b.Length - n, SocketFlags.None)) == 0)
				return false;
		return true;
	}

	static string str(BinaryReader _r)
	{
		return Encoding.UTF8.GetString(_r.ReadBytes(_r.ReadUInt16()));
	}

	static void handle(User _u, ushort _id, byte[] _frame, BinaryReader _r)
	{
		if (_id != 102)
			Console.WriteLine("lobby " + _u.room + " <" + _id + (_u.account == null ? string.Empty : " from " + _u.id));
		if (_id == 102)
			send(_u, _frame);
		else if (_id == 902)
			join(_u, _r.ReadUInt32(), str(_r));
		if (_u.account == null)
			return;
		switch (_id)
		{
			case 201:
				// A state change (200 ok, 203 lagging) goes to the others as it is.
				ushort accion = _r.ReadUInt16();
				others(_u, frame(201, accion, 1u, _u.id));
				break;
			case 203:
				_r.ReadUInt32();
				_r.ReadUInt32();
				others(_u, frame(203, 1u, _u.id, str(_r)));
				break;
			case 204:
				_r.ReadUInt32();
				uint to = _r.ReadUInt32();
				foreach (User d in m_users.Where(x => x.id == to))
					send(d, frame(204, 1u, _u.id, str(_r)));
				break;
			case 912:
				uint invitado = _r.ReadUInt32();
				ushort puntuable = _r.ReadUInt16();
				_u.tiempo = _r.ReadUInt16();
				User b = m_users.FirstOrDefault(x => x.room == _u.room && x.id == invitado && x != _u);
				if (b == null || b.rival != null)
					break;
				_u.rival = b;
				b.rival = _u;
				// The challenge to both, each with the other's data: the invited (retador 0) accepts or refuses, the challenger (1) can withdraw.
				foreach (User x in new User[] { b, _u })
					send(x, frame(906, x.rival.id, (uint)State.I(x.rival.team, "id"), (ushort)State.I(x.rival.team, "nivel"), State.I(x.rival.team, "pwp") / 100f,
						puntuable, _u.tiempo, (ushort)(x == _u ? 1 : 0), (string)x.rival.account.Attribute("nick"), (string)x.rival.team.Attribute("nombre")));
				break;
			case 907:
				if (_u.rival != null)
					match(_u.rival, _u, _u.rival.tiempo);
				break;
			case 908:
				// A refusal or a withdrawal closes the challenge on both sides.
				if (_u.rival != null)
				{
					send(_u.rival, frame(908));
					send(_u, frame(908));
					_u.rival.rival = null;
					_u.rival = null;
				}
				break;
			case 910:
				_r.ReadBytes(6);
				_u.tiempo = _r.ReadUInt16();
				_u.buscando = true;
				User o = m_users.FirstOrDefault(x => x.room == _u.room && x.buscando && x != _u);
				if (o != null)
					match(o, _u, o.tiempo);
				break;
			case 911:
				_u.buscando = false;
				break;
		}
	}

	// 202 with his id, the room's list with himself, and the news to the others.
	static void join(User _u, uint _team, string _session)
	{
		XElement a;
		if (_u.account != null || !State.Sessions.TryGetValue(_session, out a))
			return;
		_u.account = a;
		_u.team = State.Team((int)_team);
		m_users.Add(_u);
		send(_u, frame(202, (ushort)200, 1u, _u.id));
		List<User> room = m_users.Where(x => x.room == _u.room).ToList();
		// At most 2048 bytes a frame: the list goes in parts.
		for (int i = 0; i < room.Count; i += 20)
		{
			List<User> part = room.Skip(i).Take(20).ToList();
			send(_u, frame(206, (ushort)part.Count, part.SelectMany(x => record(x, true)).ToArray()));
		}
		others(_u, frame(201, (ushort)1, 1u, _u.id, record(_u, false)));
	}

	static void leave(User _u)
	{
		if (!m_users.Remove(_u))
			return;
		if (_u.rival != null)
			_u.rival.rival = null;
		others(_u, frame(201, (ushort)2, 1u, _u.id));
	}

	// A new match on the match server for both, the first one's team at home.
	static void match(User _a, User _b, ushort _tiempo)
	{
		State.Match m = State.NewMatch(State.I(_a.team, "id"), State.I(_b.team, "id"), _tiempo, 0);
		string[] g = Program.GameAddress.Split(':');
		foreach (User x in new User[] { _a, _b })
		{
			x.rival = null;
			x.buscando = false;
			send(x, frame(909, (uint)m.id, g[0], ushort.Parse(g[1])));
		}
	}

	// A user as 206 and 201 (accion 1) give him: the 3-byte short name raw, the pwp as the header shows it.
	static byte[] record(User _u, bool _withId)
	{
		XElement t = _u.team;
		byte[] corto = Encoding.UTF8.GetBytes(((string)t.Attribute("nombre_corto") ?? string.Empty).PadRight(3).Substring(0, 3));
		byte[] f = fields(_u.id, (uint)State.I(t, "id"), (string)_u.account.Attribute("nick"), (short)State.I(t, "nivel"), corto, (byte)200,
			(ushort)0, (ushort)State.I(_u.account, "reputacion"), (ushort)0, (ushort)0, (ushort)State.I(t, "ranking"), (ushort)(State.I(t, "pwp") / 100),
			(uint)State.I(t, "ganados"), (uint)(State.I(t, "jugados") - State.I(t, "ganados")), (string)t.Attribute("nombre"), (string)t.Attribute("nick"));
		return _withId ? f : f.Skip(4).ToArray();
	}

	static byte[] fields(params object[] _f)
	{
		MemoryStream m = new MemoryStream();
		BinaryWriter w = new BinaryWriter(m);
		foreach (object o in _f)
		{
			if (o is string)
			{
				byte[] b = Encoding.UTF8.GetBytes((string)o);
				w.Write((ushort)b.Length);
				w.Write(b);
			}
			else if (o is byte[]) w.Write((byte[])o);
			else if (o is uint) w.Write((uint)o);
			else if (o is ushort) w.Write((ushort)o);
			else if (o is short) w.Write((short)o);
			else if (o is float) w.Write((float)o);
			else w.Write((byte)o);
		}
		return m.ToArray();
	}

	static byte[] frame(ushort _id, params object[] _f)
	{
		byte[] p = fields(_f);
		return fields((ushort)p.Length, (ushort)0, _id, p);
	}

	static void others(User _u, byte[] _frame)
	{
		foreach (User x in m_users.Where(x => x.room == _u.room && x != _u))
			send(x, _frame);
	}

	static void send(User _u, byte[] _frame)
	{
		try { _u.s.Send(_frame); }
		catch (SocketException) { }
		catch (ObjectDisposedException) { }
	}
}

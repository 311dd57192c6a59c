// Stand-in for the game's back end: the web service (Stats.baseURL = /GAME) and media files (Stats.mediaURL = /media).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

/// Answers as newWSDaemon reads them: "k=v;k2={a,b}" or XML on success, "-code|message" on error.
/// Form values arrive escaped twice (callWS escapes them before the form does), so they are decoded twice;
/// a session comes as ";jsessionid=ID" at the end of the path.
static class Web
{
	static HttpListener m_http;
	static Dictionary<string, string> m_form;
	static Dictionary<string, byte[]> m_files;
	static XElement m_account;
	// The worn-cloth fields vestir.jsp posts for inUse slots 0..6; the descriptor writes inUse[i] as slot(i+1).
	static readonly string[] m_vestir = { "slot7", "slot6", "slot2", "slot1", "slot4", "slot3", "slot5" };

	public static void Start(string _prefix)
	{
		m_http = new HttpListener();
		m_http.Prefixes.Add(_prefix);
		m_http.Start();
		new Thread(run) { IsBackground = true }.Start();
	}

	static void run()
	{
		while (true)
		{
			HttpListenerContext c = m_http.GetContext();
			try { answer(c); }
			catch (Exception e) { Console.WriteLine(e); }
			finally { c.Response.Close(); }
		}
	}

	static void answer(HttpListenerContext _c)
	{
		string path = _c.Request.RawUrl.Split('?')[0], session = null;
		int s = path.IndexOf(";jsessionid=");
		if (s >= 0)
		{
			session = path.Substring(s + 12);
			path = path.Substring(0, s);
		}
		byte[] body = new byte[0];
		lock (State.Lock)
		{
			if (path.StartsWith("/media/"))
			{
				body = media(path);
				_c.Response.ContentType = "image/png";
			}
			else if (path.StartsWith("/GAME/"))
			{
				readForm(_c.Request);
				string text;
				try { text = call(path.Substring(5), session); }
				catch (Fail f) { text = f.Code + "|" + f.Message; }
				catch (Exception e) when (e is FormatException || e is OverflowException) { text = "-1|" + e.Message; }
				body = text == null ? null : Encoding.UTF8.GetBytes(text);
				_c.Response.ContentType = "text/plain; charset=utf-8";
			}
			else
				body = null;
		}
		Console.WriteLine(_c.Request.HttpMethod + " " + path + (body == null ? " 404" : " " + Encoding.UTF8.GetString(body, 0, Math.Min(body.Length, 120)).Replace('\n', ' ')));
		if (body == null)
		{
			_c.Response.StatusCode = 404;
			return;
		}
		_c.Response.ContentLength64 = body.Length;
		_c.Response.OutputStream.Write(body, 0, body.Length);
	}

	// /media/equipos/publico/<a>/<b>/<team>.png: the uploaded logo; manager pictures are never uploaded.
	static byte[] media(string _path)
	{
		byte[] png;
		int id;
		if (_path.StartsWith("/media/equipos/publico/") && int.TryParse(Path.GetFileNameWithoutExtension(_path), out id) && State.Logos.TryGetValue(id, out png))
			return png;
		return null;
	}

	static void readForm(HttpListenerRequest _r)
	{
		m_form = new Dictionary<string, string>();
		m_files = new Dictionary<string, byte[]>();
		if (!_r.HasEntityBody)
			return;
		byte[] data;
		using (MemoryStream m = new MemoryStream())
		{
			_r.InputStream.CopyTo(m);
			data = m.ToArray();
		}
		// Latin-1 keeps one char per byte, so the parts of a multipart body cut back into the same bytes.
		string raw = Encoding.Latin1.GetString(data);
		Match b = Regex.Match(_r.ContentType ?? string.Empty, "boundary=\"?([^\";]+)");
		if (!b.Success)
		{
			foreach (string pair in raw.Split('&'))
			{
				string[] kv = pair.Split('=');
				if (kv.Length == 2)
					m_form[WebUtility.UrlDecode(kv[0])] = WebUtility.UrlDecode(WebUtility.UrlDecode(kv[1]));
			}
			return;
		}
		foreach (string part in raw.Split("--" + b.Groups[1].Value))
		{
			int h = part.IndexOf("\r\n\r\n");
			Match name = Regex.Match(part, "name=\"([^\"]*)\"");
			if (h < 0 || !name.Success)
				continue;
			string content = part.Substring(h + 4, Math.Max(0, part.Length - h - 6));
			if (part.Substring(0, h).Contains("filename="))
				m_files[name.Groups[1].Value] = Encoding.Latin1.GetBytes(content);
			else
				m_form[name.Groups[1].Value] = Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(content));
		}
	}

	static string F(string _k)
	{
		string v;
		return m_form.TryGetValue(_k, out v) ? v : string.Empty;
	}

	static int N(string _k)
	{
		return F(_k) == string.Empty ? 0 : int.Parse(F(_k), CultureInfo.InvariantCulture);
	}

	static string list<T>(IEnumerable<T> _items)
	{
		return "{" + string.Join(",", _items) + "}";
	}

	static string xml(XElement _e)
	{
		return _e.ToString(SaveOptions.DisableFormatting);
	}

	// Every path of the web service; null is a 404.
	static string call(string _path, string _session)
	{
		if (_path == "/publicWS/login.jsp")
			return login();
		if (_session == null || !State.Sessions.TryGetValue(_session, out m_account))
			throw new Fail(-10, "Sesion no valida");
		XElement t, p;
		switch (_path)
		{
			case "/publicWS/check_session.jsp":
				return "ok=1";
			case "/publicWS/eula.jsp":
				m_account.SetAttributeValue("eula", State.Eula);
				return "ok=1";
			case "/publicWS/bug.jsp":
				Console.WriteLine("bug: " + F("par1") + " " + F("par2"));
				return "ok=1";
			case "/publicWS/datos_equipo_alineacion.jsp":
				return descriptor(State.Team(N("idEquipo")));
			case "/publicWS/consultar_carta_equipo.jsp":
				t = State.Team(N("equipo_id"));
				return xml(new XElement("cartas", t.Elements("carta"), t.Elements("mazo")));
			case "/publicWS/consultar_armario_equipo.jsp":
				return xml(new XElement("armario", State.Team(N("equipo_id")).Elements("ropa")));
			case "/publicWS/consultar_palmares.jsp":
				return xml(new XElement("palmares", State.Team(N("equipo_id")).Elements("torneo")));
			case "/publicWS/estadisticas.jsp":
				t = State.Team(N("idEquipo"));
				return xml(new XElement("estadisticas", stats(new XElement("equipo"), t),
					t.Elements("jugador").Select(j => stats(new XElement("jugador", new XAttribute("id", State.I(j, "id"))), j))));
			case "/publicWS/consultar_numero_partidos_en_juego.jsp":
				return xml(new XElement("cuantos", new XAttribute("total", State.Matches.Values.Count(m => m.enJuego))));
			case "/publicWS/consultar_partidos_en_juego.jsp":
				return xml(new XElement("partidos", State.Matches.Values.Where(m => m.enJuego).Take(8).Select(m => new XElement("partida",
					new XAttribute("puntos1", m.puntos1), new XAttribute("puntos2", m.puntos2), new XAttribute("estado", m.estado),
					new XAttribute("nombre1", (string)State.Team(m.equipo1).Attribute("nombre")), new XAttribute("nombre2", (string)State.Team(m.equipo2).Attribute("nombre"))))));
			case "/publicWS/new_match_pve.jsp":
				State.Team(N("equipo1"));
				if (State.Owner(State.Team(-N("equipo2"))) != null)
					throw new Fail(-2, "No es un equipo CPU");
				string[] g = Program.GameAddress.Split(':');
				return "1|" + State.NewMatch(N("equipo1"), -N("equipo2"), N("tiempo"), N("zona")).id + "|" + g[0] + "|" + g[1];
			case "/publicWS/crear_equipo.jsp":
				return crearEquipo();
			case "/publicWS/upload_logo.jsp":
				State.Team(N("teamid"));
				if (m_files.ContainsKey("image"))
					State.Logos[N("teamid")] = m_files["image"];
				return "ok=1";
			case "/publicWS/grabar_plantilla.jsp":
				t = State.Team(N("idEquipo"));
				List<XElement> order = new List<XElement>();
				for (int i = 1; m_form.ContainsKey("pos" + i); i++)
				{
					p = State.Player(t, N("pos" + i));
					if (!order.Contains(p))
						order.Add(p);
				}
				order.AddRange(t.Elements("jugador").Except(order).ToList());
				t.Elements("jugador").Remove();
				t.Add(order);
				return "ok=1";
			case "/publicWS/grabar_mazo.jsp":
				// Cards leaving the deck go back to the held ones, cards put in come out of them.
				t = State.Team(N("idEquipo"));
				XElement mazo = t.Element("mazo");
				if (mazo == null)
					t.Add(mazo = new XElement("mazo"));
				foreach (XAttribute a in mazo.Attributes())
					State.AddItem(t, "carta", Math.Abs(State.I(mazo, a.Name.LocalName)), 1);
				mazo.RemoveAttributes();
				for (int i = 0; i < 12; i++)
				{
					string slot = "slot_q" + (i / 3 + 1) + "_" + (i % 3 + 1);
					mazo.SetAttributeValue(slot, N(slot));
					State.AddItem(t, "carta", Math.Abs(N(slot)), -1);
				}
				return "ok=1";
			case "/publicWS/vestir.jsp":
				p = State.Teams().SelectMany(x => x.Elements("jugador")).FirstOrDefault(j => State.I(j, "id") == N("jugador_id")) ?? throw new Fail(-2, "Jugador desconocido");
				for (int i = 0; i < 7; i++)
					if (m_form.ContainsKey(m_vestir[i]))
						wear(p, i, N(m_vestir[i]));
				return "ok=1";
			case "/publicWS/quitar_tatuaje.jsp":
				// "-1" removes: slot6 the first tattoo (inUse 0), slot7 the second, as quitarTatooGC does
				// locally; the removal card 10003 is used up.
				t = State.Team(N("equipo_id"));
				p = State.Player(t, N("jugador_id"));
				for (int i = 0; i < 2; i++)
					if (F("slot" + (6 + i)) == "-1")
					{
						p.SetAttributeValue("slot" + (i + 1), 0);
						p.SetAttributeValue("usos" + (i + 1), 0);
					}
				State.AddItem(t, "carta", 10003, -1);
				return "ok=1";
			case "/publicWS/asignarTalento.jsp":
				// Into the first empty talent slot, else the third; its cost comes off the talent points.
				t = State.Team(N("equipo_id"));
				p = State.Player(t, N("idJugador"));
				p.SetAttributeValue("talento" + (State.I(p, "talento1") == 0 ? 1 : State.I(p, "talento2") == 0 ? 2 : 3), N("idTalento"));
				State.Add(t, "puntos_talento", -State.I(State.Bbdd("talento", N("idTalento")), "coste"));
				return "ok=1";
			case "/tiendaWS/comprar.jsp":
				return trade(true);
			case "/tiendaWS/vender.jsp":
				return trade(false);
		}
		return null;
	}

	static string login()
	{
		if (F("user").Trim() == string.Empty)
			throw new Fail(-3, "Usuario en blanco");
		if (F("version") != "4000")
			throw new Fail(-20, "Version antigua");
		XElement a = State.Seed.Elements("cuenta").FirstOrDefault(x => (string)x.Attribute("usuario") == F("user") && (string)x.Attribute("pass") == F("pass"));
		if (a == null)
			throw new Fail(-3, "Usuario o clave incorrectos");
		if (a.Attribute("rechazo") != null)
			return (string)a.Attribute("rechazo");
		string id = Guid.NewGuid().ToString("N");
		State.Sessions[id] = a;
		List<XElement> ts = a.Elements("equipo").ToList();
		return "idsesion=" + id + ";idUsuario=" + State.I(a, "id") + ";eula=" + (string)a.Attribute("eula")
			+ ";equipos=" + list(ts.Select(t => State.I(t, "id")))
			+ ";equiposNombre=" + list(ts.Select(t => (string)t.Attribute("nombre") + " " + (string)t.Attribute("nick")))
			+ ";jugados=" + list(ts.Select(t => State.I(t, "jugados")))
			+ ";ganados=" + list(ts.Select(t => State.I(t, "ganados")))
			+ ";equiposNivel=" + list(ts.Select(t => State.I(t, "nivel")))
			+ ";equiposPowerplay=" + list(ts.Select(t => (State.I(t, "pwp") / 100f).ToString(CultureInfo.InvariantCulture)))
			+ ";lobbys=" + list(State.Seed.Elements("lobby").Select((l, i) => Lobby.Address(i) + "|" + (string)l.Attribute("nombre") + ":" + (string)l.Attribute("descripcion")))
			+ ";nickUsuario=" + (string)a.Attribute("nick") + ";reputacionUsuario=" + State.I(a, "reputacion") + ";bitoones=" + State.I(a, "bitoones");
	}

	// datos_equipo_alineacion.jsp: the team and its players in lineup order, as teamDescriptor.parseDescriptor reads it.
	static string descriptor(XElement _t)
	{
		XElement owner = State.Owner(_t);
		XElement d = new XElement("equipo", _t.Attributes().Where(a => a.Name != "e"));
		d.SetAttributeValue("nick_usuario", owner == null ? "CPU" : (string)owner.Attribute("nick"));
		d.SetAttributeValue("bitoones", owner == null ? 0 : State.I(owner, "bitoones"));
		int n = 0;
		foreach (XElement p in _t.Elements("jugador"))
		{
			XElement j = new XElement("jugador", p.Attributes().Where(a => a.Name != "e"));
			j.SetAttributeValue("demarcacion", ++n);
			d.Add(j);
		}
		return xml(d);
	}

	static XElement stats(XElement _to, XElement _from)
	{
		string[] e = State.Split(_from, "e");
		for (int i = 0; i < 17; i++)
			_to.SetAttributeValue("e" + i, i < e.Length ? e[i] : "0");
		return _to;
	}

	// Puts cloth _id (0 none) in inUse slot _i: the one taken off goes back to the wardrobe unless part of its
	// uses are spent or none are left; the new one comes out of it with its full uses.
	static void wear(XElement _p, int _i, int _id)
	{
		string slot = "slot" + (_i + 1), usos = "usos" + (_i + 1);
		int old = State.I(_p, slot);
		if (old == _id)
			return;
		XElement t = _p.Parent;
		if (old != 0 && State.I(_p, usos) != 0 && State.I(_p, usos) == State.I(State.Bbdd("ropa", old), "usos"))
			State.AddItem(t, "ropa", old, 1);
		State.AddItem(t, "ropa", _id, -1);
		_p.SetAttributeValue(slot, _id);
		_p.SetAttributeValue(usos, _id == 0 ? 0 : State.I(State.Bbdd("ropa", _id), "usos"));
	}

	static string crearEquipo()
	{
		if (F("nombre").Trim() == string.Empty)
			throw new Fail(-3, "Nombre en blanco");
		if (F("nick").Trim() == string.Empty)
			throw new Fail(-4, "Nick en blanco");
		XElement pack = State.Seed.Elements("pack").FirstOrDefault(x => State.I(x, "id") == N("pack_id")) ?? throw new Fail(-5, "Pack desconocido");
		XElement t = new XElement("equipo", new XAttribute("id", State.NewTeamId()), new XAttribute("nombre", F("nombre")), new XAttribute("nick", F("nick")),
			new XAttribute("nombre_corto", F("nombre").Substring(0, Math.Min(3, F("nombre").Length)).ToUpperInvariant()),
			new XAttribute("puntos", State.I(State.Seed, "puntos_inicio")), new XAttribute("nivel", 1), new XAttribute("experiencia", 0),
			new XAttribute("pwp", 500), new XAttribute("ranking", 0), new XAttribute("jugados", 0), new XAttribute("ganados", 0),
			new XAttribute("puntos_talento", State.I(State.Seed, "talento_inicio")), new XAttribute("camiseta", N("camiseta")), new XAttribute("pantalon", N("pantalon")));
		foreach (string c in new string[] { "clr1", "clr2", "clr3", "clr21", "clr22", "clr23" })
			t.SetAttributeValue(c, F(c));
		m_account.Add(t);
		foreach (string m in State.Split(pack, "modelos"))
			State.NewPlayer(t, int.Parse(m));
		return "equipo_id=" + State.I(t, "id");
	}

	// comprar.jsp / vender.jsp. Buying pays precio (moneda 0, the account's bitoones) or puntos (moneda 1, the
	// team's) per unit; selling always gives puntos: a tenth of the puntos price per unit (the bitoones
	// price when that is 0), rounded. objeto_tipo 1 player (bought by model, sold by the team's player id),
	// 2 cloth, 5 card, 9 card pack (six cards up to the pack's level).
	static string trade(bool _buy)
	{
		XElement t = State.Team(N("equipo_id"));
		int n = Math.Max(1, N("unidades")), tipo = N("objeto_tipo"), id = N("objeto_id");
		string tag = tipo == 1 ? "jugador" : tipo == 2 ? "ropa" : tipo == 5 ? "carta" : tipo == 9 ? "sobre" : throw new Fail(-6, "Tipo desconocido");
		string extra = string.Empty;
		if (_buy)
		{
			XElement item = State.Bbdd(tag, id);
			XElement payer = N("moneda") == 0 ? m_account : t;
			string coin = N("moneda") == 0 ? "bitoones" : "puntos";
			int cost = State.I(item, N("moneda") == 0 ? "precio" : "puntos") * n;
			if (State.I(payer, coin) < cost)
				throw new Fail(-7, "Saldo insuficiente");
			State.Add(payer, coin, -cost);
			if (tipo == 1)
				State.NewPlayer(t, id);
			else if (tipo == 9)
			{
				List<XElement> cards = State.BbddAll("carta").Where(c => State.I(c, "nivel") <= State.I(item, "nivel")).ToList();
				for (int i = 1; i <= 6; i++)
				{
					int c = State.I(cards[Random.Shared.Next(cards.Count)], "id");
					State.AddItem(t, "carta", c, 1);
					extra += ";carta" + i + "=" + c;
				}
			}
			else
				State.AddItem(t, tag, id, n);
		}
		else
		{
			XElement item;
			if (tipo == 1)
			{
				XElement p = State.Player(t, id);
				item = State.Bbdd("jugador", State.I(p, "modelo_id"));
				p.Remove();
				n = 1;
			}
			else
			{
				item = State.Bbdd(tag, id);
				if (State.Held(t, tag, id) < n)
					throw new Fail(-8, "No hay tantos");
				State.AddItem(t, tag, id, -n);
			}
			float unit = State.I(item, "puntos") != 0 ? State.I(item, "puntos") * 0.1f : State.I(item, "precio");
			State.Add(t, "puntos", (int)Math.Round(unit * n));
		}
		return "credito=" + State.I(m_account, "bitoones") + ";puntos=" + State.I(t, "puntos") + extra;
	}
}

using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

/// The game against the server stand-in, both in this process.
static class Game
{
	public static int Port;

	/// Starts the game (and once the web service on a free loopback port; its state afresh from the seed unless
	/// _keepState, as a restart of the game alone).
	public static Player Start(TextWriter _out, bool _keepState = false)
	{
		if (!_keepState)
		{
			State.Sessions.Clear();
			State.Matches.Clear();
			State.Load(Path.Combine(AppContext.BaseDirectory, "seed.xml"), Path.Combine(Application.dataPath, "Data/Packs/BBDD.pack"));
		}
		if (Port == 0)
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			Port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			Web.Start("http://127.0.0.1:" + Port + "/");
		}
		Engine.Reset();
		newWSDaemon.clearSession();
		Stats.currentTeam = null;
		Player p = new Player(_out, false);
		p.Boot();
		Stats.baseURL = "http://127.0.0.1:" + Port + "/GAME";
		Stats.mediaURL = "http://127.0.0.1:" + Port + "/media";
		return p;
	}

	/// Runs frames until the condition holds (at most 20 s of real time), then a few more.
	public static void Until(Player _p, Func<bool> _done, string _what)
	{
		DateTime end = DateTime.Now.AddSeconds(20);
		while (!_done() && DateTime.Now < end)
			_p.Frames(0.1f);
		Assert.True(_done(), _what + " never came:\n" + _p.Show());
		_p.Frames(0.3f);
	}

	public static bool Shown(Player _p, string _path)
	{
		GameObject g = _p.Find(_path);
		if (g == null || !g.active)
			return false;
		for (newCharacter c = g.GetComponent<newCharacter>(); c != null; c = c.parent)
			if (!c.visible)
				return false;
		return true;
	}

	/// Logs in as ana, picks her first team (Halcones, 1001) and single player: the header over the PVE screen.
	public static void ToMenus(Player _p)
	{
		Until(_p, () => Shown(_p, "main.mcContenedor.login"), "login");
		_p.Run("click main.mcContenedor.login.txtUser");
		_p.Run("type ana");
		_p.Run("click main.mcContenedor.login.txtPass");
		_p.Run("type ana1");
		_p.Run("click main.mcContenedor.login.botEntrar");
		Until(_p, () => Shown(_p, "main.mcContenedor.miniCabecera.seleccionEQ"), "team choice");
		_p.Run("click main.mcContenedor.miniCabecera.seleccionEQ.mcBotonesEquipos.mcModuloEquipo0");
		_p.Run("click main.mcContenedor.miniCabecera.seleccionEQ.botSeleccionar");
		Until(_p, () => Shown(_p, "main.mcContenedor.miniCabecera.modalidadJuego"), "mode menu");
		_p.Run("click main.mcContenedor.miniCabecera.modalidadJuego.botUnJugador");
		Until(_p, () => Shown(_p, "main.mcContenedor.PVE"), "single-player home");
	}
}

/// Team management through the header's menus, each job from the start against the server stand-in.
[Collection("Engine")]
public class ManageTests
{
	const string Cab = "main.mcCabecera.cabecera.", Pop = "main.mcContenedorPopup.";
	readonly StringWriter m_out = new StringWriter();
	Player m_p;

	void Start(bool _keepState = false)
	{
		m_p = Game.Start(m_out, _keepState);
		Game.ToMenus(m_p);
	}

	void Run(string _command) { m_p.Run(_command); }
	void Until(Func<bool> _done, string _what) { Game.Until(m_p, _done, _what); }
	void UntilShown(string _path) { Until(() => Game.Shown(m_p, _path), _path); }
	T Get<T>(string _path) where T : Component { GameObject g = m_p.Find(_path); Assert.True(g != null, _path + " missing:\n" + m_p.Show()); return g.GetComponent<T>(); }
	string Text(string _path) { return Get<newCharacter>(_path).text; }

	/// The header option (0 home, 1 team, 2 equip, 3 cards; 1 opens the team's sub-options), then its screen.
	void Menu(string _option, string _screen)
	{
		Run("click " + Cab + _option);
		UntilShown("main.mcContenedor." + _screen);
	}

	/// The path of the first child named _prefix+i (i from 0) under _parent whose T has that userValue.
	string Slot<T>(string _parent, string _prefix, string _inner, int _value) where T : newCharacter
	{
		for (int i = 0; m_p.Find(_parent + "." + _prefix + i) != null; i++)
		{
			string path = _parent + "." + _prefix + i + _inner;
			if (Equals(Get<T>(path).userValue, _value) && Game.Shown(m_p, path))
				return path;
		}
		throw new Exception(_value + " not under " + _parent + ":\n" + m_p.Show());
	}

	static XElement Team { get { return State.Team(1001); } }
	static XElement Jugador(int _id) { return State.Player(Team, _id); }
	static int Attr(XElement _e, string _name) { lock (State.Lock) return State.I(_e, _name); }
	static int[] Ids() { lock (State.Lock) return Team.Elements("jugador").Select(j => State.I(j, "id")).ToArray(); }

	[Fact]
	public void LineUpIsDraggedSavedAndShownAfterARestart()
	{
		Start();
		int[] ids = Ids();
		Menu("mcBotoneraPrincipal.botOpcion1", "plantilla");
		const string Pl = "main.mcContenedor.plantilla.";
		Assert.Equal("FLASH", Text(Pl + "mcTitulares.mcJugador0.txtNombreJugador"));
		// A starter to the players not called up, a substitute to the starters.
		Run("drag " + Pl + "mcTitulares.mcJugador0.mcImagenJugador " + Pl + "mcNoConvocados.mcJugador10.mcImagenJugador");
		Run("drag " + Pl + "mcSuplentes.mcJugador5.mcImagenJugador " + Pl + "mcTitulares.mcJugador1.mcImagenJugador");
		Assert.Equal("NOVATO16", Text(Pl + "mcTitulares.mcJugador0.txtNombreJugador"));
		Assert.Equal("NOVATO8", Text(Pl + "mcTitulares.mcJugador1.txtNombreJugador"));
		Assert.Equal("MURO", Text(Pl + "mcSuplentes.mcJugador5.txtNombreJugador"));
		Assert.Equal("FLASH", Text(Pl + "mcNoConvocados.mcJugador10.txtNombreJugador"));
		// A starter cannot be sold.
		Run("drag " + Pl + "mcTitulares.mcJugador2.mcImagenJugador " + Pl + "mcVender");
		Assert.True(Game.Shown(m_p, "main.mcPopUp"));
		Assert.Equal(newLocalization.getTextByID(10067), Text("main.mcPopUp.txtMensaje"));
		Run("click main.mcPopUp.botAceptar");

		// Leaving the screen saves the order.
		Menu("mcBotoneraPrincipal.botOpcion0", "PVE");
		int[] order = (int[])ids.Clone();
		order[0] = ids[10];
		order[10] = ids[0];
		order[1] = ids[5];
		order[5] = ids[1];
		Until(() => Ids()[0] == order[0], "grabar_plantilla.jsp");
		Assert.Equal(order, Ids());
		Assert.Equal("NOVATO16", Text("main.mcContenedor.PVE.mcAlineacion.mcTitulares.mcJugador0.txtNombreJugador"));

		Start(true);
		Menu("mcBotoneraPrincipal.botOpcion1", "plantilla");
		Assert.Equal("NOVATO16", Text(Pl + "mcTitulares.mcJugador0.txtNombreJugador"));
		Assert.Equal("NOVATO8", Text(Pl + "mcTitulares.mcJugador1.txtNombreJugador"));
		Assert.Equal("FLASH", Text(Pl + "mcNoConvocados.mcJugador10.txtNombreJugador"));
	}
}

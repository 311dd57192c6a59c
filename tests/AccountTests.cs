/*
 * Scripts the login flow through clicks and typing on the Player from TestGame.Start, then checks
 * the UI, static game state (Stats, newWSDaemon) and the seeded XML accounts in State. LogIn fills
 * both fields, optionally ticks the remember box, and presses enter. Each test then polls with
 * Until until the expected screen appears, and only then asserts. ChooseTeam is internal and
 * returns a Player already on the mode menu, so other tests can start from there. The "Engine"
 * collection keeps xUnit from running these tests in parallel with others in that collection,
 * which matters because Stats, newRoot and the prefs are static.
 */
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

/// The account jobs from the start, typed in against the server stand-in (or canned answers).
[Collection("Engine")]
public class AccountTests
{
	/// <summary>
	/// Each prefix ends with a dot so a child name can be appended directly, e.g. L + "txtUser"
	/// gives "main.mcContenedor.login.txtUser".
	/// </summary>
	const string L = "main.mcContenedor.login.", M = "main.mcContenedor.miniCabecera.", P = "main.mcContenedorPopup.";

	/// <summary>
	/// A null _server gets a new TestGame.Server(); the canned and unreachable cases pass their own
	/// URL. Each field is clicked before typing so the text goes into it. The method returns right
	/// after the enter click, so callers must wait with Until for the answer.
	/// </summary>
	static Player LogIn(string _user, string _pass, string _server = null, bool _remember = false)
	{
		Player p = TestGame.Start(server: _server ?? TestGame.Server());
		p.Run("click " + L + "txtUser", "type " + _user, "click " + L + "txtPass", "type " + _pass);
		if (_remember)
			p.Run("click " + L + "botCheck");
		p.Run("click " + L + "botEntrar");
		return p;
	}

	static string Text(Player _p, string _path)
	{
		return _p.Find(_path).GetComponent<newCharacter>().text;
	}

	/// <summary>
	/// Single throws unless exactly one seeded cuenta has this usuario, so user names in the seed
	/// must be unique.
	/// </summary>
	static XElement Account(string _user)
	{
		return State.Seed.Elements("cuenta").Single(c => (string)c.Attribute("usuario") == _user);
	}

	/// Logs in as ana and chooses her second team: its line-up, cards and wardrobe load, then the modes show.
	internal static Player ChooseTeam()
	{
		Player p = LogIn("ana", "ana1");
		Assert.True(p.Until(() => p.TeamsShown()));
		p.Run("click " + M + "seleccionEQ.mcBotonesEquipos.mcModuloEquipo1");
		// Waits for both team 1002 to be current and a 3D model on mcJugador4, so the line-up has
		// fully loaded before botSeleccionar is pressed.
		Assert.True(p.Until(() => Stats.currentTeam != null && Stats.currentTeam.id == 1002
			&& p.Find(M + "seleccionEQ.mcJugador4").GetComponent<newObject3DGC>().gameObject3d != null));
		p.Run("click " + M + "seleccionEQ.botSeleccionar");
		Assert.True(p.Until(() => p.Shown(M + "modalidadJuego") != null));
		return p;
	}

	[Fact]
	public void LogInListsTheTeams()
	{
		Player p = LogIn("ana", "ana1");
		Assert.True(p.Until(() => p.Shown(M + "seleccionEQ") != null));
		Assert.Equal("HALCONES", Text(p, M + "seleccionEQ.mcBotonesEquipos.mcModuloEquipo0.txtNombreEquipo"));
		Assert.Equal("TIBURONES", Text(p, M + "seleccionEQ.mcBotonesEquipos.mcModuloEquipo1.txtNombreEquipo"));
		Assert.Equal("ANA", Text(p, M + "txtNombreUsuario"));
		Assert.Null(p.Shown(L + "botEntrar"));
	}

	[Theory]
	[InlineData("ana", "mala", 0)]
	[InlineData("", "ana1", 0)]
	[InlineData("dani", "dani1", 2)]
	public void RefusedLogInShowsTheServersError(string _user, string _pass, int _hours)
	{
		Player p = LogIn(_user, _pass);
		Assert.True(p.Until(() => p.Shown("main.mcPopUp") != null));
		// With _hours 0 the message is text 10071. Otherwise text 10179 is formatted with the
		// hours, e.g. dani's row puts 2 in place of {0}.
		string expected = _hours == 0 ? newLocalization.getTextByID(10071) : string.Format(newLocalization.getTextByID(10179), _hours);
		Assert.Equal(expected, Text(p, "main.mcPopUp.txtMensaje"));
		Assert.NotNull(p.Shown(L + "botEntrar"));
		// A refused login must leave no session behind.
		Assert.Equal(newWSDaemon.noneSession, newWSDaemon.session);
	}

	[Fact]
	public void RememberMeLogsInOnTheNextStart()
	{
		Player p = LogIn("ana", "ana1", _remember: true);
		try
		{
			Assert.True(p.Until(() => p.Shown(M + "seleccionEQ") != null));
			// A new game on a new server still shows ana, because the remember choice lives in the
			// prefs, which survive TestGame.Start.
			p = TestGame.Start(server: TestGame.Server());
			Assert.Equal("ana", Text(p, L + "txtUser"));
			Assert.True((bool)p.Find(L + "botCheck").GetComponent<newButton>().userValue);
			p.Run("click " + L + "botEntrar");
			Assert.True(p.Until(() => p.Shown(M + "seleccionEQ") != null));
		}
		finally
		{
			// Cleared in finally so later tests, which start fresh, do not find the login
			// pre-filled even if an assert above failed.
			newPlayerPrefs.setLocal("Remember", 0);
		}
	}

	[Fact]
	public void AnOlderEulaIsShownAndAccepted()
	{
		Player p = LogIn("carla", "carla1");
		Assert.True(p.Until(() => p.Shown(P + "eula.botAceptar") != null));
		Assert.Contains("LICENCE", Text(p, P + "eula.txtEula"));
		p.Run("click " + P + "eula.botAceptar");
		Assert.True(p.Until(() => p.Shown(M + "seleccionEQ") != null));
		Assert.Equal("CASTORES", Text(p, M + "seleccionEQ.mcBotonesEquipos.mcModuloEquipo0.txtNombreEquipo"));
		// Accepting must write the current State.Eula into the account.
		Assert.Equal(State.Eula, (string)Account("carla").Attribute("eula"));
	}

	[Fact]
	public void DecliningTheEulaQuits()
	{
		Player p = LogIn("carla", "carla1");
		Assert.True(p.Until(() => p.Shown(P + "eula.botCancelar") != null));
		// A false result from Run is what this test takes as the game quitting; the account's eula
		// attribute must keep its seeded value.
		Assert.False(p.Run("click " + P + "eula.botCancelar"));
		Assert.Equal("20110101", (string)Account("carla").Attribute("eula"));
	}

	[Fact]
	public void CreateATeamStepByStep()
	{
		Player p = LogIn("bruno", "bruno1");
		// Also waits for enable, since the button can be shown before it is usable.
		Assert.True(p.Until(() => p.Shown(P + "creaEQ1.botSiguiente") != null && p.Shown(P + "creaEQ1.botSiguiente").enable));
		p.Run("click " + P + "creaEQ1.mcPacks.botBastion", "click " + P + "creaEQ1.botSiguiente");
		Assert.True(p.Until(() => p.Shown(P + "creaEQ2") != null));
		p.Run("click " + P + "creaEQ2.txtNombreEquipo", "type LINCES", "click " + P + "creaEQ2.txtSobrenombreEquipo", "type AZULES",
			"click " + P + "creaEQ2.botSiguiente");
		Assert.True(p.Until(() => p.Shown(P + "creaEQ3") != null));
		// Back a step and on again: the name and nickname stay.
		p.Run("click " + P + "creaEQ3.mcSeleccionDiseno.botEquipacion2", "click " + P + "creaEQ3.botVolver");
		Assert.True(p.Until(() => p.Shown(P + "creaEQ2") != null));
		Assert.Equal("LINCES", Text(p, P + "creaEQ2.txtNombreEquipo"));
		Assert.Equal("AZULES", Text(p, P + "creaEQ2.txtSobrenombreEquipo"));
		p.Run("click " + P + "creaEQ2.botSiguiente");
		Assert.True(p.Until(() => p.Shown(P + "creaEQ3") != null));
		p.Run("click " + P + "creaEQ3.botSiguiente");
		Assert.True(p.Until(() => p.Shown(P + "creaEQ4") != null));
		p.Run("click " + P + "creaEQ4.botFinalizar");
		Assert.True(p.Until(() => p.Shown(M + "seleccionEQ") != null));
		Assert.Equal("LINCES", Text(p, M + "seleccionEQ.mcBotonesEquipos.mcModuloEquipo0.txtNombreEquipo"));

		// Checks the first equipo element of bruno's account after creation: its name, nick and
		// shirt, the model ids of its players in order, and a stored logo that starts with the PNG
		// signature bytes.
		XElement t = Account("bruno").Element("equipo");
		Assert.Equal(new[] { "LINCES", "AZULES", "3" }, new[] { "nombre", "nick", "camiseta" }.Select(a => (string)t.Attribute(a)));
		Assert.Equal(new[] { 3, 12, 24, 22, 16 }, t.Elements("jugador").Select(j => State.I(j, "modelo_id")));
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, State.Logos[State.I(t, "id")].Take(4));
	}

	[Theory]
	[InlineData("botUnJugador", "cabecera", Mode.pve)]
	[InlineData("botTutorial", "precargaIngame", Mode.tutorial)]
	[InlineData("botMultijugador", "lobby", Mode.online)]
	public void ChooseATeamAndAMode(string _button, string _movie, Mode _mode)
	{
		Player p = ChooseTeam();
		// The chosen team's cards and clothes must have loaded along with the line-up.
		Assert.Contains(Stats.currentTeam.cards, c => c.id == 2);
		Assert.Contains(Stats.currentTeam.clothes, c => c.id == 1);
		p.Run("click " + M + "modalidadJuego." + _button);
		Assert.Equal(_mode, Stats.gameMode);
		Assert.Contains(_movie, TestGame.Movies());
	}

	[Fact]
	public void MainAgainWithASessionRestoresIt()
	{
		Player p = ChooseTeam();
		// Both values are cleared so that seeing team 1002 and the mode menu again proves the
		// session restored them.
		Stats.gameMode = Mode.tutorial;
		Stats.currentTeam = null;
		// As after a match (preloadGC.goMain).
		newRoot.unloadAllMovies();
		newRoot.loadMovie("main");
		// quickReturn must be set, and the team list must be skipped.
		Assert.True(p.Until(() => Stats.quickReturn && p.Shown(M + "modalidadJuego") != null));
		Assert.Null(p.Shown(M + "seleccionEQ"));
		Assert.Equal(1002u, Stats.currentTeam.id);

		// A refused session: the login, free of the loading veil, logs in again.
		State.Sessions.Clear();
		newRoot.unloadAllMovies();
		newRoot.loadMovie("main");
		Assert.True(p.Until(() => p.Shown(L + "botEntrar") != null));
		// No click on botEntrar follows; the test relies on the trailing \n in the typed text to
		// submit.
		p.Run("click " + L + "txtUser", "type ana", "click " + L + "txtPass", "type ana1\\n");
		Assert.True(p.Until(() => p.TeamsShown()));
	}

	[Fact]
	public void ForgottenPasswordOpensItsPageThroughTheEngine()
	{
		Player p = TestGame.Start();
		// Console output is captured to see what the engine writes. It is restored in finally so a
		// failing Run does not leave later tests writing into this buffer.
		System.IO.TextWriter console = System.Console.Out;
		System.IO.StringWriter output = new System.IO.StringWriter();
		System.Console.SetOut(output);
		try
		{
			p.Run("click " + L + "botOlvidado", "click main.mcPopUp.botAceptar");
		}
		finally
		{
			System.Console.SetOut(console);
		}
		Assert.Contains("OpenURL " + newLocalization.getTextByID(10134), output.ToString());
	}

	[Theory]
	[InlineData(null, 10088)]
	[InlineData("HTTP 500", 10088)]
	[InlineData("-20|Version antigua", 10089)]
	[InlineData("error=-30;descripcion=Cuenta bloqueada", 10128)]
	public void LogInErrorsShowTheirText(string _answer, int _text)
	{
		// A null answer points the login at TestGame.FreeURL() rather than the canned server; both
		// this case and "HTTP 500" expect text 10088.
		string server = _answer == null ? TestGame.FreeURL() : TestGame.CannedServer();
		TestGame.Canned["/publicWS/login.jsp"] = _answer ?? "";
		Player p = LogIn("ana", "ana1", server);
		Assert.True(p.Until(() => p.Shown("main.mcPopUp") != null));
		Assert.Equal(newLocalization.getTextByID(_text), Text(p, "main.mcPopUp.txtMensaje"));
	}

	[Fact]
	public void AnUnreadableLineUpLeavesNoTeamChosen()
	{
		TestGame.Canned["/publicWS/login.jsp"] = "idsesion=s1;idUsuario=9;eula=20991231;equipos={7};equiposNombre={Uno Dos};jugados={0};ganados={0};"
			+ "equiposNivel={1};equiposPowerplay={5};lobbys={};nickUsuario=Terrores;reputacionUsuario=1;bitoones=0";
		// The line-up request gets an answer that is not in the form the game reads.
		TestGame.Canned["/publicWS/datos_equipo_alineacion.jsp"] = "<html><body>502 Bad Gateway";
		Player p = LogIn("eva", "eva1", TestGame.CannedServer());
		Assert.True(p.Until(() => p.Shown(M + "seleccionEQ") != null));
		Assert.Equal("TERRORES", Text(p, M + "txtNombreUsuario"));	// "error" inside a value is no error
		p.Run("click " + M + "seleccionEQ.mcBotonesEquipos.mcModuloEquipo0");
		// The line-up's answer hides the old players; nothing new comes of it.
		Assert.True(p.Until(() => p.Shown(M + "seleccionEQ.mcJugador0") == null));
		// One more frame lets anything still pending from that answer run before currentTeam is
		// checked.
		p.Frames(1);
		Assert.Null(Stats.currentTeam);
		// The team name from equiposNombre "Uno Dos" shows as "UNO".
		Assert.Equal("UNO", Text(p, M + "seleccionEQ.mcBotonesEquipos.mcModuloEquipo0.txtNombreEquipo"));
	}
}

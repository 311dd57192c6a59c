/*
 * Game wraps TestGame for these tests. Start keeps the server URL in the static Web so a restart
 * can reuse the same server state. Until advances frames with a real-time limit. Shown checks
 * visibility up the parent chain. ToMenus and Choose script the login and team choice up to the
 * single-player home. Each ManageTests test calls Start, then drives the header menus by clicks
 * and drags and checks the UI, Stats.currentTeam and the server's XML through State, reading under
 * State.Lock. Slot finds an item by its userValue so tests do not depend on list positions. One
 * test posts to the shop over HTTP directly; the last one uses LobbyGame and RawClient.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

/// The game against the server stand-in, both in this process.
static class Game
{
	/// <summary>
	/// The URL of the server in use; null until the first Start, and kept across starts that pass
	/// _keepState.
	/// </summary>
	public static string Web;

	/// Starts the game against the server stand-in, its state afresh from the seed unless _keepState (a restart
	/// of the game alone); its frames in real time if asked.
	public static Player Start(TextWriter _out, bool _keepState = false, bool _realTime = false)
	{
		// With _keepState the previous server is reused, so a restarted game sees what was saved,
		// such as the line-up. If no server exists yet, one is made anyway.
		if (!_keepState || Web == null)
			Web = TestGame.Server();
		return TestGame.Start(_out, Web, _realTime);
	}

	/// Runs frames until the condition holds (at most 20 s of real time), then a few more.
	public static void Until(Player _p, Func<bool> _done, string _what)
	{
		// Advances 0.1 s of frames per loop until _done holds or 20 s of wall-clock time pass. The
		// assert calls _done again so a last-moment success still counts. Its message carries
		// _p.Show() for diagnosis.
		DateTime end = DateTime.Now.AddSeconds(20);
		while (!_done() && DateTime.Now < end)
			_p.Frames(0.1f);
		Assert.True(_done(), _what + " never came:\n" + _p.Show());
		// Extra frames let follow-up work from the same answer settle before the caller asserts.
		_p.Frames(0.3f);
	}

	/// <summary>
	/// An object counts as shown only if it is found, active, and every newCharacter from it up
	/// through its parents is visible; one hidden ancestor hides it. Without a newCharacter the
	/// loop does not run, and active alone decides.
	/// </summary>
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
		Choose(_p);
	}

	/// From the team choice: her first team and single player.
	public static void Choose(Player _p)
	{
		Until(_p, () => _p.TeamsShown(), "team choice");
		_p.Run("click main.mcContenedor.miniCabecera.seleccionEQ.mcBotonesEquipos.mcModuloEquipo0");
		// Selecting before the line-up has loaded could pick a half-loaded team, so this waits for
		// team 1001.
		Until(_p, () => _p.TeamLoaded(1001), "her first team's line-up");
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
	/// <summary>
	/// Collects the game's output for the whole test and is passed to every Start, restarts
	/// included.
	/// </summary>
	readonly StringWriter m_out = new StringWriter();
	Player m_p;

	/// <summary>
	/// Reaches the single-player home. _keepState true keeps the same server so earlier saves are
	/// still there.
	/// </summary>
	void Start(bool _keepState = false)
	{
		m_p = Game.Start(m_out, _keepState);
		Game.ToMenus(m_p);
	}

	void Run(string _command) { m_p.Run(_command); }
	void Until(Func<bool> _done, string _what) { Game.Until(m_p, _done, _what); }
	void UntilShown(string _path) { Until(() => Game.Shown(m_p, _path), _path); }
	/// <summary>
	/// Asserts the object exists, with a scene dump in the message, then returns its component;
	/// that component can still be null if the object has no T.
	/// </summary>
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
	/// <summary>
	/// Reads take State.Lock because the server runs in this process and may change the XML while
	/// the game runs.
	/// </summary>
	static int Attr(XElement _e, string _name) { lock (State.Lock) return State.I(_e, _name); }
	static int[] Ids() { lock (State.Lock) return Team.Elements("jugador").Select(j => State.I(j, "id")).ToArray(); }

	[Fact]
	public void LineUpIsDraggedSavedAndShownAfterARestart()
	{
		Start();
		// The server's player order is captured before any drag, to build the expected order
		// below.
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
		// The two drags swap index 0 with 10 and index 1 with 5. The expected order is the
		// original with those two pairs exchanged.
		int[] order = (int[])ids.Clone();
		order[0] = ids[10];
		order[10] = ids[0];
		order[1] = ids[5];
		order[5] = ids[1];
		// Waits on the first entry, since the save arrives asynchronously, then compares the whole
		// order.
		Until(() => Ids()[0] == order[0], "grabar_plantilla.jsp");
		Assert.Equal(order, Ids());
		Assert.Equal("NOVATO16", Text("main.mcContenedor.PVE.mcAlineacion.mcTitulares.mcJugador0.txtNombreJugador"));

		// Restarts the game on the same server, so the line-up must come back from what was saved.
		Start(true);
		Menu("mcBotoneraPrincipal.botOpcion1", "plantilla");
		Assert.Equal("NOVATO16", Text(Pl + "mcTitulares.mcJugador0.txtNombreJugador"));
		Assert.Equal("NOVATO8", Text(Pl + "mcTitulares.mcJugador1.txtNombreJugador"));
		Assert.Equal("FLASH", Text(Pl + "mcNoConvocados.mcJugador10.txtNombreJugador"));
	}

	[Fact]
	public void EquipClothesTattooTalentAndCards()
	{
		Start();
		Menu("mcBotoneraPrincipal.botOpcion2", "equipar");
		const string Eq = "main.mcContenedor.equipar.";
		teamDescriptor.playerDescriptor flash = Stats.currentTeam.players[0];
		// Both values are read before equipping, to check the wristband's +5 and -2 afterwards.
		int t2 = flash.values[0], agresividad = flash.values[3];
		Assert.Equal(t2.ToString(), Text(Eq + "mcJugadorSeleccionado.mcHabilidades.mcBarra0.txtValor"));

		// Wristband 8 (+5 two-pointers, -2 aggression) goes on the free wristband slot.
		Run("drag " + Slot<objectGC>(Eq + "mcPestanas.mcItems", "mcObjetoIndicador", ".mcObjeto", 8) + " " + Eq + "mcFondoJugador");
		Assert.Equal(8, flash.inUse[4]);
		Assert.Equal(t2 + 5, flash.values[0]);
		Assert.Equal(agresividad - 2, flash.values[3]);
		Assert.Equal((t2 + 5).ToString(), Text(Eq + "mcJugadorSeleccionado.mcHabilidades.mcBarra0.txtValor"));
		Assert.Equal(8, Get<objectGC>(Eq + "mcJugadorSeleccionado.mcObjetosUsados.mcObjeto4").userValue);
		// Shoes 5 dropped on the second player's card go on him, and are sent for him, not for the one selected.
		teamDescriptor.playerDescriptor second = Stats.currentTeam.players[1];
		Run("drag " + Slot<objectGC>(Eq + "mcPestanas.mcItems", "mcObjetoIndicador", ".mcObjeto", 5) + " " + Eq + "mcPlantilla.mcJugador1");
		Assert.Equal(5, second.inUse[6]);
		// The client's inUse index is one below the server's slot number: inUse[6] goes to slot7,
		// as inUse[4] goes to slot5 and inUse[0] to slot1 below. The wait also covers the loading
		// veil going away.
		Until(() => Attr(Jugador(second.id), "slot7") == 5 && !Game.Shown(m_p, "main.mcLoading"), "vestir.jsp");

		// The removal card on the player opens quitarTatoo; his first tattoo (cloth 1) goes.
		Run("click " + Eq + "mcPestanas.botCartasManager");
		Run("drag " + Slot<cardGC>(Eq + "mcPestanas.mcCartas", "mcCartaIndicador", ".mcCarta", 10003) + " " + Eq + "mcFondoJugador");
		UntilShown(Pop + "quitarTatoo");
		Run("click " + Pop + "quitarTatoo.mcTatoo1.botQuitar");
		Until(() => m_p.Find(Pop + "quitarTatoo") == null, "quitar_tatuaje.jsp");
		Assert.Equal(0, flash.inUse[0]);
		Assert.Equal(0, Attr(Jugador(101), "slot1"));
		// The removal card is used up, so none of card 10003 is held.
		Assert.Equal(0, State.Held(Team, "carta", 10003));

		// A talent of his model he lacks, at its cost.
		Run("click " + Eq + "mcPuntosTalento.botAsignarTalento");
		UntilShown(Pop + "asignarTalento");
		// Takes the first of the ten talent slots that has an onRelease handler, i.e. the first
		// one that can be clicked.
		string talento = Enumerable.Range(0, 10).Select(i => Pop + "asignarTalento.mcTalentos.mcTalento" + i).First(t => Get<talentGC>(t).onRelease != null);
		int id = (int)Get<talentGC>(talento).userValue, coste = Get<talentGC>(talento).talentDescriptor.coste;
		Run("click " + talento);
		Run("click main.mcPopUp.botAceptar");
		Until(() => m_p.Find(Pop + "asignarTalento") == null, "asignarTalento.jsp");
		// The test expects four points before the purchase, e.g. a cost of 1 leaves "3" on screen
		// and on the team.
		Assert.Equal((4 - coste).ToString(), Text(Eq + "mcPuntosTalento.txtPuntosTalento"));
		Assert.Equal(4 - coste, Attr(Team, "puntos_talento"));
		Assert.Equal(id, Attr(Jugador(101), "talento2"));
		Assert.Equal(id, flash.talents[1]);

		// Leaving sends what he wears.
		Menu("mcBotoneraPrincipal.botOpcion3", "cartas");
		// The wristband is sent only when leaving the screen, so the test waits for slot5 to reach
		// the server.
		Until(() => Attr(Jugador(101), "slot5") == 8, "vestir.jsp");

		// Cards: one held card 1 into quarter 2; the other one is refused there.
		const string Ca = "main.mcContenedor.cartas.";
		// Drop targets are 0-based on the client and 1-based on the server: mcCuarto1.mcDrop1 is
		// saved below as slot_q2_2.
		Run("drag " + Slot<cardGC>(Ca + "mcMisCartas", "mcCarta", ".mcCarta", 1) + " " + Ca + "mcCuarto1.mcDrop1");
		Assert.Equal(1, Get<cardGC>(Ca + "mcCuarto1.mcCarta1").userValue);
		Run("drag " + Slot<cardGC>(Ca + "mcMisCartas", "mcCarta", ".mcCarta", 1) + " " + Ca + "mcCuarto1.mcDrop2");
		Assert.True(Game.Shown(m_p, "main.mcPopUp"));
		Assert.Equal(newLocalization.getTextByID(10205), Text("main.mcPopUp.txtMensaje"));
		Run("click main.mcPopUp.botAceptar");
		// The refused second copy must leave mcCarta2 empty.
		Assert.Equal(0, Get<cardGC>(Ca + "mcCuarto1.mcCarta2").userValue);
		Menu("mcBotoneraPrincipal.botOpcion0", "PVE");
		Until(() => Attr(Team.Element("mazo"), "slot_q2_2") == 1, "grabar_mazo.jsp");
		Assert.Equal(1, State.Held(Team, "carta", 1));
		// slot_q2_1 keeps its existing card 5.
		Assert.Equal(5, Attr(Team.Element("mazo"), "slot_q2_1"));
	}

	/// <summary>
	/// Bitoones are checked on the account (the team's parent) and puntos on the team. The header
	/// texts must match Utils.currency for the same amounts.
	/// </summary>
	void Balances(int _bitoones, int _puntos)
	{
		Assert.Equal(_bitoones, Attr(Team.Parent, "bitoones"));
		Assert.Equal(_puntos, Attr(Team, "puntos"));
		Assert.Equal(Utils.currency(_bitoones, Coins.Bitoons, true), Text(Cab + "txtPrineren"));
		Assert.Equal(Utils.currency(_puntos, Coins.Duddies, true), Text(Cab + "txtDuddies"));
	}

	/// Confirms the purchase or sale shown and waits for the confirmation to go.
	void Confirm()
	{
		Assert.True(Game.Shown(m_p, "main.mcConfirmacion"), m_p.Show());
		Run("click main.mcConfirmacion.botAceptar");
		// Also waits for the loading veil, so the server's answer has been applied before the
		// caller asserts.
		Until(() => !Game.Shown(m_p, "main.mcConfirmacion") && !Game.Shown(m_p, "main.mcLoading"), "the shop's answer");
	}

	[Fact]
	public void ShopBuysClothesPackAndPlayerSellsACardAndRefusesWhatMoneyDoesNotCover()
	{
		Start();
		// Running totals, from 5000 bitoones: the player 1100 leaves 3900, two tattoos at 100
		// leave 3700, and the pack at 300 leaves 3400. Puntos stay at 800 until the sale.
		Balances(5000, 800);
		Run("click " + Cab + "botTienda");
		const string Ti = Pop + "tienda.", Mod = Ti + "mcContenedor.moduloJugadores.";
		UntilShown(Ti + "mcContenedor.moduloJugadores");
		// The shop hides the header while open.
		Assert.False(Game.Shown(m_p, "main.mcCabecera.cabecera"));

		// Player model 6 (school 6) for 1100 bitoons.
		Run("click " + Mod + "mcEscuelas.botEscuela5");
		Run("click " + Mod + "mcBitoons.botComprar");
		Confirm();
		// The new player is appended, so it is found at index 11 once there are 12.
		Until(() => Stats.currentTeam.players.Length == 12, "the new player");
		Assert.Equal(6, Stats.currentTeam.players[11].modelID);
		Assert.Equal(6, Attr(Team.Elements("jugador").Last(), "modelo_id"));
		Assert.Equal(Utils.currency(3900, Coins.Bitoons, true), Text(Ti + "txtBitoonsUsuario"));

		// Two of tattoo 1 (collection 1) at 100 each.
		Run("click " + Ti + "mcBotonera.botEquipacion");
		Run("click " + Slot<selectableItemGC>(Mod + "mcEquipaciones", "mcEquipacion", "", 1));
		Run("click " + Mod + "mcBitoons.botComprar");
		// One press of the plus button raises the quantity to 2, and the price shown doubles to
		// 200.
		Run("click main.mcConfirmacion.mcCantidadCompra.botMas");
		Assert.Equal(Utils.currency(200, Coins.Bitoons, false), Text("main.mcConfirmacion.mcCantidadCompra.mcPrecio.txtPrecio"));
		Confirm();
		Assert.Equal(2, State.Held(Team, "ropa", 1));
		Assert.Equal(2, Stats.currentTeam.clothes.Find(c => c.id == 1).count);

		// Pack 1 for 300: packCartas shows the six cards got.
		Run("click " + Ti + "mcBotonera.botCartas");
		// The pack is the item whose userValue is -1.
		Run("click " + Slot<selectableItemGC>(Mod + "mcCartas", "mcPack", "", -1));
		Run("click " + Mod + "mcBitoons.botComprar");
		Confirm();
		UntilShown(Pop + "packCartas");
		int[] got = Enumerable.Range(0, 6).Select(i => (int)Get<bigCardGC>(Pop + "packCartas.mcCarta" + i).userValue).ToArray();
		// The six cards shown must be exactly packCartasGC.m_cartas, and the server must hold each
		// one.
		Assert.Equal(packCartasGC.m_cartas, got);
		Assert.All(got, c => Assert.True(State.Held(Team, "carta", c) > 0));
		Run("click " + Pop + "packCartas.botAceptar");
		Run("click " + Ti + "botCerrar");
		UntilShown("main.mcCabecera.cabecera");
		Balances(3400, 800);

		// Card 4 sold from the deck screen: a tenth of its 6 points.
		Menu("mcBotoneraPrincipal.botOpcion3", "cartas");
		int held = State.Held(Team, "carta", 4);
		Run("drag " + Slot<cardGC>("main.mcContenedor.cartas.mcMisCartas", "mcCarta", ".mcCarta", 4) + " main.mcContenedor.cartas.mcVender");
		Confirm();
		Assert.Equal(held - 1, State.Held(Team, "carta", 4));
		// The sale of card 4 is expected to add one puntos, from 800 to 801.
		Balances(3400, 801);

		// Money spent elsewhere meanwhile: the server refuses the next purchase and the code says so.
		lock (State.Lock)
			Team.Parent.SetAttributeValue("bitoones", 50);
		Run("click " + Cab + "botTienda");
		UntilShown(Ti + "mcContenedor.moduloJugadores");
		Run("click " + Ti + "mcBotonera.botEquipacion");
		Run("click " + Slot<selectableItemGC>(Mod + "mcEquipaciones", "mcEquipacion", "", 1));
		Run("click " + Mod + "mcBitoons.botComprar");
		Run("click main.mcConfirmacion.botAceptar");
		Until(() => Game.Shown(m_p, "main.mcPopUp"), "the refusal");
		Assert.Equal(string.Format(newLocalization.getTextByID(10188), -7), Text("main.mcPopUp.txtMensaje"));
		Assert.Equal(2, State.Held(Team, "ropa", 1));
		Assert.Equal(50, Attr(Team.Parent, "bitoones"));
		Run("click main.mcPopUp.botAceptar");
		// Accepting that refusal leads back to the login.
		UntilShown("main.mcContenedor.login");
	}

	[Fact]
	public void OptionsWithParentalControlAndTheExitWindow()
	{
		Start();
		const string Op = Pop + "opciones.", Cp = Op + "mcControlParental.";
		bool chat = Stats.chatOn;
		Run("click " + Cab + "botOpciones");
		UntilShown(Pop + "opciones");
		Run("click " + Op + "botControlParental");
		Assert.True(Game.Shown(m_p, Op + "mcControlParental"));
		Run("click " + Cp + "txtNewPass");
		Run("type 1234");
		Run("click " + Cp + "txtConfirmPass");
		Run("type 1234");
		Run("click " + Cp + "botCheckChat");
		Run("click " + Cp + "botAceptar");
		Assert.False(Game.Shown(m_p, Op + "mcControlParental"));
		// The parental password is stored as the SHA-1 of what was typed, not as the text itself.
		Assert.Equal(newCrypt.Sha1("1234"), PlayerPrefs.GetString("parentalPass"));
		Assert.Equal(!chat, Stats.chatOn);
		Run("click " + Op + "botAceptar");
		Until(() => m_p.Find(Pop + "opciones") == null, "options closed");
		// Chat is written to the prefs only when the options are accepted; it is then reset so
		// later tests see the original setting.
		Assert.Equal(chat ? 0 : 1, PlayerPrefs.GetInt("chatOn"));
		PlayerPrefs.SetInt("chatOn", chat ? 1 : 0);

		// The exit window: closed, then back to the team and mode choice, then quitting.
		Run("click " + Cab + "botSalir");
		Assert.True(Game.Shown(m_p, "main.mcVentanaSalir"));
		Run("click main.mcVentanaSalir.botCerrar");
		Assert.False(Game.Shown(m_p, "main.mcVentanaSalir"));
		Run("click " + Cab + "botSalir");
		Run("click main.mcVentanaSalir.botVolver");
		// Going back unloads the header and PVE screen and returns to the team and mode choice.
		Until(() => m_p.Find("main.mcCabecera.cabecera") == null && Game.Shown(m_p, "main.mcContenedor.miniCabecera"), "the mode menu");
		Assert.Null(m_p.Find("main.mcContenedor.PVE"));
		Game.Choose(m_p);
		Run("click " + Cab + "botSalir");
		// Nothing has asked to quit yet; the following Run returning false is what the test
		// expects from exiting.
		Assert.False(Application.quitRequested);
		Assert.False(m_p.Run("click main.mcVentanaSalir.botSalir"));
	}

	[Fact]
	public void StatisticsAndBothTrophyTabs()
	{
		Start();
		Menu("mcBotoneraPrincipal.botOpcion1", "plantilla");
		Menu("mcBotoneraSecundaria.botOpcion1", "estadisticas");
		const string Es = "main.mcContenedor.estadisticas.";
		// Polls until the statistics answer has built 11 rows.
		Until(() => m_p.Find(Es.TrimEnd('.')).GetComponentsInChildren<datosFilaGC>().Length == 11, "estadisticas.jsp");
		datosFilaGC flash = m_p.Find(Es.TrimEnd('.')).GetComponentsInChildren<datosFilaGC>().First(r => r.getChildByName("txtNombre").text == "FLASH");
		Assert.Equal("300", flash.getChildByName("txtV1").text);
		Assert.Equal("50%", flash.getChildByName("txtV3").text);
		Assert.Equal("3.4", flash.getChildByName("txtV12").text);
		Assert.Equal("400", Text(Es + "mcTotales.txtV1"));
		Assert.Equal("84.0", Text(Es + "mcTotales.txtV14"));

		Menu("mcBotoneraSecundaria.botOpcion2", "trofeos");
		const string Tr = "main.mcContenedor.trofeos.";
		UntilShown(Tr + "mcTrofeos.contenedor.mcTrofeo1");
		Assert.Equal(Utils.getWeeklyByID(1), Text(Tr + "mcTrofeos.contenedor.mcTrofeo0.txtNombreTrofeo"));
		// Trophy counts are shown with two digits, e.g. 2 as "02".
		Assert.Equal("02", Text(Tr + "mcTrofeos.contenedor.mcTrofeo0.txtCantidad"));
		Assert.Equal(Utils.getWeeklyByID(2), Text(Tr + "mcTrofeos.contenedor.mcTrofeo1.txtNombreTrofeo"));
		Assert.False(Game.Shown(m_p, Tr + "mcTrofeos.contenedor.mcTrofeo2"));
		Run("click " + Tr + "mcTrofeos.contenedor.botTrofeo1");
		Assert.Equal(Utils.getWeeklyByID(2), Text(Tr + "mcTrofeos.mcGranTrofeo.txtNombreTrofeo"));
		Assert.Equal("01", Text(Tr + "mcCantidad.txtCantidad"));
		// The second tab shows the other trophies and hides the first list; going back to tab 0
		// shows it again.
		Run("click " + Tr + "moduloPestanias.botTab1");
		Assert.True(Game.Shown(m_p, Tr + "mcOtrosTrofeos.contenedor.mcTrofeo0"));
		Assert.False(Game.Shown(m_p, Tr + "mcTrofeos"));
		Assert.Equal("COPA DE INVIERNO", Text(Tr + "mcOtrosTrofeos.contenedor.mcTrofeo0.txtNombreTrofeo"));
		Assert.Equal("COPA DE INVIERNO", Text(Tr + "mcOtrosTrofeos.mcGranTrofeo.txtNombreTrofeo"));
		Assert.False(Game.Shown(m_p, Tr + "mcOtrosTrofeos.contenedor.mcTrofeo1"));
		Run("click " + Tr + "moduloPestanias.botTab0");
		Assert.True(Game.Shown(m_p, Tr + "mcTrofeos.contenedor.mcTrofeo1"));
	}

	/// The shop's rules on the server: units times the price in the coin chosen (bitoones from the account,
	/// puntos from the team), sales at a tenth of the puntos price, and what the balance or stock does not
	/// cover refused with nothing changed.
	[Fact]
	public void ShopPricesAndRefusalsOnTheServer()
	{
		Game.Start(m_out);
		HttpClient http = new HttpClient();
		Func<string, string[], string> call = (_path, _form) =>
		{
			// _form is read as key, value pairs: element 2i is a name and 2i+1 its value.
			FormUrlEncodedContent form = new FormUrlEncodedContent(Enumerable.Range(0, _form.Length / 2).ToDictionary(i => _form[2 * i], i => _form[2 * i + 1]));
			return http.PostAsync(Game.Web + "GAME" + _path, form).Result.Content.ReadAsStringAsync().Result;
		};
		// The session id is the value of the first key=value pair in the login answer, e.g.
		// "idsesion=s1;..." gives "s1". The password is sent as its SHA-1.
		string session = call("/publicWS/login.jsp", new[] { "user", "ana", "pass", newCrypt.Sha1("ana1"), "version", "4000" }).Split(';')[0].Split('=')[1];
		// Every shop call adds equipo_id 1001 first and carries the session in the path after
		// ";jsessionid=".
		Func<string, string[], string> shop = (_what, _form) => call("/tiendaWS/" + _what + ".jsp;jsessionid=" + session, new[] { "equipo_id", "1001" }.Concat(_form).ToArray());

		// Card 8: 900 bitoones or 9 puntos a unit.
		Assert.Equal("credito=3200;puntos=800", shop("comprar", new[] { "unidades", "2", "moneda", "0", "objeto_tipo", "5", "objeto_id", "8" }));
		Assert.Equal("credito=3200;puntos=773", shop("comprar", new[] { "unidades", "3", "moneda", "1", "objeto_tipo", "5", "objeto_id", "8" }));
		Assert.Equal(5, State.Held(Team, "carta", 8));
		Assert.Equal("credito=3200;puntos=777", shop("vender", new[] { "unidades", "4", "moneda", "1", "objeto_tipo", "5", "objeto_id", "8" }));
		Assert.StartsWith("-7|", shop("comprar", new[] { "unidades", "4", "moneda", "0", "objeto_tipo", "5", "objeto_id", "8" }));
		Assert.StartsWith("-8|", shop("vender", new[] { "unidades", "2", "moneda", "1", "objeto_tipo", "5", "objeto_id", "8" }));
		Assert.Equal(1, State.Held(Team, "carta", 8));
		Assert.Equal(3200, Attr(Team.Parent, "bitoones"));
		Assert.Equal(777, Attr(Team, "puntos"));
	}

	/// Online: the matches in play (their count on the home screen and the list behind it) and the team of
	/// another user in the lobby chat.
	[Fact]
	public void MatchesInPlayAndAnotherUsersTeam()
	{
		// The server is started first so the matches below are seeded into its fresh state; the
		// lock keeps the server from reading them half-made.
		TestGame.Server();
		lock (State.Lock)
		{
			State.Matches.Clear();
			State.Match m = State.NewMatch(1002, 19449, 2, 0);
			m.puntos1 = 31;
			m.puntos2 = 40;
			m.estado = 2;
			State.NewMatch(1003, 19452, 2, 0).puntos1 = 8;
		}
		// Both are disposed at the end of the block even when an assert fails.
		using (LobbyGame g = new LobbyGame())
		using (RawClient carla = new RawClient().Join(RawClient.Carla, 1003))
		{
			m_p = g.p;
			// The count is shown with four digits, here 2 matches as "0002".
			Until(() => Text(LobbyGame.Partidos + "txtPartidosEnCurso") == "0002", "consultar_numero_partidos_en_juego.jsp");
			Run("click " + LobbyGame.Partidos + "botWBCLive");
			const string Pa = Pop + "partidos.";
			UntilShown(Pa + "mcPartido1");
			Assert.Equal("Tiburones", Text(Pa + "mcPartido0.txtLocal"));
			Assert.Equal("Lobos", Text(Pa + "mcPartido0.txtVisitante"));
			Assert.Equal("31", Text(Pa + "mcPartido0.txtMarcadorLocal"));
			Assert.Equal("40", Text(Pa + "mcPartido0.txtMarcadorVisitante"));
			Assert.Equal("3", Text(Pa + "mcPartido0.txtCuarto"));
			// The visitor's 40 beats the local 31, so only the visitor's mark is shown.
			Assert.True(Game.Shown(m_p, Pa + "mcPartido0.mcMarcador.mcGanaVisitante"));
			Assert.False(Game.Shown(m_p, Pa + "mcPartido0.mcMarcador.mcGanaLocal"));
			Assert.Equal("Castores", Text(Pa + "mcPartido1.txtLocal"));
			Assert.False(Game.Shown(m_p, Pa + "mcPartido2"));
			Run("click " + Pa + "botCerrar");
			Until(() => m_p.Find(Pop + "partidos") == null, "the list closed");

			// Carla's row (the last one made: she came in last), her info, her team.
			Until(() => chatGC.getUserByID(carla.id) != null, "carla listed");
			Run("click " + LobbyGame.Chat + "mcContenedorUsers._sprite");
			Assert.True(Game.Shown(m_p, LobbyGame.Chat + "mcInfo"));
			Run("click " + LobbyGame.Chat + "mcInfo.botVerEquipo");
			const string Ve = Pop + "verEquipo.";
			UntilShown(Pop + "verEquipo");
			Assert.Equal("CASTORES", Text(Ve + "txtNombreEquipo").ToUpper());
			Assert.Equal("VERDES", Text(Ve + "txtSobrenombreEquipo").ToUpper());
			Assert.Equal("4", Text(Ve + "txtPartidosJugados"));
			// Nothing of ana's own players is on the screen; each slot shows carla's player on the big card.
			string[] carlas = { "FLASH", "RAYO", "TORRE", "ZURDO", "ROCA" };
			// Nicks of ana's players that carla's team lacks; none of them may appear in any text
			// of the verEquipo popup.
			string[] anas = Stats.currentTeam.players.Select(p => p.modelDescriptor.nick.ToUpper()).Except(carlas).ToArray();
			Assert.NotEmpty(anas);
			string[] shown = m_p.Find(Pop + "verEquipo").GetComponentsInChildren<newText>().Select(t => t.text.ToUpper()).ToArray();
			Assert.Empty(shown.Intersect(anas));
			Assert.Equal("FLASH", Text(Ve + "txtNombreJugador"));
			// Clicking each of the five slots in turn must show carla's players in this order.
			Assert.Equal(carlas, Enumerable.Range(0, 5).Select(i => { Run("click " + Ve + "mcPlantilla.mcJugador" + i); return Text(Ve + "txtNombreJugador"); }));
			Run("click " + Ve + "botCerrar");
			Until(() => m_p.Find(Pop + "verEquipo") == null, "the team closed");
		}
	}
}

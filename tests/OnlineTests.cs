using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// The other player of an online match: the player stand-in in a process of its own (the game's state is static),
/// on a copy of the game's data whose config.ini points at the test's server. It reads commands from its standard
/// input and prints its screen there; meanwhile the game of this process runs on (both keep the wall clock).
class OtherPlayer : IDisposable
{
	readonly Player m_game;
	readonly Process m_p;
	readonly StringBuilder m_out = new StringBuilder();
	public readonly string dir = Path.Combine(Path.GetTempPath(), "online" + Guid.NewGuid().ToString("N"));

	public OtherPlayer(Player _game, string _web)
	{
		m_game = _game;
		foreach (string f in Directory.GetFiles(Application.dataPath, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(dir, "Assets", Path.GetRelativePath(Application.dataPath, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		File.WriteAllText(Path.Combine(dir, "Assets", "Data", "config.ini"), "baseURL=" + _web + "GAME\nmediaURL=" + _web + "media\n");
		ProcessStartInfo i = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
			{ RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = dir };
		i.Environment["ASSETS_PATH"] = Path.Combine(dir, "Assets");
		m_p = Process.Start(i);
		m_p.OutputDataReceived += (s, e) => { lock (m_out) m_out.AppendLine(e.Data); };
		m_p.ErrorDataReceived += (s, e) => { };
		m_p.BeginOutputReadLine();
		m_p.BeginErrorReadLine();
	}

	public void Run(params string[] _lines)
	{
		foreach (string l in _lines)
			m_p.StandardInput.WriteLine(l);
		m_p.StandardInput.Flush();
	}

	/// Its screen (the command after "show" is none: its "unknown command" line ends the screen).
	public string Screen()
	{
		lock (m_out) m_out.Clear();
		Run("show", "end");
		m_game.Until(() => { lock (m_out) return m_out.ToString().Contains("unknown command: end"); });
		lock (m_out) return m_out.ToString();
	}

	/// Once its screen shows the text and no loading veil, which takes the clicks (within a minute), types the
	/// commands; the screen it showed.
	public string When(string _text, params string[] _commands)
	{
		string s = null;
		Stopwatch sw = Stopwatch.StartNew();
		while (!(s = Screen()).Contains(_text) || s.Contains("\n  mcLoading"))
			Assert.True(sw.Elapsed.TotalSeconds < 60, "the other player never showed " + _text + ":\n" + s);
		Run(_commands);
		return s;
	}

	/// What its log files say (they lie beside its data).
	public string Log()
	{
		return string.Concat(Directory.GetFiles(dir, "WARFILE_*.txt").Select(f => { using (StreamReader r = new StreamReader(new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))) return r.ReadToEnd(); }));
	}

	public void Dispose()
	{
		if (!m_p.HasExited)
			m_p.Kill();
		m_p.WaitForExit();
		Directory.Delete(dir, true);
	}
}

/// Online matches: this process plays ana (Halcones, side 0) and the other player carla (Castores, side 1) against
/// the server stand-in in this process (web service, lobby and match server).
[Collection("Engine")]
public class OnlineTests
{
	const string L = "main.mcContenedor.login.", M = "main.mcContenedor.miniCabecera.", I = "main.mcContenedor.inicio.",
		G = "precargaIngame.mcContenedor.", IG = G + "inGame.";
	static readonly Stopwatch s_clock = Stopwatch.StartNew();

	static string Text(Player p, string path)
	{
		return p.Find(path).GetComponent<newCharacter>().text;
	}

	static void Until(Player p, Func<bool> done, string what, float seconds = 30)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (!done() && sw.Elapsed.TotalSeconds < seconds)
			Drive(p);
		Assert.True(done(), what + ":\n" + p.Show());
	}

	/// Ana's side by keys: her jumper wins the tip-off (D 0.3-0.7 s into his wait), her throw-ins go in (S), the
	/// player with the ball sprints (W) at the basket his team attacks and shoots from inside the three-point line,
	/// releasing D at the best time of his jump.
	internal static void Drive(Player p)
	{
		if (BasketTeam.me != null && BasketTeam.me.onControl != null && BasketTeam.me.onControl.stateMachine.current == PlayerJumpBallWait.instance)
		{
			p.Frames(0.4f);
			p.Run("key D");
		}
		BasketPlayer b = BasketCourt.ball == null ? null : BasketCourt.ball.owner;
		bool mine = b != null && b.team == BasketTeam.me, play = MatchManager.instance != null && MatchManager.instance.stateMachine.current == MatchPlay.instance;
		Vector3 d = mine ? b.team.attackBasket.position - b.position : Vector3.zero;
		bool run = mine && play && new Vector2(d.x, d.z).magnitude > 7.5f;
		Input.SetKey(KeyCode.W, run);
		Input.SetKey(KeyCode.LeftArrow, run && d.x > 0.3f);
		Input.SetKey(KeyCode.RightArrow, run && d.x < -0.3f);
		Input.SetKey(KeyCode.DownArrow, run && d.z > 0.3f);
		Input.SetKey(KeyCode.UpArrow, run && d.z < -0.3f);
		if (mine && !play && MatchManager.instance.stateMachine.current != MatchTimeOut.instance)
			p.Run("key S");
		else if (mine && !run)
		{
			// D is held until the shooter's jump has run 0.6 s (frame 15 of its clip, at 25 a second; the frame after
			// reads the release near the best, frame 16), wherever the jump begins: after a dribble it begins late.
			AnimationState jump = b.animation["SuspensionDobles"];
			Input.SetKey(KeyCode.D, true);
			for (int i = 0; i < 60 && BasketCourt.ball.owner == b && !(b.stateMachine.current == PlayerShotJump.instance && jump.time >= 0.6f); i++)
				p.Frames(Player.FrameTime);
			Input.SetKey(KeyCode.D, false);
			p.Frames(0.1f);
		}
		p.Frames(0.1f);
	}

	/// The server, then both players from the start to their lobby room and "Play now": the match loads on both.
	static Player Start(out OtherPlayer carla)
	{
		string web = TestGame.Server();
		// The match's clocks go with this process's game, whatever the machine's speed, and each ruling the likelier way.
		Arbiter.Now = () => Time.realtimeSinceStartup;
		Arbiter.Dice = new Even();
		Arbiter.QuarterMs = 10000;
		Arbiter.ShotMs = 7000;
		Player p = TestGame.Start(server: web, realTime: true);
		carla = new OtherPlayer(p, web);
		carla.When("botEntrar", "click " + L + "txtUser", "type carla", "click " + L + "txtPass", "type carla1\\n");
		p.Run("click " + L + "txtUser", "type ana", "click " + L + "txtPass", "type ana1\\n");
		Until(p, () => p.TeamsShown(), "teams");
		carla.When("eula", "click main.mcContenedorPopup.eula.botAceptar");
		p.Run("click " + M + "seleccionEQ.mcBotonesEquipos.mcModuloEquipo0");
		Until(p, () => p.TeamLoaded(1001), "her team");
		p.Run("click " + M + "seleccionEQ.botSeleccionar");
		Until(p, () => p.Shown(M + "modalidadJuego") != null, "game modes");
		carla.When("mcModuloEquipo0", "click " + M + "seleccionEQ.mcBotonesEquipos.mcModuloEquipo0", "wait 2", "click " + M + "seleccionEQ.botSeleccionar");
		p.Run("click " + M + "modalidadJuego.botMultijugador");
		Until(p, () => p.Find("main.mcContenedor.lobby.mcModuloSala0.txtUsuariosConectados").GetComponent<newCharacter>().text.EndsWith(" ms"), "pings");
		carla.When("botMultijugador", "click " + M + "modalidadJuego.botMultijugador");
		p.Run("click main.mcContenedor.lobby.mcModuloSala0.botEntrar");
		Until(p, () => p.Shown(I + "mcPartidos.botJugarAhora") != null, "lobby room");
		p.Run("click " + I + "mcPartidos.botJugarAhora");
		// The first room's ping is in (its line comes before its button and the second room).
		carla.When(" ms\n        botEntrar\n            text: ENTER\n      mcModuloSala1", "click main.mcContenedor.lobby.mcModuloSala0.botEntrar");
		carla.When("botJugarAhora", "click " + I + "mcPartidos.botJugarAhora");
		Until(p, () => p.Shown(IG + "presentacionQuinteto.botContinuar") != null, "the match", 60);
		return p;
	}

	/// A die that always lands mid-way: what is likelier than not happens.
	internal class Even : System.Random
	{
		protected override double Sample() { return 0.5; }
	}

	// The text after a name and then a field on a screen: "mcEquipo1 ... txtPuntos: 4" gives "4".
	static string After(string _screen, string _name, string _field)
	{
		return Regex.Match(_screen, Regex.Escape(_name) + @"[\s\S]*?" + Regex.Escape(_field) + @"[: ]+(\S+)").Groups[1].Value;
	}

	[Fact]
	public void AShortOnlineMatchBetweenTwoPlayersToItsEnd()
	{
		OtherPlayer carla;
		Player p = Start(out carla);
		using (carla)
		{
			// Each has his own team as the local one.
			Assert.Equal("Halcones Rojos", Text(p, IG + "presentacionQuinteto.txtEquipoLocal"));
			Assert.Equal("Castores Verdes", Text(p, IG + "presentacionQuinteto.txtEquipoVisitante"));
			Assert.Contains("txtManagerVisitante: Ana", carla.When("txtEquipoLocal: Castores Verdes", "wait 5", "click " + IG + "presentacionQuinteto.botContinuar"));
			p.Frames(5);
			p.Run("click " + IG + "presentacionQuinteto.botContinuar");
			Until(p, () => MatchManager.instance.stateMachine.current == MatchPlay.instance, "the tip-off");

			// The tip-off is ruled once: both got the same jump.
			CMSGARBJumpHitBall jump = CNetwork.getMessage<CMSGARBJumpHitBall>();
			Assert.Contains("RECIBE: CMSGARBJumpHitBall saca " + jump.m_saca + " recibe " + jump.m_recibe, carla.Log());

			// Each sees the other's players move: carla's move here by her stamps; she sees ana's nearer where they are
			// than where they were.
			Vector3[] theirs = BasketTeam.you.players.Select(x => x.position).ToArray(), ours = BasketTeam.me.players.Select(x => x.position).ToArray();
			Func<BasketPlayer[], Vector3[], int> moved = (now, then) => Enumerable.Range(0, 5).OrderBy(i => (then[i] - now[i].position).magnitude).Last();
			Func<BasketPlayer[], Vector3[], float> most = (now, then) => (now[moved(now, then)].position - then[moved(now, then)]).magnitude;
			Until(p, () => most(BasketTeam.you.players, theirs) > 2 && most(BasketTeam.me.players, ours) > 4, "both sides moving");
			int k = moved(BasketTeam.me.players, ours);
			string seen = carla.Screen();
			Match m = Regex.Match(seen, Regex.Escape("court: " + BasketTeam.me.players[k].name) + @" \((\S+), \S+, (\S+)\)");
			Assert.True(m.Success, seen);
			Vector3 there = new Vector3(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), 0, float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
			Assert.True((there - BasketTeam.me.players[k].position).magnitude < (there - ours[k]).magnitude, seen);

			// In-game chat reaches the other, both ways.
			p.Run("key Return", "type hola carla\\n");
			carla.When("Ana: hola carla", "key Return", "type hola ana\\n");
			Until(p, () => p.Find("precargaIngame.chat.historico").GetComponent<TextMesh>().text.Replace("\f", "").Contains("Carla: hola ana"), "carla's line");

			// Quarter breaks on both, with the same scoreboard (carla's has her team first).
			string screen = null;
			for (int q = 1; q <= 4; q++)
			{
				if (q == 2)
				{
					// A time-out called here (the quarter starts with the ball dead) stops the match for both; it goes on
					// once both are back.
					p.Run("key Alpha0");
					Until(p, () => p.Shown(G + "medioTiempo") != null, "the time-out");
					Assert.Equal(newLocalization.getTextByID(10194), Text(p, G + "medioTiempo.txtTitulo"));
					carla.When("txtTitulo: " + newLocalization.getTextByID(10194), "click " + G + "medioTiempo.botAceptar");
					p.Run("click " + G + "medioTiempo.botAceptar");
					Until(p, () => p.Shown(G + "medioTiempo") == null && MatchManager.instance.stateMachine.current == MatchPlay.instance, "play again");
				}
				Until(p, () => p.Shown(G + "finPartido") != null, "the end of quarter " + q, 90);
				screen = carla.When("finPartido", "click " + G + "finPartido.botContinuar", "wait 1", "click " + G + "medioTiempo.botAceptar");
				Assert.Contains("txtPuntos1: " + BasketTeam.you.score.ToString("00"), screen);
				Assert.Contains("txtPuntos2: " + BasketTeam.me.score.ToString("00"), screen);
				if (q == 4)
					break;
				p.Run("click " + G + "finPartido.botContinuar");
				Until(p, () => p.Shown(G + "medioTiempo") != null, "the break");
				p.Run("click " + G + "medioTiempo.botAceptar");
				Until(p, () => MatchManager.instance.quarter == q + 1 && p.Shown(G + "medioTiempo") == null, "quarter " + (q + 1));
			}

			// The same result on both (a basket at least), and both back in the menus.
			int home = BasketTeam.me.score, away = BasketTeam.you.score;
			Assert.True(home + away > 0);
			Assert.Equal(home.ToString(), Text(p, G + "finPartido.mcEquipo1.txtPuntos"));
			Assert.Equal(away.ToString(), Text(p, G + "finPartido.mcEquipo2.txtPuntos"));
			Assert.Equal(away.ToString(), After(screen, "mcEquipo1", "txtPuntos"));
			Assert.Equal(home.ToString(), After(screen, "mcEquipo2", "txtPuntos"));
			p.Run("click " + G + "finPartido.botContinuar");
			Until(p, () => MatchManager.instance == null && Stats.currentTeam != null && Stats.currentTeam.id == 1001, "the menus");
			carla.When("txtNombreEquipo: CASTORES");
			State.Match done = State.Matches.Values.Last();
			Assert.False(done.enJuego);
			Assert.Equal(new[] { home, away }, new[] { done.puntos1, done.puntos2 });
		}
		Arbiter.Dice = new System.Random();
	}

	/// Carla at the protocol level: she takes her seat, is ready, and goes mid-match.
	[Fact]
	public void APlayerGoneMidMatchEndsItForTheOther()
	{
		Arbiter.Now = () => s_clock.Elapsed.TotalSeconds;
		using (LobbyGame g = new LobbyGame())
		using (RawClient carla = new RawClient().Join(RawClient.Carla, 1003))
		{
			g.p.Run("click " + I + "mcPartidos.botJugarAhora");
			carla.Send(910, (ushort)0, (ushort)0, (ushort)1, (ushort)2, "");
			uint match = carla.Next(909).ReadUInt32();
			using (Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
			{
				s.Connect("127.0.0.1", RawClient.Port(Program.GameAddress));
				Action<ushort, byte[]> send = (id, f) => s.Send(RawClient.Fields((ushort)f.Length, (ushort)0, id).Concat(f).ToArray());
				send(1001, RawClient.Fields(match, 1003u, ""));
				g.Until(() => g.p.Shown(IG + "presentacionQuinteto.botContinuar") != null, "the match");
				g.p.Frames(5);
				g.p.Run("click " + IG + "presentacionQuinteto.botContinuar");
				send((ushort)CMSGARB.BEGIN_GAME, RawClient.Fields(0));
				g.Until(() => MatchManager.instance.stateMachine.current == MatchPlay.instance, "the tip-off");
			}
			g.Until(() => g.p.Find("precargaIngame.chat.historico").GetComponent<TextMesh>().text.Contains(newLocalization.getTextByID(10124)), "the message");
			g.Until(() => g.p.Shown(G + "finPartido") != null && g.p.Shown("precargaIngame.mcPopUp") != null, "the end");
			Assert.Equal(newLocalization.getTextByID(10096), Text(g.p, "precargaIngame.mcPopUp.txtMensaje"));
			g.p.Run("click precargaIngame.mcPopUp.botCancelar", "click " + G + "finPartido.botContinuar");
			g.Until(() => MatchManager.instance == null && Stats.currentTeam != null && Stats.currentTeam.id == 1001, "the menus");
		}
	}
}

/*
 * Tests the lobby two ways: RawClient logs in over the web service and then speaks framed TCP to a
 * room, while LobbyGame drives the real game in-process through login, team choice and
 * MULTIPLAYER. Most tests pair one of each, so a scripted peer can check what the game sends and
 * feed it frames. A frame is a six-byte header of little-endian ushorts (payload length, a field
 * the client sends as 0, message id) followed by the payload, whose strings are a ushort byte
 * count and then UTF-8. Both helpers are disposed so the server has handled each leave before the
 * next test starts.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Xunit;

/// A lobby client at the protocol level (PROTOCOL.md "TCP framing"), logged in over the web service.
class RawClient : IDisposable
{
	public const string Ana = "ana e211940d564e469644eea89d8c5f9e498d5160f7", Carla = "carla 3bccbc810f1ec932eac449ed8ede956cd0d62814";
	public Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
	public uint id;

	public RawClient(int room = 0)
	{
		TestGame.Server();
		// Room n listens 100 ports above the lobby address's port; with port 9000, room 1 is 9100.
		s.Connect("127.0.0.1", Port(Program.LobbyAddress) + 100 * room);
	}

	/// Logs in (user and SHA1 as "user hex"), sends 902 with the team and reads the 202 with his id.
	public RawClient Join(string account, uint team)
	{
		// account is "user hex"; the two halves go to login.jsp as user and pass, along with fixed
		// version and juego fields.
		string[] a = account.Split(' ');
		string body = new HttpClient().PostAsync(TestGame.Server() + "GAME/publicWS/login.jsp", new FormUrlEncodedContent(new[] {
			Kv("user", a[0]), Kv("pass", a[1]), Kv("version", "4000"), Kv("juego", "1") })).Result.Content.ReadAsStringAsync().Result;
		// The session is the value of the answer's first field: "idsesion=s1;idUsuario=9" gives
		// "s1", which is sent after the team id in the 902.
		Send(902, team, body.Split(';')[0].Split('=')[1]);
		BinaryReader r = Next(202);
		// The 202 payload holds a ushort and a uint before the user id; if no 202 arrives within 3
		// s, Next gives null and this read throws.
		r.ReadUInt16();
		r.ReadUInt32();
		id = r.ReadUInt32();
		return this;
	}

	public static int Port(string address)
	{
		// The text after the first colon: "host:9000" gives 9000.
		return int.Parse(address.Split(':')[1]);
	}

	static System.Collections.Generic.KeyValuePair<string, string> Kv(string k, string v)
	{
		return new System.Collections.Generic.KeyValuePair<string, string>(k, v);
	}

	/// <summary>
	/// Writes each field little-endian in the order given: a string as a ushort byte count then
	/// UTF-8, a uint, ushort or float as itself, and anything else cast to int (a boxed value of
	/// another type throws). Fields("hi", 5u) gives 02 00 68 69 05 00 00 00.
	/// </summary>
	public static byte[] Fields(params object[] f)
	{
		MemoryStream m = new MemoryStream();
		BinaryWriter w = new BinaryWriter(m);
		foreach (object o in f)
		{
			if (o is string) { byte[] b = Encoding.UTF8.GetBytes((string)o); w.Write((ushort)b.Length); w.Write(b); }
			else if (o is uint) w.Write((uint)o);
			else if (o is ushort) w.Write((ushort)o);
			else if (o is float) w.Write((float)o);
			else w.Write((int)o);
		}
		return m.ToArray();
	}

	public void Send(ushort msg, params object[] f)
	{
		byte[] p = Fields(f);
		// The header goes out in its own send: payload length, 0, then the id.
		s.Send(Fields((ushort)p.Length, (ushort)0, msg));
		s.Send(p);
	}

	/// The payload of the next frame with that id (others skipped); null when none comes in time.
	public BinaryReader Next(ushort msg, int ms = 3000)
	{
		// The timeout bounds each Receive, not the whole wait, so a steady stream of frames with
		// other ids keeps the loop going past ms.
		s.ReceiveTimeout = ms;
		// A timeout and a closed connection both surface as SocketException and end in null.
		try
		{
			while (true)
			{
				// Header bytes 0–1 hold the payload length and bytes 4–5 the id; frames with any
				// other id are read and dropped, so a later Next will not see them.
				byte[] h = Read(6), p = Read(BitConverter.ToUInt16(h, 0));
				if (BitConverter.ToUInt16(h, 4) == msg) return new BinaryReader(new MemoryStream(p));
			}
		}
		catch (SocketException) { return null; }
	}

	byte[] Read(int n)
	{
		byte[] b = new byte[n];
		// Receive may return fewer bytes than asked for, so it loops; 0 means the server closed,
		// which is reported as a SocketException, just like a timeout.
		for (int i = 0, r; i < n; i += r)
			if ((r = s.Receive(b, i, n - i, SocketFlags.None)) == 0) throw new SocketException();
		return b;
	}

	public static string Str(BinaryReader r)
	{
		return Encoding.UTF8.GetString(r.ReadBytes(r.ReadUInt16()));
	}

	/// The accion of the next 201 about that user; -1 when none comes.
	public int Action(uint user)
	{
		for (BinaryReader r; (r = Next(201)) != null; )
		{
			// A 201 holds the accion ushort, a uint and then the user id; 201s about other users
			// are used up on the way.
			int a = r.ReadUInt16();
			r.ReadUInt32();
			if (r.ReadUInt32() == user) return a;
		}
		return -1;
	}

	/// Closes and waits for the server to close too (it has then let the others know).
	public void Dispose()
	{
		// Returns at once after a first Dispose, which lets a test dispose a client early inside
		// its using block.
		if (!s.Connected) return;
		// Half-closes, then drains until the server closes its side or 3 s pass.
		s.Shutdown(SocketShutdown.Send);
		s.ReceiveTimeout = 3000;
		try { while (s.Receive(new byte[256]) > 0) { } } catch (SocketException) { }
		s.Close();
	}
}

/// The game (ana) logged in and taken through MULTIPLAYER into the first lobby room, in this process.
class LobbyGame : IDisposable
{
	public const string Chat = "main.mcContenedor.inicio.mcChat.", Partidos = "main.mcContenedor.inicio.mcPartidos.";
	const string M = "main.mcContenedor.miniCabecera.";
	public readonly Player p = TestGame.Start(server: TestGame.Server());

	public LobbyGame(bool enter = true)
	{
		p.Run("click main.mcContenedor.login.txtUser", "type ana", "click main.mcContenedor.login.txtPass", "type ana1\\n");
		Until(() => p.TeamsShown(), "teams");
		p.Run("click " + M + "seleccionEQ.mcBotonesEquipos.mcModuloEquipo0");
		// Button 0 is ana's first team, which must load as 1001.
		Until(() => p.TeamLoaded(1001), "team");
		p.Run("click " + M + "seleccionEQ.botSeleccionar");
		Until(() => p.Shown(M + "modalidadJuego") != null, "game modes");
		p.Run("click " + M + "modalidadJuego.botMultijugador");
		// Each room's ping waits on its socket frame by frame, for up to 5 s of the game's clock: till both are in,
		// frames go no faster than the clock.
		Func<bool> pinged = () => Text("main.mcContenedor.lobby.mcModuloSala0.txtUsuariosConectados").EndsWith(" ms")
			&& Text("main.mcContenedor.lobby.mcModuloSala1.txtUsuariosConectados").EndsWith(" ms");
		// Runs for at most 10 s of wall time, one frame's worth of game time per pass with a 40 ms
		// sleep; Until below then fails and shows the screen if the pings never appeared.
		for (System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew(); !pinged() && sw.Elapsed.TotalSeconds < 10; System.Threading.Thread.Sleep(40))
			p.Frames(Player.FrameTime);
		Until(pinged, "pings");
		if (!enter) return;
		p.Run("click main.mcContenedor.lobby.mcModuloSala0.botEntrar");
		Until(() => chatGC.me != null && chatGC.me.slotChat != null && p.Shown(Chat + "botEnviar") != null, "lobby room");
	}

	public void Until(Func<bool> done, string what)
	{
		// On failure the message holds what was awaited and then p.Show(), the current screen.
		Assert.True(p.Until(done), what + ":\n" + p.Show());
	}

	public string Text(string path)
	{
		GameObject g = p.Find(path);
		// A missing object gives an empty string, so pinged reads false instead of throwing before
		// the room list exists.
		return g == null ? string.Empty : g.GetComponent<newCharacter>().text;
	}

	/// Leaves the lobby like a closed game (the server has let the others know by the next test).
	public void Dispose()
	{
		CNetwork.disconnect();
		// chatGC is static, so it is flushed to keep its users and slots away from the next test's
		// game.
		chatGC.flush();
		System.Threading.Thread.Sleep(200);
	}
}

[Collection("Engine")]
public class LobbyTests
{
	[Fact]
	public void EveryRoomAnswersTheProbe()
	{
		for (int room = 0; room < 2; room++)
			using (RawClient c = new RawClient(room))
			{
				// A raw 102 frame with header 4, 10, 102 and a 1.5f payload, ten bytes in all;
				// each room must send back the same ten bytes.
				byte[] probe = RawClient.Fields((ushort)4, (ushort)10, (ushort)102, 1.5f);
				c.s.Send(probe);
				byte[] back = new byte[10];
				c.s.ReceiveTimeout = 3000;
				Assert.Equal(10, c.s.Receive(back));
				Assert.Equal(probe, back);
			}
	}

	[Fact]
	public void EnteringListsBothUsersAndChatIsRelayed()
	{
		using (RawClient ana = new RawClient().Join(RawClient.Ana, 1001))
		using (RawClient carla = new RawClient().Join(RawClient.Carla, 1003))
		{
			// The 206 list: a ushort count, then for each user a uint id, a uint team, the name,
			// 26 bytes not checked here and two more strings.
			BinaryReader r = carla.Next(206);
			int n = r.ReadUInt16();
			string names = "";
			for (int i = 0; i < n; i++)
			{
				uint user = r.ReadUInt32(), team = r.ReadUInt32();
				names += RawClient.Str(r) + "/" + team + " ";
				r.ReadBytes(2 + 3 + 1 + 12 + 8);
				RawClient.Str(r);
				RawClient.Str(r);
			}
			Assert.Contains("Ana/1001", names);
			Assert.Contains("Carla/1003", names);
			// Ana hears of carla's entry as accion 1, and of her leaving as 2 below.
			Assert.Equal(1, ana.Action(carla.id));

			// 203 goes to the room and 204 to the given user; each reaches ana as a uint, the
			// sender's id and the text unchanged.
			carla.Send(203, 1u, carla.id, "hola00#");
			r = ana.Next(203);
			r.ReadUInt32();
			Assert.Equal(carla.id, r.ReadUInt32());
			Assert.Equal("hola00#", RawClient.Str(r));
			carla.Send(204, 1u, ana.id, "solo tu00#");
			r = ana.Next(204);
			r.ReadUInt32();
			Assert.Equal(carla.id, r.ReadUInt32());
			Assert.Equal("solo tu00#", RawClient.Str(r));

			// Closed early; the using block's Dispose then returns at once.
			carla.Dispose();
			Assert.Equal(2, ana.Action(carla.id));
		}
	}

	[Fact]
	public void ChallengeGoesToBothAcceptedGivesBothTheMatchRefusedClosesOnBothSides()
	{
		using (RawClient ana = new RawClient().Join(RawClient.Ana, 1001))
		using (RawClient carla = new RawClient().Join(RawClient.Carla, 1003))
		{
			ana.Send(912, carla.id, (ushort)1, (ushort)1);
			// Each gets the other's user and team; ana is the challenger (retador 1).
			foreach (var (c, other, team, retador) in new[] { (carla, ana.id, 1001u, 0), (ana, carla.id, 1003u, 1) })
			{
				BinaryReader r906 = c.Next(906);
				Assert.Equal(other, r906.ReadUInt32());
				Assert.Equal(team, r906.ReadUInt32());
				// The ten bytes between team and retador are not checked.
				r906.ReadBytes(10);
				Assert.Equal(retador, r906.ReadUInt16());
			}
			// Carla's 908 closes the challenge, and both sides get a 908.
			carla.Send(908);
			Assert.NotNull(ana.Next(908));
			Assert.NotNull(carla.Next(908));

			// A second challenge, with other ushorts, is accepted with 907: both get a 909 with a
			// uint, the game server's host and its port.
			ana.Send(912, carla.id, (ushort)3, (ushort)2);
			Assert.NotNull(carla.Next(906));
			carla.Send(907);
			foreach (RawClient c in new[] { ana, carla })
			{
				BinaryReader r = c.Next(909);
				r.ReadUInt32();
				Assert.Equal("127.0.0.1", RawClient.Str(r));
				Assert.Equal(RawClient.Port(Program.GameAddress), r.ReadUInt16());
			}
		}
	}

	[Fact]
	public void PlayNowPairsTwoRequestsAndCancelWithdraws()
	{
		using (RawClient ana = new RawClient().Join(RawClient.Ana, 1001))
		using (RawClient carla = new RawClient().Join(RawClient.Carla, 1003))
		{
			ana.Send(910, (ushort)0, (ushort)0, (ushort)1, (ushort)2, "");
			ana.Send(911);
			// The 102 echo comes back only after the server has read the 911 sent before it on
			// this socket, so carla's 910 finds ana withdrawn.
			ana.Send(102, 0f);
			Assert.NotNull(ana.Next(102));
			carla.Send(910, (ushort)0, (ushort)0, (ushort)1, (ushort)2, "");
			Assert.Null(carla.Next(909, 500));
			// A fresh 910 from ana pairs with carla's still-waiting request, and both get a 909.
			ana.Send(910, (ushort)0, (ushort)0, (ushort)1, (ushort)2, "");
			Assert.NotNull(ana.Next(909));
			Assert.NotNull(carla.Next(909));
		}
	}

	[Fact]
	public void MultiplayerShowsTheRoomsAndEnteringListsBothUsers()
	{
		using (RawClient carla = new RawClient().Join(RawClient.Carla, 1003))
		using (LobbyGame g = new LobbyGame(false))
		{
			// Only two rooms exist: slots 0 and 1 show, while 2 to 8 stay hidden.
			for (int i = 0; i < 9; i++)
				Assert.Equal(i < 2, g.p.Shown("main.mcContenedor.lobby.mcModuloSala" + i) != null);
			Assert.Equal("Sala2", g.Text("main.mcContenedor.lobby.mcModuloSala1.txtNombreSala"));
			Assert.True(g.p.Find("main.mcContenedor.lobby.mcModuloSala0.botEntrar").GetComponent<newButton>().enable);
			g.p.Run("click main.mcContenedor.lobby.mcModuloSala0.botEntrar");
			g.Until(() => g.p.Show().Contains("txtNombre: ANA") && g.p.Show().Contains("txtNombre: CARLA"), "both users");
			Assert.Equal("HALCONES", g.Text("main.mcCabecera.cabecera.txtNombreEquipo"));
			Assert.Equal(1, carla.Action(Stats.userID));
		}
	}

	[Fact]
	public void ChatLinesGoBothWaysPrivatesOpenATabEmptyLinesAreNotSent()
	{
		using (LobbyGame g = new LobbyGame())
		using (RawClient carla = new RawClient().Join(RawClient.Carla, 1003))
		{
			g.Until(() => chatGC.getUserByID(carla.id) != null, "carla listed");
			carla.Send(203, 1u, carla.id, "hola ana00#");
			// Form feeds are stripped from the chat area's text before matching.
			g.Until(() => g.p.Shown(LobbyGame.Chat + "areaTexto") != null && g.p.Find(LobbyGame.Chat + "areaTexto").GetComponent<TextMesh>().text.Replace("\f", "").Contains("CARLA: hola ana"), "carla's line");

			g.p.Run("click " + LobbyGame.Chat + "inputTexto");
			g.p.Run("type hola carla");
			g.p.Run("click " + LobbyGame.Chat + "botEnviar");
			BinaryReader r = carla.Next(203);
			r.ReadUInt32();
			Assert.Equal(Stats.userID, r.ReadUInt32());
			// The typed line reaches carla with 00# after it, the same ending the raw client puts
			// on its lines.
			Assert.Equal("hola carla00#", RawClient.Str(r));
			// With the input now empty, a second Send click sends nothing within 500 ms.
			g.p.Run("click " + LobbyGame.Chat + "botEnviar");
			Assert.Null(carla.Next(203, 500));

			carla.Send(204, 1u, Stats.userID, "en privado00#");
			g.Until(() => g.p.Find(LobbyGame.Chat + "mcPrivados").GetComponentsInChildren<tabPrivadoGC>().Any(t => t.userID == carla.id && t.visible), "private tab");
			// The private line is shown without its 00# ending.
			Assert.Equal("CARLA: en privado", privatesGC.instance.getStringByID(carla.id)[0]);
		}
	}

	[Fact]
	public void ChallengeFromTheInfoPanelWithdrawnRefusedOrAccepted()
	{
		using (LobbyGame g = new LobbyGame())
		using (RawClient carla = new RawClient().Join(RawClient.Carla, 1003))
		{
			const string I = "main.mcContenedor.inicio.", reto = "main.mcContenedorPopup.reto.";
			// Reto's Accept and Cancel take clicks once the opponent's logo has come.
			Func<string, bool> ready = b => g.p.Shown(reto + b) != null && g.p.Shown(reto + b).enabled;
			g.Until(() => chatGC.getUserByID(carla.id) != null, "carla listed");
			// Ana challenges carla (the rows have no names of their own: the last one made is carla's, who came in last).
			// Ana gets it too, as the challenger: her reto has only Cancel, which withdraws it on both sides.
			g.p.Run("click " + LobbyGame.Chat + "mcContenedorUsers._sprite");
			Assert.NotNull(g.p.Shown(LobbyGame.Chat + "mcInfo"));
			g.p.Run("click " + LobbyGame.Chat + "mcInfo.botRegular");
			// Carla's 906 starts with ana's user id.
			Assert.Equal(Stats.userID, carla.Next(906).ReadUInt32());
			g.Until(() => g.p.Shown(I + "mcDesafio") != null, "ana's own challenge");
			g.p.Run("click " + I + "mcDesafio.mcAceptar");
			g.Until(() => ready("botCancelar"), "ana's reto");
			Assert.Null(g.p.Shown(reto + "botAceptar"));
			g.p.Run("click " + reto + "botCancelar");
			Assert.NotNull(carla.Next(908));
			g.Until(() => retoGC.instance == null && g.p.Shown(I + "mcDesafio") == null, "withdrawn");

			// Carla challenges: ana refuses from the box, then from reto; each time both sides close and PLAY NOW
			// takes ana's click. The third time she accepts.
			for (int round = 0; ; round++)
			{
				carla.Send(912, Stats.userID, (ushort)1, (ushort)1);
				g.Until(() => g.p.Shown(I + "mcDesafio") != null, "challenge");
				if (round == 0)
					g.p.Run("click " + I + "mcDesafio.mcCancelar");
				else
				{
					g.p.Run("click " + I + "mcDesafio.mcAceptar");
					g.Until(() => ready("botAceptar"), "reto");
					Assert.Equal("CARLA", g.Text(reto + "txtUsuarioVisitante"));
					Assert.Equal("Friendly - Express", g.Text(reto + "txtTipoPartido"));
					if (round == 2) break;
					g.p.Run("click " + reto + "botCancelar");
				}
				Assert.NotNull(carla.Next(908));
				g.Until(() => retoGC.instance == null && g.p.Shown(I + "mcDesafio") == null, "refused");
				// After each close PLAY NOW still takes a click; the search is then cancelled so
				// it cannot pair with carla.
				g.p.Run("click " + LobbyGame.Partidos + "botJugarAhora");
				Assert.NotNull(g.p.Shown(LobbyGame.Partidos + "mcBuscandoOponente"));
				g.p.Run("click " + LobbyGame.Partidos + "mcBuscandoOponente.mcCancelar");
			}
			g.p.Run("click " + reto + "botAceptar");
			// Accepting gives carla a 909 whose first uint is the match id the game must take up,
			// together with the game server's address.
			uint match = carla.Next(909).ReadUInt32();
			g.Until(() => Stats.matchID == match, "the match");
			Assert.Equal(Program.GameAddress, Stats.URLGame);
		}
	}

	[Fact]
	public void PlayNowPairsCancelWithdraws()
	{
		using (LobbyGame g = new LobbyGame())
		using (RawClient carla = new RawClient().Join(RawClient.Carla, 1003))
		{
			g.p.Run("click " + LobbyGame.Partidos + "botJugarAhora");
			Assert.NotNull(g.p.Shown(LobbyGame.Partidos + "mcBuscandoOponente"));
			g.p.Run("click " + LobbyGame.Partidos + "mcBuscandoOponente.mcCancelar");
			Assert.Null(g.p.Shown(LobbyGame.Partidos + "mcBuscandoOponente"));
			// Gives the cancel time to reach the server before carla asks to play now.
			g.p.Run("wait 0.2");
			carla.Send(910, (ushort)0, (ushort)0, (ushort)1, (ushort)2, "");
			Assert.Null(carla.Next(909, 500));
			g.p.Run("click " + LobbyGame.Partidos + "botJugarAhora");
			uint match = carla.Next(909).ReadUInt32();
			g.Until(() => Stats.matchID == match, "the match");
		}
	}

	[Fact]
	public void AUserLeavingLeavesTheList()
	{
		using (LobbyGame g = new LobbyGame())
		using (RawClient carla = new RawClient().Join(RawClient.Carla, 1003))
		{
			g.Until(() => g.p.Show().Contains("txtNombre: CARLA"), "carla listed");
			carla.Dispose();
			// Both the chat row and chatGC's user entry must be gone.
			g.Until(() => !g.p.Show().Contains("txtNombre: CARLA") && chatGC.getUserByID(carla.id) == null, "carla gone");
		}
	}
}

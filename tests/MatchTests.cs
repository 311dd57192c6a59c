using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// The single-player match against the CPU: a whole short match through the game's views against the server
/// stand-in in process (web service and arbiter), then the arbiter's rulings and clocks driven directly.
[Collection("Engine")]
public class MatchTests
{
	const string G = "precargaIngame.mcContenedor.", IG = G + "inGame.";
	// The quarter's and shot clock's seconds: the match runs in real time, as a person's player runs it.
	const int QUARTER = 8;

	/// Ana logs in, picks Halcones (1001) and single player, and plays the first CPU team (19449, Lobos); each
	/// ruling goes the likelier way.
	static Player StartPVE(double _quarter, double _shotClock)
	{
		Arbiter.Now = () => Time.realtimeSinceStartup;
		Arbiter.Dice = new OnlineTests.Even();
		Arbiter.QuarterMs = _quarter * 1000;
		Arbiter.ShotMs = _shotClock * 1000;
		Player p = Game.Start(TextWriter.Null, _realTime: true);
		// Her starters but the first get a talent used with a key (tipo 2), as asignarTalento.jsp gives them.
		int[] talents = { 4, 8, 10, 2 };
		for (int i = 0; i < 4; i++)
			State.Player(State.Team(1001), 102 + i).SetAttributeValue("talento1", talents[i]);
		Game.ToMenus(p);
		p.Run("click main.mcContenedor.PVE.mcOpcionesUnJugador.botEquipo0");
		return p;
	}

	/// Plays (driving the human side as the online match does) until the condition holds; false after that many seconds.
	static bool Play(Player p, Func<bool> _until, float _seconds)
	{
		for (float t0 = Time.realtimeSinceStartup; !_until(); OnlineTests.Drive(p))
			if (Time.realtimeSinceStartup - t0 > _seconds)
				return false;
		return true;
	}

	/// What the match is at, for a failure's message.
	static string Now()
	{
		MatchManager m = MatchManager.instance;
		string arb = string.Join(";", ((List<Arbiter>)typeof(Arbiter).GetField("m_matches", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Select(a => "live " + a.live + " q" + a.quarter + " left " + a.quarterLeft + " side " + a.side));
		return m == null || BasketCourt.ball == null ? "no match" : Time.realtimeSinceStartup + " " + m.stateMachine.current + " q" + m.quarter + " clock " + m.currentTime + " ball " + BasketCourt.ball.stateMachine.current + " " + BasketCourt.ball.owner + " " + BasketTeam.me.score + "-" + BasketTeam.you.score + " arbiter " + arb;
	}

	static string Text(Player p, string path)
	{
		return p.Find(path).GetComponent<newCharacter>().text;
	}

	/// After a quarter: its statistics, then the break screen whose ACCEPT starts the next one.
	static void Break(Player p, int _quarter)
	{
		Assert.True(Play(p, () => p.Shown(G + "finPartido") != null, 120), Now());
		Assert.Equal(newLocalization.getTextByID(10194 + _quarter), Text(p, G + "finPartido.txtCuarto"));
		Assert.Equal(BasketTeam.me.score.ToString(), Text(p, G + "finPartido.mcEquipo1.txtPuntos"));
		Assert.Equal(BasketTeam.you.score.ToString(), Text(p, G + "finPartido.mcEquipo2.txtPuntos"));
		p.Run("click " + G + "finPartido.botContinuar");
		Assert.True(p.Until(() => p.Shown(G + "medioTiempo") != null));
		Assert.Equal(newLocalization.getTextByID(10089 + _quarter), Text(p, G + "medioTiempo.txtTitulo"));
		p.Frames(0.5f);
		p.Run("click " + G + "medioTiempo.botAceptar");
		Assert.True(Play(p, () => MatchManager.instance.quarter == _quarter + 1 && p.Shown(G + "medioTiempo") == null, 10), Now());
	}

	[Fact]
	public void AShortMatchAgainstTheCPUToItsEnd()
	{
		Player p = StartPVE(QUARTER, QUARTER);
		Game.Until(p, () => p.Shown(IG + "presentacionQuinteto.botContinuar") != null, "the line-ups");
		string screen = p.Show();
		Assert.Contains("txtEquipoLocal: Halcones Rojos", screen);
		Assert.Contains("txtEquipoVisitante: Lobos Grises", screen);
		Assert.Contains("txtManagerVisitante: CPU", screen);
		// Both teams' descriptors and logo requests are in, and the curtain has gone.
		p.Frames(4);
		p.Run("click " + IG + "presentacionQuinteto.botContinuar");
		Assert.True(Play(p, () => MatchManager.instance.stateMachine.current == MatchPlay.instance, 15), Now());
		Assert.Equal(QUARTER * 1000, MatchManager.instance.quarterLengthTime);

		// The first quarter's cards that need no key (2 and 3) are in play, and a talent goes in with its key (Alpha4).
		Assert.Equal(new[] { 2, 3 }, Stats.currentTeam.cardSlots.Take(2));
		Assert.True(Play(p, () => Stats.currentTeam.cardsUsed[0] == 1 && Stats.currentTeam.cardsUsed[1] == 1, 3), Now());
		// The player under control uses his talent (Alpha4): every starter but the first (101, whose talent needs no
		// key) has one for the key; the change key (A) passes control on.
		Func<bool> keyTalent = () => BasketTeam.me.onControl.descriptor.talents[0] % 2 == 0 && BasketTeam.me.onControl.descriptor.talents[0] > 0;
		for (int i = 0; i < 20 && !(keyTalent() && MatchManager.instance.stateMachine.current == MatchPlay.instance); i++)
		{
			if (!keyTalent())
				p.Run("key A");
			OnlineTests.Drive(p);
		}
		int talent = BasketTeam.me.onControl.descriptor.talents[0];
		Assert.Equal(2, talentDescriptor.getByID(talent).Value.tipo);
		p.Run("key Alpha4");
		CMSGMNGActivateItem item = CNetwork.getMessage<CMSGMNGActivateItem>();
		Assert.True(Play(p, () => item.m_slot == 3 && item.m_itemID == talent && item.m_duration == 5, 3), Now());
		Break(p, 1);
		// Those cards lasted their quarter and are used up.
		Assert.Equal(new[] { 0, 0 }, Stats.currentTeam.cardSlots.Take(2));

		// The second quarter's first card goes in with its key (Alpha1: card 5, for 20 s).
		Assert.Equal(5, Stats.currentTeam.cardSlots[3]);
		p.Run("key Alpha1");
		Assert.True(Play(p, () => Stats.currentTeam.cardsUsed[3] == 1, 3), Now());

		// A time-out from the keys, the ball still dead before the throw-in: the break screen; the bench's first
		// player comes on for the fifth starter.
		p.Run("key Alpha0");
		Assert.True(Play(p, () => p.Shown(G + "medioTiempo") != null, 5), Now());
		Assert.Equal(newLocalization.getTextByID(10194), Text(p, G + "medioTiempo.txtTitulo"));
		int sub = Stats.currentTeam.players[5].id;
		p.Drag(G + "medioTiempo.mcPlantilla.mcSuplentes.mcJugador5.mcImagenJugador", G + "medioTiempo.mcPlantilla.mcTitulares.mcJugador4.mcImagenJugador");
		Assert.Equal(sub, Stats.currentTeam.players[4].id);
		p.Run("click " + G + "medioTiempo.botAceptar");
		Assert.True(Play(p, () => p.Shown(G + "medioTiempo") == null && MatchManager.instance.stateMachine.current == MatchPlay.instance, 15), Now());
		Assert.Contains(BasketTeam.me.players, b => b.descriptor.id == sub);
		Break(p, 2);
		Break(p, 3);

		// After the fourth: the result and statistics, then back to the menus (the session and team restored).
		Assert.True(Play(p, () => p.Shown(G + "finPartido") != null, 120), Now());
		int home = BasketTeam.me.score, away = BasketTeam.you.score;
		Assert.True(home + away > 0);
		Assert.Equal(home.ToString(), Text(p, G + "finPartido.mcEquipo1.txtPuntos"));
		Assert.Equal(away.ToString(), Text(p, G + "finPartido.mcEquipo2.txtPuntos"));
		Assert.Equal(home, finPartidoGC.m_home.m_pointsQ1 + finPartidoGC.m_home.m_pointsQ2 + finPartidoGC.m_home.m_pointsQ3 + finPartidoGC.m_home.m_pointsQ4);
		Assert.Equal(home, (finPartidoGC.m_home.m_two_points_made * 2 + finPartidoGC.m_home.m_three_points_made * 3 + finPartidoGC.m_home.m_free_throw_made));
		p.Run("click " + G + "finPartido.botContinuar");
		Game.Until(p, () => MatchManager.instance == null && Game.Shown(p, "main.mcContenedor.PVE") && Stats.currentTeam.id == 1001, "the single-player home");
		State.Match m = State.Matches.Values.Last();
		Assert.False(m.enJuego);
		Assert.Equal(new[] { home, away }, new[] { m.puntos1, m.puntos2 });
		Arbiter.Dice = new System.Random();
	}

	/// An arbiter on its own: frames in as the client sends them, frames out kept, its clock moved by hand.
	class Table
	{
		public double now;
		public readonly List<byte[]> sent = new List<byte[]>();
		public readonly Arbiter a;

		public Table()
		{
			TestGame.Server();
			Arbiter.Now = () => now;
			Arbiter.QuarterMs = 10000;
			Arbiter.ShotMs = 6000;
			Arbiter.Dice = new System.Random(7);
			a = new Arbiter(State.NewMatch(1001, 19449, 2, 0), sent.Add);
		}

		public void In(ushort id, int crc, params object[] fields)
		{
			MemoryStream m = new MemoryStream();
			BinaryWriter w = new BinaryWriter(m);
			foreach (object o in fields)
				switch (o)
				{
					case byte v: w.Write(v); break;
					case short v: w.Write(v); break;
					case int v: w.Write(v); break;
					case float v: w.Write(v); break;
					case int[] v: w.Write((ushort)v.Length); foreach (int i in v) w.Write(i); break;
					case byte[] v: w.Write((ushort)v.Length); w.Write(v); break;
				}
			byte[] p = m.ToArray(), f = new byte[6 + p.Length];
			BitConverter.GetBytes((ushort)p.Length).CopyTo(f, 0);
			BitConverter.GetBytes((ushort)crc).CopyTo(f, 2);
			BitConverter.GetBytes(id).CopyTo(f, 4);
			p.CopyTo(f, 6);
			a.Handle(id, (ushort)crc, f);
		}

		public void Wait(double seconds)
		{
			for (double end = now + seconds; now < end; now += 0.05)
				a.Tick();
		}

		public ushort[] Ids() { return sent.Select(f => BitConverter.ToUInt16(f, 4)).ToArray(); }

		/// The payload of the last frame sent with that id (null if none).
		public BinaryReader Last(ushort id)
		{
			byte[] f = sent.LastOrDefault(x => BitConverter.ToUInt16(x, 4) == id);
			return f == null ? null : new BinaryReader(new MemoryStream(f, 6, f.Length - 6));
		}

		/// A player's place (CHANGE_STATE: id, state, x and z in mm, target, parameter).
		public void At(int slot, float x, float z) { In(Arbiter.CHANGE_STATE, 0, (byte)slot, (short)1, (short)(x * 1000), (short)(z * 1000), (short)0, (short)0, 0); }

		/// The tip-off (both jumpers, the human's well timed, to his slot 2), then slot _holder gets the ball.
		public void Start(int _holder)
		{
			In(Arbiter.JUMP_HIT_BALL, 0, 0, (byte)0, (byte)2, (byte)1, (byte)0);
			In(Arbiter.JUMP_HIT_BALL, 1, 0, (byte)5, (byte)7, (byte)0, (byte)0);
			In(Arbiter.GET_BALL, _holder / 5, (byte)_holder, 0, 0, 0);
		}

		public int Shot(int slot, float x, float z)
		{
			At(slot, x, z);
			In(Arbiter.SHOT, slot / 5, (byte)slot, (byte)0, (byte)0, (byte)0, (byte)0, (short)0, (short)0, (byte)0);
			BinaryReader r = Last(Arbiter.SHOT);
			r.ReadByte();
			return r.ReadByte();
		}
	}

	[Theory]
	[InlineData(6f, 0f, 3)]
	[InlineData(8f, 0f, 2)]
	[InlineData(-12f, 7.5f, 3)]
	[InlineData(12f, -7f, 2)]
	[InlineData(-14f, 1f, 2)]
	public void ShotsCountThreeBeyondTheArcAndInTheCorners(float x, float z, int points)
	{
		Assert.Equal(points, Arbiter.ShotPoints(x, z));
	}

	[Fact]
	public void TheTipOffStartsTheClocksAndTheShotClockRunsOutOnTheSideWithTheBall()
	{
		Table t = new Table();
		Assert.Equal(new ushort[] { Arbiter.CONEXION, Arbiter.CONEXION }, t.Ids());
		t.Start(2);
		// The deck's first-quarter cards that need no key (2 and 3 in slots 0 and 1) come into play for the quarter.
		List<int[]> cards = t.sent.Where(f => BitConverter.ToUInt16(f, 4) == Arbiter.ACTIVATE).Select(f => new int[] { f[10], BitConverter.ToInt32(f, 12), f[16] }).ToList();
		Assert.Equal(new[] { new[] { 0, 2, 10 }, new[] { 1, 3, 10 } }, cards);
		// The better timed jumper wins; the answer carries the quarter length.
		BinaryReader r = t.Last(Arbiter.JUMP_HIT_BALL);
		Assert.Equal(10000, r.ReadInt32());
		Assert.Equal(0, r.ReadByte());
		r = t.Last(Arbiter.GET_BALL);
		r.ReadByte();
		Assert.Equal(6000, r.ReadInt32());
		t.Wait(5.9);
		Assert.Null(t.Last(Arbiter.END_POSESION));
		t.Wait(0.2);
		Assert.Equal(0, t.Last(Arbiter.END_POSESION).ReadByte());
		// The ball is dead: no clock runs until the throw-in is caught; the other side has a new shot clock.
		double left = t.a.quarterLeft;
		t.Wait(3);
		Assert.Equal(left, t.a.quarterLeft);
		t.In(Arbiter.GET_BALL, 1, (byte)6, 0, 0, 0);
		t.In(Arbiter.RECEIVE_PASS, 1, (byte)7, (byte)0, (byte)0, (byte)0);
		t.In(Arbiter.GET_BALL, 1, (byte)7, 0, 0, 0);
		r = t.Last(Arbiter.GET_BALL);
		r.ReadByte();
		Assert.Equal(6000, r.ReadInt32());
		Assert.Equal((int)left, r.ReadInt32());
		t.Wait(1);
		Assert.True(t.a.quarterLeft < left - 900);
	}

	[Fact]
	public void MadeShotsScoreForTheShootersSideAndBallsOutGoToTheOtherSide()
	{
		Table t = new Table();
		t.Start(1);
		int points = 0;
		while (points == 0)
		{
			t.In(Arbiter.GET_BALL, 0, (byte)1, 0, 0, 0);
			points = t.Shot(1, 6f, 0f);
			if (points == 0)
				// A miss: no score.
				t.In(Arbiter.SCORE, 0, (byte)0, (byte)0, (byte)0);
		}
		Assert.Null(t.Last(Arbiter.SCORE));
		Assert.Equal(3, points);
		t.In(Arbiter.SCORE, 0, (byte)0, (byte)0, (byte)0);
		BinaryReader r = t.Last(Arbiter.SCORE);
		Assert.Equal(new[] { 3, 0 }, new int[] { r.ReadByte(), r.ReadByte() });
		Assert.Equal(3, t.a.score[0]);
		Assert.False(t.a.live);
		// The CPU side throws in and loses the ball out of bounds: side 1 lost it, once.
		t.In(Arbiter.GET_BALL, 1, (byte)8, 0, 0, 0);
		t.In(Arbiter.BALL_OUT, 0, 17f, 0f, 2f, (byte)0, (byte)0);
		t.In(Arbiter.BALL_OUT, 1, 17f, 0f, 2f, (byte)0, (byte)0);
		Assert.Single(t.Ids(), id => id == Arbiter.BALL_OUT);
		r = t.Last(Arbiter.BALL_OUT);
		r.ReadBytes(13);
		Assert.Equal(1, r.ReadByte());
		Assert.Equal(0, t.a.side);
	}

	[Fact]
	public void AMissIsReboundedByTheLikeliestPlayerInReach()
	{
		Table t = new Table();
		t.Start(0);
		for (int i = 0; i < 10; i++)
			t.At(i, i == 8 ? 13.5f : -5, 0);
		t.In(Arbiter.REBOUND, 0, (byte)0, (byte)0, 14.9f, 3f, 0f, 0f, 2f, 0f, 4f);
		Assert.Equal(8, t.Last(Arbiter.REBOUND).ReadByte());
		t.At(8, 0, 0);
		t.In(Arbiter.REBOUND, 0, (byte)0, (byte)0, 14.9f, 3f, 0f, 0f, 2f, 0f, 4f);
		Assert.Equal(0xFF, t.Last(Arbiter.REBOUND).ReadByte());
	}

	[Fact]
	public void QuartersEndWithTheStatisticsAndTheGameAfterTheFourth()
	{
		Table t = new Table();
		Arbiter.ShotMs = 60000;
		t.Start(3);
		for (int q = 1; q <= 4; q++)
		{
			t.Wait(10.1);
			ushort[] ids = t.Ids();
			Assert.Equal(Arbiter.STATISTICS, ids[ids.Length - 2]);
			Assert.Equal(q < 4 ? Arbiter.END_QUARTER : Arbiter.END_GAME, ids.Last());
			if (q == 4)
				break;
			// The break: the human's line-up (or -1s) and cards, then the next quarter, thrown in.
			t.In(Arbiter.END_TIMEOUT, 0, (byte)0, (byte)0, new int[12], new[] { -1, -1, -1, -1, -1 }, new int[5], new byte[12]);
			t.In(Arbiter.BEGIN_QUARTER, 0, (byte)q, (byte)0);
			Assert.Equal(q + 1, t.Last(Arbiter.BEGIN_QUARTER).ReadByte());
			BinaryReader r = t.Last(Arbiter.END_TIMEOUT);
			r.ReadBytes(2 + 2 + 48 + 2);
			Assert.Equal(101, r.ReadInt32());
			t.Wait(2);
			Assert.Equal(10000, t.a.quarterLeft);
			t.In(Arbiter.RECEIVE_PASS, 0, (byte)1, (byte)0, (byte)0, (byte)0);
		}
		Assert.True(t.a.over);
		Assert.False(t.a.info.enJuego);
	}

	[Fact]
	public void AMadeShotInTheAirAtTheBuzzerCountsForTheQuarter()
	{
		Table t = new Table();
		Arbiter.ShotMs = 60000;
		t.Start(1);
		t.Wait(9.5);
		while (t.Shot(1, 10f, 0f) == 0)
			t.In(Arbiter.GET_BALL, 0, (byte)1, 0, 0, 0);
		t.Wait(1);
		Assert.DoesNotContain(Arbiter.END_QUARTER, t.Ids());
		t.In(Arbiter.SCORE, 0, (byte)0, (byte)0, (byte)0);
		Assert.Equal(new[] { Arbiter.SCORE, Arbiter.STATISTICS, Arbiter.END_QUARTER }, t.Ids().Where(id => id != Arbiter.FATIGUE).TakeLast(3));
		Assert.Equal(2, t.Last(Arbiter.STATISTICS).ReadByte());
	}

	[Fact]
	public void ACardImprovesItsSidesShootingWhileItLasts()
	{
		int Makes(bool card)
		{
			Table t = new Table();
			t.Start(1);
			if (card)
			{
				// Card 12 (Team Spirit): shots and passes +20% for 30 s.
				t.In(Arbiter.ACTIVATE, 0, -1, (byte)2, (byte)0, 12, (byte)0, (byte)0, (short)0, new int[0]);
				BinaryReader r = t.Last(Arbiter.ACTIVATE);
				r.ReadBytes(4 + 1 + 1 + 4);
				Assert.Equal(30, r.ReadByte());
			}
			int made = 0;
			for (int i = 0; i < 300; i++)
				made += t.Shot(1, 6f, 0f) > 0 ? 1 : 0;
			return made;
		}
		Assert.True(Makes(true) > Makes(false));
	}
}

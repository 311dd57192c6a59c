using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("Engine")]
public class MatchTests
{
	readonly ITestOutputHelper m_out;
	public MatchTests(ITestOutputHelper o) { m_out = o; }

	static string Call(Player p, string path, params string[] kv)
	{
		string res = null;
		newWSDaemon.callWS(path, r => res = r, (c, m) => res = "-" + c + "|" + m, kv);
		for (int i = 0; res == null && i < 200; i++) p.Frames(0.05f);
		return res;
	}

	/// Logged in as ana with team 1001 in single player, the PVE screen's first CPU team button's work (PVEGC.enterPVE).
	static Player StartPVE(double quarterSeconds)
	{
		TestServer.Start();
		Arbiter.Now = () => Time.realtimeSinceStartup;
		Arbiter.QuarterMs = quarterSeconds * 1000;
		Player p = TestGame.Start();
		Stats.baseURL = TestServer.Web + "/GAME";
		Stats.mediaURL = TestServer.Web + "/media";
		Hashtable login = newWSDaemon.split(Call(p, "/publicWS/login.jsp", "user", "ana", "pass", newCrypt.Sha1("ana1"), "version", "4000", "juego", "1"));
		newWSDaemon.session = (string)login["idsesion"];
		Stats.teamID = 1001;
		Stats.gameMode = Mode.pve;
		string[] dt = Call(p, "/publicWS/new_match_pve.jsp", "equipo1", "1001", "equipo2", "-19449", "tiempo", "2", "zona", "0").Split('|');
		mainGC.startMatch(uint.Parse(dt[1]), dt[2], int.Parse(dt[3]));
		return p;
	}

	/// The human side by keys (arrows move, D shoots): the player with the ball runs at the basket it attacks and
	/// shoots from about five metres, releasing in the shot window.
	static void Drive(Player p, float seconds)
	{
		for (float t = 0; t < seconds; t += 0.1f)
		{
			BasketPlayer b = BasketCourt.ball == null ? null : BasketCourt.ball.owner;
			bool mine = b != null && BasketTeam.me != null && b.team == BasketTeam.me && MatchManager.instance.stateMachine.current == MatchPlay.instance;
			Vector3 d = mine ? b.team.attackBasket.position - b.position : Vector3.zero;
			d.y = 0;
			bool near = d.magnitude < 6;
			Input.SetKey(KeyCode.LeftArrow, mine && !near && d.x > 0.3f);
			Input.SetKey(KeyCode.RightArrow, mine && !near && d.x < -0.3f);
			Input.SetKey(KeyCode.DownArrow, mine && !near && d.z > 0.3f);
			Input.SetKey(KeyCode.UpArrow, mine && !near && d.z < -0.3f);
			if (mine && near)
			{
				Input.SetKey(KeyCode.D, true);
				p.Frames(0.6f);
				Input.SetKey(KeyCode.D, false);
			}
			p.Frames(0.1f);
		}
	}

	[Fact]
	public void Explore()
	{
		Player p = StartPVE(8);
		for (int i = 0; i < 200 && presentacionQuintetoGC.instance == null; i++) p.Frames(0.1f);
		p.Frames(5);
		m_out.WriteLine("state " + MatchManager.instance?.stateMachine.current);
		p.Click("precargaIngame.mcContenedor.inGame.presentacionQuinteto.botContinuar");
		for (int i = 0; i < 300 && MatchManager.instance != null; i++)
		{
			Drive(p, 0.5f);
			MatchManager mm = MatchManager.instance;
			if (mm == null) break;
			m_out.WriteLine(Time.realtimeSinceStartup.ToString("0.0") + " " + mm.stateMachine.current + " q" + mm.quarter + " " + BasketTeam.me?.score + "-" + BasketTeam.you?.score + " t " + mm.currentTime + " p " + mm.posesionTime + " ball " + BasketCourt.ball?.stateMachine.current + " owner " + BasketCourt.ball?.owner?.name);
			if (finPartidoGC.instance != null) { m_out.WriteLine(p.Show()); p.Click("precargaIngame.mcContenedor.finPartido.botContinuar"); }
			if (medioTiempoGC.instance != null) { p.Frames(1); m_out.WriteLine(p.Show()); p.Click("precargaIngame.mcContenedor.medioTiempo.botAceptar"); }
		}
	}
}

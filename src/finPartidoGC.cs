using UnityEngine;

/// <summary>
/// Statistics screen shown at each quarter end and at the end of the match, filled from what
/// CMSGARBStatistics stored (m_home is always the local team). After a quarter it leads on to the
/// break screen, which sends EndTimeOut and BeginQuarter; after the match it goes back to the menus.
/// Children: txtCuarto, botContinuar, and mcEquipo1 (local) / mcEquipo2 (visitor), each with
/// txtNombre, txtPuntos, txtQ1..txtQ4, txtTirosLibres, txtTiros2, txtTiros3 (made/attempted),
/// txtRebotes, txtAsistencias, txtRecuperaciones, txtPerdidas, txtFaltas, txtTapones,
/// txtValoracion and mcMejorJugador {mcImagen, txtNombre, txtPuntos, txtRebotes, txtAsistencias,
/// txtValoracion}.
/// </summary>
public class finPartidoGC : newSprite {
	private static finPartidoGC m_instance = null;
	public static quarterStats m_home;
	public static quarterStats m_away;
	// Seconds after the quarter end (Stats.startTimeTime) before the break screen opens by itself.
	const float m_breakDelay = 10f;
	private bool m_end;
	// Stays set until onFrame0 has run, so Update cannot move on before the screen is filled.
	private bool m_done = true;

	public static finPartidoGC instance {
		get {
			return m_instance;
		}
	}

	void Awake() {
		m_instance = this;
	}

	public override void OnDestroy() {
		m_instance = null;
		base.OnDestroy();
	}

	public void onFrame0() {
		// onEndGame pauses the net and sets the fourth quarter; a quarter end does neither.
		m_end = MatchManager.instance == null || (MatchManager.instance.pauseNet && MatchManager.instance.quarter >= 4);
		m_done = false;
		int quarter = (MatchManager.instance != null) ? Mathf.Clamp(MatchManager.instance.quarter, 1, 4) : 4;
		getChildByName("txtCuarto").text = newLocalization.getTextByID(10194 + quarter);
		showTeam(getChildByName("mcEquipo1"), BasketTeam.me, m_home);
		showTeam(getChildByName("mcEquipo2"), BasketTeam.you, m_away);
		getChildByName("botContinuar").onRelease = (_this) => {
			goOn();
		};
	}

	void showTeam(newCharacter _mc, BasketTeam _team, quarterStats _s) {
		if (_s == null)
			_s = new quarterStats();
		if (_team != null && _team.descriptor != null)
			_mc.getChildByName("txtNombre").text = _team.descriptor.name + " " + _team.descriptor.nick;
		_mc.getChildByName("txtPuntos").text = _s.m_points.ToString();
		_mc.getChildByName("txtQ1").text = _s.m_pointsQ1.ToString();
		_mc.getChildByName("txtQ2").text = _s.m_pointsQ2.ToString();
		_mc.getChildByName("txtQ3").text = _s.m_pointsQ3.ToString();
		_mc.getChildByName("txtQ4").text = _s.m_pointsQ4.ToString();
		_mc.getChildByName("txtTirosLibres").text = _s.m_free_throw_made + "/" + _s.m_free_throw_attempted;
		_mc.getChildByName("txtTiros2").text = _s.m_two_points_made + "/" + _s.m_two_points_attempted;
		_mc.getChildByName("txtTiros3").text = _s.m_three_points_made + "/" + _s.m_three_points_attempted;
		_mc.getChildByName("txtRebotes").text = _s.m_total_rebounds.ToString();
		_mc.getChildByName("txtAsistencias").text = _s.m_total_assists.ToString();
		_mc.getChildByName("txtRecuperaciones").text = _s.m_total_recovers.ToString();
		_mc.getChildByName("txtPerdidas").text = _s.m_total_turnovers.ToString();
		_mc.getChildByName("txtFaltas").text = _s.m_total_fouls.ToString();
		_mc.getChildByName("txtTapones").text = _s.m_total_blocks.ToString();
		_mc.getChildByName("txtValoracion").text = _s.m_rating.ToString();

		newCharacter best = _mc.getChildByName("mcMejorJugador");
		teamDescriptor.playerDescriptor p = null;
		if (MatchManager.instance != null && BasketTeam.me != null && BasketTeam.me.descriptor != null && BasketTeam.you != null && BasketTeam.you.descriptor != null)
			p = MatchManager.instance.getPlayerDescriptorByID(_s.m_BestPlayerID);
		best.visible = p != null;
		if (p == null)
			return;
		best.getChildByName("mcImagen").texture = p.front;
		best.getChildByName("txtNombre").text = p.modelDescriptor.nick;
		best.getChildByName("txtPuntos").text = _s.m_BestPlayerPoints.ToString();
		best.getChildByName("txtRebotes").text = _s.m_BestPlayerRebounds.ToString();
		best.getChildByName("txtAsistencias").text = _s.m_BestPlayerAssists.ToString();
		best.getChildByName("txtValoracion").text = _s.m_BestPlayerRating.ToString();
	}

	void Update() {
		if (!m_end && Time.realtimeSinceStartup - Stats.startTimeTime > m_breakDelay)
			goOn();
	}

	void goOn() {
		if (m_done)
			return;
		m_done = true;
		if (m_end) {
			// The next match starts its statistics afresh.
			m_home = null;
			m_away = null;
			preloadGC.goMain();
			return;
		}
		unloadMovie();
		newRoot.loadMovie("medioTiempo", null, precargaIngameGC.container as newSprite);
	}
}

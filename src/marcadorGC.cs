/*
 * Scoreboard showing team short names, scores, quarter, game clock and an optional possession
 * clock. onFrame0 caches the text fields and fills them once; inGameGC then calls the update
 * methods when values change. Values come from BasketTeam and MatchManager, and each update skips
 * whatever is null.
 */
using UnityEngine;

public class marcadorGC : newSprite 
{

	public void onFrame0()
	{
		if(BasketTeam.me != null)
		{
			getChildByName("txtEquipo1").text = BasketTeam.me.descriptor.shortName;
		}
		if(BasketTeam.you != null)
		{
			getChildByName("txtEquipo2").text = BasketTeam.you.descriptor.shortName;
		}
		m_timeMinuts = getChildByName("txtMinutos");
		m_timeSeconds = getChildByName("txtSegundos");
		// The possession fields are optional; when missing, updateTimers skips the possession
		// clock.
		if(getChildByName("mcPosesion") != null)
		{
			m_posTime = getChildByName("mcPosesion.txtPosesion");
			m_posRed = getChildByName("mcPosesion.mcRojo");
			
		}
		m_homeScore = getChildByName("txtPuntos1");
		m_awayScore = getChildByName("txtPuntos2");
		updateTimers();
		updateScores();
		updateQuarter();
	}

	public void updateScores()
	{
		if(BasketTeam.me != null)
			m_homeScore.text = BasketTeam.me.score.ToString("00");
		if(BasketTeam.you != null)
			m_awayScore.text = BasketTeam.you.score.ToString("00");
	}

	public void updateQuarter()
	{
		if(MatchManager.instance != null)
		{
			int quarter = MatchManager.instance.quarter;
			// The quarter is clamped to 1..4 and shown as localization id 10194 plus the quarter.
			if(quarter < 1)
				quarter = 1;
			if(quarter > 4)
				quarter = 4;
			getChildByName("txtCuarto").text = newLocalization.getTextByID(10194 + quarter);
		}
	}

	public void updateTimers()
	{
		if(MatchManager.instance != null)
		{
			// Times are milliseconds rounded up to whole seconds: 83400 ms gives 84, shown as "1:"
			// and "24".
			int currentTime = Mathf.CeilToInt(MatchManager.instance.currentTime/1000f);
			if(currentTime < 0)
				currentTime = 0;
			m_timeMinuts.text  = (currentTime/60).ToString("0") + ":";
			m_timeSeconds.text = (currentTime%60).ToString("00");

			if(m_posTime != null)
			{
				int posTime = Mathf.CeilToInt(MatchManager.instance.posesionTime/1000f);
				if(posTime < 0)
					posTime = 0;
				m_posTime.text = posTime.ToString();
				// The red marker appears when fewer than 6 possession seconds remain.
				m_posRed.visible = posTime < 6;
			}
		}
	}

	static marcadorGC m_instance = null;

	newCharacter m_homeScore;
	newCharacter m_awayScore;

	newCharacter m_timeMinuts;
	newCharacter m_timeSeconds;
	newCharacter m_posTime;
	newCharacter m_posRed;


	void Awake()
	{
		m_instance = this;
	}

	public override void OnDestroy()
	{
		m_instance = null;
		base.OnDestroy();
	}
}

/*
 * Root in-game HUD that owns the scoreboard, both team panels, the substitution notices and the
 * latency warning. onFrame0 registers it as the shown window, shifts home-side elements by
 * -alingDesp and away-side ones by +alingDesp, and hands each team panel its BasketTeam through
 * userValue. The update methods forward to the scoreboard and do nothing until onFrame0 has found
 * it. Update watches network latency and toggles the home latency marker.
 */
using UnityEngine;

public class inGameGC:newSprite 
{
	static inGameGC m_instance = null;

	public static inGameGC instance
	{
		get{return m_instance;}
	}

	void Awake()
	{
		m_instance = this;
	}
	
	public override void OnDestroy()
	{
		m_instance = null;
		base.OnDestroy();
	}

	marcadorGC m_marcador = null;
	newCharacter chrHome = null;
	newCharacter chrAway = null;
	public newCharacter chrHomeLat = null;
	public newCharacter chrAwayLat = null;

	public void updateTimers()
	{
		if(m_marcador != null)
			m_marcador.updateTimers();
	}
	public void updateQuarter()
	{
		if(m_marcador != null)
			m_marcador.updateQuarter();
	}
	public void updateScores()
	{
		if(m_marcador != null)
			m_marcador.updateScores();
	}


	public void onFrame0()
	{
		mainGC.showedWindow = this;

		visible = false;

		getChildByName("mcMensajeLatencia").visible = false;
		m_marcador = getChildByName("mcMarcador") as marcadorGC;
		m_marcador.transform.position += newRoot.alingDesp;

		getChildByName("mcCartasTalentos").transform.position -= newRoot.alingDesp;

		getChildByName("mcPlayerHome").transform.position -= newRoot.alingDesp;
		getChildByName("mcPlayerAway").transform.position += newRoot.alingDesp;

		// inGamePlayerGC reads this userValue as the team whose controlled player it shows.
		getChildByName("mcPlayerHome").userValue = BasketTeam.me;

		getChildByName("mcPlayerAway").userValue = BasketTeam.you;

		chrHome = getChildByName("mcSustitucionesLocal");
		chrHome.transform.position -= newRoot.alingDesp;
		chrAway = getChildByName("mcSustitucionesVisitante");
		chrAway.transform.position += newRoot.alingDesp;
		chrHome.visible = false;
		chrAway.visible = false;

		if(Stats.gameMode == Mode.tutorial)
		{
			getChildByName("mcPlayerAway").visible = false;
			getChildByName("mcMarcador").visible = false;
		}

		chrHomeLat = getChildByName("mcPlayerHome.mcLatencia");
		chrAwayLat = getChildByName("mcPlayerAway.mcLatencia");
	}

	public void setPWPAndTWK(bool _home,int _vpwp,byte _pwp,sbyte _twk)
	{
		newCharacter player;
		if(_home)
		{
			player = getChildByName("mcPlayerHome");
		}
		else
		{
			player = getChildByName("mcPlayerAway");
		}
		player.getChildByName("txtPwp").text = _vpwp.ToString();
		
		newCharacter vol = player.getChildByName("txtPercPwp");
		// A nonzero value shows as a red penalty, so 15 becomes "-15%"; zero shows as a white
		// "0%".
		if(_pwp == 0)
		{
			vol.color = newColor.white;
		}
		else
		{
			vol.color = newColor.red;
		}
		vol.text = (_pwp != 0 ? "-" : string.Empty) + _pwp + "%";

		vol = player.getChildByName("txtTwk");
		// Positive values get a plus sign and green, so 4 becomes "+4%"; -3 shows as a red "-3%".
		vol.text = (_twk > 0 ? "+" : string.Empty) + _twk + "%";
		if(_twk < 0)
			vol.color = newColor.red;
		else if(_twk > 0)
			vol.color = newColor.green;
		else
			vol.color = newColor.white;
	}

	public void setTimeout(bool _home)
	{
		if(_home)
		{
			getChildByName("mcPlayerHome.mcTiempoMuerto").visible = true;
		}
		else
		{
			getChildByName("mcPlayerAway.mcTiempoMuerto").visible = true;
		}
	}

	public void clearTimeouts()
	{
		getChildByName("mcPlayerHome.mcTiempoMuerto").visible = false;
		getChildByName("mcPlayerAway.mcTiempoMuerto").visible = false;
	}

	public void playerChanges(System.Collections.Generic.List<int> _old,System.Collections.Generic.List<int> _new,bool _home)
	{
		Debug.Log("old.count("+_old.Count+")new.count("+_new.Count+")");
		newCharacter mc;
		BasketTeam team;
		if(_home)
		{
			mc = chrHome;
			team = BasketTeam.me;
		}
		else
		{
			mc = chrAway;
			team = BasketTeam.you;
		}
		mc.visible = true;
		// Clears all five notice rows before refilling them.
		for(int i = 0;i < 5;++i)
			mc.getChildByName("mcSustitucion" + i).visible = false;
		
		newCharacter item;
		for(int i = 0;i < _old.Count;++i)
		{
			// _new is read at _old's indices, so each exit pairs with the entering player at the
			// same position and _new needs at least as many entries.
			teamDescriptor.playerDescriptor enter = team.getPlayerByIdUNICO(_new[i]);
			teamDescriptor.playerDescriptor exit = team.getPlayerByIdUNICO(_old[i]);
			
			item = mc.getChildByName("mcSustitucion" + i);
			item.visible = true;
			item.getChildByName("txtJugadorEntra").text = enter.modelDescriptor.nick;
			item.getChildByName("txtJugadorSale").text = exit.modelDescriptor.nick;
			
			// Position labels come from localization ids 10050 plus the position.
			item.getChildByName("txtPosicionEntra").text = newLocalization.getTextByID(10050 + enter.position);
			item.getChildByName("txtPosicionSale").text = newLocalization.getTextByID(10050 + exit.position);
		}
		
		// Fades the notice from alpha 3 down to 0 over 5 s, then hides it.
		newTweener.Create(mc,
							new newColor(new Color(1f,1f,1f,3f)),
						    new newColor(new Color(1f,1f,1f,0f)),
						    5f,
						    delegate(newCharacter _this,System.Object _param)
							{
								_this.visible = false;
							});
	}

	void Update()
	{
		if(chrHomeLat == null)
			return;

	    // The marker's visibility doubles as state, so code 2 is sent once when latency rises to
	    // 0.25 or more and code 1 once when it drops below.
	    if(CNetwork.latencia >= 0.25f && !chrHomeLat.visible)
	    {
			CNetwork.getMessage<CMSGGameChat>().sendValues(2,string.Empty);
			chrHomeLat.visible = true;
		}
	    if(CNetwork.latencia < 0.25f && chrHomeLat.visible)
	    {
			CNetwork.getMessage<CMSGGameChat>().sendValues(1,string.Empty);
			chrHomeLat.visible = false;
		}
	}
}

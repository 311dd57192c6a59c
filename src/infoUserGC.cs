/// <summary>
/// Pop-up card showing another chat user's stats and action buttons; assigning a chatUserInfo as
/// userValue fills it, rewires each button for that user and shows it. It hides itself on frame 0,
/// when any wired button is pressed, and in LateUpdate on a mouse release after the pointer has
/// rolled out of it.
/// </summary>
public class infoUserGC : newSprite
{
	bool m_bOver = true;
	
	public void onFrame0()
	{
		visible = false;
	}
	
	
	void LateUpdate()
	{
		if ( newRoot.mouseRelease && !m_bOver )
			visible = false;
	}
	
	protected override void onUserValueChange(object _old, object _new)
	{
		// Starting as over keeps the card open until the pointer has left it at least once, so a
		// release before any roll-out does not close it.
		m_bOver = true;
		
		onRollOver	= delegate( newCharacter _this ) { m_bOver = true; };
		onRollOut	= delegate( newCharacter _this ) { m_bOver = false; };
		
		chatUserInfo info = _new as chatUserInfo;
		getChildByName("txtNombre").text			= info.teamNameLarge;
		getChildByName("txtPartidosJugados").text	= info.matches.ToString();
		getChildByName("txtPartidosGanados").text	= info.matchesWon.ToString();
		getChildByName("txtReputacion").text		= string.Format( newLocalization.getTextByID(10146), info.rep );
		getChildByName("txtReputacion").colorMul 	= reputationGC.getColor( info.rep );
		getChildByName("txtLevel").text				= string.Format( newLocalization.getTextByID(10142), info.level);
		getChildByName("txtPWP").text				= string.Format( newLocalization.getTextByID(10141), info.pwp);
		
		// The position badge shows only for tour positions 1 to 99.
		if(info.posicion != 0 && info.posicion < 100)
		{
			getChildByName("mcPosicion").visible = true;
			getChildByName("mcPosicion.txtPosicion").text = info.posicion.ToString();
		}
		else
		{
			getChildByName("mcPosicion").visible = false;
		}
		
		// The weekly badge needs a nonzero week equal to the local player's, the same division,
		// and a user other than the local player.
		if ( (info.torneoWeek != 0) && (info.torneoWeek == chatGC.me.torneoWeek) && (info.division == chatGC.me.division) && (chatGC.me != info) )
		{
			getChildByName("mcWeekly").visible = true;
			getChildByName("mcWeekly.txtWeekly").text  = Utils.getWeeklyByID(chatGC.me.torneoWeek);
		}
		else
		{
			getChildByName("mcWeekly").visible = false;
		}
		
		getChildByName("botTorneo").visible = false; //=> Se desactivará el botón de jugar en Weeklys
		getChildByName("mcVersus").visible = false;  
		// The versus text is filled even though its clip is hidden just above.
		getChildByName("mcVersus.txtTorneo").text = info.torneoUser.ToString();
			
		getChildByName("botPrivado").onRelease		= delegate(newCharacter _this)
		{
			visible = false;
			if ( privatesGC.instance != null)
				privatesGC.instance.openConversation(info.userID, info.userName, true);
			else
				MyDebug.Log("privatesGC.instance NULL");
		};
		getChildByName("botVerEquipo").onRelease		= delegate(newCharacter _this)
		{
			visible = false;
			verEquipoGC.currentShow					= info;
			newRoot.loadMovie( "verEquipo", null, mainGC.mc_contenedorPopup);
		};
		getChildByName("botRegular").onRelease		= delegate(newCharacter _this)
		{
			visible = false;
			// The three challenge buttons differ only in challenge type; each stores this user as
			// the challenger before sending.
			inicioGC.currentChallenger = info;
			(inicioGC.instance.getChildByName("mcDesafio") as moduloDesafioGC).enviarDesafio(enumChallengeTypes.CHALLENGE_TEAM_TYPE);
		};
		getChildByName("botAmistoso").onRelease		= delegate(newCharacter _this)
		{
			visible = false;
			inicioGC.currentChallenger = info;
			(inicioGC.instance.getChildByName("mcDesafio") as moduloDesafioGC).enviarDesafio(enumChallengeTypes.CHALLENGE_FRIENDLY_TYPE);
		};
		getChildByName("botTorneo").onRelease		= delegate(newCharacter _this)
		{
			visible = false;
			inicioGC.currentChallenger = info;
			(inicioGC.instance.getChildByName("mcDesafio") as moduloDesafioGC).enviarDesafio(enumChallengeTypes.CHALLENGE_TOURNAMENT_TYPE);
		};
		visible = true;
	}
}

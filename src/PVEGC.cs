/// <summary>
/// Single-player screen that lets the current team start a match against one of six fixed opponents
/// and shows the team's lineup and card slots. onFrame0 runs when the screen appears: it wires six
/// team buttons to enterPVE, routes both modify buttons to the header menu's option buttons, then
/// fills players and cards. enterPVE asks a web service for a match and hands the returned data to
/// mainGC. The static instance set in Awake and cleared in OnDestroy lets refreshPlayers reach the
/// live screen, or do nothing while it is closed.
/// </summary>
public class PVEGC : newSprite
{
	newCharacter bot_ModificarAlineacion;
	newCharacter bot_ModificarCartas;
	
	newSprite mc_OpcionesUnJugador;
	private static CMSGLobbyChallengeMatch m_challengeInfo;
	private static chatUserInfo m_currentChallenger;
	private static teamDescriptor m_currentTeamChallenger;
	private static PVEGC m_instance;

	public static CMSGLobbyChallengeMatch challengeInfo{ get{ return m_challengeInfo; } set{ m_challengeInfo = value; } }
	public static chatUserInfo currentChallenger { get{ return m_currentChallenger; } set{ m_currentChallenger = value; } }
	public static teamDescriptor currentTeamChallenger { get{ return m_currentTeamChallenger; } set{ m_currentTeamChallenger = value; } }
	
	public static PVEGC instance { get{ return m_instance; } }
	
	void Awake()
	{
		m_instance = this;
	}
	
	public override void OnDestroy()
	{
		m_instance = null;
		base.OnDestroy();
	}
	
	public void onFrame0()
	{
		mainGC.showedWindow = this;
		
		mc_OpcionesUnJugador = getChildByName("mcOpcionesUnJugador")	as newSprite;
		for( int i = 0; i < 6; ++i )
		{
			newCharacter bot = mc_OpcionesUnJugador.getChildByName("botEquipo" + i);
			bot.userValue			= i;
			// Each loop pass declares its own bot, so every delegate reads the index 0 to 5 stored
			// on its own button, which enterPVE uses to pick an opponent from its table.
			bot.onRelease			= delegate(newCharacter _this) { enterPVE((int)bot.userValue); };
		}
		
		// Instead of opening the lineup editor itself, this presses the header menu's option 1
		// button by calling its onRelease handler; the cards button below does the same with
		// option 3.
		getChildByName("mcAlineacion.botModificar").onRelease = delegate(newCharacter _this) { newCharacter bot = newRoot.root.getChildByName("main.mcCabecera.cabecera.mcBotoneraPrincipal.botOpcion1"); bot.onRelease(bot); };
		updatePlayers();
		getChildByName("mcCartas.botModificar").onRelease 		= delegate(newCharacter _this) { newCharacter bot = newRoot.root.getChildByName("main.mcCabecera.cabecera.mcBotoneraPrincipal.botOpcion3"); bot.onRelease(bot); };
		updateCards();
		
		stop();
	}
	
	void updatePlayers()
	{
		newCharacter starters	= getChildByName("mcAlineacion.mcTitulares");
		newCharacter backups		= getChildByName("mcAlineacion.mcSuplentes");
		for ( int i = 0; i < 10; ++i )
		{
			playerGC player	= null;
			// Indices 0 to 4 are starters and 5 to 9 are backups; for example i = 7 uses backup
			// clip mcJugador2 but keeps userValue 7.
			if ( i < 5)
			{
				player			 	= starters.getChildByName("mcJugador" + i) as playerGC;
				player.userValue = i;
			}
			else
			{
				int j 				= i - 5;
				player 			= backups.getChildByName("mcJugador" + j)  as playerGC;
				player.userValue = i;
			}
		}
	}
	
	public static void refreshPlayers()
	{
		if (instance != null)
			instance.updatePlayers();
	}
	
	void updateCards()
	{
		if ( Stats.currentTeam != null )
		{
			newCharacter cards = getChildByName("mcCartas");
			for ( int i = 0; i < 4; ++i )
			{
				newSprite slot = cards.getChildByName("mcCartas" + i) as newSprite; 
				for( int j = 0; j < 3; ++j )
				{
					cardGC bot			= slot.getChildByName("mcCarta" + j) as cardGC;
					// Card slots are stored flat, three per group: group 2, card 1 reads
					// cardSlots[7].
					bot.userValue		= Stats.currentTeam.cardSlots[i*3+j];
				}
			}
		}
	}
	////////////////////////////////////
	
	void enterPVE(int _idx)
	{
		int[] teams = {
			19449,
			19452,
			19453,
			19462,
			19466,
			19465
		};
		mainGC.showLoading = true;
		// On success the reply is split on '|' and fields 1, 2 and 3 become the match id, a string
		// and the port, with Stats.portForced replacing the port unless it is -1. Both outcomes
		// hide the loading indicator; failure shows a popup.
		newWSDaemon.callWS(	"/publicWS/new_match_pve.jsp",
		                   delegate(string _res) { mainGC.showLoading = false; unloadMovie(); string[] dt = _res.Split('|'); mainGC.startMatch(uint.Parse(dt[1]),dt[2],Stats.portForced == -1 ? int.Parse(dt[3]):Stats.portForced); },
		                   delegate( int _ret, string _msg ) { mainGC.showLoading = false; popupGC.instance.showPopup( popupGC.Mode.Aceptar, newLocalization.getTextByID(10207) ); },
		                   "equipo1", Stats.teamID.ToString(),
		                   "equipo2", (-teams[_idx]).ToString(),
		                   "tiempo", "2",
		                   "zona", "0"
		                   );
	}
}

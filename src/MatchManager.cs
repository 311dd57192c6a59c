/*
 * Singleton match controller. Each frame it sets Time.timeScale from connection and reply-wait
 * state, runs the match state machine, updates both teams and sends team network stamps on a
 * timer; during MatchPlay it counts the game and possession clocks down in milliseconds of real
 * time. Its virtual on* handlers react to match events such as fouls, scores, rebounds, ball out,
 * quarters and timeouts by setting the attacking team, the throw-in spot outPosition and the next
 * match state, and some send network messages. instance is assigned in Awake, so it is null before
 * then.
 */
using UnityEngine;

public class MatchManager : MonoBehaviour
{
	private static MatchManager				m_instance;
	/// <summary>
	/// While true and older than 0.25 s, Update nearly freezes game time.
	/// </summary>
	static bool						m_waitResp = false;
	static float					m_initWait = 0.0f;	
	
	BasketCourt						m_court;
	Vector3							m_outPosition;
	bool							m_useCards = false;
	
/*		CONFIGURATION			*/
	private static int				m_jumpTime = 10000000;
	private static bool				m_doRebound = false;
	private static bool				m_gotoRebound = false;
	private static Vector3			m_rebounderPos = Vector3.zero;
	
	public BasketTeam		m_attackingTeam;
		
	protected StateMachine<MatchManager> m_stateMachine;	
	
	int								m_timesOut = 2;
	int								m_quarter = 1;	
	BasketPlayer[]					m_players = new BasketPlayer[10];
	
	bool							m_pauseNet = false;
	int								m_quarterLengthTime;
	int								m_currentTime;
	int								m_posesionTime;
	
	float							m_nextTime;
	static BasketCourt.callback		br;
	
	public static MatchManager instance
	{
		get{ return m_instance; }
	}
	
	public static bool waitResp
	{
		get{ return m_waitResp; }
		// True stamps the wait start; false restores the 0.9 time scale at once.
		set{ 
			m_waitResp = value; 
			if(value)
				m_initWait = Time.realtimeSinceStartup;
			else
				Time.timeScale = 0.9f;
		}
	}
	
	public static float initWait
	{
		get{ return m_initWait; }
	}
	
	public int timesOut
	{
		get{ return m_timesOut; }
		set{ m_timesOut = value; }
	}
	
	public int quarter
	{
		get{ return m_quarter; }
		set{ m_quarter = value; }
	}
	public static int jumpTime
	{
		get{ return m_jumpTime; }
		set{ m_jumpTime = value; }
	}
	
	public Vector3 outPosition
	{
		get{ return m_outPosition; }
		set{ m_outPosition = value; }
	}
	
	public bool useCards
	{
		get{ return m_useCards; }
		set{ m_useCards = true; }
	}
	
	public BasketTeam attackingTeam
	{
		get{ return m_attackingTeam; }
		set{ 
			// Switching team enters MatchChangePossession only when a team was already set.
			// Several handlers below write m_attackingTeam directly and skip that state.
			if(m_attackingTeam!= value)
			{
				if(m_attackingTeam != null)
				{
					m_attackingTeam = value;
					stateMachine.changeState(MatchChangePossession.instance);					
				}
				else
				{
					m_attackingTeam = value;
				}
			} 
		}
	}
	
	public StateMachine<MatchManager> stateMachine
	{
		get{ return m_stateMachine; }
	}
	
	public BasketPlayer[] players
	{
		get{ return m_players; }
		set{ m_players = value; }
	}
	
	public bool pauseNet
	{
		get{ return m_pauseNet; }
		set{ 
			m_pauseNet = value; 
			// Unpausing resets the send timer so processNetwork sends on its next call.
			if(!m_pauseNet)
				resetTime();
		}
	}
	
	public int quarterLengthTime
	{
		get{ return m_quarterLengthTime; }
		set{ 
			m_quarterLengthTime = value;
			// Also refills the game clock to the full length.
			m_currentTime = m_quarterLengthTime;
		}
	}
	
	public int currentTime
	{
		get{ return m_currentTime; }
		set{ m_currentTime = value;  }
	}
	
	public int posesionTime
	{
		get{ return m_posesionTime; }
		set{
			// Clamped at 0 so the Update decrement never goes negative.
			if(value < 0)
				m_posesionTime = 0;
			else
				m_posesionTime = value; 
		}
	}	
	
	public static bool doRebound
	{
		get{ return m_doRebound; }
		set{
			m_doRebound = value;		
			// Starting a rebound clears any pending gotoRebound.
			if(m_doRebound)
				m_gotoRebound = false;
		}
	}
	
	public static bool gotoRebound
	{
		get{ return m_gotoRebound; }
		set{ m_gotoRebound = value; }
	}
	
	public static Vector3 rebounderPos
	{
		get{ return m_rebounderPos; }
		set{ m_rebounderPos = value; }
	}
	
	public BasketPlayer getPlayerByID( int _id )
	{
		// Ids 0..9 index the players array; others are logged before the indexing.
		if(_id < 0 || _id > 9)
			MyDebug.LogError("ERROR!!!!!!!!!!!!!!!!!!!! -> " + _id);
		return players[_id];
	}
	
	public BasketPlayer getPlayerByIdUNICO( int id )
	{
		foreach( BasketPlayer p in m_players )
		{
			// Matches descriptor ids, not array positions; no match logs, pauses the editor
			// through Debug.Break and returns null.
			if(p.descriptor.id == id)
				return p;
		}
		MyDebug.LogError("No encuentro el ID " + id);
		Debug.Break();
		return null;
	}
	
	public teamDescriptor.playerDescriptor getPlayerDescriptorByID( int id )
	{
		// Local team is searched first; null when neither team has the id.
		foreach( teamDescriptor.playerDescriptor p in BasketTeam.me.descriptor.players )
		{
			if(p.id == id)
				return p;
		}
		foreach( teamDescriptor.playerDescriptor p in BasketTeam.you.descriptor.players )
		{
			if(p.id == id)
				return p;
		}
		return null;
	}
	
	public void OnDrawGizmos()
	{
		if(MatchManager.instance != null)
		{
			Gizmos.color = Color.yellow;
 			Gizmos.DrawWireSphere(MatchManager.instance.outPosition, 1.0f);
		}
	}
	
	protected void Awake()
	{	
		// Clocks are in milliseconds, as Update subtracts deltaTime·1000: 120000 is 120 s of game,
		// 15000 is 15 s of possession.
		m_currentTime 	= 120000;
		m_posesionTime 	= 15000;
		BasketTeam.clear();
		m_instance = this;
		StateFactory sf = StateFactory.instance;
		m_stateMachine = new StateMachine<MatchManager>(this);
		
	}
	
	protected void Start()
	{
		// Registers timeUpdater, which feeds TimeManager.deltaTime in real seconds for the clocks.
		TimeManager.Updater = new TimeManager.timeUpdate(timeUpdater);
		m_court = gameObject.GetComponent< BasketCourt >();
	}
	
	protected void Update()
	{
		if(!CNetwork.connected)
		{
			Time.timeScale = 0.9f;		
		}
		else
		{
			// Online, during play, ball out and throw-in: a reply wait over 0.25 s sets scale
			// 0.01; in online mode with no net stamp for over 0.25 s the scale shrinks 4% per
			// frame, e.g. 0.9 to about 0.60 after ten frames; otherwise it is 0.9.
			if(instance.stateMachine.current == MatchPlay.instance 
				|| instance.stateMachine.current == MatchBallOut.instance
				|| instance.stateMachine.current == MatchThrowIn.instance)
			{
				if(waitResp && (Time.realtimeSinceStartup - initWait) > 0.25f)
				{
					Time.timeScale = 0.01f
					;
							
				}else{
					if(Stats.gameMode == Mode.online && (Time.realtimeSinceStartup - BasketTeam.m_lastNetTime) > 0.25f)
						Time.timeScale *= 0.96f;
					else
						Time.timeScale = 0.9f;
						
				}
				
			}else{
				Time.timeScale = 0.9f;	
			}
		}
		
		
		
		// State first, then teams, then network stamps, each once per frame.
		m_stateMachine.Update();
		BasketTeam.UpdateAll();
		processNetwork();
		
		
		if(instance.stateMachine.current == MatchPlay.instance)
		{
			int prev = currentTime;			
			// Real elapsed ms, not scaled by timeScale, so slowdowns do not stop the clock.
			currentTime -= (int)(TimeManager.deltaTime * 1000);
			
			// One beep when the clock crosses 4, 3, 2 or 1 s in a frame, e.g. 4050 to 3980 beeps;
			// if a frame skips several marks only the first matching branch beeps.
			if(prev > 4000 && currentTime <= 4000)					
				BasketCourt.court.beep();
			else if(prev > 3000 && currentTime <= 3000)
				BasketCourt.court.beep();
			else if(prev > 2000 && currentTime <= 2000)
				BasketCourt.court.beep();
			else if(prev > 1000 && currentTime <= 1000)
				BasketCourt.court.beep();
					
		
			posesionTime -= (int)(TimeManager.deltaTime * 1000);
			
			if(inGameGC.instance!=null)
				inGameGC.instance.updateTimers();
		}
		
	}
	internal void timeUpdater()
	{
		TimeManager.deltaTime = Time.realtimeSinceStartup - TimeManager.realtimeSinceStartup;
		TimeManager.realtimeSinceStartup = Time.realtimeSinceStartup;
	}
	
	
	public void resetTime()
	{
		m_nextTime = 0.0f;
	}
	
	public void processNetwork()
	{
		if(!CNetwork.connected)
			return;
		
		// Sends every 0.25 s, or every 2 s while pauseNet is set, and only in MatchPlay or
		// MatchBallOut.
		if(m_nextTime < Time.realtimeSinceStartup)
		{
			if(instance.stateMachine.current == MatchPlay.instance
				|| instance.stateMachine.current == MatchBallOut.instance)
					
			{
				
				if(!m_pauseNet)
				{
					
					m_nextTime = Time.realtimeSinceStartup + 0.25f;	
				}else{
					m_nextTime = Time.realtimeSinceStartup + 2.0f;	
				}
				
				CNetwork.getMessage<CMSGEcho>().sendValues( BasketTeam.me.serializeNetworkStamp(), false);
				// In pve the CPU team's stamp is also sent, with the flag true.
				if(Stats.gameMode == Mode.pve)
					CNetwork.getMessage<CMSGEcho>().sendValues( BasketTeam.you.serializeNetworkStamp(), true);
			}
		}
	}	
	
	public virtual void changePossesion()
	{			
		// Toggles directly, without entering MatchChangePossession.
		if(m_attackingTeam == BasketTeam.me)
			m_attackingTeam = BasketTeam.you;
		else
			m_attackingTeam = BasketTeam.me;		
	}
	
	public virtual void onFoul( BasketPlayer _thief, BasketPlayer _stealed, int _shotsAmmount = 0 ) 
	{		
		BasketCourt.court.silbato();
		// No free throws: the fouled team gets a throw-in from the edge nearest the ball and the
		// fouling side's HUD panel is refreshed; otherwise the match goes to MatchFreeThrow.
		if(_shotsAmmount == 0)
		{
			outPosition = getOutPosition( BasketCourt.ball.position2D );
			m_attackingTeam = _stealed.team;
			string n;
			if(_thief.team == BasketTeam.me)
				n = "mcPlayerHome";			
			else
				n = "mcPlayerAway";
			(inGameGC.instance.getChildByName(n) as inGamePlayerGC).forceUpdate();
			instance.stateMachine.changeState( MatchBallOut.instance );	
		}
		else
		{		
			instance.stateMachine.changeState( MatchFreeThrow.instance );
		}
	}
	
	/// <summary>
	/// Clamps to ±16.17 in x and ±8.888 in z, then moves 1.3 beyond the nearer edge; ties take the
	/// z edge. E.g. (15, 0, 2): x gap 1.17 &lt; z gap 6.888, so it becomes (17.47, 0, 2).
	/// </summary>
	Vector3 getOutPosition(Vector3 ballPosition)
	{
		if( ballPosition.x > 16.17f)
			ballPosition.x = 16.17f;
		else if( ballPosition.x < -16.17f)
			ballPosition.x = -16.17f;
		
		if( ballPosition.z > 8.888f)
			ballPosition.z = 8.888f;
		else if( ballPosition.z < -8.888f)
			ballPosition.z = -8.888f;
		
		if( Mathf.Abs( Mathf.Abs( ballPosition.x ) - 16.17f) < Mathf.Abs( Mathf.Abs( ballPosition.z ) - 8.888f))
		{
			if( ballPosition.x > 0 )		
				ballPosition.x = 16.17f + 1.3f;				
			else
				ballPosition.x = -(16.17f + 1.3f);
				
		}else{
			if( ballPosition.z > 0 )		
				ballPosition.z = 8.888f + 1.3f;				
			else
				ballPosition.z = -(8.888f + 1.3f);
		}
		
		return ballPosition;
	}
	
	public virtual void onScoring()
	{		
		CNetwork.getMessage<CMSGARBScore>().sendData(BasketTeam.me.cpuSend);		
	}
	
	public virtual void onScoringCPU()
	{
		if(BasketTeam.you.cpu)
			CNetwork.getMessage<CMSGARBScore>().sendData(BasketTeam.you.cpuSend);
	}
	
	public virtual bool onCard(int _idCaster, byte _teamID, int _idSlot, int _idCard)
	{		
		CNetwork.getMessage<CMSGMNGActivateItem>().sendData(_idCaster,(byte)_idSlot,_teamID,_idCard);		
		return false;
	}
	
	public virtual bool onTalent(int _idCaster, byte _teamID, int _idSlot, int _idPlayer, int _idTalent)
	{	
		CNetwork.getMessage<CMSGMNGActivateItem>().sendData(_idCaster,(byte)(_idSlot + 3),_teamID,_idTalent );		
		return false;
	}
	
	public virtual void onScore( byte _idTeam, int _score )
	{
		
		// Detached from the ball before a delayed 2 s destroy.
		Transform effect100 = BasketCourt.ball.transform.Find("Effect100");
		if( effect100 )
		{
			effect100.parent = null;
			Destroy( effect100.gameObject, 2.0f );
		}
		
		// The scoring team's addScore runs and the other team attacks, throwing in from its own
		// home basket's scoreThowIn spot.
		if(_idTeam == BasketTeam.me.id)
		{
			m_attackingTeam = BasketTeam.you;
			MyDebug.Log("HE MARCADO CANASTA!!!! ");			
			BasketTeam.me.addScore( _score );
			
			
			instance.outPosition = BasketTeam.you.homeBasket.scoreThowIn  ; 
			
		}
		else
		{
			m_attackingTeam = BasketTeam.me;
			MyDebug.Log("ME HAN MARCADO CANASTA!!!!");			
			BasketTeam.you.addScore( _score );
			
			instance.outPosition = BasketTeam.me.homeBasket.scoreThowIn ; 
			
		}

		MyDebug.Log(stateMachine.current.ToString());
		// Only play or free throw leads to MatchBallOut; in other states the score and throw-in
		// spot change but the state does not.
		if(instance.stateMachine.current == MatchPlay.instance
			|| instance.stateMachine.current == MatchFreeThrow.instance)
				
			instance.stateMachine.changeState( MatchBallOut.instance );		
		
	}
	
	public virtual void onRebound( bool _localShot )
	{			
		// Only local shots, in play or free throw, send the rebound with the ball's position and
		// velocity.
		if(_localShot)
		{
			MyDebug.Log("onrebound " + stateMachine.current);
			
			if(instance.stateMachine.current == MatchPlay.instance
				|| stateMachine.current == MatchFreeThrow.instance)			
			{
				
				
				CNetwork.getMessage<CMSGARBRebound>().sendData(BasketCourt.ball.rigidbody.position, BasketCourt.ball.rigidbody.velocity, BasketTeam.me.cpuSend);
			}
		}
	}
	
	public virtual void onBallOut( byte _idTeam, Vector3 _ballPos ) 
	{		
		BasketCourt.court.silbato();
		if(_idTeam == BasketTeam.me.id)
			m_attackingTeam = BasketTeam.you;
		else
			m_attackingTeam = BasketTeam.me;				
		
		instance.outPosition = getOutPosition(_ballPos);
		// When already in MatchBallOut, passing through MatchThrowIn first makes the last change
		// come from another state instead of from MatchBallOut to itself.
		if(instance.stateMachine.current == MatchBallOut.instance)
		{
			instance.stateMachine.changeState( MatchThrowIn.instance );	
		}
		instance.stateMachine.changeState( MatchBallOut.instance );	
		
	}
	
	public virtual void onEndPosession( byte _idTeam )
	{
		BasketCourt.court.buzzer();
		
		if(_idTeam == BasketTeam.me.id)
			m_attackingTeam = BasketTeam.you;
		else
			m_attackingTeam = BasketTeam.me;		
		// The new attacking team throws in from its home basket's scoreThowIn spot.
		instance.outPosition = m_attackingTeam.homeBasket.scoreThowIn;
		instance.stateMachine.changeState( MatchBallOut.instance );	
		
		if(Stats.gameMode == Mode.pve)
		{
			Blackboard.instance.OnEndPossesion();
		}
			
	}
	
	public virtual void onBackCourt(byte _idTeam)
	{
		BasketCourt.court.silbato();
		
		if(_idTeam == BasketTeam.me.id)
			m_attackingTeam = BasketTeam.you;
		else
			m_attackingTeam = BasketTeam.me;		
		
		// Possession changes regardless; the throw-in at (0, 0, 8.888) and MatchBallOut happen
		// only from MatchPlay.
		if(instance.stateMachine.current == MatchPlay.instance)
		{
			instance.outPosition = new Vector3 (0.0f, 0.0f, 8.888f);
			instance.stateMachine.changeState( MatchBallOut.instance );	
		}
	}
	
	public virtual void onBeginGame( int _timeStamp )
	{
		MyDebug.Log("onBeginGame " + _timeStamp);
		timesOut = 2;
		// The jump starts from the transition's callback; jumpTime is set now, 2000 after the
		// given stamp.
		BasketCourt.court.showTransition(1, delegate() {
			instance.stateMachine.changeState( MatchStarterJump.instance );		
		});		
		
		jumpTime = _timeStamp + 2000;
	}
	
	public virtual void onBeginQuarter( byte _quarter )
	{
		MyDebug.LogError("onBeginQuarter " + _quarter);
		
		timesOut =2;
		if(timesOut != 0)
			cartasTalentosGC.instance.getChildByName("mcIndicador6").enable = true;
		
		quarter = _quarter;
		newTweenerTalents.removeAllTalents();
		(inGameGC.instance.getChildByName("mcCartasTalentos") as cartasTalentosGC).activateTalentsAndCards();		
		
		
		// Teams swap sides at the start of quarter 3.
		if(quarter == 3)
		{
			BasketTeam.me.switchSide();
			BasketTeam.you.switchSide();			
		}
		instance.outPosition = attackingTeam .homeBasket.scoreThowIn;
		
		instance.currentTime = instance.quarterLengthTime;
		
		if(inGameGC.instance != null)
		{	
			inGameGC.instance.updateTimers();
			inGameGC.instance.updateQuarter();
		}
		
		// Unpausing also resets the network send timer.
		instance.pauseNet = false;
		
		instance.stateMachine.changeState( MatchBallOut.instance );	
	}
	
	public virtual void onEndQuarter( byte _motivo, byte _teamStarter )
	{		
		BasketTeam.me.savePlayers();
		BasketTeam.you.savePlayers();
		
		Stats.startTimeTime = Time.realtimeSinceStartup;
		MyDebug.LogError(" ENDQUARTER " + _motivo + " TEAM [" + _teamStarter + "]");
		if(Stats.gameMode == Mode.pve)
        {
            CPUSubstitutions.instance.CPUSubstitutionManagement();   
        }
		BasketCourt.court.horn();      
		// Uses the property, so a changed team enters MatchChangePossession before the change to
		// MatchTimeOut below.
		instance.attackingTeam = BasketTeam.me.id == _teamStarter ? BasketTeam.me : BasketTeam.you;
		
		medioTiempoGC.m_timeout = 0;
		newRoot.loadMovie("finPartido", null, precargaIngameGC.container as newSprite);
		
		stateMachine.changeState( MatchTimeOut.instance );
	}
	
	public void sendBeginQuarter()
	{		
		CNetwork.getMessage<CMSGMNGBeginQuarter>().sendData(BasketTeam.me.cpuSend);
	}
	
	public virtual void onEndGame(byte _motivo)
	{
		
		BasketCourt.court.horn();
		instance.pauseNet = true;
		// Quarter is forced to 4 and network stamps pause.
		instance.quarter = 4;
		
		// A nonzero reason shows a cancel popup.
		if(_motivo != 0)
		{
			popupGC.instance.showPopup(popupGC.Mode.Cancelar, newLocalization.getTextByID(10096), null,null);		
		}
		
		stateMachine.changeState( MatchTimeOut.instance );
		
		if(medioTiempoGC.instance)
			medioTiempoGC.instance.unloadMovie();
		
		if(finPartidoGC.instance)
			finPartidoGC.instance.unloadMovie();
		
		newRoot.loadMovie("finPartido", null, precargaIngameGC.container as newSprite);
	}
	
	public virtual void onTimeOut(byte _idTeam, Vector3 _ballPos)
	{
		MyDebug.Log("onTimeOut!!!! " + _idTeam);		
	}
	
	public virtual void onCallTimeOut(byte _idTeam)
	{
		inGameGC.instance.setTimeout(_idTeam == BasketTeam.me.id);
	}	
	
	public virtual void onStartTimeOut(byte _team)
	{
		BasketTeam.me.savePlayers();
		BasketTeam.you.savePlayers();
		
		Stats.startTimeTime = Time.realtimeSinceStartup;
		
		
		
		instance.pauseNet = true;
		// Only a timeout called by the local team uses up one of its timesOut.
		if(BasketTeam.me.id == _team)
		{
			timesOut--;
			if(timesOut != 0)
				cartasTalentosGC.instance.getChildByName("mcIndicador6").enable = true;
		}
		
		stateMachine.changeState( MatchTimeOut.instance );	
		
		medioTiempoGC.m_timeout = 1;		
		
		
		newRoot.loadMovie("medioTiempo", null, precargaIngameGC.container as newSprite);
	}
	
	public virtual void onEndTimeOut(CMSGMNGEndTimeOut _data)
	{
		if(medioTiempoGC.instance != null)			
			medioTiempoGC.instance.unloadMovie();
		
		if(finPartidoGC.instance != null)			
			finPartidoGC.instance.unloadMovie();
		
		inGameGC.instance.clearTimeouts();
		
		// Team id 0 means the local side takes m_reds and the other side m_blues; otherwise the
		// reverse. Only the local call passes true.
		if(BasketTeam.me.id == 0)
		{
			BasketTeam.me.makeChanges(_data.m_reds, true);
			BasketTeam.you.makeChanges(_data.m_blues);
		}
		else
		{
			BasketTeam.me.makeChanges(_data.m_blues, true);
			BasketTeam.you.makeChanges(_data.m_reds);			
		}
		
		BasketTeam.me.setCovers();
		BasketTeam.you.setCovers();
		
		
		instance.pauseNet = false;		
		// Play resumes through MatchBallOut only when m_tiempo_muerto is 1.
		if(_data.m_tiempo_muerto == 1)
		{
			instance.stateMachine.changeState( MatchBallOut.instance );	
			(inGameGC.instance.getChildByName("mcCartasTalentos") as cartasTalentosGC).setQCards();
			Debug.Log("SLOT2 " + Stats.currentTeam.cardSlots[0] + " " + Stats.currentTeam.cardSlots[1] + " " + Stats.currentTeam.cardSlots[2]);
		}
		
	}
	
	public static bool myTeamIsWinning( BasketTeam _myTeam )
	{
		// Strictly ahead; a tie returns false.
		return _myTeam.score > _myTeam.opponent.score;
	}
	
	public bool CheckShotToAvoidPossessionFault()
	{
		// True when the possession clock is under the threshold and the game clock is either above
		// the effective possession time or also under the threshold. E.g. with threshold 3000 and
		// effective 15000: possession 2500 and game 20000 give true, game 10000 gives false.
		return posesionTime < Stats.forceShotTimeThreshold && (currentTime > Stats.effectivePossessionTime || currentTime < Stats.forceShotTimeThreshold);
	}
}

/*
 * Tutorial step in which the user must score a three-pointer. Entry shows the instruction panel,
 * swaps the court line texture, boosts the active player's skills, gives that player the ball and
 * blocks two-point shots. It also draws a random attempt limit and subscribes to the shot
 * controller's events. Each frame gathers shot points and counts misses, and past the limit it
 * forces shots to score. A recorded three completes the step, and Exit undoes the boost, texture
 * and subscriptions.
 */
using UnityEngine;

public class MatchTutoStepFive : State<MatchManager>
{
	private BasketPlayer m_player;
	/// <summary>
	/// An int that ORs together shot points; the step succeeds when it equals 3.
	/// </summary>
	private int m_bSuccess;
	private bool m_bSuccessMsgShown;
	private bool m_bFirst = true;
	/// <summary>
	/// Misses allowed before shots are forced to score; each entry resets it to 4 or 5, since
	/// Random.Range with ints excludes the upper bound.
	/// </summary>
	public static uint MAX_ATTEMPTS = 10;
	private uint m_uiAttempts;
	private bool m_bJustInc;
	
	private tutorialGC m_mcTutorial;
	
	private GameObject m_3PEffect;
	
	private static MatchTutoStepFive m_instance = new MatchTutoStepFive();
	
	public static MatchTutoStepFive instance
	{
		get { return m_instance; }
	}
	
	private void InitVars()
	{
		m_player = null;
		m_bSuccess = 0;
		m_bSuccessMsgShown = false;
		m_uiAttempts = 0;
		m_bJustInc = false;
		m_bFirst = true;
		m_3PEffect = null;
	}
	
	public override void Enter(MatchManager _match) 
	{
		MyDebug.Log(System.String.Empty);
		MyDebug.Log("-------------------- STEP FIVE !! Anota una canasta de 3 puntos");
		
		m_mcTutorial = newRoot.root.getChildByName("tutorial") as tutorialGC;
		m_mcTutorial.showContenedorSuperior(true, MatchManagerTutorial.STEP_FIVE);
		
		InitVars();
		
		BasketCourt.court.ChangeTextureLines("#lines","lines3P");
		m_bSuccess = 0;
		m_uiAttempts = 0;
		
		foreach(BasketPlayer p in BasketTeam.me.players)
			TeamRenderer.setPlayerLayer(p.gameObject, 31);
			
		foreach(BasketPlayer p in BasketTeam.you.players)
			TeamRenderer.setPlayerLayer(p.gameObject, 31);
		
		m_player = BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER];
		
		// Every skill value is raised by the tutorial increment, and Exit subtracts the same
		// amount, so the two loops must stay paired.
		for(int i=0; i<m_player.descriptor.values.Length; i++){
			m_player.descriptor.values[i] += MatchManagerTutorial.INC_SKILLS_PLAYER;
		}
		
		TeamRenderer.setPlayerLayer(m_player.gameObject, 0);
		
		m_player.stateMachine.changeState(PlayerWaitCBTutorial.instance);

		BasketTeam.me.circle.active = false;
		BasketTeam.you.circle.active = false;
		BasketCourt.court.switchObjects = false;
		
		BasketCourt.ball.owner = m_player;
		BasketCourt.ball.stateMachine.changeState(BallGrab.instance);
		
		PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(true);
		PlayerControlAttackCB.m_b2PAllowed = false;
        PlayerControlAttackCB.m_bActiveActionA = false;       
        PlayerControlAttackCB.m_bActivePenetration = false;   
        
        MAX_ATTEMPTS = (uint)Random.Range(4,6);
        MyDebug.Log("MAX_ATTEMPTS: "+MAX_ATTEMPTS);
		Subscribe(PlayerControlAttackCBTutorial.instance);
		SubscribeInstantShot(PlayerShotJumpTutorial.instance);
	}
	
	public override void Execute(MatchManager _match) 
	{
		newTweenerTalents.UpdateTalents();
		
		// While the panel is up, the zone highlight effect is created once and kept so it can be
		// destroyed when the panel closes.
		if(m_mcTutorial.contenedorSuperiorIsShowed()){
			if(!m_3PEffect)
			{
				m_3PEffect = MatchTutoStepFour.instance.ShowZoneHighlighted(401, 0); 
			}
		}
		
		if(m_bFirst && !m_mcTutorial.contenedorSuperiorIsShowed())
		{
			Object.DestroyImmediate(m_3PEffect);
			m_bFirst = false;
			m_player.stateMachine.changeState(PlayerControlAttackCBTutorial.instance);
			BasketTeam.me.circle.active = true;
		}
		else{
			// After MAX_ATTEMPTS counted misses, the next shot is forced to score unless the
			// current tutorial step equals STEP_FOUR.
			if(m_uiAttempts >= MAX_ATTEMPTS && (_match as MatchManagerTutorial).m_usCurrentStep != MatchManagerTutorial.STEP_FOUR){
				PlayerShotJumpTutorial.instance.ForceBallScored(true);
			}
			else{
				PlayerShotJumpTutorial.instance.ForceBallScored(false);
			}
			
			// The last shot's points are ORed in every frame; for example, once 3 is recorded,
			// ORing 0 on later frames keeps it 3.
			m_bSuccess |= CMSGARBShot.m_puntos;
			
			if(BasketCourt.ball.stateMachine.current == BallScored.instance)
			{
				// Freeing the ball right away means this branch runs once per basket.
				BasketCourt.ball.stateMachine.changeState(BallFree.instance);
				if(m_bSuccess == 3){
					(_match as MatchManagerTutorial).m_usCurrentStep = MatchManagerTutorial.STEP_FIVE - 1;
					if(!m_bSuccessMsgShown)
					{
						BasketCourt.court.silbato();
						m_mcTutorial.showContenedorInferior(true,true,false);
						m_bSuccessMsgShown = true;
					}
				}
			}
			else{
				// A miss counts when the ball's previous state was lost or rebound; m_bJustInc
				// blocks recounting on later frames until a new shot begins.
				if(!m_bJustInc && 
					( BasketCourt.ball.stateMachine.previous == BallLost.instance || 
					  BasketCourt.ball.stateMachine.previous == BallRebound.instance) )
				{
					m_uiAttempts++;
					MyDebug.Log("# Attempts: " + m_uiAttempts);
					m_bJustInc = true;
				}
				else if(BasketCourt.ball.stateMachine.current == BallShot.instance)
				{
					m_bJustInc = false;
				}
			}
		}
	}
	
	public override void Exit(MatchManager _match) {
		
		for(int i=0; i<m_player.descriptor.values.Length; i++){
			m_player.descriptor.values[i] -= MatchManagerTutorial.INC_SKILLS_PLAYER;
		}
		
		(_match as MatchManagerTutorial).trailPreDestroyed = false;
		TeamRenderer.setPlayerLayer(m_player.gameObject, 31);

		PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(true);
		BasketTeam.you.circle.active = true;
		BasketCourt.court.ChangeTextureLines("#lines","lines");
		
		Unsubscribe(PlayerControlAttackCBTutorial.instance);
		UnsubscribeInstantShot(PlayerShotJumpTutorial.instance);
	}
	
	public void Subscribe(PlayerControlAttackCBTutorial _control){
		_control.Inform_Shot_Not_Allowed += Allow2PointShots;
	}
	public void Unsubscribe(PlayerControlAttackCBTutorial _control){
		_control.Inform_Shot_Not_Allowed -= Allow2PointShots;
	}
	/// <summary>
	/// Handler for the controller's Inform_Shot_Not_Allowed event; unless the lower panel is
	/// showing, it logs and shows information message 1 for 2 seconds.
	/// </summary>
	private void Allow2PointShots(bool _allow){
		if(!m_mcTutorial.contenedorInferiorIsShowed()){
			MyDebug.Log("2 Points not allowed in this Tutorial Step (Five)!!");
			m_mcTutorial.showContenedorInformacion(true,1,2.0f);
		}
	}
	
	public void SubscribeInstantShot(PlayerShotJumpTutorial _shot){
		_shot.Inform_Instant_Shot += InstantShotMessage;
	}
	public void UnsubscribeInstantShot(PlayerShotJumpTutorial _shot){
		_shot.Inform_Instant_Shot -= InstantShotMessage;
	}
	private void InstantShotMessage(PlayerShotJumpTutorial.ShotInstant _instant){

		if(!m_mcTutorial.contenedorInferiorIsShowed()){
			// An early or late shot takes one attempt back, never going below zero, and shows its
			// own message for 3 seconds.
			switch(_instant)
			{
				case PlayerShotJumpTutorial.ShotInstant.early:
				{
					if(m_uiAttempts > 0) m_uiAttempts--;
					m_mcTutorial.showContenedorInformacion(true,2,3.0f);
					MyDebug.Log("EARLY SHOT in this Tutorial Step (Five)");
					break;
				}
				case PlayerShotJumpTutorial.ShotInstant.late:
				{	
					if(m_uiAttempts > 0) m_uiAttempts--;
					m_mcTutorial.showContenedorInformacion(true,3,3.0f);
					MyDebug.Log("LATE SHOT in this Tutorial Step (Five)");
					break;
				}
			}
		}
	}
}

/*
 * Tutorial step in which the user must switch control to each of the five teammates in a random
 * order. Entry shows the instruction panel, picks a first target other than the active player and
 * turns off offensive and defensive actions. The first frame after the panel closes puts the
 * active player under tutorial defence control and sends the others to defensive positions. Later
 * frames record each reached target, move one opponent and draw the next target.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatchTutoStepEleven : State<MatchManager>
{
	private BasketPlayer m_player = null;
	/// <summary>
	/// Index of the teammate to switch to next, or -1 once all five have been controlled.
	/// </summary>
	public static int m_iToControlPlayer = -1;
	private HashSet<BasketPlayer> m_SetPlayersControlled;
	private bool m_bSuccessMsgShown = false;
	private bool m_bFistTime = true;
	
	private tutorialGC m_mcTutorial;
	private bool m_bFirst = true;

	OwnTimer myTimer = new OwnTimer();
	
	private static MatchTutoStepEleven m_instance = new MatchTutoStepEleven();
	
	public static MatchTutoStepEleven instance
	{
		get { return m_instance; }
	}
	
	private void InitVars()
	{
		m_player = null;
		m_iToControlPlayer = -1;
		m_bSuccessMsgShown = false;
		m_bFistTime = true;
		m_bFirst = true;
	}
	
	public override void Enter(MatchManager _match) 
	{
		MyDebug.Log(System.String.Empty);
		MyDebug.Log("-------------------- STEP ELEVEN !! Cambia el control a todos tus compañeros de equipo en el orden que se te indica en pantalla (pulsa F1 si no lo ves)");
		
		
		m_mcTutorial = newRoot.root.getChildByName("tutorial") as tutorialGC;
		m_mcTutorial.showContenedorSuperior(true, MatchManagerTutorial.STEP_ELEVEN);
		
		
		InitVars();
		m_SetPlayersControlled = new HashSet<BasketPlayer>(new PlayerIDComparer<BasketPlayer>());

		m_player = BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER];
		
		BasketCourt.court.switchObjects = false;
		
		// Seeding with the active player's id forces at least one draw, and the loop redraws until
		// the target differs from the player already in control.
		m_iToControlPlayer = m_player.id;
		while(m_iToControlPlayer == m_player.id){
			m_iToControlPlayer = SelectControlledRandomly();
		}
		m_mcTutorial.showNextPlayer(m_iToControlPlayer);
		
		PLAYERS_DEFENSIVE_ACTIONS.SetPlayerDefensiveActions(false);
		PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(false);
		
		myTimer.StartTimer();
	}
	
	public override void Execute(MatchManager _match) 
	{
		if(WaitTillReady())
			return;

		if(m_mcTutorial.contenedorSuperiorIsShowed())
			return;

		if(m_bFistTime){
			m_bFistTime = false;
			PlayerControlDefendTutorial.m_bActiveActionD = true;
		}
		
		if(m_iToControlPlayer != -1)
		{
			// Target reached: the matching opponent is moved, the target joins the set, the next
			// target is drawn and the switch action is locked again.
			if(BasketTeam.me.players[m_iToControlPlayer] == BasketTeam.me.onControl)
			{
				ChangeToNewPosition();
				
				m_SetPlayersControlled.Add(BasketTeam.me.onControl);
				m_mcTutorial.hideOldPlayer(m_iToControlPlayer);
				m_iToControlPlayer = SelectControlledRandomly();
				PlayerControlDefendTutorial.m_bActiveActionD = false;
				myTimer.ResetTimer();
			}
			myTimer.UpdateTimer();
			// Because the timer restarts on each success, the next hint appears after 2.5 s and
			// the switch action is unlocked at 3.5 s, when the timer starts over.
			if(myTimer.realtimeSinceStartup > 2.5f)
			{
				m_mcTutorial.showNextPlayer(m_iToControlPlayer);
			}
			if(myTimer.realtimeSinceStartup > 3.5f)
			{
				myTimer.ResetTimer();
				PlayerControlDefendTutorial.m_bActiveActionD = true;
			}
		}
		
		// The fifth addition made the draw above return -1, so clearing the set does not start a
		// new round.
		if(m_SetPlayersControlled.Count == 5)
		{
			(_match as MatchManagerTutorial).m_usCurrentStep = MatchManagerTutorial.STEP_ELEVEN - 1;
			if(!m_bSuccessMsgShown)
			{
				BasketCourt.court.silbato();
				m_mcTutorial.showContenedorInferior(true,true,false);
				m_bSuccessMsgShown = true;
			}
			m_SetPlayersControlled.Clear();
		}
	}
	
	public override void Exit(MatchManager _match) {
		
		// Restores earlier states of the player and the ball and makes the ball visible and
		// ownerless again.
		m_player.stateMachine.RevertToPreviousState(1);
		
		TeamRenderer.setPlayerLayer(m_player.gameObject, 31);
	
		BasketCourt.ball.stateMachine.RevertToPreviousState(1);
		BasketCourt.ball.renderer.enabled = true;
	
		if(BasketCourt.ball.Blob)
			 BasketCourt.ball.Blob.active = true;
	
		BasketCourt.ball.owner = null;

		BasketTeam.you.circle.active = true;
	}
	
	private bool WaitTillReady()
	{
		if(m_bFirst && !m_mcTutorial.contenedorSuperiorIsShowed())
		{
			m_bFirst = false;
			
			m_player.stateMachine.changeState(PlayerControlDefendTutorial.instance);
			BasketTeam.me.circle.active = true;
			
			// Every teammate except the active one moves to a defensive position; returning true
			// makes Execute skip the rest of this frame.
			for(uint i=0; i<5; ++i){
				if(i != MatchManagerTutorial.ACTIVE_PLAYER){
					BasketTeam.me.players[i].stateMachine.changeState(PlayerMoveToDefensivePosition.instance);
				}
			}
			
			return true;
		}
		return false;
	}
	
	private int SelectControlledRandomly()
	{
		// Returns -1 when all five are controlled; otherwise it walks forward from a random index
		// with wraparound, e.g. a draw of 3 with players 3 and 4 done yields 0.
		if(m_SetPlayersControlled.Count == 5)
			return -1;
		
		int iPlayer = Random.Range(0, 5);

		while(m_SetPlayersControlled.Contains(BasketTeam.me.players[iPlayer]))
			iPlayer = (iPlayer+1) % 5;

		MonoBehaviour.print("--- --- --- SELECT PLAYER: " + BasketTeam.me.players[iPlayer] + " --- --- ---"); 	
		
		return iPlayer;
	}
	
	private void ChangeToNewPosition()
	{
		// Moves the opponent with the same index as the reached player to a fixed spot; values
		// outside 0–4 change nothing.
		switch (m_iToControlPlayer) {
		case 0:
			BasketTeam.you.players[0].position = new Vector3(9.0f, 0.0f, 7.0f);
			break;
		case 1:
			BasketTeam.you.players[1].position = new Vector3(14.0f, 0.0f, -8.0f);
			break;
		case 2:
			BasketTeam.you.players[2].position = new Vector3(5.5f, 0.0f, -3.0f);
			break;
		case 3:
			BasketTeam.you.players[3].position = new Vector3(10.0f, 0.0f, -8.0f);
			break;
		case 4:
			BasketTeam.you.players[4].position = new Vector3(6.5f, 0.0f, -6.5f);
			break;
		}
	}
}

/*
 * Tutorial step in which the user must pass the ball to all five teammates. Entry shows the step's
 * instruction panel, puts the local team on offence and turns off offensive actions except sprint.
 * While the panel is up, each frame resets the step clock. Once it closes, the player gets
 * attacking control and each new ball owner goes into a set keyed by Unity instance ID. When the
 * set reaches five players, the step is marked complete and the whistle and success panel appear
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Treats two players as equal when their Unity instance IDs match; both arguments are cast to
/// BasketPlayer, so T must be that type or derive from it.
/// </summary>
public class PlayerIDComparer<T> : IEqualityComparer<T>
{
	public bool Equals(T pl0, T pl1)
	{
		return (pl0 as BasketPlayer).GetInstanceID() == (pl1 as BasketPlayer).GetInstanceID();
	}
	
	public int GetHashCode(T player)
	{
		return player.GetHashCode();
	}
}

public class MatchTutoStepEight : State<MatchManager>
{
	private BasketPlayer m_player;
	private bool m_bSuccessMsgShown;
	private bool m_bFirst = true;
	private bool m_bAdded;
	private bool m_bFirstOwner;
	
	private tutorialGC m_mcTutorial;
	
	private System.Collections.Generic.HashSet<BasketPlayer> setPlayerWithPossession;
	
	private static MatchTutoStepEight m_instance = new MatchTutoStepEight();
	
	public static MatchTutoStepEight instance
	{
		get { return m_instance; }
	}
	
	private void InitVars()
	{
		m_player = null;
		m_bSuccessMsgShown = false;
		m_bFirst = true;
	}
	
	public override void Enter(MatchManager _match) 
	{
		MyDebug.Log(System.String.Empty);
		MyDebug.Log("-------------------- STEP EIGHT !! Pásale el balón a todos tus compañeros de equipo (al menos 1 vez a cada uno de ellos)");
		
		m_mcTutorial = newRoot.root.getChildByName("tutorial") as tutorialGC;
		m_mcTutorial.showContenedorSuperior(true, MatchManagerTutorial.STEP_EIGHT);
		
		InitVars();
		
		setPlayerWithPossession = new HashSet<BasketPlayer>(new PlayerIDComparer<BasketPlayer>());
		
		m_player = BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER];
		m_bFirstOwner = true;
		(_match as MatchManager).attackingTeam = BasketTeam.me;
		
		BasketTeam.me.stateMachine.changeState(TeamPlay.instance);
		
		BasketCourt.court.switchObjects = false;
		PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(false);
		PlayerControlAttackCB.m_bActiveSprint = true;
		
		// The step clock starts at zero and is reset again while the panel shows, so the 0.5 s
		// delay below counts from the panel closing.
		TimeManager.realtimeSinceStartup = 0.0f;
	}
	
	public override void Execute(MatchManager _match) 
	{
		if(m_bFirst && !m_mcTutorial.contenedorSuperiorIsShowed())
		{
			m_bFirst = false;
			m_player.stateMachine.changeState(PlayerControlAttackCBTutorial.instance);
			BasketTeam.me.circle.active = true;
		}
		else if(m_mcTutorial.contenedorSuperiorIsShowed()){
			TimeManager.realtimeSinceStartup = 0.0f;
		}
		else
		{
			TimeManager.Updater = new TimeManager.timeUpdate(MatchManager.instance.timeUpdater);
			
			if(TimeManager.realtimeSinceStartup > 0.5f && !PlayerControlAttackCB.m_bActiveActionA){
				PlayerControlAttackCB.m_bActiveActionA = true;
			}
			
			// The first holder is not counted until the ball has left them once; m_bFirstOwner
			// then stays false, so a later pass back to them adds them too.
			if(BasketCourt.ball.owner != m_player){
				m_bFirstOwner = false;
			}
			if(BasketCourt.ball.owner && !m_bFirstOwner) 
			{
				m_bAdded = setPlayerWithPossession.Add(BasketCourt.ball.owner);
				
				if(m_bAdded){
					m_mcTutorial.hideOldPlayer(BasketCourt.ball.owner.id);
				}
				
				// HashSet.Add returns false for a repeat owner, so the count only grows on a
				// player's first possession and the old-player marker is hidden just once each.
				if(setPlayerWithPossession.Count == 5)
				{
					(_match as MatchManagerTutorial).m_usCurrentStep = MatchManagerTutorial.STEP_EIGHT - 1;
					if(!m_bSuccessMsgShown)
					{
						BasketCourt.court.silbato();
						m_mcTutorial.showContenedorInferior(true,true,false);
						m_bSuccessMsgShown = true;
					}
				}
			}
		}
	}
	
	public override void Exit(MatchManager _match) {
		
		TeamRenderer.setPlayerLayer(m_player.gameObject, 31);
		
		PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(true);
		BasketTeam.you.circle.active = true;
	}
}

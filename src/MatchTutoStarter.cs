/*
 * Opening tutorial step. Entry moves every player to layer 31 and brings only the active tutorial
 * player back to layer 0. It also hands that player the ball, hides both team circles and turns
 * off all offensive actions. Each frame waits for the Return key, which sets the tutorial step to
 * 99 and forces one tutorial update. Exit reverses the setup: the player goes back to layer 31,
 * the ball is freed, and offensive actions and circles are turned back on.
 */
using UnityEngine;

public class MatchTutoStarter : State<MatchManager>
{
	private BasketPlayer m_player;
	private bool m_bSuccessMsgShown;
	
	private static MatchTutoStarter m_instance = new MatchTutoStarter();
	
	public static MatchTutoStarter instance
	{
		get { return m_instance; }
	}
	
	public override void Enter(MatchManager _match) 
	{
		MyDebug.Log(System.String.Empty);
		MyDebug.Log("-------------------- STEP ZERO!! Press ENTER");
		
		tutorialGC mcTutorial = newRoot.root.getChildByName("tutorial") as tutorialGC;
	
		foreach(BasketPlayer p in BasketTeam.me.players)
			TeamRenderer.setPlayerLayer(p.gameObject, 31);
			
		foreach(BasketPlayer p in BasketTeam.you.players)
			TeamRenderer.setPlayerLayer(p.gameObject, 31);
		
		m_player = BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER];
		m_player.position = new Vector3(-2.0f, 0.0f, -2.0f);
		
		TeamRenderer.setPlayerLayer((m_player.gameObject), 0);
		
		m_player.stateMachine.changeState(PlayerWaitCBTutorial.instance);
	
		BasketTeam.me.circle.active = false;
		BasketTeam.you.circle.active = false;
		BasketCourt.court.switchObjects = false;
		
		BasketCourt.ball.owner = m_player;
		BasketCourt.ball.stateMachine.changeState(BallGrab.instance);
		
		PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(false);
	}
	
	public override void Execute(MatchManager _match) 
	{
		if(Input.GetKeyUp(KeyCode.Return))
		{
			(_match as MatchManagerTutorial).m_usCurrentStep = 99;
			if(!m_bSuccessMsgShown)
			{
				// The flag is never cleared in this class, so the forced update runs at most once
				// per instance.
				m_bSuccessMsgShown = true;
				(_match as MatchManagerTutorial).ForceUpdate();
			}
		}
	}

	public override void Exit(MatchManager _match) {
		TeamRenderer.setPlayerLayer(m_player.gameObject, 31);
		
		BasketCourt.ball.owner = null;
		BasketCourt.ball.stateMachine.changeState(BallFree.instance);
		
		PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(true);
		
		BasketTeam.me.circle.active = true;
		BasketTeam.you.circle.active = true;
	}
}

/*
 * Shows the pause between tutorial steps and prepares the court for whichever step comes next.
 * Enter restarts a timer, hides every player, circle and the ball in ResetAll, then re-enables and
 * arranges only what the next step needs in ShowConditional. After that it opens the tutorial
 * transition container and the court transition. Execute hands the match state machine to NextStep
 * once TransitionDuration has passed. NextStep must be set before the state is entered, because it
 * both selects the scene setup and names the state that follows. Being a single instance, NextStep
 * and TransitionDuration keep their values between uses.
 */
using UnityEngine;
public class MatchTutoTransition : State<MatchManager> {
	
    //This is a singleton
    static MatchTutoTransition m_instance = new MatchTutoTransition();
    public static MatchTutoTransition instance {
        get {
            return m_instance;
        }
    }
	/// <summary>
	/// Compared against MatchTutoStepEight, MatchTutoStepNine and MatchTutoStepEleven in
	/// ShowConditional. Any other value gets no scene setup but is still entered when the timer
	/// runs out.
	/// </summary>
	State<MatchManager> m_nextStep;
	public State<MatchManager> NextStep{
		get{ return m_nextStep; }
		set{ m_nextStep = value; }
	}
	/// <summary>
	/// The default is 5. The value is compared with the timer's realtimeSinceStartup in Execute.
	/// </summary>
	float m_transitionDuration = 5;
	public float TransitionDuration{
		get{ return m_transitionDuration; }
		set{ m_transitionDuration = value; }
	}
	/// <summary>
	/// A single timer shared by every use of the state. It is restarted on each Enter.
	/// </summary>
	OwnTimer myTimer = new OwnTimer();
	public override void Enter (MatchManager _match)
	{
		myTimer.StartTimer();
		// ResetAll must run before ShowConditional, because ShowConditional re-enables only the
		// objects the next step needs on top of the fully hidden scene.
		ResetAll();
		ShowConditional();
		tutorialGC tutoG = newRoot.root.getChildByName("tutorial") as tutorialGC;
		tutoG.showContenedorTransicion(true);
		BasketCourt.court.showTransition(1,null);
		
	}
	
	public override void Execute (MatchManager _match)
	{
		myTimer.UpdateTimer();
		// Checked every frame. With the default of 5, the switch happens on the first frame where
		// the elapsed time is above 5.
		if(myTimer.realtimeSinceStartup > m_transitionDuration)
			MatchManager.instance.stateMachine.changeState(NextStep);
	}
	
	public override void Exit (MatchManager _match)
	{
 
	}

	/// <summary>
	/// Turns off offensive and defensive actions, moves all players of both teams to layer 31, and
	/// disables both team circles. It also hides the ball's renderer and, if one exists, its blob.
	/// </summary>
	void ResetAll(){		
		PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(false);
		PLAYERS_DEFENSIVE_ACTIONS.SetPlayerDefensiveActions(false);
		foreach(BasketPlayer pl in BasketTeam.you.players)
			TeamRenderer.setPlayerLayer(pl.gameObject,31);
		foreach(BasketPlayer pl in BasketTeam.me.players)
			TeamRenderer.setPlayerLayer(pl.gameObject,31);		
		for(uint i=0; i<5; i++){
			BasketTeam.you.circle.active = false;
			BasketTeam.me.circle.active = false;
		}
		BasketCourt.ball.renderer.enabled = false;
		if(BasketCourt.ball.Blob){
			BasketCourt.ball.Blob.active = false;
		}
	}
	void ShowConditional(){
		// Step eight: the active player of team me holds the ball (BallGrab) and waits in
		// PlayerWaitCBTutorial. Team you stays on layer 31 from ResetAll.
		if(NextStep == MatchTutoStepEight.instance){
			TeamRenderer.setPlayerLayer(BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER].gameObject,0);
			BasketCourt.ball.owner = BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER];
			BasketCourt.ball.stateMachine.changeState(BallGrab.instance);
			BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER].stateMachine.changeState(PlayerWaitCBTutorial.instance);
			BasketTeam.me.circle.active = false;
			// Goes over indices 0 to 4 and skips the active player. The other four are moved back
			// to layer 0, sent to their offensive positions and turned toward the attack basket.
			for(uint i=0; i<5; i++)
			{
				if(i!=MatchManagerTutorial.ACTIVE_PLAYER)
				{
					TeamRenderer.setPlayerLayer(BasketTeam.me.players[i].gameObject,0);
					BasketTeam.me.players[i].stateMachine.changeState(PlayerMoveToOffensivePosition.instance);
					BasketTeam.me.players[i].lookAt(BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER].team.attackBasket.position,true,false);
				
				}
			}
			BasketCourt.ball.renderer.enabled = true;
			if(BasketCourt.ball.Blob){
				BasketCourt.ball.Blob.active = true;
			}
		}
		else if(NextStep == MatchTutoStepNine.instance)
		{
			BasketPlayer pl = BasketTeam.you.players[0];
			pl.position = new Vector3(0,0,0);
			TeamRenderer.setPlayerLayer(pl.gameObject,0);
			TeamRenderer.setPlayerLayer(BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER].gameObject,0);
			BasketCourt.ball.owner = pl;
			BasketCourt.ball.stateMachine.changeState(BallGrab.instance);
			pl.stateMachine.changeState(PlayerWaitCBTutorial.instance);
			BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER].position = new Vector3(-3,0,-2);
			BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER].stateMachine.changeState(PlayerWaitTutorial.instance);
			BasketTeam.me.circle.active = false;
			BasketCourt.ball.renderer.enabled = true;
			if(BasketCourt.ball.Blob){
				BasketCourt.ball.Blob.active = true;
			}
		}
		else if(NextStep == MatchTutoStepEleven.instance){
			BasketCourt.ball.owner = BasketTeam.you.players[0];
			BasketCourt.ball.stateMachine.changeState(BallGrab.instance);
			BasketCourt.ball.transform.position = new Vector3(9,0,7);
			BasketTeam.you.players[0].position = new Vector3(9,0,7);
			if(BasketTeam.me.circle)
				BasketTeam.me.circle.active = true;
			MatchManager.instance.m_attackingTeam = BasketTeam.you;
			BasketPlayer pl = BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER];
			TeamRenderer.setPlayerLayer(pl.gameObject,0);
			pl.position = new Vector3(6,0,2);
            pl.lookAt(BasketCourt.ball.position2D,true,false);
		    pl.stateMachine.changeState(PlayerWaitTutorial.instance);
			BasketTeam.me.circle.active = false;
			BasketTeam.you.players[1].position = BasketCourt.court.getRegionCenter(22,0);
			BasketTeam.you.players[2].position = BasketCourt.court.getRegionCenter(21,0);
			BasketTeam.you.players[3].position = BasketCourt.court.getRegionCenter(20,0);
			BasketTeam.you.players[4].position = BasketCourt.court.getRegionCenter(40,0);
			// Called before the loop below, which places each player at the centre of its current
			// region on its team's side.
			BasketTeam.me.Tutorial_FixedPositionsRegions();
			for(uint i=0; i<5; i++)
			{
				if(i!=MatchManagerTutorial.ACTIVE_PLAYER)
				{
					TeamRenderer.setPlayerLayer(BasketTeam.me.players[i].gameObject,0);
					BasketTeam.me.players[i].stateMachine.changeState(PlayerWaitTutorial.instance);
					BasketTeam.me.players[i].lookAt(BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER].team.attackBasket.position,true,false);
					BasketTeam.me.players[i].position = BasketCourt.court.getRegionCenter(BasketTeam.me.players[i].region,BasketTeam.me.players[i].team.side);
				}
			}
			effectManager.resetEffects();
		}
	}
}

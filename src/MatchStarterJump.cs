/*
 * Sets up the opening jump ball. Entry puts the opponents' players on layer 0, creates the game
 * ball and switches the camera type. It then places the ball 1.5 units above the centre with an
 * upward velocity of 10 and puts both teams into their pre-start state. Leaving the state turns on
 * card use.
 */
using UnityEngine;

public class MatchStarterJump : State<MatchManager>
{
	private static MatchStarterJump m_instance = new MatchStarterJump();
	
	public static MatchStarterJump instance
	{
		get { return m_instance; }
	}
	
	public override void Enter(MatchManager _match) {
		foreach(BasketPlayer p in BasketTeam.you.players)
			TeamRenderer.setPlayerLayer(p.gameObject, 0);
		
		//createBall
		BasketBall.createGameBall("BalonNormal");
		CameraManager.activeType = "NewCamera";
		BasketCourt.court.switchObjects = false;
		BasketCourt.ball.rigidbody.position = new Vector3(0,1.5f,0);
		BasketCourt.ball.rigidbody.velocity = new Vector3(0,10,0);
		
		BasketTeam.me.stateMachine.changeState(TeamPrepareToStart.instance);
		BasketTeam.you.stateMachine.changeState(TeamPrepareToStart.instance);
	}
	
	public override void Exit(MatchManager _match) {
		_match.useCards = true;
	}
}

/*
 * Match state entered on a dead ball: clears the ball's owner, freeing it, then moves both teams
 * to TeamBallOut.
 */
using UnityEngine;

public class MatchBallOut : State<MatchManager>{
	
	private static MatchBallOut 	m_instance = new MatchBallOut();
	
	public static MatchBallOut instance
	{
		get{ return m_instance; }
	}
	
	public	override void		Enter		( MatchManager _match )
	{		
		BasketCourt.ball.owner = null;
		
		BasketTeam.me.stateMachine.changeState( TeamBallOut.instance );
		BasketTeam.you.stateMachine.changeState( TeamBallOut.instance );
	}
}

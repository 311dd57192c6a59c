/*
 * Handles a timeout: entry clears the ball's owner, turns off card use and puts both teams into
 * their timeout state, and exit turns card use back on.
 */
using UnityEngine;

public class MatchTimeOut : State<MatchManager>
{
	private static MatchTimeOut m_instance = new MatchTimeOut();
	
	public static MatchTimeOut instance
	{
		get { return m_instance; }
	}
	
	public override void Enter(MatchManager _match) {

		MyDebug.Log("Entra en MatchTimeOut");
		
		BasketCourt.ball.owner = null;
		_match.useCards = false;
		
		BasketTeam.me.stateMachine.changeState(TeamTimeOut.instance);
		BasketTeam.you.stateMachine.changeState(TeamTimeOut.instance);
	}

	public override void Exit(MatchManager _match) {
		_match.useCards = true;
	}
}

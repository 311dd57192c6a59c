/*
 * Handles a change of possession: on entry it puts both teams into their possession-change state
 * and then moves the match straight back to normal play.
 */
using UnityEngine;

public class MatchChangePossession : State<MatchManager>
{
	private static MatchChangePossession m_instance = new MatchChangePossession();
	
	public static MatchChangePossession instance
	{
		get { return m_instance; }
	}
	
	public override void Enter(MatchManager _match) {
		
		BasketTeam.me.stateMachine.changeState(TeamChangePossession.instance);
		BasketTeam.you.stateMachine.changeState(TeamChangePossession.instance);
		
		_match.stateMachine.changeState(MatchPlay.instance);
		
	}
}

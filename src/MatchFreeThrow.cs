/*
 * On entering a free throw, switches both the local and the opposing team into their free-throw
 * state; no per-frame work is defined.
 */
using UnityEngine;

public class MatchFreeThrow : State<MatchManager>
{
	private static MatchFreeThrow m_instance = new MatchFreeThrow();

	public static MatchFreeThrow instance
	{
		get { return m_instance; }
	}
	
	public override void Enter(MatchManager _match) {
		
		BasketTeam.me.stateMachine.changeState(TeamFreeThrow.instance);
		BasketTeam.you.stateMachine.changeState(TeamFreeThrow.instance);
	}
}

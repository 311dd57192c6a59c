/*
 * On entering a throw-in, switches both the local and the opposing team into their throw-in state;
 * no per-frame work is defined.
 */
using UnityEngine;

public class MatchThrowIn : State<MatchManager>
{
	public MatchThrowIn()
	{}
	
	private static MatchThrowIn m_instance = new MatchThrowIn();
	
	public static MatchThrowIn instance
	{
		get { return m_instance; }
	}
	
	public override void Enter(MatchManager _match) {
		BasketTeam.me.stateMachine.changeState(TeamThrowIn.instance);
		BasketTeam.you.stateMachine.changeState(TeamThrowIn.instance);
	}
}

/*
 * Runs normal play: entry turns on card use and puts both teams into their play state, and every
 * frame advances active effects and talent tweens.
 */
using UnityEngine;

public class MatchPlay : State<MatchManager>
{
	private static MatchPlay m_instance = new MatchPlay();
	
	public static MatchPlay instance
	{
		get { return m_instance; }
	}
	
	public override void Enter(MatchManager _match) {
		
		_match.useCards = true;
		
		BasketTeam.me.stateMachine.changeState(TeamPlay.instance);
		BasketTeam.you.stateMachine.changeState(TeamPlay.instance);
	}
	
	public override void Execute(MatchManager _match) {
		
		effectManager.updateEffects();		
		newTweenerTalents.UpdateTalents();
	}
}

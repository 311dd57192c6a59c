/*
 * Renders both teams: entry adds 10 to the preload progress and starts rendering, and each frame
 * it waits for the renders, adds 20 more and moves on to clock sync.
 */
using UnityEngine;

public class MatchRenderTeams : State<MatchManager>
{
	private static MatchRenderTeams m_instance = new MatchRenderTeams();
	
	public static MatchRenderTeams instance
	{
		get { return m_instance; }
	}
	
	public override void Enter(MatchManager _match) {
		preloadGC.addPercent(10);
		BasketTeam.renderTeams();
		
	}
	
	public override void Execute(MatchManager _match) {
		if(BasketTeam.hasRenders()){
			preloadGC.addPercent(20);
			_match.stateMachine.changeState(MatchTimeSync.instance);
		}
	}
}

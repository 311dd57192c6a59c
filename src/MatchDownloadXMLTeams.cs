/*
 * Does nothing on entry; each frame it polls for team descriptors and, once they exist, moves the
 * match on to rendering the teams.
 */
using UnityEngine;

public class MatchDownloadXMLTeams : State<MatchManager>
{
	private static MatchDownloadXMLTeams m_instance = new MatchDownloadXMLTeams();
	
	public static MatchDownloadXMLTeams instance
	{
		get { return m_instance; }
	}
	
	public override void Enter(MatchManager _match) {
	}

	public override void Execute(MatchManager _match) {
		if(BasketTeam.hasDescriptors()){
			_match.stateMachine.changeState(MatchRenderTeams.instance);
		}
	}
}

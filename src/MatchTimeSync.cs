/*
 * Synchronises the clock with the server. Each frame runs another sync step, and once the sync
 * reports done it logs the time difference and moves to the presentations. Leaving sends the
 * user-ready message.
 */
using UnityEngine;

public class MatchTimeSync : State<MatchManager>
{
	private static MatchTimeSync m_instance = new MatchTimeSync();
	
	public static MatchTimeSync instance
	{
		get { return m_instance; }
	}
	
	public override void Enter(MatchManager _match) {

	}
	
	public override void Execute(MatchManager _match) {
		CNetwork.instance.syncNTP();
		if(CNetwork.instance.syncDone){
			MyDebug.Log("Diff entre CS " + CNetwork.netTime);
			_match.stateMachine.changeState(MatchPresentations.instance);
		}
	}
	
	public override void Exit(MatchManager _match) {
		CNetwork.getMessage<CMSGUsuarioListo>().sendValues();
	}
}

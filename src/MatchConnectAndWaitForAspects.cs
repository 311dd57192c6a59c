/*
 * Opens the game connection and waits for team data. Entry points the network at the game URL and
 * connects, and the connect callback sends the match, team and session identifiers. Each frame the
 * state checks whether both teams exist and then moves on to downloading the team descriptors.
 * Failures and disconnects show a localized popup that returns to the main screen.
 */
using UnityEngine;

public class MatchConnectAndWaitForAspects : State<MatchManager>
{
	private static MatchConnectAndWaitForAspects m_instance = new MatchConnectAndWaitForAspects();
	
	public static MatchConnectAndWaitForAspects instance
	{
		get { return m_instance; }
	}
	
    static NetCallbackType s_OnFailed = () =>
    {
        popupGC.instance.showPopup(popupGC.Mode.Aceptar, newLocalization.getTextByID(10121),
            delegate
            {
                preloadGC.goMain();
            },
            null);
    };
    static NetCallbackType s_OnDisconnect = () =>
    {
        // A disconnect shows the popup unless it happens in quarter 4 or later while the match is
        // in its timeout state; in that case it is ignored.
        if (MatchManager.instance.quarter < 4 || MatchManager.instance.stateMachine.current != MatchTimeOut.instance)
        {
            popupGC.instance.showPopup(popupGC.Mode.Aceptar, newLocalization.getTextByID(10083),
                delegate
                {
                    preloadGC.goMain();
                },
                null);
        }
    };
	
	public override void Enter(MatchManager _match) {
		
		CNetwork.URL = Stats.URLGame;
        CNetwork.connect(OnConnect, s_OnFailed, s_OnDisconnect);
	}
	
	public override void Execute(MatchManager _match) {
		
		if(BasketTeam.hasTeams())
            _match.stateMachine.changeState(MatchDownloadXMLTeams.instance);
	}

	private void OnConnect() {
		CNetwork.getMessage<CMSGConectarPartida>().sendValues(Stats.matchID, Stats.teamID, newWSDaemon.session);
	}
}

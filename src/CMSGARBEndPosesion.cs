/*
 * Received only: clears MatchManager.waitResp and reports the team that lost possession to
 * onEndPosession, logging at error level so the event stands out.
 */
using UnityEngine;

[NetMessage((ushort)CMSGARB.END_POSESION)]
public class CMSGARBEndPosesion : CMSGBase
{
    public byte m_teamLoose;
    public CMSGARBEndPosesion() {    
	}

    public override void process(CNetwork _net)
    {
        MyDebug.LogError("<<<<------------------------------------ RECIBO: CMSGARBEndPosesion" + " - TEAM " + m_teamLoose
										+ " ------------------------------------ >>>>");

        MatchManager.waitResp = false;
		
		MatchManager.instance.onEndPosession (m_teamLoose);
    }
}

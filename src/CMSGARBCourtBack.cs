/*
 * Announces which team takes the ball back to court: sendData sends unconditionally, and process
 * clears MatchManager.waitResp before calling onBackCourt with the team.
 */
using UnityEngine;

[NetMessage((ushort)CMSGARB.COURT_BACK)]
public class CMSGARBCourtBack : CMSGBase
{
    public byte m_teamCourtBack;
  
    public CMSGARBCourtBack() {    
	}

    public override void process(CNetwork _net)
    {
        MyDebug.Log(" RECIBO: CMSGARBCourtBack" + " - TEAM " + m_teamCourtBack );

        MatchManager.waitResp = false;
		
		MatchManager.instance.onBackCourt (m_teamCourtBack);
    }

    public void sendData(byte _teamID)
    {
        m_teamCourtBack = _teamID;
        MyDebug.Log("ENVIA: CMSGARBCourtBack " + m_teamCourtBack);
        send();
    }
}

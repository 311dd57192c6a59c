/*
 * Confirms a received pass. sendData sends through the receiver's cpuSend flag or processes
 * locally offline, and process clears waitResp and puts the match into MatchPlay.
 */
using UnityEngine;

[NetMessage((ushort)CMSGARB.RECEIVE_PASS)]
public class CMSGARBReceivePass : CMSGBase
{
    public byte m_recibe;
    public byte m_gameState;
    public byte m_lastGameState;
    public byte m_teamType;
    public CMSGARBReceivePass() {    
	}

    public override void process(CNetwork _net)
    { 
        MyDebug.LogWarning("RECIBE: CMSGARBReceivePass m_gameState " + m_gameState + " m_lastGameState " + m_lastGameState);

        MatchManager.waitResp = false;  
        MatchManager.instance.stateMachine.changeState(MatchPlay.instance, 0);
    }

    public void sendData(byte _targetID)
    {
        m_recibe = _targetID;
        // process reads the game state fields only for logging.
        MyDebug.LogWarning("ENVIA: CMSGARBReceivePass CourtState = " + m_gameState);
        if (CNetwork.connected)
			send(MatchManager.instance.getPlayerByID(m_recibe).cpuSend);
        else
        { process(CNetwork.instance); }
    }
}

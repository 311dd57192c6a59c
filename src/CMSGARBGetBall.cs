/*
 * Syncs the possession and quarter clocks when a player gets the ball. sendData copies
 * MatchManager's times and sends through the player's cpuSend flag, or processes locally offline.
 */
using UnityEngine;

[NetMessage((ushort)CMSGARB.GET_BALL)]
public class CMSGARBGetBall : CMSGBase
{
    public byte m_id;
    public int m_possesionTime;
    public int m_quarterTime;
    public int m_GameTime;

    public CMSGARBGetBall() {    
	}

    public override void process(CNetwork _net)
    { 
		MyDebug.LogWarning("RECIBO: CMSGARBGetBall  " + m_id
							+ " RemotePosesionTime " + (m_possesionTime - CNetwork.latTime)
							+ " LocalPosesionTime " + MatchManager.instance.posesionTime);
        // Both clocks are reduced by CNetwork.latTime, so 24000 received with a latency of 150
        // becomes 23850; m_GameTime is not read.
        MatchManager.instance.posesionTime = m_possesionTime - CNetwork.latTime;
        MatchManager.instance.currentTime = m_quarterTime - CNetwork.latTime;
    }

    public void sendData(byte _target)
    {
        m_id = _target;
        m_possesionTime = MatchManager.instance.posesionTime;
        m_quarterTime = MatchManager.instance.currentTime;
        MyDebug.LogWarning("ENVIO: CMSGARBGetBall  " + m_id + " _target " );
        if (CNetwork.connected)
        { send(MatchManager.instance.getPlayerByID(m_id).cpuSend); }
        else
        { process(CNetwork.instance); }
    }
}

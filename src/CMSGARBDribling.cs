/*
 * Synchronises a dribble between two players. process puts the dribbling player into
 * PlayerDriblingDo and the dribbled one into PlayerDribled, skipping any id that resolves to no
 * player.
 */
using UnityEngine;

[NetMessage((ushort)CMSGARB.DRIBLING)]
public class CMSGARBDribling : CMSGBase
{
    public byte m_dribling;
    public byte m_dribled;
    public CMSGARBDribling() {    
	}

    public override void process(CNetwork _net)
    {
        MyDebug.LogWarning("RECIBE: CMSGARBDribling " + m_dribling + " " + m_dribled);
        BasketPlayer dribler = MatchManager.instance.getPlayerByID(m_dribling);
        if (dribler != null)
        {
            dribler.stateMachine.changeState(PlayerDriblingDo.instance, 2);
        }
        dribler = MatchManager.instance.getPlayerByID(m_dribled);
        if (dribler != null)
        {
            dribler.stateMachine.changeState(PlayerDribled.instance, 1);
        }
    }

    public void sendData(byte _feint, byte _feinted)
    { 
        m_dribling = _feint;
        m_dribled = _feinted;  
        MyDebug.LogWarning("ENVIA: CMSGARBDribling " + m_dribling + " " + m_dribled);	
        // While connected, the message goes through the dribbler's cpuSend flag; offline, process
        // runs locally on this same instance, so both state changes still happen.
        if (CNetwork.connected)
            send(MatchManager.instance.getPlayerByID(_feint).cpuSend);
        else
            process(CNetwork.instance);
    }
}

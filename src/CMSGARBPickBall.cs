/*
 * Reports a player picking up the ball. sendData sends through that player's cpuSend flag or
 * processes locally offline, and process clears waitResp and puts the player into
 * PlayerPickBallDo.
 */
using UnityEngine;

[NetMessage((ushort)CMSGARB.PICK_BALL)]
public class CMSGARBPickBall : CMSGBase
{
    public byte m_id;

    public CMSGARBPickBall() {    
	}

    public override void process(CNetwork _net)
    {
        MyDebug.LogWarning("RECIBE: CMSGARBPickBall  " + m_id);
		MatchManager.waitResp = false;
        BasketPlayer player = MatchManager.instance.getPlayerByID(m_id);
        player.stateMachine.changeState( PlayerPickBallDo.instance  , 1);
    }

    public void sendData(byte _targetID)
    {
        m_id = _targetID;
        MyDebug.LogWarning("ENVIA: CMSGARBPickBall  " + m_id);	
        if (CNetwork.connected)
        	{ send(MatchManager.instance.getPlayerByID(m_id).cpuSend); }
        else
        { process(CNetwork.instance); }
    }

}

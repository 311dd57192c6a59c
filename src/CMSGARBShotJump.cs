/*
 * Starts a shot jump. sendData sends through the shooter's cpuSend flag or processes locally
 * offline, and process puts the shooter into PlayerShotJump only if net-controlled, so a local
 * shooter gets no state change from it.
 */
using UnityEngine;

[NetMessage((ushort)CMSGARB.SHOT_JUMP)]
public class CMSGARBShotJump : CMSGBase
{
    public byte m_shoter;
    public CMSGARBShotJump() { }

    public override void process(CNetwork _net)
    {
        MyDebug.LogWarning("RECIBE: CMSGARBShotJump " + m_shoter);
        BasketPlayer player = MatchManager.instance.getPlayerByID(m_shoter);
        
        if (player.net)
            player.stateMachine.changeState(PlayerShotJump.instance, 0);           
    }

    public void sendData(byte _shoter)
    { 
        m_shoter = _shoter;
        MyDebug.LogWarning("ENVIA: CMSGARBShotJump " + m_shoter);
        if (CNetwork.connected)
            send(MatchManager.instance.getPlayerByID(_shoter).cpuSend);
        else
        {
            process(CNetwork.instance);
        }		       
    }
}

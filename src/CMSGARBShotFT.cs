/*
 * Resolves a free-throw shot. sendData always sends zero points, over the network while connected
 * and processed locally otherwise. process copies the points to CMSGARBShot.m_puntos, marks the
 * shooter's basket tapped when they are zero, and puts a net-controlled shooter into
 * PlayerControlFreeThrowCBShot.
 */
using UnityEngine;

[NetMessage((ushort)CMSGARB.SHOTFT)]
public class CMSGARBShotFT : CMSGBase
{
	
    public byte m_shoter;
    public byte m_points;
    public Vector3 m_desviation;

    public CMSGARBShotFT() { }

    public override void process(CNetwork _net)
    {
        MyDebug.LogWarning("RECIBE: CMSGARBShotFT m_shoter " + m_shoter + " m_points " + m_points);
        BasketPlayer player = MatchManager.instance.getPlayerByID(m_shoter);
		CMSGARBShot.m_puntos = m_points;
		if (m_points == 0)
		{
			player.team.attackBasket.setTap(true);
		}
		else
		{
			player.team.attackBasket.setTap(false);
		}
        if (player.net)
        {
            player.stateMachine.changeState(PlayerControlFreeThrowCBShot.instance, 1);
        }              
    }

    public void sendData(byte _shoter )
    {        
        m_shoter = _shoter;
        m_points = 0;                
        MyDebug.LogWarning("ENVIA: CMSGARBShotFT m_shoter " + m_shoter + " m_points " + m_points);

        if (CNetwork.connected)
			send();
         else
        {            
            process(CNetwork.instance);
        }
    }
}

/*
 * Registered under CMSGARB.TAP, it reports a near-basket shot result. sendData sets waitResp and
 * sends, or offline zeroes the points and processes locally. process clears waitResp, copies board
 * use and points into CMSGARBShot's static fields, and marks the shooter's attacking basket as
 * tapped when the points are zero.
 */
using UnityEngine;

[NetMessage((ushort)CMSGARB.TAP)]
public class CMSGARBNearShot: CMSGBase
{
    public byte m_penalty_points;
    public byte m_board;
    public byte m_shoter;
    public byte m_shotType;
    public CMSGARBNearShot() {}

    public override void process(CNetwork _net)
    {
        MyDebug.LogWarning("RECIBE: CMSGARBNearShot " + m_penalty_points + " board " + m_board + " shoter " + m_shoter 
							+ " shotType " + m_shotType);
		MatchManager.waitResp = false;
        CMSGARBShot.useBoard = m_board == 1 ? true : false;
		CMSGARBShot.m_puntos = m_penalty_points;
        BasketPlayer player = MatchManager.instance.getPlayerByID(m_shoter);
		if (m_penalty_points == 0)
		{
			player.team.attackBasket.setTap(true);	
		}
		else
		{
			player.team.attackBasket.setTap(false);
		}
    }

    public void sendData(byte _shoter, byte _value)
    {
		MatchManager.waitResp = true;
		m_shoter = _shoter;
		// The value is stored both as the shot type and as the points.
		m_shotType = m_penalty_points = _value;
        MyDebug.LogWarning("ENVIA: CMSGARBNearShot " + m_shoter + " " + m_shotType);
		if (CNetwork.connected)
			send(MatchManager.instance.getPlayerByID(_shoter).cpuSend);
		else {
			m_penalty_points = 0;
			process(CNetwork.instance);
		}
    }
}

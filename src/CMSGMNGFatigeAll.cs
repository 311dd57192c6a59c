/*
 * Message 1409 sets each local player's fatige to its received byte divided by ten, so a byte of
 * 45 becomes 4.5.
 */
using System;

[NetMessage(1409)]
public class CMSGMNGFatigeAll : CMSGBase {
	public byte m_ammountOfPlayers;
	public Byte[] m_fatigeVel;
	
	public CMSGMNGFatigeAll (){}
	public override void process(CNetwork _net)
	{
		for(int player = 0; player < m_ammountOfPlayers; player++ )
		{
			BasketTeam.me.descriptor.getPlayerByDem(player).fatige = m_fatigeVel[player]/10f;
		}
	}
}

/// <summary>
/// Message 1408 carries a player count and per-player short stats, but processing only logs the
/// count, message length and ID.
/// </summary>
[NetMessage(1408)]
public class CMSGMNGStatics : CMSGBase {
	public byte m_ammountOfPlayers;
	public short[] m_playerStats;
	
	public CMSGMNGStatics (){}
	public override void process(CNetwork _net)
	{
		MyDebug.Log("<<<<<<<<<<<<<<<<<<<<<<<<<<<<< Ha llegado CMSGMNGStatics (" + m_ammountOfPlayers + ") mlen " + mlen + " mid " + mid + " >>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
	}
}

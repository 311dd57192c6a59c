/// <summary>
/// Message 1411 hands PWP, TWK and VPWP values for both sides to inGameGC. When the local team id
/// is 0, the home values go in the call with true; otherwise the away values do.
/// </summary>
[NetMessage(1411)]
public class CMSGMNGpwptwk : CMSGBase {
	public byte m_homePWP;
	public byte m_awayPWP;
	public sbyte m_homeTWK;
	public sbyte m_awayTWK;
	public int m_homeVPWP;
	public int m_awayVPWP;
	
	public CMSGMNGpwptwk (){}
	public override void process(CNetwork _net)
	{
		if(BasketTeam.me.id ==  0)
		{
			inGameGC.instance.setPWPAndTWK(true,m_homeVPWP,m_homePWP,m_homeTWK);
			inGameGC.instance.setPWPAndTWK(false,m_awayVPWP,m_awayPWP,m_awayTWK);
		}else{
			inGameGC.instance.setPWPAndTWK(true,m_awayVPWP,m_awayPWP,m_awayTWK);
			inGameGC.instance.setPWPAndTWK(false,m_homeVPWP,m_homePWP,m_homeTWK);
		}
	}
}

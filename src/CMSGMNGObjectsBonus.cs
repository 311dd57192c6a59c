/// <summary>
/// Message 1413 holds player, skill and value fields, but its processing does nothing.
/// </summary>
[NetMessage(1413)]
public class CMSGMNGObjectsBonus : CMSGBase {
	public int m_playerID;
	public byte m_skill_affected;
	public int m_value;
	
	public CMSGMNGObjectsBonus (){}
	public override void process(CNetwork _net)
	{
	}
}

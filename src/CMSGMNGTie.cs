/// <summary>
/// Message 1412 has no fields and its processing does nothing.
/// </summary>
[NetMessage(1412)]
public class CMSGMNGTie : CMSGBase {
	
	public CMSGMNGTie (){}
	public override void process(CNetwork _net)
	{
	}
}

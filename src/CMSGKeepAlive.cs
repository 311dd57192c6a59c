/// <summary>
/// Message 103 whose processing simply sends the same message straight back out.
/// </summary>
[NetMessage(103)]
public class CMSGKeepAlive : CMSGBase {

	public CMSGKeepAlive (){}
	public override void process(CNetwork _net)
	{
		send();
	}
}

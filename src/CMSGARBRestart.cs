/*
 * Declares restart fields, a timestamp and two flags, but process does nothing on receipt.
 */
using UnityEngine;

[NetMessage((ushort)CMSGARB.RESTART)]
public class CMSGARBRestart : CMSGBase
{
    public int m_timeStamp;
    public byte m_fixed_position;
    public byte m_scape_allowed;

    public CMSGARBRestart() {    
	}

    public override void process(CNetwork _net)
    {
    }
}

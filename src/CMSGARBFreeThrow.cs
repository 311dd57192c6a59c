/*
 * Holds free-throw layout fields and a game state, but process only logs receipt and changes
 * nothing.
 */
using UnityEngine;

[NetMessage((ushort)CMSGARB.FREE_THROW)]
public class CMSGARBFreeThrow : CMSGBase
{
    public float X1;
    public float X2;
    public float X3;
    public float Z;
    public float X_Shooter;
    public int m_gameState;
    public CMSGARBFreeThrow() {    
	}

    public override void process(CNetwork _net)
    {
        MyDebug.LogWarning("RECIBE: CMSGARBFreeThrow ");
    }
}

/*
 * Carries a game-start timestamp: sendData transmits it only while connected, and process hands
 * the received value to MatchManager.onBeginGame.
 */
using UnityEngine;

[NetMessage((ushort)CMSGARB.BEGIN_GAME)]
public class CMSGARBBeginGame : CMSGBase
{
    public int m_timeStamp;

    public CMSGARBBeginGame() {
	}

    public override void process(CNetwork _net)
    { 
        MyDebug.LogWarning("RECIBE: CMSGARBBeginGame");
        MatchManager.instance.onBeginGame(this.m_timeStamp);
    }

    public void sendData() {
        MyDebug.LogWarning("ENVIA: CMSGARBBeginGame");
        if (CNetwork.connected)
            send();
    }
}

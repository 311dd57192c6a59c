/*
 * Sends a modification type, a player id and a control flag through that player's cpuSend flag
 * while connected; nothing happens offline, and on receipt process only logs.
 */
using UnityEngine;

[NetMessage((ushort)CMSGARB.MODIFY)]
public class CMSGARBModify : CMSGBase
{
    public byte m_mod_type;
    public byte m_player;
    public byte m_controlled;
    public CMSGARBModify() {    
	}

    public override void process(CNetwork _net)
    {
        MyDebug.LogWarning("RECIBE: CMSGARBModify");
    }
    
    public void sendData(byte _mod_type, byte _player, byte _controlled)
    { 
        m_mod_type = _mod_type;
        m_player = _player;
        m_controlled = _controlled;
        MyDebug.LogWarning("ENVIA: CMSGARBModify");
        
        if (CNetwork.connected)
            send(MatchManager.instance.getPlayerByID(_player).cpuSend);
    }
}

/*
 * Message 203 carries a public chat line. Incoming lines are shown under their sender ID. Outgoing
 * lines are sent on channel 1 under the stored own user ID.
 */
using System;

[NetMessage(203)]
public class CMSGChatCanal : CMSGBase {
    public UInt32 m_canal_id;
    public UInt32 m_remitente;
    public String m_msg_chat;

    public CMSGChatCanal() {
    }

    public override void process(CNetwork _net) {
        MyDebug.Log("CMSGChatCanal m_canal_id " + m_canal_id + " m_remitente " + m_remitente + " m_msg_chat " + m_msg_chat);
            
        // Lines that arrive while no chat view exists are dropped.
        if (chatGC.instance!=null) {

            chatGC.instance.addChatLine(m_remitente, m_msg_chat);
        }
    }

    public void sendValues(string _msg_chat) {
        m_canal_id = 1;
        m_remitente = CNetwork.instance.userID;
        m_msg_chat = _msg_chat;
        send(false);
        // The sent line is also added locally under the own ID.
        if (chatGC.instance != null) {
            chatGC.instance.addChatLine(CNetwork.instance.userID, _msg_chat);
        }
    }
}

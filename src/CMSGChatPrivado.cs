/*
 * Message 204 carries a private chat line. Received lines are shown with flag false, and sent
 * lines are echoed locally with flag true, both keyed by m_destinatario.
 */
using System;

[NetMessage(204)]
public class CMSGChatPrivado : CMSGBase
{
	public UInt32 m_canal_id;
	public UInt32 m_destinatario;
	public String m_msg_chat;
	
	public CMSGChatPrivado() 
	{	
	}

	public override void process(CNetwork _net)
	{
		if (chatGC.instance != null) 
        {
			chatGC.instance.addPrivateLine(m_destinatario,m_msg_chat, false);
		}
	}

	public void sendValues(UInt32 _destinatario, string _msg_chat) 
	{
		// The channel is always 1 for private lines.
		m_canal_id = 1;
		m_destinatario = _destinatario;
		m_msg_chat = _msg_chat;
		this.send(false);
		if (chatGC.instance != null) 
		{
			chatGC.instance.addPrivateLine(m_destinatario,_msg_chat,true);
		}
	}
}

/*
 * Message 202 gives the client its own user ID. process stores it in CNetwork.instance.userID,
 * which later outgoing chat lines use as the sender.
 */
using System;


[NetMessage(202)]
public class CMSGChatAccionRes : CMSGBase {
	public UInt16	m_accion;
	public UInt32	m_canal_id;
	public UInt32	m_user_id;


	public CMSGChatAccionRes() {	
	}

	public override void process(CNetwork _net) {
		CNetwork.instance.userID = m_user_id;
	}

	public void setValues(UInt16 _accion, uint _canal_id, uint _user_id) {
		m_accion = _accion;
		m_canal_id = _canal_id;
		m_user_id = _user_id;
	}
}

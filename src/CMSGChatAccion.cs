/*
 * Message 201 reports a chat user action. Action 1 adds a user whose record follows in m_buffer, 2
 * removes one and 3 is ignored. Any other code becomes the user's state byte and refreshes their
 * latency slot. The same class also sends the local user's latency state.
 */
using System;

[NetMessage(201)]
public class CMSGChatAccion : CMSGBase {
	public UInt16	m_accion;
	public UInt32	m_canal_id;
	public UInt32	m_user_id;

	/// <summary>
	/// CNetwork places this reader just after the three fixed fields. Serialize writes nothing for
	/// it, so outgoing messages carry 10 payload bytes.
	/// </summary>
	public CBinaryReader m_buffer;

	public CMSGChatAccion() {	
	}

	public override void process(CNetwork _net) {
		chatUserInfo user = chatGC.getUserByID(m_user_id);
		switch(m_accion){
			case 1:
				user = new chatUserInfo();
				user.userID		= m_user_id;
				// These record reads must keep this order to match the incoming layout, because
				// each read advances the shared cursor.
				user.teamID		= m_buffer.ReadUInt32();
				user.userName	= m_buffer.ReadString().ToUpper();
				user.level		= m_buffer.ReadInt16();
				user.teamName	= m_buffer.ReadString(3);
				user.state		= m_buffer.ReadByte();
				user.userType	= m_buffer.ReadUInt16();
                user.rep        = m_buffer.ReadUInt16();
                user.torneoWeek = m_buffer.ReadUInt16();
                user.division = m_buffer.ReadUInt16();
                user.posicion   = m_buffer.ReadUInt16();
                user.pwp = m_buffer.ReadUInt16();
                uint w = m_buffer.ReadUInt32();
                uint l = m_buffer.ReadUInt32();
                user.matchesWon = w;
                // Total matches is won plus lost, and both are read as unsigned 32-bit counts.
                user.matches = l+w;

				user.teamNameLarge = (m_buffer.ReadString() + " " + m_buffer.ReadString()).ToUpper();
				chatGC.addUser(user, true);
				break;
			case 2:
				chatGC.removeUser(user);
				break;
			case 3:
				break;
			default:
				// An unknown user ID is ignored. m_accion is cut to a byte, so 203 stays 203.
				if (user == null) break;
				user.state			= (byte)m_accion;
				user.slotChat.updateLatency(user);
			break;
		}
	}

	public void sendValues(UInt16 _accion, uint _canal_id, uint _user_id) {
		m_accion = _accion;
		m_canal_id = _canal_id;
		m_user_id = _user_id;
		this.send(false);
	}

	static public void latencia(bool _lat) {
		chatUserInfo user = chatGC.getUserByID(Stats.userID);
		if (user!=null){
			// The state is 203 when _lat is true and 200 otherwise. It is applied locally first,
			// then sent as the action on channel 1.
			user.state = (byte)((_lat==true) ? 203 : 200);
			user.slotChat.updateLatency(user);
			CNetwork.getMessage<CMSGChatAccion>().sendValues(user.state, 1, (uint)Stats.userID);
		}
	}
}

/*
 * Message 206 lists the connected chat users: a count, followed in m_buffer by that many records.
 * Each record is parsed in a fixed order and added without a refresh, and the view is refreshed
 * once at the end.
 */
using System;

[NetMessage(206)]
public class CMSGChatListaConectados : CMSGBase {
	public UInt16	m_total_conectados;

	public CBinaryReader m_buffer;

	public CMSGChatListaConectados() {	
	}

	public override void process(CNetwork _net) {
		// The record layout matches the add case of CMSGChatAccion, except that the user ID is
		// read from the record itself. A count of 0 adds nobody but still refreshes.
		for(UInt16 i = 0; i < m_total_conectados; i++) {
			chatUserInfo user = new chatUserInfo();
			user.userID			= m_buffer.ReadUInt32();
			user.teamID			= m_buffer.ReadUInt32();
			user.userName		= m_buffer.ReadString().ToUpper();
			user.level			= m_buffer.ReadInt16();
			user.teamName		= m_buffer.ReadString(3);
			user.state			= m_buffer.ReadByte();
			user.userType		= m_buffer.ReadUInt16();
            user.rep            = m_buffer.ReadUInt16();
			user.torneoWeek		= m_buffer.ReadUInt16();
            user.division       = m_buffer.ReadUInt16();
            user.posicion       = m_buffer.ReadUInt16();
            user.pwp            = m_buffer.ReadUInt16();

			uint w = m_buffer.ReadUInt32();
			uint l = m_buffer.ReadUInt32();
			user.matchesWon = w;
			user.matches = l+w;

			user.teamNameLarge 	= (m_buffer.ReadString() + " " + m_buffer.ReadString()).ToUpper();

			chatGC.addUser(user, false);
		}
		// One refresh covers the whole list instead of one refresh per user.
		if (chatGC.instance != null) {
			chatGC.instance.updateUsers(false);
		}
	}
}

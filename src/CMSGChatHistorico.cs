/// <summary>
/// Message 207 delivers a past chat line, which is shown as "nick : message" with sender ID 0 when
/// a chat view exists.
/// </summary>
[NetMessage(207)]
public class CMSGChatHistorico : CMSGBase {
	public string	m_nick;
	public string	m_mensaje;
	
	public CMSGChatHistorico() {	
    }

    public override void process(CNetwork _net){
        if (chatGC.instance != null) {
            chatGC.instance.addChatLine(0, m_nick + " : "+ m_mensaje);
        }

	}
}

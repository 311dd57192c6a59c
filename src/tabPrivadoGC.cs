/*
 * A private-chat tab bound to one user ID. Its close button removes it through privatesGC, and
 * pressing the tab shows the private indicator with the user's name and loads that user's stored
 * history into the chat; setFocus runs this same handler.
 */
using UnityEngine;

public class tabPrivadoGC : selectButtonGC
{
	private	uint	m_userID;

	public	uint	userID { get { return m_userID; } set { m_userID = value; } }

	public	void	setUser(uint _userID, string _name)
	{
		m_userID = _userID;

		getChildByName("txtNombre").text = _name;

		getChildByName("botCerrarPrivado").onRelease = delegate(newCharacter _this)
		{
			privatesGC.instance.removeTab(this);
		};

		onRelease = delegate(newCharacter _this)
		{
			newCharacter	mc_indica = chatGC.instance.getChildByName("mcIndicaPrivado");
			mc_indica.getChildByName("txtNombre").text = _this.getChildByName("txtNombre").text;
			mc_indica.visible = true;

			chatGC.instance.updateText(privatesGC.instance.getStringByID(userID));
		};
	}

	public	void	setFocus()
	{
		onRelease(this);
	}
}

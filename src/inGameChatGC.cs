/*
 * Shows an in-game chat panel with a history of up to nine lines and a single input line. Incoming
 * lines are prefixed with the sender's nick and make the panel visible, then a 5 s tween hides it
 * again unless the input line is open. Enter in the input line sends the trimmed text through the
 * network and closes the line.
 */
using UnityEngine;
using System;
using System.IO;

public class inGameChatGC:newSprite 
{
	static inGameChatGC m_instance;

	public static inGameChatGC instance
	{
		get{return m_instance;}
	}

	void Awake()
	{
		m_instance = this;
	}
	
	public override void OnDestroy()
	{
		m_instance = null;
		base.OnDestroy();
	}

	public void onFrame0()
	{
		visible = false;
		getChildByName("historico").getCast<newText>().maxLines = 9;

		m_lineaChat = getChildByName("wndLinea");
		m_lineaChat.visible = false;
		m_lineaChat.getChildByName("linea").onKeyPress = onTextKeyPress;
	}

	newCharacter m_lineaChat;
	public void getFocus()
	{
		if(!m_lineaChat.visible)
		{
			if(!visible)
				visible = true;
			m_lineaChat.visible = true;
			newRoot.setFocus(m_lineaChat.getChildByName("linea").getCast<newText>());
		}
	}



	public void addChatLine(bool _opponet,string _line)
	{
		visible = true;
		string sender = string.Empty;
		// false selects the local team's nick, true the opponent's.
		if(!_opponet)
		{
			sender = BasketTeam.me.descriptor.userNick;
		}
		else
		{
			sender = BasketTeam.you.descriptor.userNick;
		}
		_line = sender + ": " + _line;
		(getChildByName("historico").getCast<newText>()).addString(_line);


		hideChat();
	}

	void hideChat()
	{
		// Only the completion callback matters; it leaves the panel up while the player is typing.
		newTweener.Create(this,null,null,5f,
			delegate(newCharacter _this,System.Object _param)
			{
				if(!m_lineaChat.visible)
					visible = false;
			});

	}

	bool onTextKeyPress(newCharacter _this,ref char _key)
	{
		if(_key == '\n')
		{
			// Cancels a pending hide so the panel does not vanish under a just-closed line.
			newTweener.removeTweener(this);
			newRoot.setFocus(null);
			m_lineaChat.visible = false;

			string line = m_lineaChat.getChildByName("linea").text.Trim();

			// Whitespace-only input sends nothing and just schedules the hide.
			if(line.Length != 0)
			{
				CNetwork.getMessage<CMSGGameChat>().sendValues(0,line);
				m_lineaChat.getChildByName("linea").text = string.Empty;
			}
			else
			{
				hideChat();
			}
			// Enter and '#' return false; every other key returns true.
			return false;
		}
		else if(_key == '#')
			return false;


		return true;
	}
}

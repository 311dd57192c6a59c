/*
 * Keeps the private-message history and the row of private chat tabs in the chat window. The
 * history is a static list of at most 20 entries, so messages are kept even when no tab bar
 * exists. When a tab bar exists, each message opens or finds the sender's tab and reaches the chat
 * only if that tab has focus. Tabs are paged four at a time, and m_index is the first visible tab.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class privatesGC : selectionGroupGC
{
	public	static	List<privateEntry>	m_histoChat = new List<privateEntry>();

	public class	privateEntry
	{
		public	uint	m_id;
		public	string	m_string;

		public	privateEntry(uint _id, string _string) { m_id = _id; m_string = _string; }
	}

	const	int	cMaxTabs = 4;

	private	newCharacter	m_left = null;
	private	newCharacter	m_right = null;

	public	static	privatesGC	instance { get { return m_instance; } }

	void	Awake()
	{
		m_instance = this;
	}

	public override void	OnDestroy()
	{
		m_instance = null;
		base.OnDestroy();
	}
	
	public	static	void	flush()
	{
		m_histoChat.Clear();
	}

	public	static	void	addMessage(uint _userID, string _line)
	{
		if (_line != string.Empty)
		{
			// The oldest entry is dropped first, so the list never holds more than 20.
			if (m_histoChat.Count >= 20)
				m_histoChat.RemoveAt(0);

			// The last three characters are cut off before storing, and the tab bar receives this
			// shortened line as well.
			_line = _line.Substring(0, _line.Length - 3);

			m_histoChat.Add(new privateEntry(_userID, _line));
		}

		// An empty line is not stored but still opens the sender's tab.
		if (m_instance != null)
			m_instance._addMessage(_userID, _line);

	}

	public	void	_addMessage(uint _userID, string _line)
	{
		tabPrivadoGC	tab = null;
		tab = openConversation(_userID, chatGC.getUserByID(_userID).userName, false);

		if (chatGC.instance != null && (userValue as tabPrivadoGC) == tab)
			chatGC.instance.addLineToChat(_line);
		else
			MyDebug.Log("userValue " + userValue + " tab " + tab);
	}

	public	void	resetFocus()
	{
		userValue = null;
		chatGC.instance.getChildByName("mcIndicaPrivado").visible = false;
		chatGC.instance.updateHistoChat();
	}

	public	tabPrivadoGC	getFocus()
	{
		return (tabPrivadoGC)userValue;
	}

	List<string>	m_lista = new List<string>();
	/// <summary>
	/// Returns one shared list that is cleared on every call, so a caller that keeps the result
	/// will see it change on the next call.
	/// </summary>
	public	List<string>	getStringByID(uint _id)
	{
		m_lista.Clear();
		foreach(privateEntry entry in m_histoChat)
		{
			if (entry.m_id == _id)
				m_lista.Add(entry.m_string);
		}
		return m_lista;
	}

	public	tabPrivadoGC	openConversation(uint _userID, string _name, bool _focus = true)
	{
		foreach(tabPrivadoGC aux in m_privados)
		{
			if (aux.userID == _userID)
			{
				// Focusing moves m_index to this tab; updateTabs then clamps it, so the window
				// still shows four tabs where it can.
				if (_focus)
				{
					aux.setFocus();
					for (int i = 0; i < m_privados.Count; i++)
					{
						if (m_privados[i] == aux)
						{
							m_index = i;
							updateTabs();
						}
					}
				}
				return aux;
			}
		}

		tabPrivadoGC	tab = resources.getByName("tabPrivado").Create(this) as tabPrivadoGC;
		tab.transform.localPosition = Vector3.zero;

		tab.setUser(_userID, _name);
		m_privados.Add(tab);
		if (_focus)
			tab.setFocus();

		m_left = chatGC.instance.getChildByName("botPaginadorIzquierdo");
		m_right = chatGC.instance.getChildByName("botPaginadorDerecho");

		// The paging handlers are set again for each new tab, and both rely on updateTabs to clamp
		// the index.
		m_left.onRelease = delegate(newCharacter _this)
		{
			m_index--;
			updateTabs();
		};

		m_right.onRelease = delegate(newCharacter _this)
		{
			m_index++;
			if (m_index > (m_privados.Count - cMaxTabs))
				m_index = m_privados.Count - cMaxTabs;
			if (m_index < 0)
				m_index = 0;
			updateTabs();
		};

		updateTabs();

		return tab;
	}

	public	void	updateTabs()
	{
		// Clamps m_index to 0..Count-4: with 6 tabs it stays between 0 and 2, and index 2 shows
		// tabs 2 to 5 at x 0, 90, 180 and 270.
		if (m_index > (m_privados.Count - cMaxTabs))
			m_index = m_privados.Count - cMaxTabs;
		if (m_index < 0)
			m_index = 0;

		for (int i = 0; i < m_privados.Count; i++)
			m_privados[i].visible = false;

		chatGC.instance.enable_bot_PaginadorIzquierdo((m_privados.Count > cMaxTabs) && (m_index > 0));
		chatGC.instance.enable_bot_PaginadorDerecho(m_index < (m_privados.Count - cMaxTabs));

		for (int i = 0; i < cMaxTabs; i++)
		{
			if ((m_index + i >= 0) && (m_index + i < m_privados.Count))
			{
				tabPrivadoGC	aux = m_privados[m_index + i];
				Vector3			pos = aux.transform.localPosition;
				pos.x = i * 90;
				aux.transform.localPosition = pos;
				aux.visible = true;
			}
		}
	}

	public	void	removeTab(tabPrivadoGC tab)
	{
		// Focus is read before the tab is removed, so focus and the private indicator can be reset
		// after the tabs are redrawn.
		bool	focus = (tab == getFocus());

		tab.selected = false;
		tab.visible = false;
		m_privados.Remove(tab);

		updateTabs();

		if (focus)
			resetFocus();
	}


	static	privatesGC			m_instance;
	int							m_index;
	List<tabPrivadoGC>			m_privados = new List<tabPrivadoGC>();
}

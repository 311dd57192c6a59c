/*
 * Lobby chat panel that keeps a static list of connected users and a rolling history of up to 20
 * public lines, and shows them in a scrolling user list and text area. The static state outlives
 * the panel, so addUser and removeUser work while no panel exists; updateUsers and updateText
 * return early then, and onFrame0 redraws from the stored state when the panel is shown again.
 * Outgoing text goes through CNetwork as a public channel or private message, depending on whether
 * a private tab is selected. flush clears all of this state.
 */
using System.Collections.Generic;

public class chatGC : newSprite
{
	/// <summary>
	/// Number of visible user rows; the user scrollbar's range is the user count minus this.
	/// </summary>
	const int maxSlots	= 9;
	
	private static chatGC m_instance;
	
	private static List<chatUserInfo> m_users = new List<chatUserInfo> {};
	private static List<string> m_histoChat = new List<string> {};
	private newText m_text;
	private newCharacter bot_PaginadorDerecho;
	private newCharacter bot_PaginadorIzquierdo;
	private static chatUserInfo m_me;
	private scrollbarGC m_chatScrollbar;
	private scrollbarGC m_userScrollbar;
	private privatesGC m_privados;
	private selectionGroupGC mc_RadioButtonsOrden;
	public int currentOrder; // 0 -> alfabético | 1 -> tipo medalla (reputación) | 2 -> nivel | 3 -> posicion en el Prestige tour

	public static chatGC instance { get{ return m_instance;} }
	void Awake()
	{
		m_instance = this;
	}
	
	public override void OnDestroy()
	{
		m_instance = null;
		base.OnDestroy();
	}
	
	public void addLineToChat( string _line )
	{
		m_text.addString(_line);
	}
	//------------------
	public static void flush()
	{
		m_me = null;
		// Also rejects any pending challenge and empties private conversations, so a later session
		// starts with no user, challenge or history carried over.
		moduloDesafioGC.rechazarDesafio( null );
		privatesGC.flush();
		m_users.Clear();
		m_histoChat.Clear();
	}
	//------------------
	public static chatUserInfo me
	{
		get{ return m_me; }
	}
	//------------------
	public void onFrame0()
	{
		onUnload = delegate(newCharacter _this)
		{
			// Releases each user's list row when the panel unloads; the users themselves stay in
			// the static list.
			foreach( chatUserInfo _user in m_users )
			{
				_user.removeUserSlot();
			}
		};
		
		getChildByName("mcIndicaPrivado").visible = false;
		
		m_userScrollbar = getChildByName("mcScrollbarUsers") as scrollbarGC;
		m_userScrollbar.onChange = delegate( int _index )
		{
			updateUsers();
		};
		
		mc_RadioButtonsOrden = getChildByName("mcRadioButtonsOrden")	as selectionGroupGC;
		// The four sort buttons act as a radio group: a press deselects all four, selects itself,
		// stores its index in currentOrder and re-sorts the list.
		for( int i = 0; i < 4; ++i )
		{
			selectButtonGC bot = getChildByName("mcRadioButtonsOrden.botOpcion" + i ) as selectButtonGC;
			bot.userValue      = i;
			bot.onRelease      = delegate( newCharacter _this)
			{
				for( int j = 0; j < 4; ++j )
				{
					selectButtonGC botR = getChildByName("mcRadioButtonsOrden.botOpcion" + j ) as selectButtonGC;
					botR.selected		= false;
				}
				
				bot.selected		    = true;
				currentOrder 		    = (int)bot.userValue;
				updateUsers();
			};
			
			// orden por defecto ALFABÉTICO
			if ( i == 0 )
			{
				bot.onRelease( bot );
			}
		}
		
		
		
		m_privados = getChildByName("mcPrivados") as privatesGC;
		m_text = getChildByName("areaTexto") as newText;
		m_chatScrollbar = getChildByName("mcScrollbarChat") as scrollbarGC;
		
		m_text.onAddLine = delegate( int _lines)
		{
			// With 25 lines the range becomes 5; the scrollbar position and first line are pushed
			// to a large value so the view follows the newest text.
			m_chatScrollbar.countMax = _lines-20;
			m_chatScrollbar.current = 99999;
			m_text.lineStart = 99999;
		};
		
		m_chatScrollbar.onChange = delegate( int _index)
		{
			m_text.lineStart	= _index;
		};
		getChildByName("botEnviar").onPress = delegate(newCharacter _this)
		{
			newRoot.setFocus(null);
			string text                     = getChildByName("inputTexto").text.Trim();
			if ( text.Length == 0 )
				return;
			
			// With no private tab selected the text goes to the public channel, otherwise to the
			// selected tab's user; both paths append "00#".
			if ( m_privados.userValue == null )
			{
				CNetwork.getMessage<CMSGChatCanal>().sendValues		( getChildByName("inputTexto").text+"00#" );
			}
			else
			{
				string line = getChildByName("inputTexto").text+"00#";
				CNetwork.getMessage<CMSGChatPrivado>().sendValues	( (m_privados.userValue as tabPrivadoGC).userID, getChildByName("inputTexto").text + "00#" );
			}
			getChildByName("inputTexto").text	= string.Empty;
		};
		getChildByName("inputTexto").onKeyPress = chatGC_onKeyPress;
		getChildByName("botChat").onRelease		= delegate( newCharacter _this)
		{
			(getChildByName("mcPrivados") as privatesGC).resetFocus();
			updateText(m_histoChat);
		};	
		
		//Paginadores de chat
		bot_PaginadorDerecho  = getChildByName("botPaginadorDerecho");
		bot_PaginadorIzquierdo = getChildByName("botPaginadorIzquierdo");
		
		enable_bot_PaginadorDerecho( false );
		enable_bot_PaginadorIzquierdo( false );
		
		updateText(m_histoChat);
		updateUsers();
		
	}
	public void enable_bot_PaginadorDerecho(bool b)
	{
		bot_PaginadorDerecho.enable = b;
	}
	public void enable_bot_PaginadorIzquierdo(bool b)
	{
		bot_PaginadorIzquierdo.enable = b;
	}
	//------------------
	public static void addUser( chatUserInfo _user, bool _update = true )
	{
		m_users.Add( _user );
		// Recognizes the local player's entry and keeps it as me; adding that entry makes
		// updateUsers mark every user dirty.
		if ( _user.userID == Stats.userID )
			m_me = _user;
		
		if ( _update && m_instance != null )
			m_instance.updateUsers(_user.userID == Stats.userID);
	}
	//------------------
	public static chatUserInfo getUserByID( uint _id)
	{
		foreach( chatUserInfo _user in m_users )
		{
			if ( _user.userID == _id )
				return _user;
		}
		return null;
	}
	//------------------
	public static void removeUser(chatUserInfo _userInfo)
	{
		try
		{
			// Before removing the row and entry, this hides the info popup if it shows this user,
			// rejects any challenge with them and unloads an open challenge screen; any exception
			// is logged, not rethrown.
			if( instance != null )
			{
				infoUserGC userInfo = instance.getChildByName("mcInfo") as infoUserGC;
				
				if((_userInfo == userInfo.userValue)&&(userInfo.visible == true))
					userInfo.visible = false;
				
			}
			
			moduloDesafioGC.rechazarDesafio(_userInfo);
			
			if(retoGC.instance != null)
			{	
				retoGC.instance.unloadMovie();
			}
				
			_userInfo.removeUserSlot();
			m_users.Remove(_userInfo);
			if (m_instance != null)
				m_instance.updateUsers();
		}
		catch( System.Exception e )
		{
			MyDebug.LogError(e);
		}
	}
	//------------------
	public static void removeUser( uint _id)
	{
		removeUser( getUserByID( _id ) );
	}
	
	//------------------
	public void addPrivateLine( uint _userID, string _line, bool _me )
	{
		chatUserInfo info;
		if ( _me )
		{
			// For own messages the name comes from the network user id, while the line is still
			// filed under the conversation's _userID.
			info = getUserByID( CNetwork.instance.userID );
		}
		else
		{
			info = getUserByID( _userID );
		}
		if ( info != null )
			_line = info.userName + ": " + _line;
		
		privatesGC.addMessage(_userID, _line);
	}
	//------------------
	public void addChatLine( uint _userID, string _line)
	{
		// Keeps at most 20 history lines by dropping the oldest before adding.
		if ( m_histoChat.Count >= 20 )
			m_histoChat.RemoveAt(0);
		
		// Drops the last three characters, the length of the "00#" suffix used when sending:
		// "hi00#" becomes "hi" before the sender's name is prefixed.
		_line = _line.Substring(0,_line.Length-3);
		chatUserInfo info = getUserByID( _userID );
		if ( info != null )
			_line = info.userName + ": " + _line;
		
		m_histoChat.Add( _line );
		// Public lines reach the text area only while the public view is active; the history keeps
		// them for when botChat redraws it.
		if ( m_privados.userValue == null )
			addLineToChat( _line );
	}
	//------------------
	public void updateText(List<string> _strings)
	{
		if ( instance == null )
			return;
			
		m_text.text = string.Empty;
		if ( _strings != null )
		{
			foreach(string _line in _strings )
			{
				addLineToChat( _line );
			}
		}
	}
	//------------------
	public void updateUsers( bool _forced=false )
	{
		if ( instance == null )
			return;
		
		// With 12 users the range is 3; at scroll position 2, user 2 lands in row 0 and users 0
		// and 1 get negative rows.
		m_userScrollbar.countMax = m_users.Count-maxSlots;
		
		order(currentOrder);

		for( int i = 0; i < m_users.Count; ++i )
		{
			if ( _forced )
				m_users[i].dirty = true;
				
			m_users[i].setUserAt( i - m_userScrollbar.current );
		}
	}
	//------------------
	public void updateHistoChat()
	{
		updateText( m_histoChat );
	}	
	//------------------
	public void order(int n)
	{
		// Name and tour position sort ascending, reputation and level descending; any other value
		// falls back to alphabetical.
		if ( m_users.Count > 0 )//tenemos usuarios
		{
			switch( n ) 
			{
			case 0://alfabético
				m_users.Sort( ( chatUserInfo p1 , chatUserInfo p2 ) 
				             => { return p1.userName.CompareTo(p2.userName); } );
				break;
			case 1://tipo medalla (reputación)
				m_users.Sort( ( chatUserInfo p1 , chatUserInfo p2 ) 
				             => { return p2.rep.CompareTo(p1.rep); } );
				break;
			case 2://nivel 
				m_users.Sort( ( chatUserInfo p1 , chatUserInfo p2 ) 
				             => { return p2.level.CompareTo(p1.level); } );
				break;
			case 3:// posicion en el Prestige tour
				m_users.Sort( ( chatUserInfo p1 , chatUserInfo p2 ) 
				             => { 
					// Position 0 counts as 1000, so users without a tour position sort after
					// ranked ones: positions 0, 5, 2 order as 2, 5, 0.
					ushort p1_position = p1.posicion == 0 ? (ushort)1000 : p1.posicion;
					ushort p2_position = p2.posicion == 0 ? (ushort)1000 : p2.posicion;
					return p1_position.CompareTo(p2_position); 
				} );
				break;
			default:
				m_users.Sort( ( chatUserInfo p1 , chatUserInfo p2 ) 
				             => { return p1.userName.CompareTo(p2.userName); } );
				break;
			}
			
		}
	}
	
	//---------------------------- 
	private bool chatGC_onKeyPress(newCharacter _this, ref char _key)
	{
		if ( _key == '\n' )
		{
			// Enter sends through the same handler as the send button and gives focus back to the
			// input.
			getChildByName("botEnviar").onPress( _this );
			newRoot.setFocus( _this as newText);
			return false;
		}
		if ( _key == '#' ) // hay que quitar el caracter # del texto que se muestra, porque se le pone un caracter de retorno de carro 
						   // o separador para marcarl el fin del linea en el server
		{
			return false;
		}
		return true;
	}
}

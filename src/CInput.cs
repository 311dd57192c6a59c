/*
 * Binds each game action to either a keyboard key or one direction of an input axis, and keeps the
 * bindings in PlayerPrefs under input. Each binding is stored as five comma-separated fields (axis
 * flag, axis name, sign, integer key code and description), and bindings are joined with '|'.
 * getKey returns false until loadKeys has built the array. loadKeys fills any empty slot with a
 * default and saves the result.
 */
using System;
using UnityEngine;
using System.Text;

public class CInput
{
	static KeyDescriptor [] m_keys;
	
	public enum key
	{
		right = 0,
		left,
		up,
		down,
		change,
		pass,
		shot,
		sprint,
		timeout,
		c1, 
		c2, 
		c3, 
		t1, 
		t2, 
		t3,
		end,
	}
	
	
	
	public class KeyDescriptor
	{
		bool 			m_useAxis;
		string 			m_axisName;
		bool 			m_negative;
		KeyCode			m_keyCode;
		string			m_description;
		
		public KeyDescriptor ( string _descName )
		{
			string [] splitter = _descName.Split(new char[]{','});
			
			// Expects the five fields that getString writes, where a sign of '-' means the
			// negative axis direction.
			m_useAxis = splitter[0] == "1";
			m_axisName = splitter[1];
			m_negative = splitter[2] == "-";
			m_keyCode = ( KeyCode ) ( int.Parse(splitter[3] ) );
			m_description = splitter[4];
		}
		
		public KeyDescriptor ( string _axisName, bool _negative,
			string _description )
		{
			m_useAxis = true;
			m_axisName = _axisName;
			m_negative = _negative;
			m_description = _description;
		}
		
		public KeyDescriptor ( KeyCode _keyCode, string _description )
		{
			// Number keys lose their five-letter prefix, so Alpha0 is shown as 0.
			if ( _description.Contains ( "Alpha" ))
				_description = _description.Substring ( 5 );
			m_useAxis = false;
			m_keyCode = _keyCode;
			m_description = _description;
		}
		
		public string description
		{
			get{ return m_description;}
		}
		
		public string getString
		{
			get
			{
				// A key binding has no axis name, so it writes an empty field followed by '+', as
				// in 0,,+,code,A. An axis binding writes its key code as 0.
				return (m_useAxis ? "1":"0") + 
					"," + m_axisName + "," + ( m_negative ? "-" : "+" ) + ","
					+ ( (int)m_keyCode ) + "," + m_description;
			}
		}
		
		public bool getKey()
		{
			// An axis counts as pressed only past 0.5 in the chosen direction, so small stick
			// movement is ignored.
			if ( m_useAxis )
			{	
				if ( m_negative )
				{
					if ( Input.GetAxis ( m_axisName ) < -0.5f )
					{
						return true;
					}
				}
				else
				{
					if ( Input.GetAxis ( m_axisName ) > 0.5f )
					{
						return true;
					}
				}
			}
			else
			{
				if ( Input.GetKey( m_keyCode ) ) 
				{
					return true;
				}
			}
			return false;
		}
	}
	
	public static string GetKeyDescription ( key _key ) 
	{
		return m_keys[(int)_key].description;
	}
	
	public static void setKey ( key _key, KeyDescriptor _keyDesc ) 
	{
		m_keys[ (int) _key ] = _keyDesc;
	}
	
	public static bool getKey( key _key )
	{
		if ( m_keys == null )
		{
			return false;
		}
		return m_keys[ (int) _key].getKey();		
	}
	
	public static void loadKeys()
	{
		if ( PlayerPrefs.HasKey ( "input") )
		{
			string wholeMessage = PlayerPrefs.GetString ( "input" );
			string [] splitter = wholeMessage.Split(new char[]{'|'});
			
			// Fifteen slots, one for each action from right to t3, with end left unbound.
			m_keys = new KeyDescriptor[15];
			
			for ( int i = 0; i < splitter.Length; i++ )
			{
				m_keys[i] = new KeyDescriptor ( splitter[i] );
			}
		}
		else
		{
			m_keys = new KeyDescriptor[15];
		}
		
		// Slots the saved string did not fill get defaults: arrows for movement, A, S, D and W for
		// change, pass, shot and sprint, and number keys 0 to 6 for timeout and c1 to t3.
		if ( m_keys[0] == null )
			m_keys[0] = new KeyDescriptor ( KeyCode.RightArrow, "RightArrow" );
						
		if ( m_keys[1] == null )
			m_keys[1] = new KeyDescriptor  ( KeyCode.LeftArrow, "LeftArrow" );
		
		if ( m_keys[2] == null )
			m_keys[2] = new KeyDescriptor  ( KeyCode.UpArrow, "UpArrow" );
		
		if ( m_keys[3] == null )
			m_keys[3] = new KeyDescriptor  ( KeyCode.DownArrow, "DownArrow" );
		
		if ( m_keys[4] == null )
			m_keys[4] = new KeyDescriptor  ( KeyCode.A, "A" );
		
		if ( m_keys[5] == null )
			m_keys[5] = new KeyDescriptor  ( KeyCode.S, "S" );
		
		if ( m_keys[6] == null )
			m_keys[6] = new KeyDescriptor  ( KeyCode.D, "D" );
		
		if ( m_keys[7] == null )
			m_keys[7] = new KeyDescriptor  ( KeyCode.W, "W" );
		
		if ( m_keys[8] == null)
			m_keys[8] = new KeyDescriptor ( KeyCode.Alpha0, "Alpha0" );
		
		if ( m_keys[9] == null)
			m_keys[9] = new KeyDescriptor ( KeyCode.Alpha1,"Alpha1" );
		
		if ( m_keys[10] == null)
			m_keys[10] = new KeyDescriptor ( KeyCode.Alpha2,"Alpha2" );
		
		if ( m_keys[11] == null)
			m_keys[11] = new KeyDescriptor ( KeyCode.Alpha3,"Alpha3" );
		
		if ( m_keys[12] == null)
			m_keys[12] = new KeyDescriptor ( KeyCode.Alpha4,"Alpha4" );
		
		if ( m_keys[13] == null)
			m_keys[13] = new KeyDescriptor ( KeyCode.Alpha5,"Alpha5" );
		
		if ( m_keys[14] == null)
			m_keys[14] = new KeyDescriptor ( KeyCode.Alpha6,"Alpha6" );
		
		// Saving at once stores the defaults, so the next load finds a full set.
		saveKeys();
	}
	
	public static void saveKeys()
	{
		string msg = String.Empty;
		
		for ( int i = 0; i < 15; i++ )
		{
			if ( m_keys[i] != null )
				msg+= m_keys[i].getString + "|";
		}
		
		// Null slots are skipped, and the trailing '|' is trimmed.
		PlayerPrefs.SetString( "input", msg.Substring( 0, msg.Length - 1 ) );
	}
}

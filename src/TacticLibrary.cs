/*
 * Holds three formation lists, m_ofensivas, m_defensivas and m_otras, in a ScriptableObject loaded
 * lazily from Resources. Callers pick a list by index 0, 1 or 2, then read its five positions or
 * append a default one.
 */
using UnityEngine;

[System.Serializable]
public class TacticLibrary : ScriptableObject
{
#region Instance
	private static TacticLibrary m_instance = null;
	public static TacticLibrary instance
	{
		get
		{
			if ( m_instance == null )
			{
				// If no asset is found, m_instance stays null and the next access tries the load
				// again.
				m_instance = (TacticLibrary)Resources.Load( "Tacticas", typeof( TacticLibrary ) );
			}
			return m_instance;
		}
	}
#endregion
	
	public Tactica[] m_ofensivas;
	public Tactica[] m_defensivas;
	public Tactica[] m_otras;
	
	[System.Serializable]
	public class Tactica
	{
		public Vector3[] m_posiciones = new Vector3[5]; 
		
		/// <summary>
		/// The default puts the five slots on the x axis two units apart, from 4 down to -4.
		/// </summary>
		public void Init(  )
		{
			m_posiciones[ 0 ] = new Vector3( 4, 0, 0 );
	  	    m_posiciones[ 1 ] = new Vector3( 2, 0, 0 );
	       	m_posiciones[ 2 ] = new Vector3( 0, 0, 0 );
	      	m_posiciones[ 3 ] = new Vector3( -2, 0, 0);
	  	    m_posiciones[ 4 ] = new Vector3( -4, 0, 0 );
		}
	} 
	/// <summary>
	/// Only null arrays are allocated, but slot 0 of each list is always replaced with a fresh
	/// default.
	/// </summary>
	public void Init(  )  
	{    
		if ( m_ofensivas == null )
			m_ofensivas = new Tactica[1];
		
		if ( m_defensivas == null )
			m_defensivas = new Tactica[1];
		
		if ( m_otras == null )
			m_otras = new Tactica[1];      

        m_ofensivas[ 0 ] = new Tactica();
        m_ofensivas[ 0 ].Init( );

        m_defensivas[ 0 ] = new Tactica();
        m_defensivas[ 0 ].Init( );
        
        m_otras[ 0 ] = new Tactica();
        m_otras[ 0 ].Init( );

	}
	
	public int numTactics( int _type )
	{
		return getArray( _type ).Length;
	}
	
	public Vector3[] get( int _type, int _id )
	{
		return getArray( _type )[ _id ].m_posiciones;
	}
	
	/// <summary>
	/// Any index other than 0 to 2 returns null, so numTactics, get and newTactic then throw.
	/// </summary>
	public Tactica[] getArray( int _t )
	{
		switch( _t )
		{
		case 0:
			return m_ofensivas;
		case 1:
			return m_defensivas;
		case 2:
			return m_otras;
		default:
			return null;
		}
	}
	
	public int setArray( int _t, Tactica[] _tac )
	{
		switch( _t )
		{
		case 0:
			m_ofensivas = _tac;
			break;
		case 1:
			m_defensivas = _tac;
			break;
		case 2:
			m_otras = _tac;
			break;
		}
		return _tac.Length;
	}
	
	/// <summary>
	/// Copies the list into one a slot longer, appends a default formation and returns its index: a
	/// list of 3 becomes 4 and 3 is returned.
	/// </summary>
	public int newTactic( int _t )
	{
		Tactica[] old = getArray( _t );
		Tactica[] news = new Tactica[ old.Length+1 ];
		int i=0;
		for( i=0; i<old.Length; i++)
		{
			news[ i ] = old[ i ];
		}
		news[ i ] = new Tactica( );
		
		news[ i ].Init( );
	
		return setArray( _t, news )-1;
	}
		
} 

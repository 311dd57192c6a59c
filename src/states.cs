/*
 * Provides a generic state machine and a registry of player states. On first use, StateFactory
 * scans the assembly for types tagged with NetState and stores each type's static instance under
 * its id, so states can be found by id and ids by state. StateMachine runs the current state each
 * frame, passes events, collisions and timeouts to it, and can queue a requested change while the
 * current state blocks it. For a BasketPlayer owner whose net flag is false, each switch is also
 * sent through CNetwork with the state's parameter.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

public class StateFactory
{
	static StateFactory m_instance = null;
	Dictionary<PlayerStates, State<BasketPlayer>> m_states = new Dictionary<PlayerStates, State<BasketPlayer>>( );
	
	public StateFactory( )
	{
		Assembly assembly = Assembly.GetExecutingAssembly( );

        foreach ( Type type in assembly.GetTypes() ) {
			object[] myattrib = type.GetCustomAttributes( typeof( NetState ), true );
			// Only the first NetState counts. A tagged type needs a public static instance
			// property, or GetValue throws on the null property.
			if ( myattrib.Length > 0 ) {
				PlayerStates state = ( myattrib[ 0 ] as NetState ).id;
				if ( state != PlayerStates.None ) {
					// Aqui tengo el ID Y EL TIPO
					if ( !m_states.ContainsKey( state ) ) {
						m_states.Add( state, type.GetProperty("instance").GetValue(null, null) as State<BasketPlayer> );
					}
					else {
						MyDebug.Log( "EL id " + state + " ya existe en " + m_states[ state ] + " y se repite en " + type );
					}
				}
			}
        }
	}
	
	public static StateFactory instance {
		get {
			if ( m_instance == null ) {
				m_instance = new StateFactory( );
			}
			return m_instance;
		}
	}
	
	public State<BasketPlayer> getById( PlayerStates _state )
	{
		if ( m_states.ContainsKey( _state ) ) {
			return m_states[ _state ];
		}
		else {
			MyDebug.LogError( "Error al poner el estado " + _state );
		}
		return null;
	}
	
	/// <summary>
	/// Compares by reference and scans every entry; an unregistered state gives None.
	/// </summary>
	public PlayerStates getByState( State<BasketPlayer> _state )
	{
		foreach ( KeyValuePair<PlayerStates, State<BasketPlayer>> entry in m_states ) {
			if ( entry.Value == _state ) {
				return entry.Key;
			}
		}
		return PlayerStates.None;
	}
}

public class NetState : System.Attribute
{
	PlayerStates m_ID;
	
	public NetState( PlayerStates _ID )
	{
		m_ID = _ID;
	}
	
	public PlayerStates id {
		get {
			return m_ID;
		}
	}
}

public class State<entity_type>
{

	// Enter/exit a state
	public virtual void Enter( entity_type _ett ) {}
	public virtual void Exit( entity_type _ett ) {}

	// Execute state
	public virtual void Execute( entity_type _ett ) {}

	// Events
	public virtual void OnCollisionEnter( entity_type _player, BasketPlayer _other ) {}
	public virtual void OnTimeout( entity_type _ett ) {}
	public virtual void OnEvent( entity_type _ett, string _event ) {}

	// Change settings
	public virtual changeableMode changeable { get { return changeableMode.normal; } }
	public virtual int getParam( entity_type _ett ) { return 0; }
	public virtual State<entity_type> setParam( entity_type _ett, int _param ) { return this; }
	
	public virtual bool criticalPosition { get { return false; } }
	
	public virtual bool netOverride { get { return false; } }
	public virtual bool positionOverride { get { return false; } }
}

public class StateMachine<entity_type>
{
	private bool m_enabled;
	private float m_timeout;

	entity_type m_owner;
	
	[SerializeField()]
	State<entity_type> m_current;
	State<entity_type> m_previous;
	State<entity_type> m_next;
	
	public StateMachine( entity_type _owner)
	{
		m_enabled = true;
		m_owner = _owner;
		m_current = null;
		m_previous = null;
	}
	
	public bool enabled {
		get {
			return m_enabled;
		}
		set {
			m_enabled = value;
		}
	}
	
	public float timeout {
		get {
			return m_timeout;
		}
		set {
			m_timeout = value;
		}
	}
	
	public void Update( )
	{
		// The timeout counts down only while it is positive, and every switch clears it to zero.
		if ( !m_enabled || m_current == null ) {
			return;
		}
		m_current.Execute( m_owner );
		if ( timeout > 0 ) {
			CheckTimeOut( );
		}
	}
	
	void setState( State<entity_type> _state )
	{
		timeout = 0;
		// The parameter is read before Exit and Enter run, so the message carries the value from
		// before entry.
		int param = _state.getParam( m_owner );
		m_previous = m_current;
		m_current = _state;
		if ( m_previous != null ) {
			m_previous.Exit( m_owner );
		}
		m_current.Enter( m_owner );
		// Owners with net set to true do not send, so the switch is not echoed back.
		if ( m_owner is BasketPlayer && !( m_owner as BasketPlayer ).net ) {
			CNetwork.getMessage<CMSGARBChangeState>( ).sendData( m_owner as BasketPlayer, m_current as State<BasketPlayer>, param );
		}
	}
	
	/// <summary>
	/// Finishes a state: a queued m_next takes priority over _state, and the queue is cleared
	/// either way.
	/// </summary>
	public void endState( State<entity_type> _state )
	{
		if ( m_next != null ) {
			setState( m_next );
		}
		else {
			setState( _state );
		}
		m_next = null;
	}
	
	
	/// <summary>
	/// Asking for the current state returns true without re-entering it. Unless _modo is 2, a
	/// current state marked forzado or encolable keeps running, and _state waits in m_next until
	/// endState, with false returned. For example, changeState(s) during a forzado state returns
	/// false, while changeState(s, 2) switches at once.
	/// </summary>
	public bool changeState( State<entity_type> _state, int _modo=0 )
	{
		if ( !m_enabled || m_current == _state ) {
			return true;
		}
		if ( m_current != null ) {
			if (( m_current.changeable == changeableMode.forzado && _modo != 2 ) || ( m_current.changeable == changeableMode.encolable && _modo != 2 )) {
				m_next = _state;
				return false;
			}
		}
		m_next = null;
		setState( _state );
		return true;
	}
	
	void CheckTimeOut( )
	{
		timeout -= TimeManager.deltaTime;
		if ( timeout <= 0 ) {
			timeout = 0;
			m_current.OnTimeout( m_owner );
		}
	}
	
	public void Event( string _event )
	{
		if ( m_current != null ) {
			m_current.OnEvent( m_owner, _event );
		}
	}
	
	public void OnCollisionEnter( BasketPlayer _other )
	{
		if ( m_current != null ) {
			m_current.OnCollisionEnter( m_owner, _other );
		}
	}
	
	/// <summary>
	/// The default mode 1 does not force, so a blocking current state only queues the previous one.
	/// </summary>
	public void RevertToPreviousState( byte _mode = 1 )
	{
		if ( m_previous != null ) {
			changeState( m_previous, _mode );
		}
	}
	
	public State<entity_type> current {
		get { return m_current; }
		// These setters assign directly, with no Enter, Exit or network message.
		set { m_current = value; }
	}
	public State<entity_type> previous {
		get { return m_previous; }
		set { m_previous = value; }
	}
}

/*
 * Drives a three-state button (up, hover, down) that swaps in a child character for whichever
 * state is wanted. Mouse handlers are installed lazily at the end of the first doFrame and only
 * set m_nextFrame. Each later doFrame compares m_nextFrame with m_currentFrame and rebuilds the
 * shown state. With trackAsMenu, a press toggles between down and up and records the result in
 * m_userValue, and hover is ignored.
 */
using System.Xml.Serialization;
using UnityEngine;

public class newButton : newSprite
{
	private const int stateUp = 0;
	private const int stateHover = 1;
	private const int stateDown = 2;

	protected int m_nextFrame;

	private newButtonSateDef m_currentState;
	private newButtonSateDef[] m_states;
	private newCharacter m_current;

	protected bool m_trackAsMenu;

	private bool m_init;
	
	public newButtonSateDef[] states { get { return m_states; } set { m_states = value; } }
	
	public bool trackAsMenu { get { return m_trackAsMenu; } set { m_trackAsMenu = value; } }
	
	public void Awake() {
		
		m_play = false;
		// Starting at -1 makes the first doFrame see m_nextFrame (0, up) as a change, so the up
		// state gets built.
		m_currentFrame = -1;
		m_userValue = false;
	}
	
	public void init() {
		
		m_init = true;
		
		onRollOver = delegate(newCharacter _target) {
			
			if (!trackAsMenu) m_nextFrame = stateHover;
		};
		
		onRollOut = delegate(newCharacter _target) {
			
			if (!trackAsMenu) m_nextFrame = stateUp;
		};
		
		onPress = delegate(newCharacter _target) {
			
			if (!trackAsMenu) m_nextFrame = stateDown;
			else {
				
				// m_userValue is written as a field, not through the property, so
				// onUserValueChange does not run for the toggle.
				m_nextFrame = (m_currentFrame == stateDown) ? stateUp : stateDown;
				m_userValue = (m_nextFrame == stateDown);
			}
		};
		
		m_onReleaseOutside = delegate(newCharacter _target) {
			
			if (!trackAsMenu) m_nextFrame = stateUp;
		};
	}
	
	protected override void onUserValueChange(object _old, object _new) {
		
		// _new must be a boxed bool; null or any other type throws when it is unboxed here.
		if ((bool)_new) m_nextFrame = stateDown;
		else m_nextFrame = stateUp;
	}
	
	public override void doFrame() {
						
		if (m_currentFrame != m_nextFrame) {
			
			needSort = true;
			
			removeChildByRef(m_current);
			
			m_currentFrame = m_nextFrame;
			// states is indexed by frame number, so it needs at least three entries; a null entry
			// builds no new child for that state.
			if (states[m_currentFrame] != null) {
				
				m_currentState = states[m_currentFrame];
				m_currentState.name = "_state" + m_currentFrame;
				m_current = m_currentState.doAction(this, resources, m_currentFrame);
			}
		}
		
		base.doFrame();
		
		if (!m_init) init();
	}
}

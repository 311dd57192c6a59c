/*
 * Plays a spin move. Movement stops, "CambioDerDerCB" starts from time 0, and when the animation
 * is disabled or reaches its length, the state ends into PlayerControlAttackCB.
 */
using UnityEngine;
[NetState(PlayerStates.Spin)]
/**
 * PlayerSpin: eseguimos un giro buscando un hueco en la defensa
 */
public class PlayerSpin : State<BasketPlayer> {
	
	protected AnimationState m_animState;
	//This is a singleton
	static PlayerSpin m_instance = new PlayerSpin();
	public static PlayerSpin instance {
		get {
			return m_instance;
		}
	}
	
	public override bool netOverride{
		get{ return true; }
	}
	
	public override changeableMode changeable{
		get{ return changeableMode.forzado; }
	}
	
	public override void Enter (BasketPlayer _player)
	{
		_player.moveMode = false;
		m_animState = _player.Play("CambioDerDerCB");
		m_animState.time = 0;
	}
	
	public override void Execute (BasketPlayer _player)
	{
		// Ends on either signal, since a clip that reaches its length may still report itself as
		// enabled.
		if(!m_animState.enabled || m_animState.time >= m_animState.length){
			_player.stateMachine.endState(PlayerControlAttackCB.instance);
		}
	}
}

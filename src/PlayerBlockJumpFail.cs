/*
 * Handles a failed block: it plays the "Tapon" animation, sends a jump fatigue message, and when
 * the animation is missing or has stopped, ends into chasing, defending or waiting, depending on
 * control and CPU.
 */
using UnityEngine;

[NetState(PlayerStates.BlockJumpFail)]
/**
 * PlayerBlockJumpFail: hemos fallado el tapeo y estamos indefensos durante X tiempo 
 */
public class PlayerBlockJumpFail : State<BasketPlayer> {
	protected AnimationState m_animState;
	//This is a singleton
	static PlayerBlockJumpFail m_instance = new PlayerBlockJumpFail();
	public static PlayerBlockJumpFail instance {
		get {
			return m_instance;
		}
	}
	
	public override bool netOverride{
		get{ return true; }
	}
	
	public override void Enter (BasketPlayer _player)
	{	
		m_animState = _player.Play("Tapon");
        _player.sendFatigueMsg(BasketPlayer.ModifierType.Jump);
	}
	
	public override void Execute (BasketPlayer _player)
	{	
		if(m_animState == null || !m_animState.enabled){
			if(_player.onControl){
				if(_player.cpu)
					_player.stateMachine.endState(PlayerChaseOpp.instance);
				else
					_player.stateMachine.endState(PlayerControlDefend.instance);
			}
			else
				_player.stateMachine.endState(PlayerWait.instance);
		}
	}
}

/*
 * Starts a block jump against the current ball owner. Enter decides whether a block is possible,
 * and Execute then either falls through to PlayerBlockJumpFail or waits for the swat animation to
 * end. A block is possible when the owner is closer than 2.5 units (squared distance under 6.25)
 * and the owner's getUAngle toward this player is under 65. The result is passed from Enter to
 * Execute through player.doOnce. m_send is set by sendMessage just before the state change and,
 * being shared, stays set until the next call.
 */
using UnityEngine;

/**
 * PlayerBlockJump: tapeo en lugar de pasivo. Lo ejecutamos y si acertamos vamos a PlayerBlockJumpDo y asi lo gestionamos a través de la red.
 * Si fallamos vamos a PlayerBlockJumpFail.
 */
public class PlayerBlockJump : State<BasketPlayer> {
	bool m_send;
	protected AnimationState m_animState;
	//This is a singleton
	static PlayerBlockJump m_instance = new PlayerBlockJump();
	public static PlayerBlockJump instance {
		get {
			return m_instance;
		}
	}
	
	public override bool netOverride{
		get{ return true; }
	}
	/// <summary>
	/// Returns the instance so the call can be chained straight into changeState. The default
	/// argument asks for the network message to be sent.
	/// </summary>
	public PlayerBlockJump sendMessage(bool _send=true){
		m_send = _send;
		return this;
	}
	
	public override void Enter (BasketPlayer _player)
	{
		BasketPlayer pl = BasketCourt.ball.owner;
		if(pl!=null)
			_player.lookAt(pl.position,true,false);
		// For example, an owner 2 units away passes the distance check (4 < 6.25), while one 3
		// units away fails (9). The swat is aimed 1.5 units past the owner in the direction of the
		// owner's attack basket.
		if(pl != null && (_player.position - pl.position).sqrMagnitude<6.25f && pl.getUAngle(_player.position) < 65)
		{		
			_player.moveMode = false;
			m_animState = _player.Play("DefTaponManotazo");
			Vector3 dirAttack = (pl.team.attackBasket.position - pl.position).normalized;
			_player.setAdjustTarget(pl.position + dirAttack*1.5f);
			if(!_player.net && m_send)
				CNetwork.getMessage<CMSGARBBlockJump>().sendData(_player.id,BasketCourt.ball.position);
            // Restarts the animation from the beginning even if the same clip was already playing.
            m_animState.time = 0;
			_player.doOnce = false;

		}else{
			_player.doOnce = true;
		}
	}
	
	public override void Execute (BasketPlayer _player)
	{	
		if(_player.doOnce){
			// The previous state is saved and restored around the change, so PlayerBlockJumpFail
			// records the state before the block jump rather than this one.
			State<BasketPlayer> previous = _player.stateMachine.previous;
			_player.stateMachine.changeState(PlayerBlockJumpFail.instance);
			_player.stateMachine.previous = previous;
		}else if(m_animState != null){
			if(!m_animState.enabled){
				if(_player.onControl){
					if(_player.cpu)
						_player.stateMachine.endState(PlayerChaseOpp.instance);
					else
						_player.stateMachine.endState(PlayerControlDefend.instance);
				}
				else
					_player.stateMachine.endState(PlayerWait.instance);
			}
		}else{
			_player.stateMachine.endState(PlayerWait.instance);
		}
	}
	
	
}

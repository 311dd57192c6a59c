/*
 * Performs a block jump. The swat animation slows each frame and freezes at 0.32 while waiting for
 * a shot. Once the ball is in BallShot, the player's adjust target is set to where the ball will
 * be when the animation reaches 0.32. On later frames DoBlock resumes the animation at normal
 * speed and hits the ball away a single time. Exit also calls DoBlock, so leaving the state early
 * still applies the block. m_waitBlock stops the block from being applied twice. The fields belong
 * to the single shared instance, not to a player.
 */
using UnityEngine;
public class PlayerBlockJumpDo : State<BasketPlayer> {
	protected AnimationState m_animState;
	protected bool m_waitBlock = false;
    protected bool m_needCalc = true;
	//This is a singleton
	static PlayerBlockJumpDo m_instance = new PlayerBlockJumpDo();
	public static PlayerBlockJumpDo instance {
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
	
	public override bool criticalPosition{
		get{ return true; }
	}
	
	public override void Enter (BasketPlayer _player)
	{	
		m_animState = _player.Play("DefTaponManotazo");
		m_waitBlock = true;
        m_needCalc = true;
		_player.moveMode = false;
	}
	
	public override void Execute (BasketPlayer _player)
	{	
		if(m_waitBlock)
		{
			// Slows the animation by a factor of 0.91 each frame while waiting. After 10 frames
			// the speed is about 0.39 of its start.
			m_animState.speed *= 0.91f;
		}
        float waitBlockTime = 0.32f;
		if(m_animState.time > waitBlockTime){
			m_animState.speed = 0;
		}

		if(m_needCalc){
            float dist = (BasketCourt.ball.position2D - _player.position).sqrMagnitude;
		    if(BasketCourt.ball.stateMachine.current == BallShot.instance)
		    {
				// Extrapolates the ball linearly over the animation time left before 0.32. For
				// example, at an animation time of 0.12, the ball's position plus 0.2 times its
				// velocity becomes the adjust target.
				float timeAW = waitBlockTime - m_animState.time;
				Vector3 BPosAdjust = BasketCourt.ball.position + BasketCourt.ball.rigidbody.velocity*timeAW;
			    _player.setAdjustTarget(BPosAdjust);
				m_needCalc = false;
		    }
        }else  if(!m_animState.enabled){
			if(_player == _player.team.onControl)
				_player.stateMachine.endState(PlayerControlNeutro.instance);
			else
				_player.stateMachine.endState(PlayerWait.instance);
		}else{
			DoBlock(_player);
		}
	}
	/// <summary>
	/// Restores normal speed. On the first call only, it jumps the animation to the contact frame
	/// and sends the ball away using the speed held in the block-jump network message. If the match
	/// is in play, it also puts both teams back in TeamPlay and moves the ball to BallBlock.
	/// </summary>
	void DoBlock(BasketPlayer _player){
        m_animState.speed = 1;
		if(m_waitBlock){
            m_animState.time = 0.32f;
            BasketCourt.ball.PlayTapon();
			m_waitBlock = false;
			CMSGARBBlockJump msg = CNetwork.getMessage<CMSGARBBlockJump>();
			BasketCourt.ball.doHit(BasketCourt.ball.position,msg.m_ballSpeed);
			if(MatchManager.instance.stateMachine.current == MatchPlay.instance){
				BasketTeam.me.stateMachine.changeState(TeamPlay.instance);
				BasketTeam.you.stateMachine.changeState(TeamPlay.instance);
			}
			BasketCourt.ball.stateMachine.changeState(BallBlock.instance);
		}
	}
	public override void Exit(BasketPlayer _player){
		DoBlock(_player);
	}
}

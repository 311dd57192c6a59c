/*
 * Plays the tutorial block contact: while the jump clip runs it aims the player at where a shot
 * ball will be at the 0.32 s contact time, then knocks the ball toward the shooter and switches it
 * to BallBlock. The shooter must be set through shoter first; PlayerBlockJumpTutorial.Enter does
 * this.
 */
using UnityEngine;

public class PlayerBlockJumpDoTutorial : PlayerBlockJumpDo
{
    private static PlayerBlockJumpDoTutorial m_instance = new PlayerBlockJumpDoTutorial();
    public static new PlayerBlockJumpDoTutorial instance { get { return m_instance; } }
    private BasketPlayer m_shoter;
    public BasketPlayer shoter { set { m_shoter = value; } }

	public override void Execute(BasketPlayer _player)
    {
        float timeFrame = 0.32f;
        if (m_waitBlock)
        {
            // Slows the clip by 9% per tick while the block is pending; DoBlock, when reached
            // later in the tick, resets speed to 1.
            m_animState.speed *= 0.91f;
        }
        if (m_animState.time > timeFrame)
        {
            m_animState.speed = 0;
        }
		if (m_needCalc)
		{
			float dist = (BasketCourt.ball.position2D - _player.position).sqrMagnitude;
			if (BasketCourt.ball.stateMachine.current == BallShot.instance)
			{
				float timeOut = timeFrame - m_animState.time;
				// Linear prediction: at clip time 0.12 the ball is projected 0.2 s ahead along its
				// current velocity.
				Vector3 bPosition = BasketCourt.ball.position + BasketCourt.ball.rigidbody.velocity * (timeOut);
				_player.setAdjustTarget(bPosition);
				m_needCalc = false;
			}
		}
		else if (!m_animState.enabled)
        {
            if (_player == _player.team.onControl)
            {
                _player.stateMachine.endState(PlayerControlNeutroTutorial.instance);
            }
            else
            {
                _player.stateMachine.endState(PlayerWait.instance);
            }
        }
        else
        {
            DoBlock(_player);
        }
    }
    private void DoBlock(BasketPlayer _player)
    {
        m_animState.speed = 1;
        if (m_waitBlock)
        {
            m_animState.time = 0.32f;
            BasketCourt.ball.PlayTapon();
            m_waitBlock = false;
            BasketCourt.ball.doHit(BasketCourt.ball.position, (m_shoter.position - _player.position).normalized * 6f);
            BasketCourt.ball.stateMachine.changeState(BallBlock.instance);
        }
    }
}

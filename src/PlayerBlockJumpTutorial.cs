/*
 * Starts a tutorial block attempt against the ball holder. The attempt goes ahead only when the
 * holder is in PlayerShotJumpTutorial, a random roll passes, and the holder is close and within
 * the angle limit; a locally driven blocker is then handed to PlayerBlockJumpDoTutorial with the
 * shooter stored on it. Every other outcome goes to PlayerBlockJumpFailTutorial.
 */
using UnityEngine;

public class PlayerBlockJumpTutorial : PlayerBlockJump 
{
	private static new PlayerBlockJumpTutorial m_instance = new PlayerBlockJumpTutorial();
	public static new PlayerBlockJumpTutorial instance { get { return m_instance; } }

	public override void Enter(BasketPlayer _player)
    {

		BasketPlayer shoter = BasketCourt.ball.owner;
        if (shoter != null)
        {
            _player.lookAt(shoter.position,true);
        }
		// Random.Range with ints excludes the upper bound, so it yields 0 to 9 and only 6 to 9
		// pass: a 40% chance.
		if (shoter != null && shoter.stateMachine.current == PlayerShotJumpTutorial.instance && Random.Range(0,10)>5)
		{
			// 6.25 is a squared distance, so the holder must be within 2.5 units, and getUAngle
			// must be under 65.
			if ((_player.position - shoter.position).sqrMagnitude < 6.25f && shoter.getUAngle(_player.position) < 65f)
            {
                _player.moveMode = false;
				m_animState = _player.Play("DefTaponManotazo",false);
				
				Vector3 shoterHeading = (shoter.team.attackBasket.position - shoter.position).normalized;
				// Aims the jump 1.5 units ahead of the shooter along the line to the basket the
				// shooter attacks.
				_player.setAdjustTarget(shoter.position + shoterHeading * 1.5f);
				if (!_player.net)
				{
					Vector3 direction = (shoter.position - _player.position).normalized * 6f;
					PlayerBlockJumpDoTutorial.instance.shoter = shoter;
					_player.stateMachine.changeState(PlayerBlockJumpDoTutorial.instance,2);
					BasketCourt.ball.PlayTapon();
				}
				m_animState.time = 0;
            }
			else
			{
				// The previous state is saved and written back, so after the switch previous still
				// holds what it held before this change.
				State<BasketPlayer> pState = _player.stateMachine.previous;
				_player.stateMachine.changeState(PlayerBlockJumpFailTutorial.instance, 0);
				_player.stateMachine.previous = pState;
			}
		}
		else
		{
			State<BasketPlayer> pState = _player.stateMachine.previous;
            _player.stateMachine.changeState(PlayerBlockJumpFailTutorial.instance, 0);
            _player.stateMachine.previous = pState;
		}
	}
    //---------------------------------------------------
    public override void Execute(BasketPlayer _player)
    {
        if (m_animState != null)
        {
            if (!m_animState.enabled)
            {
                if (_player.onControl)
                {
                    if (_player.cpu)
                    {
                        _player.stateMachine.endState(PlayerChaseOpp.instance);
                    }
                    else
                    {
                        _player.stateMachine.endState(PlayerControlDefendTutorial.instance);
                    }
                }
                else
                {
                    _player.stateMachine.endState(PlayerWait.instance);
                }
            }
        }
        else
        {
            _player.stateMachine.endState(PlayerWait.instance);
        }
    }
}

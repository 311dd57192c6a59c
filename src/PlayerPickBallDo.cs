/*
 * Finishes a ball pick-up. On the first Execute after Enter, the player's team becomes the
 * attacking team and the player moves into an attack control state. This happens only during play,
 * during a throw-in, or in 1VS1 or tutorial mode. In pve, a human player gets
 * PlayerControlAttackCB, a CPU player with mySide false gets CPUPlayerControlAttack, and other CPU
 * players get CPUAttackingStillOnMySide. All other modes use PlayerControlAttackCB. Under any
 * other match state, only an error is logged and the player stays in this state.
 */
using UnityEngine;
public class PlayerPickBallDo : State<BasketPlayer> {
	protected AnimationState m_animState;
	//This is a singleton
	static PlayerPickBallDo m_instance = new PlayerPickBallDo();
	public static PlayerPickBallDo instance {
		get {
			return m_instance;
		}
	}
	public override bool netOverride{
		get{ return true; }
	}
	public override changeableMode changeable{
		get{ return changeableMode.encolable; }
	}
	public override void Enter (BasketPlayer _player)
	{
        _player.doOnce = true;
	}
	
	public override void Execute (BasketPlayer _player)
	{
        // doOnce limits the check to one attempt per entry, even when that attempt only logs an
        // error.
        if (_player.doOnce)
        {
            _player.doOnce = false;
            if (MatchManager.instance.stateMachine.current == MatchPlay.instance ||
                MatchManager.instance.stateMachine.current == MatchThrowIn.instance ||
                Stats.gameMode == Mode._1VS1 ||
                Stats.gameMode == Mode.tutorial)
            {
                MatchManager.instance.attackingTeam = _player.team;
                if (Stats.gameMode == Mode.pve)
                {
                    if (!_player.cpu)
                        _player.stateMachine.changeState(PlayerControlAttackCB.instance, 2);
                    else if (_player.mySide == false)
                        _player.stateMachine.changeState(CPUPlayerControlAttack.instance, 2);
                    else
                        _player.stateMachine.changeState(CPUAttackingStillOnMySide.instance, 2);
                }
                else
                    _player.stateMachine.changeState(PlayerControlAttackCB.instance, 2);
            }
            else
            {
                Debug.LogError("PlayerPickBallDo pero el partido esta en " + MatchManager.instance.stateMachine.current);
            }
        }
	}
}

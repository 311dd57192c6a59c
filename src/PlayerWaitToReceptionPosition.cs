/*
 * Holds the receiver at the restart reception spot and gives it control. Enter makes the player
 * the team's controlled player and plays IdlePasamela; once that clip stops or any direction is
 * pressed the clip reference is dropped, after which a local human steers by ControlPlay.move and
 * OnMove picks run, trot or idle each tick.
 */
using UnityEngine;

[NetState(PlayerStates.WaitToReceptionPosition)]
public class PlayerWaitToReceptionPosition : State<BasketPlayer> 
{
    private AnimationState m_animState;
    //...................................................

    private static PlayerWaitToReceptionPosition m_instance = new PlayerWaitToReceptionPosition();
    public static PlayerWaitToReceptionPosition instance { get { return m_instance; } }
    public override bool netOverride { get { return true; } }

    //---------------------------------------------------
    public override void Enter(BasketPlayer _player)
    {
        _player.moveMode = true;
        _player.team.onControl = _player;
        m_animState = _player.Play("IdlePasamela",false);
    }
    //---------------------------------------------------
    public override void Execute(BasketPlayer _player)
    {
        if (m_animState != null)
        {
            if (!m_animState.enabled || ControlPlay.m_directions != 0)
                m_animState = null;
        }
        else
        {
            if (!_player.cpu && !_player.net)
                _player.target = _player.position + ControlPlay.move;
            OnMove(_player);
        }
    }
    //---------------------------------------------------
    protected virtual void OnMove(BasketPlayer _player)
    {
		if (!_player.atTarget)
		{
            if (_player.team.running)
                _player.Play("Correr", false);
            else
                _player.Play("Trote", false);
        }
        else
		{
            _player.Play("Idle", false);
        }
    }
}

/// <summary>
/// Keeps the restarting player at outPosition holding the ball and turns it toward the team's
/// controlled player. A local human passes to team.targetPlayer with A; otherwise the pass comes
/// from OnTimeout, set to 1 for a CPU and 5 for a human, and only for local players. OnActionA
/// returns false and leaves the player waiting when no target is registered.
/// </summary>
[NetState(PlayerStates.WaitToRestartCB)]
public class PlayerWaitToRestartCB : State<BasketPlayer> 
{
    //---------------------------------------------------
    private const float m_maxTime = 5;
    //---------------------------------------------------
    private static PlayerWaitToRestartCB m_instance = new PlayerWaitToRestartCB();
    public static PlayerWaitToRestartCB instance { get { return m_instance; } }
    public override bool netOverride { get { return true; } }
    //---------------------------------------------------
    public override void Enter(BasketPlayer _player)
    {
        _player.position = _player.target = MatchManager.instance.outPosition;
        _player.moveMode = false;
        BasketCourt.ball.owner = _player;
        if (!_player.net)
        {
            _player.stateMachine.timeout = (_player.cpu) ? 1f : m_maxTime;
        }
        _player.Play("IdleBuscaCBA",false);
    }
    //---------------------------------------------------
    public override void Execute(BasketPlayer _player)
    {
        // Once the receiver enters PlayerWaitToReceptionPosition it becomes team.onControl, so
        // this turns the holder to face it.
        _player.lookAt(_player.team.onControl.position,true);

        if (!_player.cpu && !_player.net)
        {
            if (ControlPlay.actionA)
                if (OnActionA(_player))
                    return;
        }
    }
    //---------------------------------------------------
	public override void OnTimeout(BasketPlayer _player)
    {
        OnActionA(_player);
    }
    private bool OnActionA(BasketPlayer _player)
    {
        if (_player.team.targetPlayer == null)
            return false;
        MyDebug.Log("_player.stateMachine.changeState( PlayerMakePass) target [" + _player.team.targetPlayer + "] ");
        _player.stateMachine.changeState(PlayerMakePass.instance.setValues(_player.team.targetPlayer,true));
        return true;
    }

}

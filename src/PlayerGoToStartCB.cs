/*
 * Moves two players into place for a restart from outPosition. PlayerGoToStartCB makes a player
 * the team's controlled player and walks it to outPosition, snapping it there and switching to
 * PlayerWaitToRestart when its timeout fires. PlayerMoveToReceptionPosition registers a player as
 * team.targetPlayer, walks it 6 units from outPosition toward the attack basket, and moves it to
 * PlayerWaitToReceptionPosition once the controlled player is in PlayerWaitToRestartCB. Both turn
 * collisions off while walking and back on in Exit.
 */
using UnityEngine;

[NetState(PlayerStates.GoToStartCB)]
public class PlayerGoToStartCB : State<BasketPlayer> 
{
	//...................................................

	private static PlayerGoToStartCB m_instance = new PlayerGoToStartCB();
    public static PlayerGoToStartCB instance { get { return m_instance; } }
    public override bool netOverride { get { return true; } }
    //---------------------------------------------------
    public override void Enter(BasketPlayer _player)
    {
        _player.moveMode = true;
        _player.allowCollisions = false;
        // OnTimeout is the only way this state ends itself; Execute never changes state.
        _player.stateMachine.timeout = 2;
        _player.target = MatchManager.instance.outPosition;
        _player.team.onControl = _player;
    }
    //---------------------------------------------------
    public override void Execute(BasketPlayer _player)
    {
        OnMove(_player);
        return;
    }
    private void OnMove(BasketPlayer _player)
    {
        if (!_player.atTarget)
        {
            _player.Play("Trote", false);
        }
        else
        {
            _player.lookAt(_player.team.attackBasket.position, true);
            _player.Play("Idle", false);
        }
    }
    public override void OnTimeout(BasketPlayer _player)
    {
        _player.position = MatchManager.instance.outPosition;
        _player.stateMachine.changeState(PlayerWaitToRestart.instance, 1);
    }
    public override void Exit(BasketPlayer _player)
    {
        _player.allowCollisions = true;
    }
}
//...................................................
[NetState(PlayerStates.MoveToReceptionPosition)]
public class PlayerMoveToReceptionPosition : State<BasketPlayer> 
{
    /// <summary>
    /// Target of the last entering player, kept on the shared singleton so Exit can snap the player
    /// there.
    /// </summary>
    private Vector3 pos;
	//...................................................

	private static PlayerMoveToReceptionPosition m_instance = new PlayerMoveToReceptionPosition();
    public static PlayerMoveToReceptionPosition instance { get { return m_instance; } }
    public override bool netOverride { get { return true; } }
    //---------------------------------------------------
    public override void Enter(BasketPlayer _player)
    {
        _player.moveMode = true;
        // PlayerWaitToRestartCB passes to team.targetPlayer, so this makes the mover the pass
        // receiver.
        _player.team.targetPlayer = _player;
        _player.target = pos = MatchManager.instance.outPosition + (_player.team.attackBasket.position2D - MatchManager.instance.outPosition).normalized * 6f;
        _player.allowCollisions = false;
    }
    //---------------------------------------------------
    public override void Execute(BasketPlayer _player)
    {
        OnMove(_player);
    }
    private void OnMove(BasketPlayer _player)
    {
		if (!_player.atTarget)
		{
            _player.Play("Trote", false);
        }
        else
		{
            _player.lookAt(MatchManager.instance.outPosition, true);
            _player.Play("Idle", false);

            // Waits for the team's controlled player, set by PlayerGoToStartCB.Enter, to reach
            // PlayerWaitToRestartCB before switching.
            if (_player.team.onControl.stateMachine.current == PlayerWaitToRestartCB.instance)
            {
                _player.stateMachine.endState(PlayerWaitToReceptionPosition.instance);
            }
        }
    }
    //---------------------------------------------------
    public override void Exit(BasketPlayer _player)
    {
        // If the state is left before arriving, the player is placed on the reception spot
        // directly.
        if (!_player.atTarget)
        {
            _player.position = pos;
        }
        _player.allowCollisions = true;
    }
}

using UnityEngine;

//Defensive rebound player go to state
[NetState(PlayerStates.GoToDefRebound)]
public class PlayerGoToDefRebound : State<BasketPlayer>
{
    //Instance
    protected static PlayerGoToDefRebound m_instance = new PlayerGoToDefRebound();
    public static PlayerGoToDefRebound instance
    {
        get
        {
            return m_instance;
        }
    }
    
    //Network Override
    public override bool netOverride
    {
        get
        {
            return true;
        }
    }
        
    //Enter state
    public override void Enter(BasketPlayer _player)
    {
        _player.moveMode = true;

        // The target is the player's region centre on its own team side, which is the opposite of
        // PlayerGoToOffRebound.
        _player.target = BasketCourt.court.getRegionCenter(_player.region, _player.team.side);
    }

    //Execute state
    public override void Execute(BasketPlayer _player)
    {
        OnMove(_player);
    }
    
    //On move state
    private void OnMove(BasketPlayer _player)
    {
        //Player is moving to its tactical position
        if (!_player.atTarget)
        {
            // Play is called every frame, which assumes that replaying the clip already running
            // does not restart it.
            _player.Play("Trote", false);
        }
        //Player is on proper position
        else
        {
            _player.lookAt(_player.team.attackBasket.position, true, false);            
            _player.Play("Idle", false);
            // The facing and idle clip are set before the state change, so the player is already
            // oriented when waiting starts.
            _player.stateMachine.changeState(PlayerWaitToRebound.instance, 0);
        }
    }
}

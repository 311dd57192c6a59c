using UnityEngine;

//Offensive rebound player go to state
[NetState(PlayerStates.GoToOffRebound)]
public class PlayerGoToOffRebound : State<BasketPlayer>
{
    //Instance
    protected static PlayerGoToOffRebound m_instance = new PlayerGoToOffRebound();
    public static PlayerGoToOffRebound instance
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

        // 1 - side picks the other half of the court, which assumes side is always 0 or 1.
        _player.target = BasketCourt.court.getRegionCenter(_player.region, 1 - _player.team.side);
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
            _player.Play("Trote", false);
        }
        //Player is on proper position
        else
        {
            _player.lookAt(_player.team.attackBasket.position, true, false);
            _player.Play("Idle", false);
            // The player faces the team's attack basket and then waits, the same as in the
            // defensive version.
            _player.stateMachine.changeState(PlayerWaitToRebound.instance, 0);
        }
    }
}

using UnityEngine;

//Player control rebound state
[NetState(PlayerStates.ControlRebound)]
public class PlayerControlRebound : State<BasketPlayer>
{
    //Instance
    protected static PlayerControlRebound m_instance = new PlayerControlRebound();
    public static PlayerControlRebound instance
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
        _player.moveMode = false;

        // The clip is kept on the player, as each player jumps on his own, so Execute can tell
        // when his jump has finished.
        _player.animState = _player.Play("ReboteSalto", false);
        // Fatigue is sent here with value 1, while the other rebound jumps send 0.
        _player.sendFatigueMsg(BasketPlayer.ModifierType.Jump, 1);
        
        _player.lookAt(BasketCourt.ball.position2D, true, false);
        _player.notAdjust();        
    }

    //Execute state
    public override void Execute(BasketPlayer player)
    {
        //On animation end
        if (!player.animState.enabled)
        {
            //Local interface management
            if (!player.net)
            {
                // A local player goes back to the state that was active before the jump.
                player.stateMachine.RevertToPreviousState(1);
            }
            //Network interface management
            else
            {
                // A networked copy has no local history to return to, so it waits for remote state
                // updates.
                player.stateMachine.endState(PlayerWait.instance);
            }
        }
    }
}

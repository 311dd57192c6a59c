using UnityEngine;

//Player go to rebound state
[NetState(PlayerStates.GoToRebound)]
public class PlayerGoToRebound : State<BasketPlayer>
{
    //Instance
    protected static PlayerGoToRebound m_instance = new PlayerGoToRebound();
    public static PlayerGoToRebound instance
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
    public override void Enter(BasketPlayer player)
    {
        player.moveMode = true;

        //If player is not networked
        if (!player.net)
        {
            //Go to non rebounder position
            player.target = MatchManager.rebounderPos + (player.position - MatchManager.rebounderPos).normalized;
        }
    }

    //Execute state
    public override void Execute(BasketPlayer player)
    {
        //Waggle state
        player.Play("Correr", false);

        //If player is not networked
        if (!player.net)
        {
            //Player arrive to destination        
            if (player.atTarget)
            {                
                // On arrival the player waits, and from there reacts to doRebound or gotoRebound.
                player.stateMachine.changeState(PlayerWaitToRebound.instance, 0);
            }
            //Rebound can be done if players go to their tactical position
            else if (MatchManager.doRebound)
            {
                // The rebounder's Exit has set doRebound, so this player jumps even before
                // reaching its spot.
                player.stateMachine.changeState(PlayerNoBallRebound.instance, 0);
            }
            //Ball is on attack again
            else if (BasketCourt.ball.stateMachine.current == BallGrab.instance)
            {
                //Go to tactical position
                player.target = player.tacticPosition;
                
                //Change to wait state
                player.stateMachine.changeState(PlayerWait.instance, 0);
            }
        }
    }
}

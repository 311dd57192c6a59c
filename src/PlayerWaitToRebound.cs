using UnityEngine;

//Player waiting for rebound state
[NetState(PlayerStates.WaitToRebound)]
public class PlayerWaitToRebound : State<BasketPlayer>
{
    //Instance
    protected static PlayerWaitToRebound m_instance = new PlayerWaitToRebound();
    public static PlayerWaitToRebound instance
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
        player.moveMode = false;

        //Find random idle parameter
        int _rand = Random.Range(0, 2);
        // Random.Range(0, 2) gives 0 or 1, so each idle clip has an even chance.
        if (_rand == 1)
        {
            player.Play("Idle", false);
        }
        else
        {
            player.Play("Idle02", false);
        }
    }

    //Execute state
    public override void Execute(BasketPlayer player)
    {
        //On noballrebound di state
        if (MatchManager.doRebound)
        {
            // doRebound is checked first: once the rebounder has jumped, jumping takes priority
            // over moving toward the ball.
            player.stateMachine.changeState(PlayerNoBallRebound.instance, 0);
            return;
        }
        //On go to rebound di state
        if (MatchManager.gotoRebound)
        {
            // The else after a return only affects readability; the checks run in the order
            // doRebound, then gotoRebound, then grab.
            player.stateMachine.changeState(PlayerGoToRebound.instance, 0);
            return;
        }
        //Ball is on attack again
        else if (BasketCourt.ball.stateMachine.current == BallGrab.instance)
        {
            //Go to tactical position
            player.target = player.tacticPosition;
            
            //Change to wait state
            player.stateMachine.changeState(PlayerWait.instance, 0);
            return;
        }
    }
}

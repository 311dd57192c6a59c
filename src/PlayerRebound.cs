using UnityEngine;

//Player rebound state
public class PlayerRebound : State<BasketPlayer>
{
    //Instance
    protected static PlayerRebound m_instance = new PlayerRebound();
    public static PlayerRebound instance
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

    //Current changeable state
    public override changeableMode changeable
    {
        get { return changeableMode.forzado; }        
    }
    
    //Enter state
    public override void Enter(BasketPlayer player)
    {
        player.moveMode = false;

        // Recording this player as the team's target and its position lets the other players'
        // GoToRebound states aim around it.
        player.team.targetPlayer = player;
        MatchManager.rebounderPos = player.position;        
        // This flag pulls waiting players into PlayerGoToRebound.
        MatchManager.gotoRebound = true;

        //Set random before shot wait animation
        int _rand = Random.Range(1, 3);        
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
        //Set to do rebound animation state
        if (BasketCourt.ball.shotEnd(0.24f))
        {
            // The jump starts slightly earlier than the receive in PlayerWaitBall (0.24 against
            // 0.2), so the clip can reach the ball in time.
            player.stateMachine.changeState(PlayerReboundDo.instance, 2);
        }
    }
    
    //Exit state
    public override void Exit(BasketPlayer player)
    {
        //If player is not networked
        if (!player.net)
        {
            //Restore position
            player.target = player.tacticPosition;
        }

        //Command for all players to do rebound
        MatchManager.doRebound = true;
    }
}

using UnityEngine;

//Rebound state (non rebounder player)
[NetState(PlayerStates.NoBallRebound)]
public class PlayerNoBallRebound : State<BasketPlayer>
{
    //Instance
    protected static PlayerNoBallRebound m_instance = new PlayerNoBallRebound();
    public static PlayerNoBallRebound instance
    {
        get
        {
            return m_instance;
        }
    }
    
    //Current changeable state
    public override changeableMode changeable { get { return changeableMode.forzado; } }
    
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

        // The state is forced, so this jump interrupts whatever the player was doing.
        player.animState = player.Play("ReboteSalto", false);

        //If player is local
        if (!player.net)
        {
            player.sendFatigueMsg(BasketPlayer.ModifierType.Jump, 0);
        }
        
        //Compute direction player will look for        
        Vector3 dir = (BasketCourt.ball.position - player.position).normalized;
        // The adjust target is a point 1.5 units from the player toward the ball, so only the
        // facing direction matters and not the distance to the ball.
        Vector3 target = player.position + dir * 1.5f;
        
        //Adjust player to look at ball
        player.setAdjustTarget(target);
    }

    //Execute state
    public override void Execute(BasketPlayer player)
    {
        //On end state
        if (player.animState == null || !player.animState.enabled)
        {
            // This also ends when there is no clip, so the state cannot be stuck without an
            // animation.
            player.stateMachine.endState(PlayerWait.instance);
        }
    }
}

/*
 * Handles a defensive rebound jump. Enter stops movement, starts the jump clip and, for a local
 * player, sends jump fatigue. Execute then polls that clip each tick and switches to the wait
 * state once it stops playing.
 */
using UnityEngine;

//Defensive rebound player state
[NetState(PlayerStates.DefensiveRebound)]
public class PlayerDefensiveRebound : State<BasketPlayer>
{
    //Instance
    protected static PlayerDefensiveRebound m_instance = new PlayerDefensiveRebound();
    public static PlayerDefensiveRebound instance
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

        // The clip goes on the player, not on this shared singleton, so Execute checks each
        // player's own jump.
        player.animState = player.Play("ReboteSalto", false);
        player.notAdjust();
        
        if (!player.net)
        {
            player.sendFatigueMsg(BasketPlayer.ModifierType.Jump, 0);
        }
    }

    //Execute state
    public override void Execute(BasketPlayer player)
    {
        //On end state
        if (player.animState != null && !player.animState.enabled)
        {
            player.stateMachine.changeState(PlayerWait.instance, 0);
        }
    }
}

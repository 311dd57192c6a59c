/*
 * Handles an offensive rebound jump. Enter halts movement, plays the jump clip on the player and
 * sends fatigue only for a local player. Execute switches to waiting once that clip stops.
 */
using UnityEngine;

//Offensive rebound player state
public class PlayerOffensiveRebound : State<BasketPlayer>
{
    //Instance
    protected static PlayerOffensiveRebound m_instance = new PlayerOffensiveRebound();
    public static PlayerOffensiveRebound instance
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

        player.animState = player.Play("ReboteSalto", false);
        
        //If player is local
        if (!player.net)
        {
            player.sendFatigueMsg(BasketPlayer.ModifierType.Jump, 0);
        }
        
        player.notAdjust();
    }

    //Execute state
    public override void Execute(BasketPlayer player)
    {
        //On end state
        if (player.animState != null && !player.animState.enabled)
        {
            // Leaves through changeState with 0, not endState.
            player.stateMachine.changeState(PlayerWait.instance, 0);
        }
    }
}

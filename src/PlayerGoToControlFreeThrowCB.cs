using UnityEngine;

/**
 * Estado que se da en los tiros libres: el jugador que lanza avanza hasta su posición de tiro
 * y al llegar pasa al estado de bote.
 */

[NetState(PlayerStates.GoToControlFreeThrowCB)]
public class PlayerGoToControlFreeThrowCB : State<BasketPlayer>
{

    private static PlayerGoToControlFreeThrowCB m_instance = new PlayerGoToControlFreeThrowCB();
    public static PlayerGoToControlFreeThrowCB instance
    {
        get { return m_instance; }
    }

    override public bool netOverride
    {
        get
        {
            return true;

        }
    }

    public override void Enter(BasketPlayer player)
    {
        player.moveMode = true;
        player.team.onControl = player;
        player.allowCollisions = false;
    }

    public override void Execute(BasketPlayer player)
    {

        if (player.atTarget)
        {
            // Snaps to the exact shooting spot. 1 - side selects the spot on the opposite half.
            player.target = player.position = BasketCourt.court.getFreeThrowShooterPos(1 - player.team.side);
            player.lookAt(player.team.attackBasket.position2D, true, false);

            // Change priority 1, while most transitions here use 0.
            player.stateMachine.changeState(PlayerControlFreeThrowCB.instance, 1);
            return;
        }
        player.Play("Correr", false);
    }

    public override void Exit(BasketPlayer player)
    {
        player.allowCollisions = true;
    }
}

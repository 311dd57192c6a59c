using UnityEngine;


/**
 * Estado que se da en los tiros libres, en el cual el jugador con el control va corriendo hasta su destino
 * y al llegar pasa al estado de espera del tiro libre.
 */
[NetState(PlayerStates.GoToControlWaitFreeThrow)]
public class PlayerGoToControlWaitFreeThrow : State<BasketPlayer>
{

    private static PlayerGoToControlWaitFreeThrow m_instance = new PlayerGoToControlWaitFreeThrow();
    public static PlayerGoToControlWaitFreeThrow instance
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
        player.allowCollisions = false;
        player.moveMode = true;
        // Takes team control while running to the spot.
        player.team.onControl = player;

    }

    public override void Execute(BasketPlayer player)
    {

        // On arrival the player faces the attacking basket and waits for the throw.
        if (player.atTarget)
        {
            player.lookAt(player.team.attackBasket.position2D, true, false);

            player.stateMachine.changeState(PlayerControlFreeThrow.instance, 0);
            return;
        }
        player.Play("Correr", false);
    }

    public override void Exit(BasketPlayer player)
    {
        player.allowCollisions = true;
    }
}

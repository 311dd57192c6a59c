using UnityEngine;
/**
 * Clase: PlayerControlFreeThrow
 * Estado de espera del jugador durante un tiro libre; cuando el balón ha sido lanzado
 * pasa al estado neutro.
 */

public class PlayerControlFreeThrow : State<BasketPlayer>
{

    private static PlayerControlFreeThrow m_instance = new PlayerControlFreeThrow();
    public static PlayerControlFreeThrow instance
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
        player.moveMode = false;
        player.Play("Idle02", false);
    }

    /// <summary>
    /// Faces the home basket every frame while the free throw is taken.
    /// </summary>
    public override void Execute(BasketPlayer player)
    {
        player.lookAt(player.team.homeBasket.position, true, false);

        // Leaves as soon as the ball's state machine reports a shot.
        if (BasketCourt.ball.stateMachine.current == BallShot.instance)
        {
            player.stateMachine.changeState(PlayerControlNeutro.instance, 0);
        }

    }
}

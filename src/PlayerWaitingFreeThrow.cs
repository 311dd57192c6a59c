using UnityEngine;


/**
 * Clase: PlayerWaitingFreeThrow
 * Estado en el cual en un tiro libre no hay contacto en la pelota y los jugadores restantes
 * están situados a los lados de la zona y quietos.
 */

public class PlayerWaitingFreeThrow : State<BasketPlayer>
{

    private static PlayerWaitingFreeThrow m_instance = new PlayerWaitingFreeThrow();
    public static PlayerWaitingFreeThrow instance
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

    /// <summary>
    /// Idle only; another state has to move the player out of here.
    /// </summary>
    public override void Enter(BasketPlayer _player)
    {
        _player.moveMode = false;
        _player.Play("Idle02", false);
    }
}

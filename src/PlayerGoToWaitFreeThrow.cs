using UnityEngine;


/**
 * Clase: PlayerGoToWaitFreeThrow
 * Estado en el cual, en un tiro libre, el jugador va corriendo hasta su posición de espera
 * y al llegar mira hacia la canasta correspondiente.
 */
[NetState(PlayerStates.GoToWaitFreeThrow)]
public class PlayerGoToWaitFreeThrow : State<BasketPlayer>
{

    private static PlayerGoToWaitFreeThrow m_instance = new PlayerGoToWaitFreeThrow();
    public static PlayerGoToWaitFreeThrow instance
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

    public override void Enter(BasketPlayer _player)
    {
        _player.allowCollisions = false;
        _player.moveMode = true;
    }

    public override void Execute(BasketPlayer _player)
    {

        // Attackers face the basket they attack and defenders face their own, then they stand
        // still.
        if (_player.atTarget)
        {
            if (_player.team.attacking)
            {
                _player.lookAt(_player.team.attackBasket.position, true, false);
            }
            else
            {
                _player.lookAt(_player.team.homeBasket.position, true, false);
            }
            _player.stateMachine.changeState(PlayerWaitingFreeThrow.instance, 0);
            return;
        }
        _player.Play("Correr", false);
    }

    public override void Exit(BasketPlayer _player)
    {
        _player.allowCollisions = true;
    }
}

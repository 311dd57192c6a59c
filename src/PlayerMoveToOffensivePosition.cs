using UnityEngine;


/**
 * Estadp: PlayerMoveToOffensivePosition
 * Estado en el cual el jugador se mueve hasta su posición dentro de la pista relativo a su marcador y su propia posición
 * seleccionado anteriormente en este caso si el equipo ataca, usando el lado contrario de la cancha.
 */

[NetState(PlayerStates.MoveToOffensivePosition)]
public class PlayerMoveToOffensivePosition : State<BasketPlayer>
{

    private static PlayerMoveToOffensivePosition m_instance = new PlayerMoveToOffensivePosition();
    public static PlayerMoveToOffensivePosition instance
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
        _player.moveMode = true;
        // 1 - side mirrors the region onto the opposite half, the one being attacked.
        _player.target = BasketCourt.court.getRegionCenter(_player.region, 1 - _player.team.side);
    }

    public override void Execute(BasketPlayer _player)
    {

        OnMove(_player);

    }

    private void OnMove(BasketPlayer _player)
    {
        if (!_player.atTarget)
        {
            _player.Play("Trote", false);
            return;
        }
        else
        {
            // On arrival the player faces the attacking basket and returns to PlayerWait.
            _player.lookAt(_player.team.attackBasket.position, true, false);
            _player.Play("Idle", false);
            _player.stateMachine.changeState(PlayerWait.instance, 0);
        }
    }

    public override void Exit(BasketPlayer _player)
    {

    }
}

using UnityEngine;


/**
 * Estadp: PlayerMoveToDefensivePosition
 * Estado en el cual el jugador se mueve hasta su posición dentro de la pista relativo a su marcador y su propia posición
 * seleccionado anteriormente.
 */
[NetState(PlayerStates.MoveToDefensivePosition)]
public class PlayerMoveToDefensivePosition : State<BasketPlayer>
{

    private static PlayerMoveToDefensivePosition m_instance = new PlayerMoveToDefensivePosition();
    public static PlayerMoveToDefensivePosition instance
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
        // The target is the centre of the player's region on the team's own half.
        _player.target = BasketCourt.court.getRegionCenter(_player.region, _player.team.side);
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
            // On arrival the player faces the attacking basket and hands over to PlayerWait, which
            // decides the next move.
            _player.lookAt(_player.team.attackBasket.position, true, false);
            _player.Play("Idle", false);
            _player.stateMachine.changeState(PlayerWait.instance, 0);
        }
    }

    public override void Exit(BasketPlayer _player)
    {

    }
}

/*
 * Moves the player toward a target set before entry, trotting until atTarget and then idling while
 * facing the attack basket. It does not leave on arrival; it only switches to PlayerChaseBall when
 * the ball enters BallLost. It is encolable, unlike most movement states.
 */
using UnityEngine;


/**
 * Clase PlayerMoveToPosition
 * Estado en el cual el jugador se mueve hasta su destino; si el balón queda suelto
 * pasa a perseguirlo.
 */
public class PlayerMoveToPosition : State<BasketPlayer>
{
    private static PlayerMoveToPosition m_instance = new PlayerMoveToPosition();
    public static PlayerMoveToPosition instance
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

    public override changeableMode changeable
    {
        get
        {
            return changeableMode.encolable;
        }
    }

    public override void Enter(BasketPlayer _player)
    {
        _player.moveMode = true;
        _player.Play("Trote", false);
    }

    public override void Execute(BasketPlayer _player)
    {
        OnMove(_player);

        // The check runs every frame after OnMove, so a loose ball pulls the player away even
        // after arrival.
        if (BasketCourt.ball.stateMachine.current == BallLost.instance)
        {
            _player.stateMachine.changeState(PlayerChaseBall.instance, 0);
        }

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
            _player.lookAt(_player.team.attackBasket.position, true, false);
            _player.Play("Idle", false);
        }


    }

    public override void Exit(BasketPlayer _player)
    {

    }
}

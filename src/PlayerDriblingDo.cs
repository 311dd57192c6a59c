using UnityEngine;



/**
 * Clase: PlayerDriblingDo
 * El jugador ejecuta una finta de espaldas y, al acabar la animación, pasa a controlar el ataque
 * o bien manejado por el jugador o bien por el cpu.
 */

public class PlayerDriblingDo : State<BasketPlayer>
{

    static PlayerDriblingDo m_instance = new PlayerDriblingDo();
    public static PlayerDriblingDo instance
    {
        get { return m_instance; }
    }
    private AnimationState m_animState;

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
            return changeableMode.forzado;
        }
    }

    public override void Enter(BasketPlayer _player)
    {

        m_animState = _player.Play("FintaEspaldasIzq", false);
        _player.moveMode = false;
        _player.lookAt(_player.team.attackBasket.position, true, false);
        // Collisions stay off during the fake so it is not blocked; Exit switches them on again.
        _player.allowCollisions = false;
    }

    public override void Execute(BasketPlayer _player)
    {
        // A human player, or any player outside pve, returns to player-driven attack. Only a CPU
        // player in pve goes to CPU attack control.
        if (Stats.gameMode != Mode.pve || !_player.cpu)
        {
            if (!m_animState.enabled)
            {
                _player.stateMachine.endState(PlayerControlAttackCB.instance);
                return;
            }
        }
        else
        {
            if (!m_animState.enabled)
            {
                _player.stateMachine.endState(CPUPlayerControlAttack.instance);
                return;
            }
        }
    }


    public override void Exit(BasketPlayer _player)
    {
        _player.allowCollisions = true;
    }
}

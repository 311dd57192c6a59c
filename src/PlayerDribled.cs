using UnityEngine;


/**
 * CLASE: PlayerDribled
 * Estado en cual un jugador es regateado y retrocede; al acabar la animación pasa al estado PlayerChaseOpp
 * si es controlado por el cpu, al estado PlayerControlDefend si no lo es, o a PlayerWait si no tiene el control.
 */

public class PlayerDribled : State<BasketPlayer>
{

    static PlayerDribled m_instance = new PlayerDribled();
    public static PlayerDribled instance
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

    /// <summary>
    /// Plays the step-back animation. Collisions are switched off so the beaten defender can step
    /// back freely; Exit switches them on again.
    /// </summary>
    public override void Enter(BasketPlayer _player)
    {
        m_animState = _player.Play("DefPasoAtras", false);
        _player.moveMode = false;
        _player.lookAt(_player.team.attackBasket.position, true, false);
        _player.allowCollisions = false;
    }


    public override void Execute(BasketPlayer _player)
    {
        // Nothing changes until the step-back animation has finished.
        if (!m_animState.enabled)
        {
            // A CPU player in control chases again and a human player in control gets back
            // defensive control. Any other player waits.
            if (_player.team.onControl == _player)
            {
                if (_player.cpu)
                    _player.stateMachine.endState(PlayerChaseOpp.instance);
                else
                    _player.stateMachine.endState(PlayerControlDefend.instance);
            }
            else
            {
                _player.stateMachine.endState(PlayerWait.instance);
            }

            return;

        }
    }

    public override void Exit(BasketPlayer player)
    {
        player.allowCollisions = true;
    }
}

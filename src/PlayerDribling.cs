using UnityEngine;


/**
 * Clase: PlayerDribling
 * El jugador con el balón hace una botada de espera frente a su cubierto; al acabar la animación
 * el control pasa al jugador o, en el modo contra el cpu, al estado de espera del cpu.
 */

public class PlayerDribling : State<BasketPlayer>
{

    static PlayerDribling m_instance = new PlayerDribling();
    public static PlayerDribling instance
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

    public override void Enter(BasketPlayer player)
    {

        m_animState = player.Play("DefIdle03CB", false);
        player.moveMode = false;
        player.lookAt(player.team.attackBasket.position, true, false);
        // Only a locally driven player sends the message; network copies replay the state without
        // sending it again.
        if (!player.net)
        {
            CNetwork.getMessage<CMSGARBDribling>().sendData(player.id, player.cover.id);
        }
    }

    public override void Execute(BasketPlayer player)
    {
        // Outside pve, control passes to the attack control state. In pve the CPU delay state
        // takes over instead.
        if (Stats.gameMode != Mode.pve)
        {
            if (!m_animState.enabled)
            {
                player.stateMachine.endState(PlayerControlAttackCB.instance);
                return;
            }
        }
        else
        {
            if (!m_animState.enabled)
            {
                player.stateMachine.endState(CPUPlayerDelayCB.instance);
                return;
            }
        }
    }
}

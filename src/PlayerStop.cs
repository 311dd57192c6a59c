using UnityEngine;

/**
 * CLASE: PlayerStop
 * Estado parecido al PlayerWait, en el cual el jugador únicamente se para en cuanto acaba de realizar
 * un estado anterior como ir corriendo desde su posición actual al lugar concreto.
 */
[NetState(PlayerStates.Stop)]
public class PlayerStop : State<BasketPlayer>
{

    private static PlayerStop m_instance = new PlayerStop();
    public static PlayerStop instance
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
        _player.moveMode = false;
        _player.stop();
    }

    public override void Execute(BasketPlayer _player)
    {
        // Stops every frame so nothing set later can move the player.
        _player.stop();
        _player.Play("Idle", false);

    }
}

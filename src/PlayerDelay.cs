using UnityEngine;
/**
 * CLass PLayerDelay
 * El jugador se queda parado durante un tiempo aleatorio y después vuelve al estado anterior.
 */
[NetState(PlayerStates.Delay)]
public class PlayerDelay : State<BasketPlayer>
{
    private static PlayerDelay m_instance = new PlayerDelay();
    public static PlayerDelay instance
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
        // Holds for a random 0.1 to 0.7 seconds.
        _player.stateMachine.timeout = Utils.RandomRangeFloat(0.1f, 0.7f);
    }

    public override void Execute(BasketPlayer _player)
    {
        _player.Play("Idle", false);
    }

    public override void OnTimeout(BasketPlayer _player)
    {
        // Returns to whatever state came before the delay.
        _player.stateMachine.RevertToPreviousState(1);
    }
}

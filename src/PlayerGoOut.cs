using UnityEngine;


/**
 * Estado en el cual el jugador se dirige a su destino; si tenía el balón lo pierde, el ritmo
 * depende de su fatiga y al llegar pasa al estado PlayerStop.
 */
[NetState(PlayerStates.GoOut)]
public class PlayerGoOut : State<BasketPlayer> 
{

    private static PlayerGoOut m_instance = new PlayerGoOut();
    public static PlayerGoOut instance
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
        // A player leaving with the ball drops it as a loose ball before ownership is cleared.
        if (_player == BasketCourt.ball.owner)
        {
            BasketCourt.ball.stateMachine.changeState(BallLost.instance, 0);
            BasketCourt.ball.owner = null;
        }
        _player.moveMode = true;
        // Pace follows fatigue: above 7 trots, above 4 up to 7 trots slowly, 4 or less walks.
        if (_player.descriptor.fatige > 7)
        {
            _player.Play("Trote", false);
        }
        else if (_player.descriptor.fatige > 4)
        {
            _player.Play("TroteLento", false);
        }
        else
        {
            _player.Play("Andar03", false);
        }
    }

    public override void Execute(BasketPlayer _player)
    {
        if (_player.atTarget)
        {
            _player.stateMachine.changeState(PlayerStop.instance, 0);
            return;
        }
    }

}

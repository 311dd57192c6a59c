/*
 * Performs a pass to a teammate. setValues stores the receiver on the shared singleton before the
 * state is entered. Enter puts the receiver into PlayerWaitBall and makes the passer the ball
 * owner; a local passer also sends the pass message. Enter then may stop the passer and chooses
 * the pass animation by distance. The animation's "hide" event throws the ball toward a point in
 * front of the receiver. Execute leaves for PlayerMoveToOffensivePosition once the animation ends.
 */
using System;
using UnityEngine;

/**
 * Clase: PlayerMakePass
 * Estado en el cual el jugador efectúa el pase a un compañero, eligiendo la animación
 * según la distancia al receptor.
 */
public class PlayerMakePass : State<BasketPlayer>
{
    private static PlayerMakePass m_instance = new PlayerMakePass();
    public static PlayerMakePass instance
    {
        get { return m_instance; }
    }

    /// <summary>
    /// Persists between passes: a null receiver in setValues keeps the previous one. The field is
    /// cleared after the throw, so a repeated hide event cannot pass again.
    /// </summary>
    protected BasketPlayer m_receiver;
    private bool m_success;

    protected AnimationState m_animState;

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

    public PlayerMakePass setValues(BasketPlayer _receiver = null, bool _success = true)
    {
        if (_receiver != null)
        {
            m_receiver = _receiver;
        }
        m_success = _success;
        return this;
    }

    public override void Enter(BasketPlayer _player)
    {
        // During the team's TeamBallOut state the passer stands still in IdleCB.
        if(TeamBallOut.instance == _player.team.stateMachine.current)
        {
            _player.moveMode = false;
            _player.Play("IdleCB", false);
        }
        

        
        m_receiver.stateMachine.changeState(PlayerWaitBall.instance, 2);
        BasketCourt.ball.owner = _player;

        if (!_player.net)
        {
            CNetwork.getMessage<CMSGARBPass>().sendData(_player.id, m_receiver.id);
        }

        Vector3 delta = m_receiver.target - _player.position;
        float distSqr = delta.sqrMagnitude;
        delta = delta.normalized;
        // This is the xz dot product of the unit direction to the receiver's target and targetDir.
        // With a unit targetDir, a value below 0.5 means the receiver is more than 60 degrees off
        // the heading, so the passer stops.
        float angle = delta.x * _player.targetDir.x + delta.z * _player.targetDir.z;

        if (angle < 0.5f)
        {
            _player.stop();
            _player.Play("IdleCB", false);
            _player.moveMode = false;
        }

        // Squared distances are compared. Under 5.4 units gives a normal pass, 5.4 to 10.8 a coin
        // flip between one-handed and normal, and 10.8 or more a long pass. For a target 8 units
        // away, 64 lies between 29.16 and 116.64.
        if (distSqr < 10.8f * 10.8f)
        {
            if (distSqr < 5.4f * 5.4f)
            {
                m_animState = _player.Play("Pase", false);
            }
            else
            {
                if (UnityEngine.Random.value < 0.5f)
                {
                    m_animState = _player.Play("Pase1Mano", false);
                }
                else
                {
                    m_animState = _player.Play("Pase", false);
                }
            }


        }
        else
        {
            m_animState = _player.Play("PaseLargo", false);
        }
    }

    public override void Execute(BasketPlayer _player)
    {
        if (m_receiver != null)
        {
            // The passer keeps turning toward the receiver until the hide event clears it.
            _player.lookAt(m_receiver.position, true, false);
        }

        if (!m_animState.enabled)
        {
            _player.stateMachine.endState(PlayerMoveToOffensivePosition.instance);
        }
    }

    public override void OnEvent(BasketPlayer _player, string _event)
    {

        // The throw happens only if a receiver is still set and the passer still holds the ball.
        if (_event == "hide" && m_receiver != null && _player.haveBall)
        {

            // 1.27 stays the height for any receiver type not listed.
            float offY = 1.27f;
            switch (m_receiver.type)
            {
                case BasketPlayer.BasketPlayerType.Base:
                    offY = 1.554f;
                    break;
                case BasketPlayer.BasketPlayerType.Escolta:
                    offY = 1.536f;
                    break;
                case BasketPlayer.BasketPlayerType.Alero:
                    offY = 1.27f;
                    break;
                case BasketPlayer.BasketPlayerType.Pivot:
                    offY = 1.125f;
                    break;
            }

            // The receiver is turned to the passer first, so the local point (0, offY, 1) lies one
            // unit in front of him toward the passer and offY above.
            m_receiver.transform.LookAt(_player.position);

            Vector3 start = _player.ballPosition;
            Vector3 end = m_receiver.transform.TransformPoint(0.0f, offY, 1.0f);
            if (MatchManager.instance.stateMachine.current == MatchPlay.instance)
            {
                if (!_player.net)
                {
                    // Multiplying by the team direction tests whether the ball crosses x = 0 into
                    // the other half. With direction 1, start.x = -2 and end.x = 3, the local
                    // passer reports it during MatchPlay.
                    if (start.x * _player.team.direction < 0 && end.x * _player.team.direction > 0)
                    {
                        CNetwork.getMessage<CMSGARBCourtBack>().sendData(MatchManager.instance.attackingTeam.id);
                    }

                }
            }


            BasketCourt.ball.doPass(start, end);
            m_receiver = null;
        }
    }
}

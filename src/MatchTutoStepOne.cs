/*
 * Runs the first tutorial step: a free ball is dropped at one of four shuffled court positions,
 * and the player, with offensive actions off, must move to grab it. While the ball is held the
 * timer runs, and after 3 seconds the ball is freed and moved by ThrowNewBall to a position not
 * close to the player, raising the grab count. Once the count has reached four, the next grab
 * completes the step.
 */
using UnityEngine;

public class MatchTutoStepOne : State<MatchManager>
{
    /// <summary>
    /// Number of respawns before a grab counts as success, and also the modulus ThrowNewBall uses
    /// to cycle through ball positions.
    /// </summary>
    const ushort m_BallToGrab = 4;
    float m_fTimeResetBall = 3.0f;
    ushort m_GrabbedBalls = 0;
    /// <summary>
    /// Shuffled in place on every Enter, so the order carries over between runs and changes each
    /// time.
    /// </summary>
    Vector3[] m_BallPositions = new Vector3[] { new Vector3(0.0f, 2.5f, 0.0f), 
                                                new Vector3(5.0f, 2.5f, 3.0f), 
                                                new Vector3(3.0f, 2.5f, -5.0f),
                                                new Vector3(-5.0f, 2.5f, 2.0f)};
    BasketPlayer m_player;
    bool m_bFirst = true;
    bool m_bSuccessMsgShown;
    tutorialGC m_mcTutorial;
    OwnTimer myTimer = new OwnTimer();

    static MatchTutoStepOne m_instance = new MatchTutoStepOne();
    public static MatchTutoStepOne instance { get { return m_instance; } }

    void InitVars()
    {
        m_player = null;
        m_bSuccessMsgShown = false;
        m_fTimeResetBall = 3.0f;
        m_GrabbedBalls = 0;
        m_bFirst = true;
    }

    public override void Enter(MatchManager _match)
    {
        MyDebug.Log("");
        MyDebug.Log("-------------------- STEP ONE!! Muévete para coger la pelota");
		BasketCourt.court.showTransition(1);
        m_mcTutorial = (tutorialGC)newRoot.root.getChildByName("tutorial");
        m_mcTutorial.showContenedorSuperior(true, 1);
        InitVars();

        foreach (BasketPlayer _player in BasketTeam.me.players)
        {
            TeamRenderer.setPlayerLayer(_player.gameObject, (int)TeamRenderer.layers.Wait1P);
        }
        foreach (BasketPlayer _player in BasketTeam.you.players)
        {
            TeamRenderer.setPlayerLayer(_player.gameObject, (int)TeamRenderer.layers.Wait1P);
        }
        m_player = BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER];
        // The player is placed at a fixed start point before being shown on the Normal layer.
        m_player.position = new Vector3(-0.5f, 0.0f, -4.0f);
        TeamRenderer.setPlayerLayer(m_player.gameObject, (int)TeamRenderer.layers.Normal);
        m_player.stateMachine.changeState(PlayerWaitTutorial.instance);

        BasketTeam.me.circle.active = false;
        BasketTeam.you.circle.active = false;

        BasketCourt.court.switchObjects = false;

        Utils.Shuffle<Vector3>(m_BallPositions);
        BasketCourt.ball.stateMachine.changeState(BallFree.instance);
        // The first ball goes to the first shuffled position with an upward velocity of 10.
        BasketCourt.ball.rigidbody.position = m_BallPositions[m_GrabbedBalls];
        BasketCourt.ball.rigidbody.velocity = new Vector3(0.0f, 10.0f, 0.0f);

        PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(false);

        myTimer.StartTimer();
    }

    public override void Execute(MatchManager _match)
    {
        if (m_bFirst && !m_mcTutorial.contenedorSuperiorIsShowed())
        {
            m_bFirst = false;
            m_player.stateMachine.changeState(PlayerControlNeutroTutorial.instance);

            BasketTeam.me.circle.active = true;
            return;
        }

        // Only frames where the ball is held are handled; a free ball is left for the player to
        // reach.
        if (BasketCourt.ball.stateMachine.current == BallGrab.instance)
        {
            // The count is checked first, so after four respawns the next grab ends the step
            // instead of starting another timer.
            if (m_GrabbedBalls >= m_BallToGrab)
            {
                ((MatchManagerTutorial)_match).m_usCurrentStep=0;

                if(!m_bSuccessMsgShown)
                {
                    BasketCourt.court.silbato();
                    m_mcTutorial.showContenedorInferior(true, true);
                    m_bSuccessMsgShown = true;
                }
            }
            else if (BasketCourt.ball.stateMachine.previous != BallGrab.instance)
            {
                // The timer advances only while the ball is held and its previous state was not
                // BallGrab.
                myTimer.UpdateTimer();
                if (myTimer.realtimeSinceStartup > m_fTimeResetBall)
                {
                    // Respawn: whistle, take the ball from the player, and place it at a position
                    // chosen away from the player.
                    myTimer.ResetTimer();
                    BasketCourt.court.silbato();
                    m_player.stateMachine.changeState(PlayerControlNeutroTutorial.instance);
                    BasketCourt.ball.owner = null;
                    BasketCourt.ball.stateMachine.changeState(BallFree.instance);
                    BasketCourt.ball.rigidbody.position = ThrowNewBall();
                    m_GrabbedBalls++; 
                }
            }
        }
    }

    public override void Exit(MatchManager _match)
    {
        TeamRenderer.setPlayerLayer(m_player.gameObject, (int)TeamRenderer.layers.Wait1P);
        PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(true);
        BasketTeam.you.circle.active = true;
    }

    /// <summary>
    /// Starts at the current grab count, which is 0 to 3 here because this is only called below
    /// four, and steps through positions, wrapping with % 4, until one lies at least 3 units from
    /// the player on x or z. Example: at count 2, if that position is within 3 units on both axes,
    /// index 3 is tried next, then 0.
    /// </summary>
    Vector3 ThrowNewBall()
    {
        int _id = m_GrabbedBalls;
        float _radius = 3.0f;
        while ( Mathf.Abs(m_player.transform.position.x - m_BallPositions[_id].x) < _radius
                && Mathf.Abs(m_player.transform.position.z - m_BallPositions[_id].z) < _radius )
        {
            _id = ++_id % (int)m_BallToGrab;
        }

        return m_BallPositions[_id];
    }
}

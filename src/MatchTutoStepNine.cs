/*
 * Runs a tutorial step in which the opponent carries the ball between five fixed court points and
 * the local player must take it away. Enter builds the waypoint list, gives the ball to the
 * opponent and turns all defensive and offensive actions off. Once the upper panel closes,
 * WaitTillReady enables block and sprint and starts both players moving. Execute uses one timer
 * for two delays: the pause at each waypoint, and the wait after a steal before the ball is handed
 * back and the round restarts.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatchTutoStepNine : State<MatchManager>
{
    /// <summary>
    /// Static and reset to 5 in InitVars; it limits GetTargetID's picks to the first five list
    /// entries.
    /// </summary>
    private static int TARGET_SIZE = 5;

    BasketPlayer m_player;
    BasketPlayer m_opponent;
    List<Vector3> m_TargetPointsList = new List<Vector3>(TARGET_SIZE);
    int m_idx;
    bool m_bFirst = true;
    bool m_bDone;
    bool m_bSuccessMsgShown;
    tutorialGC m_mcTutorial;
    /// <summary>
    /// Shared by the waypoint pause and the post-steal delay; each of those branches resets it.
    /// </summary>
    OwnTimer myTimer = new OwnTimer();
    float m_fTimeWaitingAtTarget = 5.0f;

    static MatchTutoStepNine m_instance = new MatchTutoStepNine();
    public static MatchTutoStepNine instance { get { return m_instance; } }

    void InitVars()
    {
        m_fTimeWaitingAtTarget = 5.0f;
        TARGET_SIZE = 5;
        m_idx = 0;
        m_bFirst = true;
        m_bDone = false;
        m_bSuccessMsgShown = false;

    }

    public override void Enter(MatchManager _match)
    {
        MyDebug.Log("");
        MyDebug.Log("-------------------- STEP NINE !! Roba el balón al contrario (al menos 1 vez)");
        m_mcTutorial = (tutorialGC)newRoot.root.getChildByName("tutorial");
        m_mcTutorial.showContenedorSuperior(true, 9);

        InitVars();

        //Waypoints for opponent
        m_TargetPointsList.Add(new Vector3(-10f + 7f, 0f, 5f));  // 0
        m_TargetPointsList.Add(new Vector3(-10f + 3f, 0f, -6f));  // 1
        m_TargetPointsList.Add(new Vector3(-10f - 5f, 0f, 3f));  // 2
        m_TargetPointsList.Add(new Vector3(-10f + 8f, 0f, 1f));  // 3
        m_TargetPointsList.Add(new Vector3(-10f + 2f, 0f, 6f));  // 4

        // Both action sets stay off until WaitTillReady re-enables block and sprint.
        PLAYERS_DEFENSIVE_ACTIONS.SetPlayerDefensiveActions(false);
        PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(false);

        m_opponent = BasketTeam.you.players[0];
        BasketCourt.ball.owner = m_opponent;
        BasketCourt.ball.stateMachine.changeState(BallGrab.instance);

        // The opponent holds the ball in a waiting state until the upper panel closes.
        m_opponent.stateMachine.changeState(PlayerWaitCBTutorial.instance);
        m_player = BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER];

        BasketCourt.court.switchObjects = false;

        myTimer.StartTimer();
    }

    public override void Execute(MatchManager _match)
    {
		newTweenerTalents.UpdateTalents();

        // The hand-over frame returns early; on every other frame the timer is advanced.
        if (WaitTillReady())
        {
            return;
        }
        else 
        { 
            myTimer.UpdateTimer(); 
        }

        // At a waypoint the opponent faces the main camera, if one exists, and once the timer
        // passes 5 seconds it gets a new target.
        if (m_opponent.atTarget)
        {
            if (Camera.mainCamera)
                m_opponent.lookAt(Camera.mainCamera.transform.position, true, false);

            if (myTimer.realtimeSinceStartup > m_fTimeWaitingAtTarget)
            {
                m_opponent.target = m_TargetPointsList[GetTargetID()];
                
                myTimer.ResetTimer();
            }
        }


        // The first frame the local player owns the ball latches m_bDone and restarts the timer,
        // so the 1.5 second delay counts from the steal.
        if (BasketCourt.ball.owner == m_player)
        {
            if (!m_bDone)
            {
                m_bDone = true;
                myTimer.ResetTimer();
            }
        }

        if (m_bDone && myTimer.realtimeSinceStartup > 1.5f)
        {
            BasketCourt.court.silbato();
            myTimer.ResetTimer();
            // Success is recorded once; later steals still whistle and restart the round.
            if (!m_bSuccessMsgShown)
            {
                BasketCourt.court.silbato();
                ((MatchManagerTutorial)_match).m_usCurrentStep = 8;
                m_mcTutorial.showContenedorInferior(true, true);
                m_bSuccessMsgShown = true;
            }

            m_bDone = false;

            // Reset the ball
            BasketCourt.ball.owner = m_opponent;
            // The ball goes back to the opponent, who resumes attacking toward a fresh waypoint,
            // while the player returns to defending.
            BasketCourt.ball.stateMachine.changeState(BallGrab.instance);

            // Reseting the opponent's target
            m_opponent.stateMachine.changeState(PlayerControlAttackCBTutorial.instance);
            m_opponent.target = m_TargetPointsList[GetTargetID()];

            // Allow player to steal the ball
            m_player.stateMachine.changeState(PlayerControlDefendTutorial.instance);
        }
    }

    public override void Exit(MatchManager _match)
    {
        TeamRenderer.setPlayerLayer(m_player.gameObject, (int)TeamRenderer.layers.Wait1P);
        TeamRenderer.setPlayerLayer(m_opponent.gameObject, (int)TeamRenderer.layers.Wait1P);

        // The ball's state machine is stepped back one state rather than set to a named state.
        BasketCourt.ball.stateMachine.RevertToPreviousState(1);
        PLAYERS_DEFENSIVE_ACTIONS.SetPlayerDefensiveActions(true);
        PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(true);
    }

    bool WaitTillReady()
    {
        // Runs once, on the first frame after the upper panel closes: enables the player's
        // defence, block and sprint and sends the opponent to its first waypoint; returning true
        // makes Execute skip the rest of that frame.
        if (m_bFirst && !m_mcTutorial.contenedorSuperiorIsShowed())
        {
            m_bFirst = false;
            m_player.stateMachine.changeState(PlayerControlDefendTutorial.instance);
            BasketTeam.me.circle.active = true;
            PlayerControlDefendTutorial.m_bActiveActionA = true;   // Block Action
            PlayerControlAttackCB.m_bActiveSprint = true;    // Sprint

            m_opponent.stateMachine.changeState(PlayerControlAttackCBTutorial.instance);
            m_opponent.target = m_TargetPointsList[GetTargetID()];
            BasketTeam.you.circle.active = true;

            return true;
        }

        return false;
    }

    int GetTargetID()
    {
        // Picks a random index in 0..4 that always differs from the last one: a repeat is bumped
        // by one and wrapped, so with m_idx 4 and a roll of 4 the result is 5 % 5 = 0. Because
        // m_idx starts at 0, the first pick is never 0.
        int _idx = Random.Range(0, TARGET_SIZE);
        if (m_idx != _idx)
        {
            m_idx = _idx;
        }
        else
        {
            ++m_idx;
        }

        m_idx = m_idx%TARGET_SIZE;
        
        return m_idx;
    }
}

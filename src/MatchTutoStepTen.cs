/*
 * Runs one tutorial step in which the player defends and must block an opponent's shot at least
 * once. Enter gives the opponent the ball and hides both team circles. WaitTillReady then hands
 * control to the player and starts the opponent moving toward a random target. Each frame, Execute
 * makes the opponent shoot after waiting at a target, and records success once the ball enters the
 * block state. When a possession ends, it whistles after a short delay and SemiEnter restarts
 * play. The same timer times both the wait at a target and that restart delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MatchTutoStepTen : State<MatchManager>
{
    private static  MatchTutoStepTen    m_instance = new MatchTutoStepTen();

    public static MatchTutoStepTen instance
    {
        get
        {
            return m_instance;
        }
    }

    /// <summary>
    /// Upper bound for GetTargetID, which returns 0 to 2 while this is 3. InitVars sets it back to
    /// 3 on every Enter.
    /// </summary>
    private static int      TARGET_SIZE = 3;

    private BasketPlayer                m_player = null;
    private BasketPlayer                m_opponent = null;
    /// <summary>
    /// Compared with the timer's reading while the opponent waits at a target; once the reading
    /// passes this value, he shoots.
    /// </summary>
    private float                       m_fTimeWaitingAtTarget = 3f;
    private int                         m_idx = 0;
    /// <summary>
    /// The constructor argument is only a capacity hint. Static fields initialize in textual order,
    /// so m_instance is built while TARGET_SIZE still reads 0, and the list grows on Add.
    /// </summary>
    private List<Vector3>               m_TargetPointsList = new List<Vector3>(MatchTutoStepTen.TARGET_SIZE);
    private bool                        m_bDone = false;
    /// <summary>
    /// Latches the end of a possession, so the restart timer is reset only on the first frame that
    /// sees it; SemiEnter clears it again.
    /// </summary>
    private bool                        m_bShoter = false;
    private bool                        m_bSuccessMsgShown = false;
    private State<BasketBall>           m_BallState = null;

    private tutorialGC                  m_mcTutorial;
    private bool                        m_bFirst = true;

    /// <summary>
    /// Shared by the at-target wait and the restart delay. A reset on either path also restarts the
    /// other count.
    /// </summary>
    private OwnTimer                    myTimer = new OwnTimer();



    private void InitVars()
    {
        m_player = null;
        m_opponent = null;
        m_fTimeWaitingAtTarget = 3f;
        MatchTutoStepTen.TARGET_SIZE = 3;
        m_idx = 0;
        m_bDone = false;
        m_bShoter = false;
        m_bSuccessMsgShown = false;
        m_BallState = null;
        m_bFirst = true;
    }

    public override void Enter( MatchManager _match )
    {
        MyDebug.Log(string.Empty);
        MyDebug.Log("-------------------- STEP TEN !! Tapona al contrario (al menos 1 vez)");
        m_mcTutorial = newRoot.root.getChildByName("tutorial") as tutorialGC;
        m_mcTutorial.showContenedorSuperior(true, 10);

        InitVars();

        // These points are added again on every Enter, and InitVars does not clear the list.
        // GetTargetID only returns 0 to 2, so only the first three entries are ever read.
        m_TargetPointsList.Add(new Vector3(13f, 0, 5));
        m_TargetPointsList.Add(new Vector3(7f, 0, -6));
        m_TargetPointsList.Add(new Vector3(9f, 0, 3));

        // DESACTIVAMOS PLAYER_CONTROL ACTIONS POR DEFECTO
        PLAYERS_DEFENSIVE_ACTIONS.SetPlayerDefensiveActions(false);
        // After all defensive actions are switched off, only action B here and sprint below are
        // switched back on.
        PlayerControlDefendTutorial.m_bActiveActionB = true;

        PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(false);
        PlayerControlAttackCB.m_bActiveSprint = true;

        m_opponent = BasketTeam.you.players[0];
        TeamRenderer.setPlayerLayer(m_opponent.gameObject, 0);
        BasketTeam.you.circle.active = false;
        // The opponent holds the ball in the grab state and waits until WaitTillReady starts his
        // attack.
        BasketCourt.ball.owner = m_opponent;
        BasketCourt.ball.stateMachine.changeState(BallGrab.instance);
        m_opponent.stateMachine.changeState(PlayerWaitCBTutorial.instance);
        
        m_player = BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER];
        BasketTeam.me.circle.active = false;
        TeamRenderer.setPlayerLayer(m_player.gameObject, 0);
        m_player.stateMachine.changeState(PlayerWaitTutorial.instance);
        BasketCourt.court.switchObjects = false;

        myTimer.StartTimer();

    }

    /// <summary>
    /// Starts a new possession: the opponent gets the ball back, heads for a fresh target and
    /// attacks, and the player returns to defending.
    /// </summary>
    private void SemiEnter()
    {
        m_bShoter = false;

        BasketCourt.ball.owner = m_opponent;
        BasketCourt.ball.stateMachine.changeState(BallGrab.instance);

        m_opponent.stateMachine.changeState(PlayerControlAttackCBTutorial.instance);
        m_opponent.target = m_TargetPointsList[GetTargetID()];

        m_player.stateMachine.changeState(PlayerControlDefendTutorial.instance);

        // Passes the opponent's first descriptor value plus 20 to the jump-shot state as its
        // forced scoring probability.
        PlayerShotJumpTutorial.instance.ScoreWithForcedProbability(m_opponent.descriptor.values[0] + 20);

    }

    public override void Execute( MatchManager _match )
    {
        newTweenerTalents.UpdateTalents();

        // True on a single frame only, the one that switches players into controlled states. That
        // frame skips the rest of Execute.
        if (WaitTillReady())
        {
            return;
        }

        myTimer.UpdateTimer();

        // The opponent shoots only when he has reached his target, still holds the ball, and his
        // mySide flag is false.
        if (m_opponent.atTarget && m_opponent.haveBall && !m_opponent.mySide)
        {
            m_opponent.lookAt(BasketCourt.leftBasket.position, true, false);
            // Example: he reaches the target and the timer's reading passes 3. The next target is
            // assigned before the shot, the timer is reset, and the shot type depends on whether
            // he is in the hooked state.
            if (myTimer.realtimeSinceStartup > m_fTimeWaitingAtTarget)
            {
                m_opponent.target = m_TargetPointsList[GetTargetID()];
                myTimer.ResetTimer();
                if (m_opponent.stateMachine.current == PlayerControlHookedCBTutorial.instance)
                {
                    m_opponent.stateMachine.changeState(PlayerFadeAwayTutorial.instance);
                }
                else
                {
                    m_opponent.stateMachine.changeState(PlayerShotJumpTutorial.instance);
                }
            }
        }

        m_BallState = BasketCourt.ball.stateMachine.current;

        // m_bDone keeps the step value and the whistle from repeating on later frames while the
        // ball stays blocked.
        if (m_BallState == BallBlock.instance && !m_bDone)
        {
            (_match as MatchManagerTutorial).m_usCurrentStep = 9;
            m_bDone = true;

            // MENSAJE / PANEL INFERIOR
            if (!m_bSuccessMsgShown)
            {
                BasketCourt.court.silbato();
                m_mcTutorial.showContenedorInferior(true, true, false);
                m_bSuccessMsgShown = true;
            }
        }

        // A score, a free or lost ball, or the player taking the ball all count as the end of the
        // possession.
        if (m_BallState == BallScored.instance || m_BallState == BallFree.instance || m_BallState == BallLost.instance || m_player.haveBall)
        {
            if (!m_bShoter)
            {
                myTimer.ResetTimer();
                m_bShoter = true;
            }
        }

        // 1.5 after the end of the possession, it whistles and restarts through SemiEnter, which
        // clears m_bShoter.
        if (m_bShoter && myTimer.realtimeSinceStartup > 1.5f)
        {
            BasketCourt.court.silbato();
            myTimer.ResetTimer();
            SemiEnter();
        }
    }

    public override void Exit( MatchManager _match )
    {
        // Replacing a block-jump previous state makes RevertToPreviousState land in the neutral
        // control state rather than back in the jump.
        if (m_player.stateMachine.previous == PlayerBlockJumpDoTutorial.instance)
        {
            m_player.stateMachine.previous = PlayerControlNeutroTutorial.instance;
        }
        m_player.stateMachine.RevertToPreviousState();
        TeamRenderer.setPlayerLayer(m_player.gameObject, 31); 

        m_opponent.stateMachine.RevertToPreviousState();
        TeamRenderer.setPlayerLayer(m_opponent.gameObject, 31); 

        BasketCourt.ball.stateMachine.RevertToPreviousState();

        PLAYERS_DEFENSIVE_ACTIONS.SetPlayerDefensiveActions(true);
        PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(true);
    }

    /// <summary>
    /// Returns true exactly once, on the first frame where m_bFirst is still set and the upper
    /// panel is not shown. Until then it returns false, so Execute keeps running.
    /// </summary>
    private bool WaitTillReady()
    {
        if (m_bFirst && !m_mcTutorial.contenedorSuperiorIsShowed())
        {
            m_bFirst = false;

            m_player.stateMachine.changeState(PlayerControlDefendTutorial.instance);
            TeamRenderer.setPlayerLayer(m_player.gameObject, 0);

            BasketTeam.me.circle.active = true;

            PlayerControlDefendTutorial.m_bActiveActionA = true;
            PlayerControlAttackCB.m_bActiveSprint = true;

            m_opponent.stateMachine.changeState(PlayerControlAttackCBTutorial.instance);
            m_opponent.target = m_TargetPointsList[GetTargetID()];
            TeamRenderer.setPlayerLayer(m_opponent.gameObject, 0);

            BasketTeam.you.circle.active = true;

            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Picks an index from 0 to 2 that never repeats the last one. Example: if m_idx is 2 and Range
    /// returns 2, it becomes 3 and then 3 % 3 = 0. If Range returns a different index, that index
    /// is used.
    /// </summary>
    private int GetTargetID()
    {
        int     temp = UnityEngine.Random.Range(0, MatchTutoStepTen.TARGET_SIZE);
        if (m_idx != temp)
        {
            m_idx = temp;
        }
        else
        {
            ++m_idx;
        }
        m_idx = m_idx % MatchTutoStepTen.TARGET_SIZE;
        return m_idx;
    }
}

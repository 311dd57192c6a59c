/*
 * Runs a tutorial step in which the user's team attacks and the player must activate a talent.
 * PLAYERS_TALENT_ACTIONS toggles the talent-action flag. Enter picks a random player as talented,
 * keeps talent actions off, and turns them on only when the in-game panel first becomes visible.
 * TalentActivated, called from outside, starts a timer. More than 1.5 after that call, Execute
 * marks the step and shows the lower panel once. Scored balls are forced to the lost state
 * throughout.
 */
using System;
using UnityEngine;

public static class PLAYERS_TALENT_ACTIONS
{
    public static void SetPlayerTalentActions( bool _value )
    {
        // Only writes the static talent-action flag on the tutorial attack control state.
        PlayerControlAttackCBTutorial.m_bActiveTalentsAction = _value;
    }
}

public class MatchTutoStepTwelve2 : State<MatchManager>
{
    private static  MatchTutoStepTwelve2    m_instance = new MatchTutoStepTwelve2();

    public static MatchTutoStepTwelve2 instance
    {
        get
        {
            return m_instance;
        }
    }

    private BasketPlayer            m_player = null;
    private BasketPlayer            m_TalentedPlayer = null;
    private State<BasketBall>       m_BallState = null;
    private bool                    m_bSuccessMsgShown = false;
    /// <summary>
    /// Nothing here reads or writes this array after it is created.
    /// </summary>
    private bool[]                  m_bUsingTalent = new bool[3];
    /// <summary>
    /// Exposed through AvailableTalents. This file gives no meaning for the ids.
    /// </summary>
    private int[]                   m_AvailableTalents = new int[3] { 53, 54, 55 };
    private bool                    m_bTalenteActivated = false;
    private bool                    m_bActivateTalentsFirstTime = false;

    private tutorialGC              m_mcTutorial;
    private newCharacter            barra;
    private bool                    m_bFirst = true;

    private OwnTimer                myTimer = new OwnTimer();

    public BasketPlayer TalentedPlayer
    {
        get
        {
            return m_TalentedPlayer;
        }
    }

    public int[] AvailableTalents
    {
        get
        {
            return m_AvailableTalents;
        }
    }

    private void InitVars()
    {
        m_player = null;
        m_TalentedPlayer = null;
        m_BallState = null;
        m_bSuccessMsgShown = false;
        m_bTalenteActivated = false;
        m_bActivateTalentsFirstTime = false;
        m_bFirst = true;
    }

    public override void Enter( MatchManager _match )
    {
        MyDebug.Log(string.Empty);
        MyDebug.Log("-------------------- STEP TWELVE_2 !! Usa algún talento del jugador que los tiene, sólo uno tiene talentos (pulsa F1 si no lo ves)");
        m_mcTutorial = newRoot.root.getChildByName("tutorial") as tutorialGC;
        m_mcTutorial.showContenedorSuperior(true, 12);

        InitVars();

        foreach( BasketPlayer p in BasketTeam.you.players)
        {
            TeamRenderer.setPlayerLayer(p.gameObject, 31);
        }

        m_player = BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER];
        TeamRenderer.setPlayerLayer(m_player.gameObject, 0);
        m_player.stateMachine.changeState(PlayerWaitCBTutorial.instance);

        BasketTeam.me.circle.active = false;
        BasketCourt.ball.owner = m_player;
        BasketCourt.ball.stateMachine.changeState(BallGrab.instance);
        BasketTeam.me.Tutorial_FixedPositionsRegions();

        for (uint i = 0; i < 5; ++i)
        {
            if (i != MatchManagerTutorial.ACTIVE_PLAYER)
            {
                TeamRenderer.setPlayerLayer(BasketTeam.me.players[i].gameObject, 0);
                BasketTeam.me.players[i].stateMachine.changeState(PlayerWaitTutorial.instance);
            }
        }

        MatchManager.instance.m_attackingTeam = BasketTeam.me;
        BasketTeam.you.circle.active = false;
        BasketCourt.court.switchObjects = false;

        // Only picks and logs a player. Unlike MatchTutoStepTwelve, it writes no talents to the
        // player.
        m_TalentedPlayer = BasketTeam.me.players[SelectTalentedRandomly()];

        m_player.team.onControl = m_player;

        PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(true);
        PLAYERS_TALENT_ACTIONS.SetPlayerTalentActions(false);

        _match.useCards = true;
    }

    public override void Execute( MatchManager _match )
    {
        newTweenerTalents.UpdateTalents();

        if (WaitTillReady())
        {
            return;
        }

        myTimer.UpdateTimer();

        // This one-time latch turns talent actions on just once per Enter.
        if (!m_bActivateTalentsFirstTime && inGameGC.instance.visible)
        {
            m_bActivateTalentsFirstTime = true;
            PLAYERS_TALENT_ACTIONS.SetPlayerTalentActions(true);
        }

        // The step value is set on every frame after the delay, while the whistle and panel run
        // once.
        if (m_bTalenteActivated && myTimer.realtimeSinceStartup > 1.5f)
        {
            (_match as MatchManagerTutorial).m_usCurrentStep = 11;
            if (!m_bSuccessMsgShown)
            {
                BasketCourt.court.silbato();
                m_mcTutorial.showContenedorInferior(true, true, false);
                m_bSuccessMsgShown = true;
            }
        }

        m_BallState = BasketCourt.ball.stateMachine.current;
        if (m_BallState == BallScored.instance)
        {
            BasketCourt.ball.stateMachine.changeState(BallLost.instance);
        }
        // This reads the ball state again instead of the cached value. So on the frame a score is
        // turned into lost, ForceBallScored(false) is also called.
        if (BasketCourt.ball.stateMachine.current == BallLost.instance)
        {
            PlayerShotJumpTutorial.instance.ForceBallScored(false);
        }
    }

    public override void Exit( MatchManager _match )
    {
        TeamRenderer.setPlayerLayer(m_player.gameObject, 31);
        BasketTeam.you.circle.active = true;

        inGameGC.instance.visible = false;
    }

    /// <summary>
    /// Returns true once, on the first frame where m_bFirst is set and the upper panel is not
    /// shown. That frame gives control to the active player and sends teammates to offensive
    /// positions.
    /// </summary>
    private bool WaitTillReady()
    {
        if (m_bFirst && !m_mcTutorial.contenedorSuperiorIsShowed())
        {
            m_bFirst = false;

            m_player.stateMachine.changeState(PlayerControlAttackCBTutorial.instance);

            BasketTeam.me.circle.active = true;
            
            for (uint i = 0; i < 5; ++i)
            {
                if (i != MatchManagerTutorial.ACTIVE_PLAYER)
                {
                    BasketTeam.me.players[i].stateMachine.changeState(PlayerMoveToOffensivePosition.instance);
                }
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Range(0, 5) returns 0 to 4. The choice is only logged here.
    /// </summary>
    private int SelectTalentedRandomly()
    {
        int     idx = UnityEngine.Random.Range(0, 5);
        MonoBehaviour.print("--- --- --- --- --- --- --- --- --- --- --- --- --- --- --- ---");
        MonoBehaviour.print("--- --- --- TALENTED PLAYER: " + BasketTeam.me.players[idx].ToString() + " --- --- ---");
        return idx;
    }

    /// <summary>
    /// Each call restarts the timer, so the 1.5 delay counts from the latest activation.
    /// </summary>
    public void TalentActivated()
    {
        m_bTalenteActivated = true;
        myTimer.StartTimer();
    }
}

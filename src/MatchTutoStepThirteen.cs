/*
 * Runs a tutorial step in which the player attacks with their own team and uses cards. The step
 * ends on a three after a card is used, or once all three cards are spent. Enter boosts every team
 * skill, hides the opponents and gives the ball to the active player. WaitTillReady later starts
 * the attack and moves teammates into position. Card actions stay off until the in-game panel
 * first becomes visible. CardActivated, called from outside, marks each used card and starts the
 * timer that the all-cards-spent path waits on. Exit removes the boost that Enter added.
 */
using UnityEngine;

public static class PLAYERS_CARD_ACTIONS
{
    /// <summary>
    /// Only writes the static card-action flag on the tutorial attack control state.
    /// </summary>
    public static void SetPlayerCardActions( bool _value )
    {
        PlayerControlAttackCBTutorial.m_bActiveCardsAction = _value;
    }
}

public class MatchTutoStepThirteen : State<MatchManager>
{
    private static  MatchTutoStepThirteen   m_instance = new MatchTutoStepThirteen();

    public static MatchTutoStepThirteen instance
    {
        get
        {
            return m_instance;
        }
    }

    private BasketPlayer            m_player = null;
    private State<BasketBall>       m_BallState = null;
    /// <summary>
    /// One slot per card: 1 means still available, 0 means used. Enter sets all three slots to 1,
    /// and CardActivated zeroes them.
    /// </summary>
    private int[]                   m_iAvailableCards = new int[3];
    /// <summary>
    /// Accumulates shot points with a bitwise OR and is compared with 3. For example, 3 alone gives
    /// 3, and so do 1 followed by 2.
    /// </summary>
    private int                     m_bSuccess = 0;
    private bool                    m_bCardInUse = false;
    private bool                    m_bDone = false;
    private bool                    m_bSuccessMsgShown = false;
    private bool                    m_bActivateCardsFirstTime = false;

    private tutorialGC              m_mcTutorial;
    private bool                    m_bFirst = true;

    private OwnTimer                myTimer = new OwnTimer();

    public int AvailableCardID
    {
        get
        {
            // Always returns 180.
            return 180;
        }
    }


    private void InitVars()
    {
        m_player = null;
        m_BallState = null;
        m_bSuccess = 0;
        m_bCardInUse = false;
        m_bDone = false;
        m_bSuccessMsgShown = false;
        m_bActivateCardsFirstTime = false;
        m_bFirst = true;
    }

    public override void Enter( MatchManager _match )
    {
        MyDebug.Log(string.Empty);
        MyDebug.Log("-------------------- STEP THIRTEEN !! Usa una carta y anota un triple. O bien consume todas las cartas");
        m_mcTutorial = newRoot.root.getChildByName("tutorial") as tutorialGC;
        m_mcTutorial.showContenedorSuperior(true, 13);

        InitVars();

        // All three cards start available on each Enter.
        for (int i = 0; i < 3; ++i)
        {
            m_iAvailableCards[i] = 1;
        }

        foreach( BasketPlayer p in BasketTeam.you.players)
        {
            TeamRenderer.setPlayerLayer(p.gameObject, 31);
        }

        m_player = BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER];
        TeamRenderer.setPlayerLayer(m_player.gameObject, 0);
        m_player.stateMachine.changeState(PlayerWaitCBTutorial.instance);

        BasketTeam.me.circle.active = false;
        BasketTeam.me.Tutorial_FixedPositionsRegions();

        for (uint i = 0; i < 5; ++i)
        {
            if (i != MatchManagerTutorial.ACTIVE_PLAYER)
            {
                TeamRenderer.setPlayerLayer(BasketTeam.me.players[i].gameObject, 0);
                BasketTeam.me.players[i].stateMachine.changeState(PlayerWaitTutorial.instance);
            }

            // Every player of the team gets a skill boost; Exit removes it from all of them.
            for (int j = 0; j < BasketTeam.me.players[i].descriptor.values.Length; ++j )
            {
                BasketTeam.me.players[i].descriptor.values[j] += MatchManagerTutorial.INC_SKILLS_PLAYER;
            }
        }

        // The active player holds the ball, and Enter marks this team as attacking.
        BasketCourt.ball.owner = m_player;
        BasketCourt.ball.stateMachine.changeState(BallGrab.instance);
        MatchManager.instance.m_attackingTeam = BasketTeam.me;

        BasketTeam.you.circle.active = false;

        BasketCourt.court.switchObjects = false;
        m_player.team.onControl = m_player;

        PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(true);
        // Card and talent actions start off. Execute turns cards on the first time inGameGC
        // becomes visible.
        PLAYERS_CARD_ACTIONS.SetPlayerCardActions(false);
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

        // This one-time latch turns card actions on just once per Enter.
        if (!m_bActivateCardsFirstTime && inGameGC.instance.visible)
        {
            m_bActivateCardsFirstTime = true;
            PLAYERS_CARD_ACTIONS.SetPlayerCardActions(true);
        }

        m_BallState = BasketCourt.ball.stateMachine.current;
        m_bSuccess = m_bSuccess | CMSGARBShot.m_puntos;

        // On a score the ball is forced to the lost state. The step succeeds only if the OR of the
        // points is 3 and a card has been used.
        if (m_BallState == BallScored.instance)
        {
            BasketCourt.ball.stateMachine.changeState(BallLost.instance);
            if (m_bSuccess == 3 && m_bCardInUse)
            {
                m_bDone = true;
            }
        }

        // The success branch clears its flags, so it runs once per success. The final panel still
        // appears only once per Enter.
        if (m_bDone)
        {
            m_bDone = false;
            m_bCardInUse = false;
            m_bSuccess = 0;
            (_match as MatchManagerTutorial).m_usCurrentStep = 12;
            if (!m_bSuccessMsgShown)
            {
                m_mcTutorial.showContenedorFinal();
                m_bSuccessMsgShown = true;
            }
        }
        else if( m_iAvailableCards[0] == 0 && m_iAvailableCards[1] == 0 && m_iAvailableCards[2] == 0)
        {
            if (m_BallState == BallLost.instance || myTimer.realtimeSinceStartup > 5f)
            {
                if (!m_bSuccessMsgShown)
                {
                    BasketCourt.court.silbato();
                    m_mcTutorial.showContenedorFinal();
                    (_match as MatchManagerTutorial).m_usCurrentStep = 12;
                    m_bSuccessMsgShown = true;
                }
            }
        }

        // m_BallState still holds the value read at the start of the frame. On a scoring frame
        // this sets the lost state a second time, and the lost-state check below does not fire
        // until the next frame.
        if (m_BallState == BallScored.instance)
        {
            BasketCourt.ball.stateMachine.changeState(BallLost.instance);
        }
        if (m_BallState == BallLost.instance)
        {
            PlayerShotJumpTutorial.instance.ForceBallScored(false);
        }
    }

    public override void Exit( MatchManager _match )
    {
        // Subtracts the boost from all five players, undoing the same amount Enter added.
        for (uint i = 0; i < 5; ++i)
        {
            for (int j = 0; j < BasketTeam.me.players[i].descriptor.values.Length; ++j)
            {
                BasketTeam.me.players[i].descriptor.values[j] -= MatchManagerTutorial.INC_SKILLS_PLAYER;
            }
        }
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
    /// idxCard must be 0 to 2, or the array write throws. Each call restarts the timer.
    /// </summary>
    public void CardActivated(int idxCard)
    {
        m_iAvailableCards[idxCard] = 0;
        m_bCardInUse = true;
        myTimer.StartTimer();
    }
}

/*
 * Runs a tutorial step in which the active player must sprint without stopping. Enter hides every
 * player but the active one and disables offensive actions. On the first frame where the upper
 * panel is not shown, Execute gives control and enables only sprint. After that the timer counts
 * only while sprint is enabled, the team is running and there is directional input. Otherwise it
 * is reset, so the time must be continuous. Past 2.79 the step is marked, and the whistle and
 * lower panel run once.
 */
using UnityEngine;

public class MatchTutoStepTwo : State<MatchManager>
{
    private static  MatchTutoStepTwo    m_instance = new MatchTutoStepTwo();

    public static MatchTutoStepTwo instance
    {
        get
        {
            return m_instance;
        }
    }

    private BasketPlayer    m_player = null;
    private bool            m_bSuccessMsgShown = false;

    private tutorialGC      m_mcTutorial;
    private bool            m_bFirst = true;

    private OwnTimer        myTimer = new OwnTimer();



    private void InitVars()
    {
        m_player = null;
        m_bSuccessMsgShown = false;
        m_bFirst = true;
    }

    public override void Enter( MatchManager _match )
    {
        MyDebug.Log(string.Empty);
        MyDebug.Log("-------------------- STEP TWO!! Esprinta durante 4 segundos");
        m_mcTutorial = newRoot.root.getChildByName("tutorial") as tutorialGC;
        m_mcTutorial.showContenedorSuperior(true, 2);

        InitVars();
        
        foreach( BasketPlayer p in BasketTeam.me.players)
        {
            TeamRenderer.setPlayerLayer(p.gameObject, 31);
        }
        foreach (BasketPlayer p in BasketTeam.you.players)
        {
            TeamRenderer.setPlayerLayer(p.gameObject, 31);
        }

        m_player = BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER];
        TeamRenderer.setPlayerLayer(m_player.gameObject, 0);

        m_player.stateMachine.changeState(PlayerWaitCBTutorial.instance);

        BasketTeam.me.circle.active = false;
        BasketTeam.you.circle.active = false;
        BasketCourt.court.switchObjects = false;

        BasketCourt.ball.stateMachine.changeState(BallGrab.instance);

        PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(false);

        // Started in Enter, but the count that matters is the one kept after the first reset in
        // Execute.
        myTimer.StartTimer();
    }

    public override void Execute( MatchManager _match )
    {
        if (m_bFirst && !m_mcTutorial.contenedorSuperiorIsShowed())
        {
            m_bFirst = false;
            m_player.stateMachine.changeState(PlayerControlAttackCBTutorial.instance);
            BasketTeam.me.circle.active = true;
            PlayerControlAttackCB.m_bActiveSprint = true;
            return;
        }

        myTimer.UpdateTimer();

        // Example: the player sprints for 2, stops and the timer resets, then must sprint more
        // than 2.79 again without stopping.
        if( PlayerControlAttackCB.m_bActiveSprint && m_player.team.running && ControlPlay.dir != Vector3.zero )
        {
            if( myTimer.realtimeSinceStartup > 2.79f )
            {
                (_match as MatchManagerTutorial).m_usCurrentStep = 1;
                
                // MENSAJE / PANEL INFERIOR
                if (!m_bSuccessMsgShown )
                {
                    BasketCourt.court.silbato();
                    tutorialGC  tutorial = newRoot.root.getChildByName("tutorial") as tutorialGC;
                    tutorial.showContenedorInferior(true, true, false);
                    m_bSuccessMsgShown = true;
                }
            }
        }
        else
        {
            myTimer.ResetTimer();
        }
    }

    public override void Exit( MatchManager _match )
    {
        TeamRenderer.setPlayerLayer(m_player.gameObject, 31);

        // Re-enables the offensive actions that Enter disabled.
        PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(true);
        BasketTeam.you.circle.active = true;
    }
}

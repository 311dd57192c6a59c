/*
 * Runs a tutorial step in which the active player, alone on the court, must score with penetration
 * and action A disabled. Enter moves every player to layer 31, brings only the active player back
 * to layer 0 and enables the ball's collider. Execute gives the player control on the first frame
 * where the upper panel is not shown. It then treats a score as success: the ball is freed, the
 * step value is recorded, and the whistle and lower panel run once.
 */
using UnityEngine;

public class MatchTutoStepThree : State<MatchManager>
{
    private static  MatchTutoStepThree  m_instance = new MatchTutoStepThree();

    public static MatchTutoStepThree instance
    {
        get
        {
            return m_instance;
        }
    }

    private BasketPlayer    m_player = null;
    private bool            m_bSuccessMsgShown = false;

    private tutorialGC              m_mcTutorial;
    private bool                    m_bFirst = true;



    private void InitVars()
    {
        m_player = null;
        m_bSuccessMsgShown = false;
        m_bFirst = true;
    }

    public override void Enter( MatchManager _match )
    {
        MyDebug.Log(string.Empty);
        MyDebug.Log("-------------------- STEP THREE!! Anota una canasta de 2 (mate y bandeja no permitidos) ó 3 puntos");
        m_mcTutorial = newRoot.root.getChildByName("tutorial") as tutorialGC;
        m_mcTutorial.showContenedorSuperior(true, 3);

        InitVars();

        // Both teams go to layer 31 first, and then only the active player is set back to layer 0.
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

        BasketCourt.ball.stateMachine.changeState(BallGrab.instance);
        BasketCourt.ball.collider.enabled = true;

        m_player.stateMachine.changeState(PlayerWaitCBTutorial.instance);

        BasketTeam.me.circle.active = false;
        BasketTeam.you.circle.active = false;
        BasketCourt.court.switchObjects = false;

        // Offensive actions are all switched on, then penetration and action A are turned off for
        // this step.
        PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(true);
        PlayerControlAttackCB.m_bActivePenetration = false;
        PlayerControlAttackCB.m_bActiveActionA = false;
    }

    public override void Execute( MatchManager _match )
    {
        newTweenerTalents.UpdateTalents();

        // Runs once, on the first frame where the upper panel is not shown. That frame only
        // switches the player to controlled attack, and the score check waits for later frames.
        if (m_bFirst && !m_mcTutorial.contenedorSuperiorIsShowed())
        {
            m_bFirst = false;
            m_player.stateMachine.changeState(PlayerControlAttackCBTutorial.instance);
            BasketTeam.me.circle.active = true;
            return;
        }

        // Checked on every frame. Each score frees the ball and sets the step value again, while
        // m_bSuccessMsgShown limits the whistle and panel to once.
        if (BasketCourt.ball.stateMachine.current == BallScored.instance )
        {
            BasketCourt.ball.stateMachine.changeState( BallFree.instance );
            (_match as MatchManagerTutorial).m_usCurrentStep = 2;
            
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

    public override void Exit( MatchManager _match )
    {
        // Exit moves only the active player back to layer 31 and turns the opponents' circle back
        // on.
        TeamRenderer.setPlayerLayer(m_player.gameObject, 31);

        PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(true);
        BasketTeam.you.circle.active = true;
    }
}

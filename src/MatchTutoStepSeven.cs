/*
 * Runs a tutorial step in which the active player starts with the ball and succeeds by scoring
 * while in the PlayerDunkTutorial state. Enter puts only that player on the Normal layer and sets
 * the attack flags. Execute waits for the upper panel to close before giving the player attack
 * control, then judges each score.
 */
using UnityEngine;

public class MatchTutoStepSeven : State<MatchManager>
{
    BasketPlayer m_player;
    bool m_bFirst = true;
    bool m_bSuccessMsgShown;
    tutorialGC m_mcTutorial;

    /// <summary>
    /// One shared instance is reused across entries; InitVars clears its fields on each Enter.
    /// </summary>
    static MatchTutoStepSeven m_instance = new MatchTutoStepSeven();
    public static MatchTutoStepSeven instance { get { return m_instance; } }

    void InitVars()
    {
        m_player = null;
        m_bSuccessMsgShown = false;
        m_bFirst = true;
    }

    public override void Enter(MatchManager _match)
    {
        MyDebug.Log("");
        MyDebug.Log("-------------------- STEP SEVEN !! Realiza un mate");
        m_mcTutorial = (tutorialGC)newRoot.root.getChildByName("tutorial");
        m_mcTutorial.showContenedorSuperior(true, 7);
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
        TeamRenderer.setPlayerLayer(m_player.gameObject, (int)TeamRenderer.layers.Normal);
        m_player.stateMachine.changeState(PlayerWaitCBTutorial.instance);

        BasketTeam.me.circle.active = false;
        BasketTeam.you.circle.active = false;

        BasketCourt.court.switchObjects = false;

        // Ownership is set before BallGrab so the player starts holding the ball.
        BasketCourt.ball.owner = m_player;
        BasketCourt.ball.stateMachine.changeState(BallGrab.instance);

        PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(true);

        PlayerControlAttackCB.m_bActiveActionA = false;   // Dunk or Lay-up
        PlayerControlAttackCB.m_bActiveLayout = false;    // Offensive Layout
    }

    public override void Execute(MatchManager _match)
    {
        // Runs once, on the first frame after the upper panel closes; returning keeps that frame
        // from checking for a score.
        if (m_bFirst && !m_mcTutorial.contenedorSuperiorIsShowed())
        {
            m_bFirst = false;
            m_player.stateMachine.changeState(PlayerControlAttackCBTutorial.instance);

            BasketTeam.me.circle.active = true;
            return;
        }

        if(BasketCourt.ball.stateMachine.current == BallScored.instance)
        {
            // Each score frees the ball at once, so it is judged on one frame only; scores made in
            // any other player state are cleared without effect.
            BasketCourt.ball.stateMachine.changeState(BallFree.instance);

            // The dunk is detected from the player's current state on the frame the ball reaches
            // BallScored.
            if (m_player.stateMachine.current == PlayerDunkTutorial.instance)
            {
                ((MatchManagerTutorial)_match).m_usCurrentStep = 6;
                // The whistle and panel appear once; the step index is set on every qualifying
                // score.
                if(!m_bSuccessMsgShown)
                {
                    BasketCourt.court.silbato();
                    m_mcTutorial.showContenedorInferior(true, true);
                    m_bSuccessMsgShown = true;
                }
            }    
        }
    }

    public override void Exit(MatchManager _match)
    {
        // Returns the player to Wait1P and re-enables offensive actions and the opponent's circle.
        TeamRenderer.setPlayerLayer(m_player.gameObject, (int)TeamRenderer.layers.Wait1P);
        PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(true);
        BasketTeam.you.circle.active = true;
    }
}

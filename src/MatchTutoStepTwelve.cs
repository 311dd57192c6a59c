/*
 * Sets up a defensive scene where one random player on the user's team receives three talents. The
 * step is marked when that player is under control and a talent button is pressed. Enter gives the
 * ball to the first opponent, moves it to a fixed point and hides the ball and its blob. It then
 * hands ownership to the active player and sends teammates to defensive positions facing the
 * team's attack basket. Unlike the other steps, Execute has no ready wait and checks input from
 * the first frame. Exit reverts the player's and the ball's states.
 */
using System;
using UnityEngine;

public class MatchTutoStepTwelve : State<MatchManager>
{

    private static  MatchTutoStepTwelve     m_instance = new MatchTutoStepTwelve();

    public static MatchTutoStepTwelve instance
    {
        get
        {
            return m_instance;
        }
    }

    private BasketPlayer    m_player = null;
    /// <summary>
    /// Index 0 to 4 into BasketTeam.me.players, chosen by SelectTalentedRandomly during Enter.
    /// </summary>
    private int             m_iTalentedPlayer = -1;



    public override void Enter( MatchManager _match )
    {
        MyDebug.Log(string.Empty);
        MyDebug.Log("-------------------- STEP TWELVE !!");
        tutorialGC      tutorial = newRoot.root.getChildByName("tutorial") as tutorialGC;
        tutorial.showContenedorSuperior(true, -1);

        foreach (BasketPlayer p in BasketTeam.you.players)
        {
            TeamRenderer.setPlayerLayer(p.gameObject, 31);
        }

        // The first opponent briefly holds the ball so it can be moved to a fixed point. The ball
        // is then hidden and its owner becomes the active player.
        BasketCourt.ball.owner = BasketTeam.you.players[0];
        BasketCourt.ball.stateMachine.changeState(BallGrab.instance);
        BasketTeam.you.players[0].position = new Vector3(9f, 0f, 7f);
        BasketCourt.ball.renderer.enabled = false;
        BasketCourt.ball.Blob.active = false;
        MatchManager.instance.m_attackingTeam = BasketTeam.you;
        

        m_player = BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER];
        TeamRenderer.setPlayerLayer(m_player.gameObject, 0);
        m_player.stateMachine.changeState(PlayerControlDefendTutorial.instance);
        
        BasketCourt.ball.owner = m_player;
        BasketCourt.ball.stateMachine.changeState(BallGrab.instance);

        BasketTeam.me.Tutorial_FixedPositionsRegions();

        for (uint i = 0; i < 5; ++i )
        {
            if (i != MatchManagerTutorial.ACTIVE_PLAYER)
            {
                TeamRenderer.setPlayerLayer(BasketTeam.me.players[i].gameObject, 0);
                BasketTeam.me.players[i].stateMachine.changeState(PlayerMoveToDefensivePosition.instance);
                // Each teammate faces the attack basket of the active player's team.
                BasketTeam.me.players[i].lookAt(BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER].team.attackBasket.position, true, false);
            }
        }
        for (uint i = 0; i < 5; ++i )
        {
            BasketTeam.you.circle.active = false;
        }

        BasketCourt.court.switchObjects = false;

        m_iTalentedPlayer = SelectTalentedRandomly();
    }

    public override void Execute( MatchManager _match )
    {
        // Talent presses count only while the talented player is the one under control. Any of the
        // three buttons marks the step on every frame it is pressed.
        if (BasketTeam.me.players[m_iTalentedPlayer] == BasketTeam.me.onControl)
        {
            if (ControlPlay.pressT1 || ControlPlay.pressT2 || ControlPlay.pressT3)
            {
                (_match as MatchManagerTutorial).m_usCurrentStep = 11;
            }
        }
    }

    public override void Exit( MatchManager _match )
    {
        m_player.stateMachine.RevertToPreviousState();
        TeamRenderer.setPlayerLayer(m_player.gameObject, 31);

        BasketCourt.ball.stateMachine.RevertToPreviousState();
        BasketTeam.you.circle.active = true;
    }

    /// <summary>
    /// Range(0, 5) returns 0 to 4. The chosen player's first three talent slots are overwritten
    /// with fixed ids and printed to the log.
    /// </summary>
    private int SelectTalentedRandomly()
    {
        int     idx = UnityEngine.Random.Range(0, 5);
        
        BasketTeam.me.players[idx].descriptor.talents[0] = 21;
        BasketTeam.me.players[idx].descriptor.talents[1] = 51;
        BasketTeam.me.players[idx].descriptor.talents[2] = 71;

        MonoBehaviour.print("--- --- --- TALENTED PLAYER: " + BasketTeam.me.players[idx].ToString() + " --- --- ---");
        MonoBehaviour.print(BasketTeam.me.players[idx].name + " TALENT 4: " + BasketTeam.me.players[idx].descriptor.talents[0].ToString() + " --- --- ---");
        MonoBehaviour.print(BasketTeam.me.players[idx].name + " TALENT 5: " + BasketTeam.me.players[idx].descriptor.talents[1].ToString() + " --- --- ---");
        MonoBehaviour.print(BasketTeam.me.players[idx].name + " TALENT 6: " + BasketTeam.me.players[idx].descriptor.talents[2].ToString() + " --- --- ---");

        return  idx;
    }

}

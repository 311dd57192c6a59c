/*
 * Runs one tutorial step as a match-manager state: the active player starts with the ball, and
 * three-point shots, the dunk/lay-up action and penetration are switched off. The step succeeds
 * when a basket is scored while the tracked points value equals 2. Enter sets up layers, ball,
 * control flags and two event subscriptions. Execute first waits for the upper tutorial panel to
 * close, then removes the zone effect it spawned and hands control to the player, and from then on
 * checks each frame for a score. Exit undoes the layers, the line texture and the subscriptions.
 */
using UnityEngine;

public class MatchTutoStepFour : State<MatchManager>
{
    BasketPlayer m_player;
    /// <summary>
    /// Points tracker recomputed each frame from CMSGARBShot.m_puntos; a score seen while it equals
    /// 2 completes the step.
    /// </summary>
    int m_bSuccess;
    /// <summary>
    /// True until the first frame the upper panel is closed; guards the one-time hand-over of
    /// control.
    /// </summary>
    bool m_bFirst = true;
    bool m_bSuccessMsgShown;
    tutorialGC m_mcTutorial;
	/// <summary>
	/// Zone highlight that exists only while the upper panel is open; created lazily in Execute and
	/// destroyed at hand-over.
	/// </summary>
	GameObject m_2PEffect;

    /// <summary>
    /// One shared instance is reused for every entry, which is why Enter calls InitVars to clear
    /// the previous run's fields.
    /// </summary>
    static MatchTutoStepFour m_instance = new MatchTutoStepFour();
    public static MatchTutoStepFour instance { get { return m_instance; } }

    void InitVars()
    {
        m_player = null;
        m_bSuccess = 0;
        m_bSuccessMsgShown = false;
        m_bFirst = true;
		m_2PEffect = null;
    }

    public override void Enter(MatchManager _match)
    {
        MyDebug.Log("");
        MyDebug.Log("-------------------- STEP FOUR!! Anota una canasta de 2 puntos (mate y bandeja no permitidos)");
        m_mcTutorial = (tutorialGC)newRoot.root.getChildByName("tutorial");
        m_mcTutorial.showContenedorSuperior(true, 4);
        InitVars();
        BasketCourt.court.ChangeTextureLines("#lines", "lines2P");// Change 3P Line to 2Points Line (Lines Offensive Half)

        m_bSuccess = 0;

        // Every player on both teams goes to the Wait1P layer first, so only the active player,
        // switched back to Normal below, renders normally.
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

        // Ownership is set before BallGrab so the grab state starts with this player holding the
        // ball.
        BasketCourt.ball.owner = m_player;
        BasketCourt.ball.stateMachine.changeState(BallGrab.instance);

        PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(true);

		PlayerControlAttackCB.m_b3PAllowed = false;
		PlayerControlAttackCB.m_bActiveActionA = false;	// Dunk or Lay-up
		PlayerControlAttackCB.m_bActivePenetration = false;
		// Matched by the unsubscriptions in Exit; without that pairing, handlers would pile up on
		// the shared control and shot instances each time the step is entered.
		Subscribe (PlayerControlAttackCBTutorial.instance);
		SubscribeInstantShot (PlayerShotJumpTutorial.instance);
    }

    public override void Execute(MatchManager _match)
    {
		// The null check makes the highlight get created at most once while the panel is shown; if
		// loading fails the field stays null and the load is tried again next frame.
		if (m_mcTutorial.contenedorSuperiorIsShowed () && !m_2PEffect)  {
			m_2PEffect = ShowZoneHighlighted (400, 0);
		}

        if (m_bFirst && !m_mcTutorial.contenedorSuperiorIsShowed())
        {
			Object.DestroyImmediate (m_2PEffect);
            m_bFirst = false;
            m_player.stateMachine.changeState(PlayerControlAttackCBTutorial.instance);
            BasketTeam.me.circle.active = true;
            return;
        }

        // Trace: from 0, m_puntos 2 gives 2, and 2 stays 2 while m_puntos is 0 or 2; m_puntos 3
        // gives 3 % 3 = 0, and from 2, m_puntos 1 gives 3 % 3 = 0.
        m_bSuccess = (m_bSuccess | CMSGARBShot.m_puntos) % 3;
        if (BasketCourt.ball.stateMachine.current == BallScored.instance)
        {
            // The ball leaves BallScored at once, so each score is handled on a single frame.
            BasketCourt.ball.stateMachine.changeState(BallFree.instance);
            if (m_bSuccess == 2)
            {
                ((MatchManagerTutorial)_match).m_usCurrentStep = 3;
                // The whistle and lower panel appear once; later qualifying scores only set the
                // step index again.
                if (!m_bSuccessMsgShown)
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
        TeamRenderer.setPlayerLayer(m_player.gameObject, (int)TeamRenderer.layers.Wait1P);
        PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(true);
        BasketTeam.you.circle.active = true;
        BasketCourt.court.ChangeTextureLines("#lines", "lines"); // Restore 2Points Line to 3Points Line (Lines Offensive Half)
		Unsubscribe (PlayerControlAttackCBTutorial.instance);
		UnsubscribeInstantShot (PlayerShotJumpTutorial.instance);
    }

	internal GameObject ShowZoneHighlighted(ushort _effect, int _teamID)
	{
		// Loads the prefab named "Effect" plus the id from the Effects pack, so id 400 loads
		// "Effect400"; a missing prefab is logged and null is returned.
		GameObject pref = StreamingDaemon.getPackFile("Effects").Load("Effect"+_effect, typeof(GameObject)) as GameObject;
		if (pref ==null)
		{
			MyDebug.LogError("Effect not available. Ensure that this effect ID: "+_effect+" is correct");
			return null;
		}
		GameObject currentEffect = null;

		// A team id equal to the local team's id picks that team's home basket; any other value
		// picks the opponent's.
		Basket alley = (_teamID == BasketTeam.me.id)? BasketTeam.me.homeBasket : BasketTeam.you.homeBasket;
		currentEffect = (GameObject)GameObject.Instantiate(pref);

		currentEffect.name=pref.name;
		
		// Baskets on the negative x side get the effect turned 180 degrees about y so it faces
		// into the court.
		if (alley.transform.position.x<0)
		{
			currentEffect.transform.rotation = Quaternion.Euler(0,180,0);
		}
		currentEffect.transform.parent = alley.transform;
		// After reparenting, x and y are fixed offsets under the basket, while z is copied from
		// the effect's current world position.
		currentEffect.transform.localPosition = new Vector3 (-14.9f, -3.751f, currentEffect.transform.position.z);
		return currentEffect;
	}

	/********** EVENTS **********/
	public void Subscribe(PlayerControlAttackCBTutorial _control)
	{
		// Unsubscribing later with a fresh delegate still removes this one, because C# delegates
		// compare equal by target and method.
		_control.Inform_Shot_Not_Allowed  += new PlayerControlAttackCBTutorial.HandlerShotNotAllowed(Allow3PointShots);
	}
	
	public void Unsubscribe(PlayerControlAttackCBTutorial _control)
	{
		_control.Inform_Shot_Not_Allowed  -= new PlayerControlAttackCBTutorial.HandlerShotNotAllowed(Allow3PointShots);
	}

	void Allow3PointShots(bool _allow)
	{
		// Ignores its argument; unless the lower panel is up, shows information panel 0 for 2
		// seconds.
		if (!m_mcTutorial.contenedorInferiorIsShowed ())  {
			MyDebug.Log ("3 Points not allowed in this Tutorial Step (Four)!!");
			m_mcTutorial.showContenedorInformacion (true, 0, 2f);
		}
	}

	public void SubscribeInstantShot(PlayerShotJumpTutorial _shot)
	{
		_shot.Inform_Instant_Shot  += new PlayerShotJumpTutorial.HandlerInstantShot(InstantShotMessage);
	}
	
	public void UnsubscribeInstantShot(PlayerShotJumpTutorial _shot)
	{
		_shot.Inform_Instant_Shot  -= new PlayerShotJumpTutorial.HandlerInstantShot(InstantShotMessage);
	}

	void InstantShotMessage(PlayerShotJumpTutorial.ShotInstant _instant)
	{
		// Early and late releases get information panels 2 and 3 for 3 seconds; any other instant
		// shows nothing, as does any instant while the lower panel is up.
		if (!m_mcTutorial.contenedorInferiorIsShowed ())  {
			switch (_instant)
			{
				case PlayerShotJumpTutorial.ShotInstant.early:
					m_mcTutorial.showContenedorInformacion (true, 2, 3f);
					MyDebug.Log ("EARLY SHOT in this Tutorial Step (Four)");
					break;
				case PlayerShotJumpTutorial.ShotInstant.late:
					m_mcTutorial.showContenedorInformacion (true, 3, 3f);
					MyDebug.Log ("LATE SHOT in this Tutorial Step (Four)");
					break;
			}
		}
	}
}

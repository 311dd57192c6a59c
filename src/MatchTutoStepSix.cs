/*
 * Runs a tutorial step in which the active player, with skills temporarily raised, must score a
 * three with the ball trail effect. Enter boosts every skill value, disables two-point shots, the
 * dunk/lay-up action and penetration, and subscribes handlers that show hints for blocked
 * two-point shots and mistimed releases. Execute marks a three-point attempt once a stepback3 jump
 * shot is seen. After that it either accepts a score carrying the trail or counts misses up to
 * MAX_ATTEMPTS, and either outcome sets the step index. Exit subtracts the same boost and removes
 * the handlers.
 */
using UnityEngine;

public class MatchTutoStepSix : State<MatchManager>
{
	/// <summary>
	/// Public static and reset to 6 in InitVars; reaching this many counted misses ends the step
	/// with the max-attempts form of the lower panel.
	/// </summary>
	public static uint MAX_ATTEMPTS = 6;

    BasketPlayer m_player;
    uint m_uiAttempts;
    /// <summary>
    /// Set by success or by reaching the limit; stops the max-attempts panel from showing after
    /// either one.
    /// </summary>
    bool m_bShowMaxAttempts;
    /// <summary>
    /// Latches true on the first stepback3 jump shot and stays true for the rest of the run.
    /// </summary>
    bool m_b3PShotAttempted;
    /// <summary>
    /// Latch so each miss is counted once: set when a miss is counted, cleared when the ball next
    /// enters BallShot.
    /// </summary>
    bool m_bJustInc;
    bool m_bFirst = true;
    bool m_bSuccessMsgShown;
    tutorialGC m_mcTutorial;

    static MatchTutoStepSix m_instance = new MatchTutoStepSix();
    public static MatchTutoStepSix instance{ get { return m_instance; } }
	
    void InitVars()
    {
        m_player = null;
        m_uiAttempts = 0;
		MAX_ATTEMPTS = 6;
        m_bShowMaxAttempts = false;
        m_b3PShotAttempted = false;
        m_bJustInc = false;
        m_bSuccessMsgShown = false;
        m_bFirst = true;
    }
	
	public override void Enter(MatchManager _match)
	{
        MyDebug.Log("");
        MyDebug.Log("-------------------- STEP SIX !! Anota una canasta de 3 puntos con estela");
        m_mcTutorial = (tutorialGC)newRoot.root.getChildByName("tutorial");
        m_mcTutorial.showContenedorSuperior(true, 6);
        InitVars();

		((MatchManagerTutorial)_match).trailPreDestroyed = false;
		
		foreach (BasketPlayer _player in BasketTeam.me.players)
		{
            TeamRenderer.setPlayerLayer(_player.gameObject, (int)TeamRenderer.layers.Wait1P);
		}
		foreach (BasketPlayer _player in BasketTeam.you.players)
		{
            TeamRenderer.setPlayerLayer(_player.gameObject, (int)TeamRenderer.layers.Wait1P);
		}
        m_player = BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER];

        // Player Stats are increased for some steps
        for (int i = 0; i < m_player.descriptor.values.Length; ++i)
        {
            // Each skill value gets INC_SKILLS_PLAYER added here and subtracted in Exit, so Enter
            // and Exit must stay paired for the stats to return to their starting values.
            m_player.descriptor.values[i] += MatchManagerTutorial.INC_SKILLS_PLAYER;
        }

        TeamRenderer.setPlayerLayer(m_player.gameObject, (int)TeamRenderer.layers.Normal);
        m_player.stateMachine.changeState(PlayerWaitCBTutorial.instance);

        BasketTeam.me.circle.active = false;
        BasketTeam.you.circle.active = false;

        BasketCourt.court.switchObjects = false;

        BasketCourt.ball.owner = m_player;
        BasketCourt.ball.stateMachine.changeState(BallGrab.instance);

        PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(true);

		PlayerControlAttackCB.m_b2PAllowed = false;
		PlayerControlAttackCB.m_bActiveActionA = false;	// Dunk or Lay-up
		PlayerControlAttackCB.m_bActivePenetration = false;
		Subscribe (PlayerControlAttackCBTutorial.instance);
		SubscribeInstantShot (PlayerShotJumpTutorial.instance);
	}
	
	public override void Execute(MatchManager _match)
	{
		// Talents are updated every frame, even while the upper panel is still open.
		newTweenerTalents.UpdateTalents();

        if (m_bFirst && !m_mcTutorial.contenedorSuperiorIsShowed())
        {
            m_bFirst = false;
            m_player.stateMachine.changeState(PlayerControlAttackCBTutorial.instance);

            BasketTeam.me.circle.active = true;
            return;
        }

        if (m_player.stateMachine.current == PlayerShotJumpTutorial.instance)
        {
            // Only the right-side shot type is checked, and only a stepback3 result arms the
            // attempt logic.
            if (PlayerShotJumpTutorial.ShotType(PlayerShotJumpTutorial.BasketSIDE.right) == (int)PlayerShotJumpTutorial.ShotEnum.stepback3)
            {
                m_b3PShotAttempted = true;   
            }
        }

		if (m_b3PShotAttempted)
        {
            if (BasketCourt.ball.stateMachine.current == BallScored.instance)
            {
                BasketCourt.ball.stateMachine.changeState(BallFree.instance);
                
                // A score counts only with the trail: either an "Effect100" child still on the
                // ball or the match manager's trailPreDestroyed flag, which is cleared when used.
                if(BasketCourt.ball.transform.Find("Effect100") || ((MatchManagerTutorial)_match).trailPreDestroyed)
				{
					((MatchManagerTutorial)_match).trailPreDestroyed=false;
					((MatchManagerTutorial)_match).m_usCurrentStep = 5;
					if(!m_bSuccessMsgShown)
					{
                        BasketCourt.court.silbato();
						m_mcTutorial.showContenedorInferior(true, true);
						m_bSuccessMsgShown = true;
					}

					// Management  Max Attempts at time calling an specific message
					m_bShowMaxAttempts = true;
				}
			}
			else 
			{
				// A miss is seen as the ball's previous state being BallLost or BallRebound. With
				// MAX_ATTEMPTS at 6, the sixth counted miss whistles, shows the lower panel in its
				// three-argument form and sets the step index, unless success came first.
				if (!m_bJustInc) {
                    if (BasketCourt.ball.stateMachine.previous == BallLost.instance || BasketCourt.ball.stateMachine.previous == BallRebound.instance)
                    {
                        m_uiAttempts++;
                        MyDebug.Log("# Attempts: " + m_uiAttempts);
                        m_bJustInc = true;
                        if (m_uiAttempts >= MAX_ATTEMPTS && !m_bShowMaxAttempts)
                        {
                            BasketCourt.court.silbato();
                            m_mcTutorial.showContenedorInferior(true, true, true);
                            m_bShowMaxAttempts = true;
                            ((MatchManagerTutorial)_match).m_usCurrentStep = 5;
                        }
                    }
				}
				else 
				{
                    // Counting re-arms only when a new shot starts.
                    if (BasketCourt.ball.stateMachine.current == BallShot.instance)
                    {
                        m_bJustInc = false;
                    }
				}
			}
		} 
		else 
		{
            // Before any three-point attempt, scores are released without being judged.
            if (BasketCourt.ball.stateMachine.current == BallScored.instance)
            {
                BasketCourt.ball.stateMachine.changeState(BallFree.instance);
            }
        }
    }

	public override void Exit(MatchManager _match)
	{
        // General restore
        for (int i = 0; i < m_player.descriptor.values.Length; ++i)
        {
            m_player.descriptor.values[i] -= MatchManagerTutorial.INC_SKILLS_PLAYER;
        }
        TeamRenderer.setPlayerLayer(m_player.gameObject, (int)TeamRenderer.layers.Wait1P);
		PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(true);
        BasketTeam.you.circle.active = true;
		// Removes the handlers added in Enter from the shared singletons.
		Unsubscribe (PlayerControlAttackCBTutorial.instance);
		UnsubscribeInstantShot (PlayerShotJumpTutorial.instance);
	}

	/********** EVENTS **********/
	public void Subscribe(PlayerControlAttackCBTutorial _control)
	{
		_control.Inform_Shot_Not_Allowed  += new PlayerControlAttackCBTutorial.HandlerShotNotAllowed(Allow2PointShots);
	}
	
	public void Unsubscribe(PlayerControlAttackCBTutorial _control)
	{
		_control.Inform_Shot_Not_Allowed  -= new PlayerControlAttackCBTutorial.HandlerShotNotAllowed(Allow2PointShots);
	}
	
	void Allow2PointShots(bool _allow)
	{
		// Ignores its argument; unless the lower panel is up, shows information panel 1 for 2
		// seconds.
		if (!m_mcTutorial.contenedorInferiorIsShowed()) {
            MyDebug.Log("2 Points not allowed in this Tutorial Step (Six)!!");
            m_mcTutorial.showContenedorInformacion(true, 1, 2f);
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
		// Early and late releases show panels 2 and 3 for 3 seconds and take one off m_uiAttempts,
		// offsetting the increment that shot's miss would add.
		if (!m_mcTutorial.contenedorInferiorIsShowed ()) {
			switch (_instant) 
			{
				case PlayerShotJumpTutorial.ShotInstant.early:
					m_uiAttempts--;
					m_mcTutorial.showContenedorInformacion (true, 2, 3f);
					MyDebug.Log ("EARLY SHOT in this Tutorial Step (Six)");
					break;
				case PlayerShotJumpTutorial.ShotInstant.late:
					m_uiAttempts--;
					m_mcTutorial.showContenedorInformacion (true, 3, 3f);
					MyDebug.Log ("LATE SHOT in this Tutorial Step (Six)");
					break;
			}
		}
	}
}

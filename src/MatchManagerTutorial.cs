/*
 * Tutorial version of the match manager that swaps network-backed handlers for local effects:
 * rebounds free the ball, scoring only detaches the trail effect, cards and talents force tutorial
 * shot outcomes, and ball out hands the ball back to the active player. Its Update, which does not
 * call the base Update, checks for an out ball, advances the tutorial step on the Return key, then
 * runs the state machine and teams.
 */
using UnityEngine;
using System;

public class MatchManagerTutorial : MatchManager 
{
	/// <summary>
	/// Return has no effect while the step is 98, which no case handles; m_usPrevStep starts
	/// different so the first handled step can run.
	/// </summary>
	public ushort					m_usCurrentStep = 98;
	ushort							m_usPrevStep = 100;
	
	bool							m_bTrailDestroyed;
	
	/// <summary>
	/// Index into the local team's players, used on ball out.
	/// </summary>
	public static int ACTIVE_PLAYER = 1;
	public static int INC_SKILLS_PLAYER = 20;
	public const int STEP_FOUR = 4, STEP_FIVE = 5, STEP_EIGHT = 8, STEP_ELEVEN = 11;
	
	public bool trailPreDestroyed
	{
		get{ return m_bTrailDestroyed; }
		set{ m_bTrailDestroyed = value; }
	}
	
	public override void onRebound(bool _localShot)
	{
		BasketCourt.ball.stateMachine.changeState( BallFree.instance );
	}
	
	public override void onScoring()
	{
		// Both scoring paths go to the onScore override below, which adds no score.
		onScore( (byte)BasketTeam.me.teamID, CMSGARBShot.m_puntos );
	}
	
	public override void onScoringCPU()
	{
		onScore( (byte)BasketTeam.me.teamID, CMSGARBShot.m_puntos );
	}
	
	public override bool onCard(int _idCaster, byte _teamID, int _idSlot, int _idCard)
	{
		// A matching card forces a 50% scoring probability; the method returns true, unlike the
		// base.
		MatchTutoStepThirteen.instance.CardActivated(_idSlot%3);
		
		if (_idCard == MatchTutoStepThirteen.instance.AvailableCardID)
		{
			PlayerShotJumpTutorial.instance.ScoreWithForcedProbability(50.0f);			
		}
		else
		{
			MyDebug.Log("Card still not supported in Tutorial: " + _idCard);	
		}
		
		return true;
	}
	
	public override bool onTalent(int _idCaster, byte _teamID, int _idSlot, int _idPlayer, int _idTalent)
	{
		MatchTutoStepTwelve2.instance.TalentActivated();
		int[] Talents = MatchTutoStepTwelve2.instance.AvailableTalents;
		
		// Scoring is forced only for an available talent on the step's talented player.
		if (Utils.Contains(Talents, _idTalent) && MatchTutoStepTwelve2.instance.TalentedPlayer.id == _idPlayer)
		{
			PlayerShotJumpTutorial.instance.ForceBallScored(true);
		}
		
		return true;
	}
	
	public override void onScore( byte _idTeam, int _score )
	{
		
		Transform effect100 = BasketCourt.ball.transform.Find("Effect100");
		if( effect100 )
		{
			effect100.parent = null;
			Destroy( effect100.gameObject, 2.0f );
			// Records that the trail was removed; no score is added.
			m_bTrailDestroyed = true;			
		}
	}
	
	public override void onBallOut( byte _idTeam, Vector3 _ballPos ) 
	{		
		BasketCourt.court.silbato();
		
		// No throw-in: the active player takes control and the ball goes straight to BallGrab.
		BasketTeam.me.players[ACTIVE_PLAYER].stateMachine.changeState( PlayerControlAttackCBTutorial.instance );
		BasketCourt.ball.stateMachine.changeState( BallGrab.instance );
	}
	
	public void ForceUpdate()
	{
		// Lets other code run one tutorial tick on demand.
		Update();
	}
	
	void Update()
	{
		if (BasketCourt.ball != null && BasketCourt.ball.isOut)
			onBallOut((byte)BasketTeam.me.teamID, Vector3.zero);
			
		tutorialGC tutoGC = newRoot.root.getChildByName("tutorial") as tutorialGC;
		
		// Advances once per step value: each case stores the current step as previous, so repeated
		// Return presses wait until the step changes.
		if (Input.GetKeyUp(KeyCode.Return) && m_usCurrentStep!=m_usPrevStep)
		{
			switch (m_usCurrentStep)
			{
				case 99:
				{
					tutoGC.showContenedorInferior(true, false, false);
					stateMachine.changeState( MatchTutoStepOne.instance );
					m_usPrevStep = m_usCurrentStep;
					break;
				}
					
				case 0:
				{
					tutoGC.showContenedorInferior(true, false, false);
					stateMachine.changeState( MatchTutoStepTwo.instance );
					m_usPrevStep = m_usCurrentStep;
					break;
				}
				
				case 1:
				{
					tutoGC.showContenedorInferior(true, false, false);
					stateMachine.changeState( MatchTutoStepThree.instance );
					m_usPrevStep = m_usCurrentStep;
					break;
				}
				
				case 2:
					tutoGC.showContenedorInferior(true, false, false);
					stateMachine.changeState( MatchTutoStepFour.instance );
					m_usPrevStep = m_usCurrentStep;
					break;
				
				case 3:
					tutoGC.showContenedorInferior(true, false, false);
					stateMachine.changeState( MatchTutoStepFive.instance );
					m_usPrevStep = m_usCurrentStep;
					break;
					
				case 4:
					tutoGC.showContenedorInferior(true, false, false);
					stateMachine.changeState( MatchTutoStepSix.instance );
					m_usPrevStep = m_usCurrentStep;
					break;
					
				case 5:
					tutoGC.showContenedorInferior(true, false, false);
					stateMachine.changeState( MatchTutoStepSeven.instance );
					m_usPrevStep = m_usCurrentStep;
					break;
					
				case 6:
					(MatchTutoTransition.instance).NextStep = MatchTutoStepEight.instance;
					stateMachine.changeState( MatchTutoTransition.instance );
					m_usPrevStep = m_usCurrentStep;
					break;
					
				case 7:
					(MatchTutoTransition.instance).NextStep = MatchTutoStepNine.instance;
					stateMachine.changeState( MatchTutoTransition.instance );
					m_usPrevStep = m_usCurrentStep;
					break;
					
				case 8:
					tutoGC.showContenedorInferior(true, false, false);
					stateMachine.changeState( MatchTutoStepTen.instance );
					m_usPrevStep = m_usCurrentStep;
					break;
					
				case 9:
					(MatchTutoTransition.instance).NextStep = MatchTutoStepEleven.instance;
					stateMachine.changeState( MatchTutoTransition.instance );
					m_usPrevStep = m_usCurrentStep;
					break;
					
				case 10:
					tutoGC.showContenedorInferior(true, false, false);
					stateMachine.changeState( MatchTutoStepTwelve2.instance );
					m_usPrevStep = m_usCurrentStep;
					break;
					
				case 11:
					tutoGC.showContenedorInferior(true, false, false);
					stateMachine.changeState( MatchTutoStepThirteen.instance );
					m_usPrevStep = m_usCurrentStep;
					break;
					
				case 12:
					// Step 12 ends the tutorial and returns before the state machine and teams
					// update.
					tutoGC.endTutorial();
					return;
			}
		}
		
		m_stateMachine.Update();
		BasketTeam.UpdateAll();
	}
}

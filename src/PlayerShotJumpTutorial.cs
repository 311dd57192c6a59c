/*
 * Runs the tutorial jump shot as one shared state instance. Enter starts the jump animation.
 * Execute turns the frame at which the shot button is found released (or a random frame for CPU
 * players) into a timing error between 0 and 1. That error, the ball's court position (through
 * ShotType and DistancePenalty) and the shooter's ratings feed CalculateScoredType, whose result
 * sets CMSGARBShot.m_puntos and, on a miss, the ball's deviation. Execute then hands over to
 * PlayerShotTutorial, which reads m_puntos when the ball is released; ForceBallScored and
 * ScoreWithForcedProbability let callers override the roll.
 */
using UnityEngine;

[NetState(PlayerStates.None)]
public class PlayerShotJumpTutorial : PlayerShotJump
{
	public enum ShotInstant { early, normal, late }
	public enum ShotEnum { stepback3 = 3 }
	public delegate void HandlerInstantShot( ShotInstant instant );
	/// <summary>
	/// Raised through OnInstantShot; Execute raises only early and late, and early is raised again
	/// on each frame the button is found released before frame 11.
	/// </summary>
	public event HandlerInstantShot Inform_Instant_Shot;

	/// <summary>
	/// When true, CalculateScoredType returns 0 (a make) without rolling; Enter leaves it
	/// unchanged, so it holds across shots until ForceBallScored or ScoreWithForcedProbability sets
	/// it again.
	/// </summary>
	bool m_bForceBallScored;

	/// <summary>
	/// One instance serves every player, so m_time, the animation state and the flags are shared by
	/// whoever is in this state.
	/// </summary>
	private static PlayerShotJumpTutorial m_instance = new PlayerShotJumpTutorial();
	public static PlayerShotJumpTutorial instance
	{
		get
		{
			return PlayerShotJumpTutorial.m_instance;
		}
	}

	void OnInstantShot( ShotInstant _instant )
	{
		if( Inform_Instant_Shot != null ) Inform_Instant_Shot( _instant );
	}

	float m_time = 0.0f;
	/// <summary>
	/// Last result of CalculateScoredType, starting at 50; ApplyBallDesviation scales its ranges by
	/// it, including on misses that skip the roll and so reuse the stored value.
	/// </summary>
	int m_iCalculateScoreReturnValue = 50;

	/// <summary>
	/// Stores a start time for the next Enter and returns the instance so it can be passed straight
	/// to changeState.
	/// </summary>
	public PlayerShotJumpTutorial setVar( float _frames )
	{
		m_time = _frames;
        return this;
	}
	
    public override void Enter( BasketPlayer _player )
    {
		_player.stop();
		m_animState = _player.Play("SuspensionDobles");
        // Consumes the time given by setVar, then clears it so a later entry without setVar starts
        // the animation at 0.
        m_animState.time = m_time;
		m_earlyShot = false;
		m_time = 0.0f;

		// CPU players release at a random point between frames 11.1 and 20.9, inside the 11 to 21
		// window that Execute scores.
		if( _player.cpu )
			randomFrame = Utils.RandomRangeFloat( 11.1f, 20.9f );
    }
	
    public override void Execute( BasketPlayer _player )
    {
        _player.lookAt( _player.team.attackBasket.position, false, true );

        // If the animation finishes without a scored release the player just waits.
        if (m_animState.enabled == false)
        {
            _player.stateMachine.changeState(PlayerWait.instance);
        }
        else
        {
			// 100 is a sentinel meaning no release yet; any other value makes this frame the shot.
			float probabilisticDifference = 100.0f;
			
			const float instant_jump_time = 11.0f;
			const float jump_time = 21.0f;

			// Animation seconds scaled to frames at 25 per second, so 0.64 s is frame 16.
			float time = m_animState.time * 25.0f;

            if( !_player.cpu )
			{

				if( time < instant_jump_time )
				{
					// Releasing before frame 11 counts as early, and the flag later forces a miss.
					if( !ControlPlay.actionB )
					{
						OnInstantShot( ShotInstant.early );
						m_earlyShot = true;
					}
				}
				else if( time >= instant_jump_time && time <= jump_time )
				{
					if( m_earlyShot )
					{
                        probabilisticDifference = 1.0f;
					}
					
					if( !ControlPlay.actionB )
					{
		                // Error is 0 at frame 16 and grows linearly to 1 at frames 11 and 21:
		                // frame 13.5 gives |2.5 / 5 - 1| = 0.5. This overrides the 1.0 set for an
		                // early release, but m_earlyShot still forces the miss below.
		                probabilisticDifference = Mathf.Abs(((time - instant_jump_time) / ((jump_time - instant_jump_time) / 2.0f)) - 1.0f);
					}
				}
				else if( time > jump_time )
				{
					// Past frame 21 with no release the shot goes up late with the worst error.
					OnInstantShot( ShotInstant.late );
					probabilisticDifference = 1.0f;
				}
			}
			else if( time >= randomFrame )
			{
                // Same formula at the CPU's chosen frame, so randomFrame 18 gives |7 / 5 - 1| =
                // 0.4.
                probabilisticDifference = Mathf.Abs(((time - instant_jump_time) / ((jump_time - instant_jump_time) / 2.0f)) - 1.0f);
			}

			if( probabilisticDifference != 100.0f )
			{
				int shotType;


				// Shot value comes from the ball's position measured against the basket being
				// attacked, mirrored for the right basket.
				if( _player.team.attackBasket == BasketCourt.rightBasket )	shotType = ShotType( BasketSIDE.right );
				else 														shotType = ShotType( BasketSIDE.left );

				// An error of exactly 1 or any early release skips the roll and always misses.
				if( probabilisticDifference != 1.0f && !m_earlyShot )
				{
					// The error becomes a precision loss of at most 0.2 (0.5 gives 0.1); the
					// result is kept for ApplyBallDesviation, and 0 means a make worth ShotType's
					// 2 or 3.
					if ((m_iCalculateScoreReturnValue = CalculateScoredType(_player, probabilisticDifference * 0.2f, shotType, BasketSIDE.right)) == 0)
					{
						CMSGARBShot.m_puntos = (byte)shotType;
					}
					else
					{
						CMSGARBShot.m_puntos= 0;
						ApplyBallDesviation();
					}
				}
				else 
				{
				    CMSGARBShot.m_puntos= 0;
					ApplyBallDesviation();
				}



				// Within one frame of frame 16 (error below 0.2) a made three also gets the ball
				// trail effect.
				if (probabilisticDifference < 0.20f)
				{
					if( CMSGARBShot.m_puntos == 3 )
						SetBallTrail( _player );
				}

				// PlayerShotTutorial releases the ball and reads the m_puntos set above.
				_player.stateMachine.changeState( PlayerShotTutorial.instance );
			}
        }
	}

	/// <summary>
	/// Each axis is drawn from a range scaled by the stored result R, with Random.Range excluding
	/// its upper bound: for R = 50, X is in -50..24, Z in -25..24 and Y in -25..49. A coin flip per
	/// axis then picks the Mathf.Clamp call, sign 0 passing -10 as the upper bound and sign 1
	/// passing 10 as the lower bound, and the ball's vector is built as (X, Z, Y) in that order.
	/// </summary>
	void ApplyBallDesviation()
	{
		//Injected shot precision value
		int ballPrecXDif = UnityEngine.Random.Range((-2 * m_iCalculateScoreReturnValue / 2), m_iCalculateScoreReturnValue / 2);
		int ballPrecZDif = UnityEngine.Random.Range((-1 * m_iCalculateScoreReturnValue / 2), m_iCalculateScoreReturnValue / 2);
		int ballPrecYDif = UnityEngine.Random.Range((-1 * m_iCalculateScoreReturnValue / 2), (2 * m_iCalculateScoreReturnValue / 2));
		
		//Give desviation direction as either positive or negative.
		int ballPrecXSign = UnityEngine.Random.Range(0, 2);
		int ballPrecZSign = UnityEngine.Random.Range(0, 2);
		int ballPrecYSign = UnityEngine.Random.Range(0, 2);
		
		//Set X desviation
		if (ballPrecXSign == 0)	ballPrecXDif = Mathf.Clamp(ballPrecXDif, -ballPrecXDif, -10);
		else 					ballPrecXDif = Mathf.Clamp(ballPrecXDif, 10, ballPrecXDif);
		
		//Set Z desviation
		if (ballPrecZSign == 0)	ballPrecZDif = Mathf.Clamp(ballPrecZDif, -ballPrecZDif, -10);
		else 					ballPrecZDif = Mathf.Clamp(ballPrecZDif, 10, ballPrecZDif);
		
		//Set Y desviation
		if (ballPrecYSign == 0)	ballPrecYDif = Mathf.Clamp(ballPrecYDif, -ballPrecYDif, -10);
		else 					ballPrecYDif = Mathf.Clamp(ballPrecYDif, 10, ballPrecYDif);
		
		//Apply composed desviation to local ball
		BasketCourt.ball.desviacion = new Vector3( ballPrecXDif, ballPrecZDif, ballPrecYDif );
	}
	

	/// <summary>
	/// Multiplier for ball coordinates so both halves of the court map onto one frame: left keeps
	/// signs, right flips them.
	/// </summary>
	public enum BasketSIDE { left = 1, right = -1 };
	
	/// <summary>
	/// Returns 3 or 2: past mirrored x 10.865 only |z| &gt; 7.23 decides; otherwise the squared
	/// distance from (14.908, 0) must reach 67.24. Mirrored (5, 0) gives about 98.2, a 3; (10, 0)
	/// gives about 24.1, a 2.
	/// </summary>
	public static int ShotType( BasketSIDE side )
	{
		float px = (int)side * BasketCourt.ball.position2D.x;
		float pz = (int)side * BasketCourt.ball.position2D.z;
		
		int ret = 0;
		
		if( px > 10.865f )
		{
			float zdst = Mathf.Abs(pz);
			if( zdst > 7.23f ) ret = 3;
			else ret = 2;
		}
		else
		{
			Vector2 center_dist = new Vector2( 9.535f+5.373f - px, -pz );
			float dst = center_dist.sqrMagnitude;
			
			if( dst >= (8.2f*8.2f) ) ret = 3;
			else ret = 2;
		}
		
		return ret;
	}

	public void ForceBallScored(bool _forced = true)
	{
		m_bForceBallScored = _forced;
	}

	/// <summary>
	/// Sets the force flag from a 0 to 100 float roll: 100 always forces a make and a negative
	/// value never does.
	/// </summary>
	public void ScoreWithForcedProbability(float _probability)
	{
		m_bForceBallScored = UnityEngine.Random.Range(0.0f,100.0f) <= _probability;
	}
	
	byte CalculateScoredType( BasketPlayer player, float precision, int _shotType, BasketSIDE side )
	{
		if( m_bForceBallScored ){
			MyDebug.Log("Force Ball to be Scored");
			return 0;
		}
		
		float _probability = 0.0f;
        //Increase probability if user has bought Player Skill Boosters
        int random;
        // Boosters shrink the roll range, so with INC_SKILLS_PLAYER 20 the roll is 0 to 79 and
        // target > random is likelier; at 100 or more the full 0 to 99 range is used.
        if (MatchManagerTutorial.INC_SKILLS_PLAYER < 100)   random = UnityEngine.Random.Range(0, 100 - MatchManagerTutorial.INC_SKILLS_PLAYER);
        else                                                random = UnityEngine.Random.Range(0, 100);
		
		if( _shotType == 3 )//TRIPLE
		{
			_probability=player.descriptor.values[1];
			if( _probability > 100 ) _probability=100;
			if( _probability < 0 ) _probability = 0;
			
			// Without boosters, three-point ratings above 54 are remapped on the line through (55,
			// 55) and (100, 70): m = 1/3, k ≈ 36.67, so 85 becomes 65 and 100 becomes 70.
			if (_probability > 54.0f && MatchManagerTutorial.INC_SKILLS_PLAYER == 0)
			{
				float x1 = 55.0f;
				float x2 = 55.0f;
				float x3 = 100.0f;
				float x4 = 70.0f;
				
				float m = (x4-x2) / (x3-x1);
				float k = (x3*x2 - x4*x1) / (x3 - x1);

				_probability = _probability * m + k;
			}
		}
		else
		{
			// The two-point rating is used without the 0 to 100 clamp.
			_probability = player.descriptor.values[0];
		}
		
		// Example: rating 60, precision 0.1 and penalty -0.4 give 60 - 6 + (int)(-24) = 30.
		float target=_probability;
		target -= _probability * precision;
		float distPenalty=DistancePenalty(_shotType,side);
        target += (int)(_probability * distPenalty);

        // A player with mySide set gets 50 before the roll, so the caller always treats the shot
        // as a miss with deviation scale 50.
        if (player && player.mySide)
            return 50;

		if( target > random )
		{
			return 0;
		}

		// A miss returns the margin: roll 70 against target 30 gives 40, which then scales
		// ApplyBallDesviation.
		return (byte)(random-target);
	}
	
	/// <summary>
	/// Returns a fraction of the rating added to the target; it reads the ball owner's role as an
	/// integer, so the ball must have an owner.
	/// </summary>
	float DistancePenalty( int _shotType, BasketSIDE _side )
	{
		float px = BasketCourt.ball.position2D.x;
		float pz = BasketCourt.ball.position2D.z;
		
		float pen = 0.0f;
		
		
		float distToBasket = 0.0f;
		
		BasketPlayer owner = BasketCourt.ball.owner;
		int iPlayerRole = (int)owner.role;
		
		if( _shotType == 2 )
		{
			// Mirrored distance from (14.908, 0); pz is only squared, so it needs no mirroring.
			px = (9.535f + 5.373f) - px * (int)_side;
			
			distToBasket = Mathf.Sqrt(px*px + pz*pz);
			
			// Inside 8.10 the penalty depends on role r and distance d: r = 1, d = 4 gives (0 + 8)
			// / 64 = 0.125; beyond 8.10 it stays 0.
			if( distToBasket < 8.10f ){	
				pen = (4*(iPlayerRole-1) - (distToBasket * (iPlayerRole-3)) )/ 64.0f;	
			}

		}
		else if( _shotType == 3 )
		{
			float za_dist = 0.0f;
			if( pz < 0.0f ) za_dist = -pz;
			else za_dist = pz;
			
			// Distance past the line: |z| - 7.23 beyond mirrored x 10.865, else radial distance
			// minus 8.2; negative values fall into the no-penalty case.
			if( px * (int)_side > 10.865f )
			{
				distToBasket = za_dist - 7.23f;
			}
			else
			{
				px = (9.535f + 5.373f) - px * (int)_side;
				
				distToBasket = Mathf.Sqrt(px*px + pz*pz);
				distToBasket -= 8.2f;
			}
			
			
			// Up to 0.5 past the line there is no penalty, then -d / 7.5 (3 past gives -0.4),
			// fixed at -0.8 from 6 on.
			if( distToBasket < 0.5f )
			{
				pen=0;
			}
			else if( distToBasket < 6 )
			{
				pen = distToBasket / -7.5f;
			}
			else	
			{
				pen = -0.8f;
			}
			
		}
		
		return pen;
	}
	
	/// <summary>
	/// Starts the effect only while the ball has no child transform named Effect100.
	/// </summary>
	void SetBallTrail( BasketPlayer _player )
	{
		Transform foundTransform = BasketCourt.ball.transform.Find("Effect100");
		
		if( !foundTransform )
			effectManager.doEffect( 0, 100, new int[1], 2.0f );
	}
}

/*
 * Singleton states for the ball's state machine, each reached through a static instance that holds
 * no per-ball data. BallBlock, BallFree, BallRebound and BallShot call testLost every frame, which
 * moves a low, slow ball to BallLost; BallPass does so only once its flight time is over. BallGrab
 * turns gravity off while the ball is held. BallShot waits for the launch's expected flight time
 * and, when the shot message carries points, drops the ball through the attacking basket, reports
 * the score and enters BallScored.
 */
using UnityEngine;

public class BallBlock : State<BasketBall>{
	
	private static BallBlock 	m_instance = new BallBlock();
	public static BallBlock instance
	{
		get{ return m_instance; }
	}
	
	public	override void		Enter		( BasketBall _ball )
	{
	}
	
	public	override void		Execute		( BasketBall _ball )
	{
		_ball.testLost();
	}
	
	public	override void		Exit		( BasketBall _ball )
	{
	}
}

public class BallFoul : State<BasketBall>{
	
	private static BallFoul 	m_instance = new BallFoul();
	public static BallFoul instance
	{
		get{ return m_instance; }
	}
}

public class BallFree : State<BasketBall>{
	
	private static BallFree 	m_instance = new BallFree();
	public static BallFree instance
	{
		get{ return m_instance; }
	}
	
	public	override void		Enter		( BasketBall _ball )
	{
		
	}
	
	public	override void		Execute		( BasketBall _ball )
	{
		_ball.testLost();
	}
	
	public	override void		Exit		( BasketBall _ball )
	{
	}
}

public class BallGrab : State<BasketBall>{
	
	private static BallGrab 	m_instance = new BallGrab();
	public static BallGrab instance
	{
		get{ return m_instance; }
	}
	
	public	override void		Enter		( BasketBall _ball )
	{
		// Turned off while held; BasketBall.LateUpdate moves the ball to the owner's hand each
		// frame anyway.
		_ball.rigidbody.useGravity = false;
	}
	
	public	override void		Execute		( BasketBall _ball )
	{
	}
	
	public	override void		Exit		( BasketBall _ball )
	{
		// Releasing the ball (owner set to null) changes state to BallFree, which runs this and
		// lets the ball fall again.
		_ball.rigidbody.useGravity = true;		
	}
}

public class BallLost : State<BasketBall>{
	
	private static BallLost 	m_instance = new BallLost();
	public static BallLost instance
	{
		get{ return m_instance; }
	}
	
	public	override void		Enter		( BasketBall _ball )
	{
		
	}
	
	public	override void		Execute		( BasketBall _ball )
	{
	}
	
	public	override void		Exit		( BasketBall _ball )
	{
	}
}

public class BallPass : State<BasketBall>{
	
	private static BallPass 	m_instance = new BallPass();
	public static BallPass instance
	{
		get{ return m_instance; }
	}
	
	public	override void		Enter		( BasketBall _ball )
	{
	}
	
	public	override void		Execute		( BasketBall _ball )
	{
		// Reads the court ball's flight timer, not _ball's; with delta 0 this turns true once the
		// expected landing time has passed.
		if( BasketCourt.ball.shotEnd(0.0f) )
			_ball.testLost();
	}
	
	public	override void		Exit		( BasketBall _ball )
	{
	}
}

public class BallRebound : State<BasketBall>{
	
	private static BallRebound 	m_instance = new BallRebound();
	public static BallRebound instance
	{
		get{ return m_instance; }
	}
	
	public	override void		Enter		( BasketBall _ball )
	{
		BasketCourt.court.playEvent(3);	
	}
	
	public	override void		Execute		( BasketBall _ball )
	{
		_ball.testLost();
	}
	
	public	override void		Exit		( BasketBall _ball )
	{		
		// doRebound made the collider a trigger for the rebound flight; solid collisions return on
		// leaving.
		_ball.collider.isTrigger = false;
	}
}

public class BallScored : State<BasketBall>{
	
	private static BallScored 	m_instance = new BallScored();
	public static BallScored instance
	{
		get{ return m_instance; }
	}
}
public class BallShot : State<BasketBall>{
	
	private static BallShot 	m_instance = new BallShot();
	/// <summary>
	/// Set by doShot to whether the target is the local team's attack basket; cleared in Exit.
	/// </summary>
	public static bool			localShot = false;
	public static BallShot instance
	{
		get{ return m_instance; }
	}
	public	override void		Enter		( BasketBall _ball )
	{
	}
	
	public	override void		Execute		( BasketBall _ball )
	{
		_ball.testLost();
		if( _ball == BasketCourt.ball )
		{			
			if( _ball.shotEnd(0.0f) )
			{			
				// Nonzero points mean the shot goes in; when zero, rim or board contact in
				// BasketBall.onRebound moves the ball to BallRebound instead.
				if(CMSGARBShot.m_puntos != 0)
				{					
					Basket b;
					
					if(localShot)
						b = BasketTeam.me.attackBasket;					
					else
						b = BasketTeam.you.attackBasket;
					
					b.PlaySwish();
					
					// Snaps the ball to the hoop and keeps 15% of horizontal and 65% of vertical
					// speed, e.g. (10, -6, 4) becomes (1.5, -3.9, 0.6), so it drops through.
					_ball.position = b.position;				
					Vector3 v =  _ball.rigidbody.velocity;
					v.x *= 0.15f;
					v.y *= 0.65f;
					v.z *= 0.15f;
					BasketCourt.ball.rigidbody.velocity = v;
					
					// Local shots report through onScoring; a remote shot reports only in pve (as
					// the CPU) or tutorial mode.
					if(localShot) {
						MatchManager.instance.onScoring();						
					}
					else if(Stats.gameMode == Mode.pve)
						MatchManager.instance.onScoringCPU();
					else if(Stats.gameMode == Mode.tutorial)
						MatchManager.instance.onScoring();
					
					
					// Cleared so this score is reported once and later misses pass onRebound's
					// zero check.
					CMSGARBShot.m_puntos = 0;
					
					BasketCourt.court.playEvent(4);
					
					_ball.stateMachine.changeState( BallScored.instance );
				}				
			}			
		}
	}
	
	public	override void		Exit		( BasketBall _ball )
	{
		// Unless the machine reports BallScored as current, a free throw in progress returns the
		// match to MatchPlay.
		if(_ball.stateMachine.current != BallScored.instance)
		{
			if( MatchManager.instance.stateMachine.current == MatchFreeThrow.instance )
				MatchManager.instance.stateMachine.changeState( MatchPlay.instance );
		}
		
		localShot = false;
	}
}

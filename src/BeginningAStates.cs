/*
 * Runs the opening scene of a match, in which players chase the ball and then shoot at the basket.
 * The states form a loop: BeginningPlayerDelay waits, BeginningPlayerChaseBall runs to the ball
 * and claims it, and BeginningPlayerMoveToShotPosition jogs to a spot chosen by role.
 * BeginningPlayerDelayCB may pause there, BeginningPlayerShotJump and BeginningPlayerShot play the
 * jump and the release, and the shot leads back to BeginningPlayerDelay. The ball is read from
 * player.aux cast to BasketBall, so aux must hold the ball while these states run. Each state is
 * one shared instance with no per-player fields, so target, region and animState are kept on the
 * player.
 */
using UnityEngine;
//ESCENA DE PRINCIPIO DE PARTIDO, PLAYERS PERSIGUEN Y TIRAN A CANASTA
public class BeginningPlayerChaseBall : State<BasketPlayer> {
	//This is a singleton
	static BeginningPlayerChaseBall m_instance = new BeginningPlayerChaseBall();
	public static BeginningPlayerChaseBall instance {
		get {
			return m_instance;
		}
	}
	
	public override void Enter (BasketPlayer player)
	{
		// Movement states here turn moveMode on and the shooting states turn it off. A player
		// entering above the ground is dropped to y = 0, keeping x and z.
		player.moveMode = true;
		if(player.transform.position.y > 0)
			player.transform.position = new Vector3(player.transform.position.x,0,player.transform.position.z);
	}
	
	public override void Execute (BasketPlayer player)
	{
		Vector3 ball = (player.aux as BasketBall).position2D;
		// The player claims the ball when it leaves the rectangle |x| <= 18.37, |z| <= 11.088, or
		// when it is closer than 2 units (squared distance under 4). For example, a ball at
		// (19,0,0) is claimed at any distance, and a ball 1.5 units away inside the rectangle is
		// claimed too.
		if(ball.x > 18.37f || ball.x < -18.37f || ball.z > 11.088f || ball.z < -11.088f || (ball - player.position).sqrMagnitude<4f)
		{
			(player.aux as BasketBall).owner = player;
			player.stateMachine.changeState(BeginningPlayerMoveToShotPosition.instance);
			return;
		}else
		{
			player.Play("Trote");
			// The target is refreshed every frame, so the player follows a ball that is still
			// moving.
			player.target = (player.aux as BasketBall).position2D;
		}
	}	
}

public class BeginningPlayerDelay : State<BasketPlayer> {
	//This is a singleton
	static BeginningPlayerDelay m_instance = new BeginningPlayerDelay();
	public static BeginningPlayerDelay instance {
		get {
			return m_instance;
		}
	}
	
	public override void Enter (BasketPlayer player)
	{
		// Gives each player a random wait between 0.7 and 2.2, so they don't all start chasing at
		// once. OnTimeout then sends the player to the chase.
		player.stateMachine.timeout = Utils.RandomRangeFloat(0.7f,2.2f);
		player.Play("Idle");
	}
	
	public override void OnTimeout (BasketPlayer player)
	{
		player.stateMachine.changeState(BeginningPlayerChaseBall.instance);
	}
}

public class BeginningPlayerDelayCB : State<BasketPlayer> {
	//This is a singleton
	static BeginningPlayerDelayCB m_instance = new BeginningPlayerDelayCB();
	public static BeginningPlayerDelayCB instance {
		get {
			return m_instance;
		}
	}
	
	public override void Enter (BasketPlayer player)
	{
        player.moveMode = false;
        // Faces the attack basket before the pause, so the jump shot that follows starts already
        // aimed.
        player.lookAt(player.team.attackBasket.position,true,false);
		player.stateMachine.timeout = Utils.RandomRangeFloat(0.7f,2.2f);
		player.Play("IdleCB");
	}
	
	public override void OnTimeout (BasketPlayer player)
	{
		player.stateMachine.changeState(BeginningPlayerShotJump.instance);
	}
}

public class BeginningPlayerMoveToShotPosition : State<BasketPlayer> {
	//This is a singleton
	static BeginningPlayerMoveToShotPosition m_instance = new BeginningPlayerMoveToShotPosition();
	public static BeginningPlayerMoveToShotPosition instance {
		get {
			return m_instance;
		}
	}
	
	public override void Enter (BasketPlayer player)
	{
		player.moveMode = true;
		// Each of the five roles picks one of two regions with equal odds. A role outside these
		// cases keeps whatever region it already had.
		switch(player.role){
		case BasketPlayer.PlayerRole.PointGuard: 
			player.region = Random.value>0.5f?37:36; 
			break;
		case BasketPlayer.PlayerRole.ShootingGuard:
			player.region = Random.value>0.5f?23:27;
			break;
		case BasketPlayer.PlayerRole.SmallForward:
			player.region = Random.value>0.5f?51:55;
			break;
		case BasketPlayer.PlayerRole.PowerForward:
			player.region = Random.value>0.5f?45:49;
			break;
		case BasketPlayer.PlayerRole.Center:
			player.region = Random.value>0.5f?16:17;
			break;
		}
		// The region centre is taken on side 1 - team.side. For example, side 0 gives 1 and side 1
		// gives 0.
		player.target = BasketCourt.court.getRegionCenter(player.region,1-player.team.side);
		player.Play("TroteCB");
	}
	
	public override void Execute (BasketPlayer player)
	{
		player.Play("TroteCB");
		// On arrival, Random.value > 0.7 sends about 30% of players to a short pause in
		// BeginningPlayerDelayCB first. The rest go straight to the jump shot.
		if(player.atTarget){
				if(Random.value>0.7f)
					player.stateMachine.changeState(BeginningPlayerDelayCB.instance);
				else	
					player.stateMachine.changeState(BeginningPlayerShotJump.instance);				
			return;
		}
	}	
	
	public override void Exit (BasketPlayer player)
	{
	}
}

public class BeginningPlayerShot : State<BasketPlayer> {
	//This is a singleton
	static BeginningPlayerShot m_instance = new BeginningPlayerShot();
	public static BeginningPlayerShot instance {
		get {
			return m_instance;
		}
	}
	
	public override void Enter (BasketPlayer player)
	{
		player.moveMode = false;
        player.lookAt(player.team.attackBasket.position,true,false);
		// The animation state is kept on the player so Execute can see when the shot animation
		// stops. The player then returns to BeginningPlayerDelay and the loop starts again.
		player.animState = player.Play("Tiro");
	}
	
	public override void Execute (BasketPlayer player)
	{
		if(!player.animState.enabled){
			player.stateMachine.changeState(BeginningPlayerDelay.instance);
		}
	}
	
	/// <summary>
	/// Driven by animation events. "xpecial" chains the follow-through animation, and "hide" is the
	/// moment the ball is released.
	/// </summary>
	public override void OnEvent(BasketPlayer player, string _event){
		if(_event == "xpecial"){
			player.Play("TiroFin");
		}
		else if(_event == "hide"){
			// Random.Range(0,10) returns 0 to 9, so values below 3 give a 30% chance of calling
			// setTap(true) and clearing the ball's horizontal velocity. Either way the shot is
			// then made from the ball's current position toward the attack basket.
			if(Random.Range(0,10)<3){
				player.team.attackBasket.setTap(true);
				BasketBall b = player.aux as BasketBall;
				if(b){
					Vector3 velocity = b.rigidbody.velocity;
					velocity.x = 0;
					velocity.z = 0;
					if(velocity.y>0){
						velocity.y *= -100;
					}
					b.rigidbody.velocity = velocity;
				}
			}else
				player.team.attackBasket.setTap(false);		
			(player.aux as BasketBall).doShot((player.aux as BasketBall).transform.position,player.team.attackBasket,false);
		}
	}
}

public class BeginningPlayerShotJump : State<BasketPlayer> {
	//This is a singleton
	static BeginningPlayerShotJump m_instance = new BeginningPlayerShotJump();
	public static BeginningPlayerShotJump instance {
		get {
			return m_instance;
		}
	}
	
	public override void Enter (BasketPlayer player)
	{
        player.moveMode = false;
        player.lookAt(player.team.attackBasket.position,true,false);
		player.animState = player.Play("SuspensionDobles");
	}
	
	public override void Execute (BasketPlayer player)
	{
        player.lookAt(player.team.attackBasket.position,true,false);
		float shotTime0 = 11.0f;
		float shotTime1 = 21.0f;
        // Animation time is scaled by 25, and the threshold is the midpoint of 11 and 21, which is
        // 16. The release state is therefore entered once the animation reaches 16 / 25 = 0.64.
        float shotTime = player.animState.time * 25.0f;
		if(shotTime >= shotTime0 + (shotTime1 - shotTime0) / 2){
			player.stateMachine.changeState(BeginningPlayerShot.instance);
		}
	}
	
	public override void Exit (BasketPlayer player)
	{
        player.lookAt(player.team.attackBasket.position,true,false);
	}
}

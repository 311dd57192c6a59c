/*
 * Makes a defender chase the ball owner. Enter and Exit keep team.chasers balanced, adding one and
 * removing one. Each frame with an owner, the player may hand off to PlayerChaseOppSB, moves
 * toward a point on the line from the home basket to the owner, and picks a running or defensive
 * animation. The player switches to PlayerCoverBallOwner when both players have arrived, and to a
 * block jump when the owner starts a jump shot from the right side.
 */
using UnityEngine;

[NetState(PlayerStates.ChaseBallOwner)]
/**
 * PlayerChaseBallOwner: cuando no nos toca llevarle, simplemente vamos por él.
 */
public class PlayerChaseBallOwner : State<BasketPlayer> {
	//This is a singleton
	static PlayerChaseBallOwner m_instance = new PlayerChaseBallOwner();
	public static PlayerChaseBallOwner instance {
		get {
			return m_instance;
		}
	}

	public override bool netOverride{
		get{ return true; }
	}
	
	public override void Enter (BasketPlayer _player)
	{
		_player.team.chasers += 1;
		_player.moveMode = true;
	}
	
	public override void Execute (BasketPlayer _player)
	{
		if(BasketCourt.ball.owner != null){
			// The cover-back position is pushed toward the home basket by the player's radius
			// before the distance is measured.
			Vector3 coverBackPos = _player.coverBackPos+(_player.team.homeBasket.position-_player.coverBackPos).normalized*_player.radius;
			
			float TargetLimitDist = 4.3f;
			float dist = (coverBackPos - BasketCourt.ball.owner.position).magnitude;
			// Only when the cover-back position is 4.3 or more from the owner does the owner's
			// region matter. In that case, a region outside the role's list hands the player to
			// PlayerChaseOppSB. For example, a PointGuard 5 units off with the owner in region 20
			// switches, while one with the owner in region 16 keeps chasing.
			if(dist>=TargetLimitDist){
				int BallRegion  = BasketCourt.court.getRegionID(BasketCourt.ball.owner.position);
				switch(_player.role){
				case BasketPlayer.PlayerRole.PointGuard:
					if(BallRegion != 16 && BallRegion != 44 && BallRegion != 12 && BallRegion != 40){
						_player.stateMachine.changeState(PlayerChaseOppSB.instance);
						return;		
					}
					break;
				case BasketPlayer.PlayerRole.ShootingGuard:
					if(BallRegion != 16 && BallRegion != 17 && BallRegion != 20 && BallRegion != 24 && BallRegion != 21 &&
					   BallRegion != 25 && BallRegion != 22 && BallRegion != 18){
						_player.stateMachine.changeState(PlayerChaseOppSB.instance);
						return;		
					}
					break;
				case BasketPlayer.PlayerRole.SmallForward:
					if(BallRegion != 49 && BallRegion != 53 && BallRegion != 44 && BallRegion != 45 && BallRegion != 48 &&
					   BallRegion != 52 && BallRegion != 50 && BallRegion != 46){
						_player.stateMachine.changeState(PlayerChaseOppSB.instance);
						return;		
					}
					break;
				case BasketPlayer.PlayerRole.PowerForward:
					if(BallRegion != 16 && BallRegion != 20 && BallRegion != 21 && BallRegion != 48 &&
					   BallRegion != 49 && BallRegion != 44 && BallRegion != 17 && BallRegion != 45 && BallRegion != 12 && BallRegion != 40){
						_player.stateMachine.changeState(PlayerChaseOppSB.instance);
						return;		
					}
					break;
				case BasketPlayer.PlayerRole.Center:
					if(BallRegion != 20 && BallRegion != 24 && BallRegion != 48 && BallRegion != 52 &&
					   BallRegion != 25 && BallRegion != 53 && BallRegion != 16 && BallRegion != 44 && BallRegion != 21 && BallRegion != 49){							

						_player.stateMachine.changeState(PlayerChaseOppSB.instance);
						return;		
					}
					break;				
				}
			}

			// The target is min(3, distBall / 2) out from the home basket toward the owner. An
			// owner 10 units from the basket gives a target 3 units out, and an owner 4 units away
			// gives a target 2 units out.
			Vector3 fBasket = _player.team.homeBasket.position2D;
			float distBall = (fBasket - BasketCourt.ball.owner.position).magnitude;
			float distPlayer = (_player.position - BasketCourt.ball.owner.position).sqrMagnitude;
			//El target es un poco adelantado respecto al balón, para pararnos un poco antes
			_player.target = fBasket + (BasketCourt.ball.owner.position - fBasket).normalized*Mathf.Min(3f,distBall/2);
			
			if(_player.atTarget && BasketCourt.ball.owner.atTarget){
				_player.stateMachine.changeState(PlayerCoverBallOwner.instance);
				return;
			}
			// The player runs when the owner's team is running or when the player's |x| is smaller
			// than the owner's. Otherwise the player moves with the defensive animation that
			// matches its current direction.
			if (BasketCourt.ball.owner.team.running || Mathf.Abs(_player.position.x) < Mathf.Abs(BasketCourt.ball.owner.position.x)){
					_player.Play("Correr");
			}else{
				
				switch(_player.direction){
				case Direction.front: 
					_player.Play("Trote"); 
					break;
				case Direction.back: 
					_player.Play("DefAtras"); 
					break;
				case Direction.left: 
					_player.Play("DefStrIzq"); 
					break;
				case Direction.right: 
					_player.Play("DefStrDer"); 
					break;				
				}			
			}
			_player.lookAt(BasketCourt.ball.owner.position,true,false);
			// A block needs the owner in one of the two jump-shot animations and this player on
			// the correct side in x. When mySide is true, the player's |x| must be greater than
			// the owner's; when it is false, it must be smaller. The block jump is sent with the
			// network message enabled.
			if(BasketCourt.ball.owner.isPlaying("SuspensionDobles") || BasketCourt.ball.owner.isPlaying("Tiro02Dobles"))
			{
				//Parece un movimiento con intento de tapar el tiro
				if((_player.mySide && Mathf.Abs(_player.position.x) > Mathf.Abs(BasketCourt.ball.owner.position.x)) ||
				   (!_player.mySide && Mathf.Abs(_player.position.x) < Mathf.Abs(BasketCourt.ball.owner.position.x)))
				{
					_player.stateMachine.changeState(PlayerBlockJump.instance.sendMessage());
					return;
				}
			}
		}
	}
	
	public override void Exit (BasketPlayer _player)
	{
		_player.team.chasers -= 1;
	}
}

/*
 * Chases a loose ball. While active, the player is registered as the team's onChaseBall, and Exit
 * clears it. Out of range, the player keeps targeting the ball's position. In range of a lost ball
 * during play or a throw-in, a local player sends a single pick-up request. Once someone else owns
 * the ball, the player returns to PlayerWait.
 */
using UnityEngine;
[NetState(PlayerStates.ChaseBall)]
/*
 * PlayerChaseBall: vamos a por el balon
 * Solo hay un jugador con este estado y nos sirve para recoger el balon perdido
 */
public class PlayerChaseBall : State<BasketPlayer> {
	//This is a singleton
	static PlayerChaseBall m_instance = new PlayerChaseBall();
	public static PlayerChaseBall instance {
		get {
			return m_instance;
		}
	}

	public override bool netOverride{
		get{ return true; }
	}
	
	public override void Enter (BasketPlayer _player)
	{
		_player.team.onChaseBall = _player;
		_player.moveMode = true;
		// Arms the single pick-up request for this entry. Execute clears it after sending.
		_player.doOnce = true;
	}
	
	public override void Execute (BasketPlayer _player)
	{
		if(!_player.ballInRange)
		{
			_player.target = BasketCourt.ball.position;
			OnMove(_player);
		}else if(BasketCourt.ball.stateMachine.current == BallLost.instance && _player.ballInRange)
        {
			if(MatchManager.instance.stateMachine.current == MatchPlay.instance ||
               MatchManager.instance.stateMachine.current == MatchThrowIn.instance){
				// Only a player that is not networked sends the request, and doOnce stops it being
				// sent again every frame.
				if(!_player.net && _player.doOnce){
					_player.doOnce = false;
					CNetwork.getMessage<CMSGARBPickBall>().sendData(_player.id);
				}
			}
		}
		// Also fires when another player picks up the ball first.
		if(BasketCourt.ball.owner != null && !_player.haveBall){
			_player.stateMachine.changeState(PlayerWait.instance);
		}
	}
	
	void OnMove(BasketPlayer _player){
		if(!_player.atTarget)
			_player.Play("Trote");
		else
			_player.Play("Idle");
	}	
	
	public override void Exit (BasketPlayer _player)
	{
		_player.team.onChaseBall = null;
	}
}

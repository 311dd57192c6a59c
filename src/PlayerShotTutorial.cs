/*
 * Plays the release part of the tutorial shot: Enter faces the attacked basket and starts the
 * "Tiro" animation, animation events drive the follow-through and the ball release, and Execute
 * returns the player to PlayerControlNeutroTutorial when the animation stops. The release reads
 * CMSGARBShot.m_puntos as left by PlayerShotJumpTutorial.
 */
using UnityEngine;

public class PlayerShotTutorial : State<BasketPlayer> 
{
	AnimationState m_animState;

    private static PlayerShotTutorial m_instance = new PlayerShotTutorial();
    public static PlayerShotTutorial instance
    {
        get
        {
            return PlayerShotTutorial.m_instance;
        }
    }
	
    public override bool netOverride { get { return true; } }
    public override bool criticalPosition { get { return true; } }

    public override void Enter(BasketPlayer _player)
    {
		_player.lookAt(_player.team.attackBasket.position,true,false);
		_player.stop();
		m_animState = _player.Play("Tiro");
        m_animState.time = 0.0f;
    }

    public override void Execute(BasketPlayer _player)
    {
		if ( !m_animState.enabled )
		{
			_player.stateMachine.changeState(PlayerControlNeutroTutorial.instance);
		}
    }

    public override void Exit(BasketPlayer _player)
    {
    }

    public override void OnEvent(BasketPlayer _player, string _event)
    {
		switch( _event )
		{
			case "xpecial":
				_player.Play("TiroFin");
				break;
			case "hide":
				// The release happens only if the shooter still holds the ball; setTap runs before
				// doShot, true when m_puntos is 0 (a miss) and false for a make.
				if( _player.haveBall )
				{
                    if (CMSGARBShot.m_puntos != 0)
                    {
                        _player.team.attackBasket.setTap(false);
                    }
                    else
                    {
                        _player.team.attackBasket.setTap(true);
                    }
					BasketCourt.ball.doShot(_player.ballPosition,_player.team.attackBasket);
					// The local team always switches to rebound; the opponent does only when its
					// net flag is unset.
					BasketTeam.me.stateMachine.changeState(TeamRebound.instance);
					if( !BasketTeam.you.net )	BasketTeam.you.stateMachine.changeState(TeamRebound.instance);
				}
				break;
		}
	}
	
}

/*
 * Sets up open play for a team whose net flag is unset: attackers other than the controlled player
 * go to offensive positions (centres to PlayerZone), and defenders go to defensive positions with
 * the controlled one kept in a control state. Each frame Execute sends the closest uncontrolled
 * player after a lost ball and, for the local team, reports an out-of-bounds ball over the network
 * once per entry.
 */
using UnityEngine;

public class TeamPlay : State<BasketTeam>
{
	private bool m_bFirstTime = true;

    private static TeamPlay m_instance = new TeamPlay();
    public static TeamPlay instance { get { return m_instance; } }

    public override void Enter(BasketTeam _team)
    {
		// Reset before the network check, so the one-shot ball-out report rearms on every entry.
		m_bFirstTime = true;
		if( _team.net ) return;
		_team.fixedPositionsRegions();
		
		if (_team.attacking == true)
        {
			MyDebug.Log("TeamPlayAttack:: El jugador on control es -> "+_team.onControl);
			
		    foreach (BasketPlayer player in _team.players)
		    {
                if (player != _team.onControl)
                {
			        switch (player.role)
			        {
			        case BasketPlayer.PlayerRole.Center:
						player.stateMachine.changeState(PlayerZone.instance, 1);
				        break;

			        default:
				        player.stateMachine.changeState(PlayerMoveToOffensivePosition.instance, 1);
				        break;
			        }
			    }
		    }
        }
        else
        {
			MyDebug.Log("TeamPlayDefense:: El jugador on control es -> "+_team.onControl);
		    foreach (BasketPlayer player in _team.players)
		    {
                if (player != _team.onControl)
                {
					player.stateMachine.changeState(PlayerMoveToDefensivePosition.instance, 1);
				}
                else
                {
					// A player already in neutral or defend control keeps that state instead of
					// being restarted.
					if(player.stateMachine.current != PlayerControlNeutro.instance && player.stateMachine.current != PlayerControlDefend.instance) player.stateMachine.changeState(PlayerControlNeutro.instance, 1);
                }
		    }
	    }
    }

    public override void Execute(BasketTeam _team)
    {
		// Acts only when nobody is chasing and the ball is lost; the controlled player is never
		// sent.
		if( !_team.net && _team.onChaseBall == null && BasketCourt.ball.stateMachine.current == BallLost.instance )
		{
			BasketPlayer closest = _team.calculateClosestPlayerToBall(false);
			if( closest && closest != _team.onControl )
			{
				closest.stateMachine.changeState(PlayerChaseBall.instance);
			}
		}
		if( BasketTeam.me == _team && BasketCourt.ball.isOut && m_bFirstTime )	
		{
			m_bFirstTime = false;
			CNetwork.getMessage<CMSGARBBallOut>().sendData(BasketCourt.ball.position, _team.cpuSend);
		}
	}
}       

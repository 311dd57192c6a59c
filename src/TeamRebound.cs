/*
 * Sends the bigger players of a team whose net flag is unset to rebound after a shot: attacking
 * centres and power forwards go for the offensive rebound, and on defence small forwards join
 * them. Guards and the controlled player keep their current states. Execute reports an
 * out-of-bounds ball once per entry for the local team.
 */
using UnityEngine;

public class TeamRebound : State<BasketTeam>
{
	private bool m_bFirstTime = true;	
	
    private static TeamRebound m_instance = new TeamRebound();
    public static TeamRebound instance { get { return m_instance; } }

    public override void Enter(BasketTeam _team)
    {
		// Teams with the net flag set return before the one-shot flag is reset.
		if( _team.net ) return;
		_team.reboundPositionsRegions();
		m_bFirstTime = true;
		
		if (_team.attacking == true)
        {
		    foreach (BasketPlayer player in _team.players)
		    {
                if (player != player.team.onControl)
                {
			        switch (player.role)
			        {
			        case BasketPlayer.PlayerRole.Center:
			        case BasketPlayer.PlayerRole.PowerForward:
				        player.stateMachine.changeState(PlayerGoToOffRebound.instance);
				        break;

			        default:
				        break;
			        }
			    }
		    }
        }
        else
        {
		    foreach (BasketPlayer player in _team.players)
		    {
                if (player != player.team.onControl)
                {
			        switch (player.role)
			        {
			        case BasketPlayer.PlayerRole.Center:
			        case BasketPlayer.PlayerRole.PowerForward:
			        case BasketPlayer.PlayerRole.SmallForward:
				        player.stateMachine.changeState(PlayerGoToDefRebound.instance);
				        break;
					
			        default:
				        break;
			        }
			    }
		    }
	    }
    }

    public override void Execute(BasketTeam _team)
    {
		if( BasketTeam.me == _team && BasketCourt.ball.isOut && m_bFirstTime )	
		{
			m_bFirstTime = false;
			CNetwork.getMessage<CMSGARBBallOut>().sendData(BasketCourt.ball.position, _team.cpuSend);
		}
	}
}       

/*
 * Reassigns a team's players when the ball goes out, unless the team's net flag is set. Attackers
 * send the player closest to the ball to restart play, one guard to a receiving spot and the rest
 * to offensive positions; defenders put the controlled player on the ball and the rest into
 * defensive positions. Execute does nothing.
 */
using UnityEngine;

public class TeamBallOut : State<BasketTeam>
{
    private static TeamBallOut m_instance = new TeamBallOut();
    public static TeamBallOut instance { get { return m_instance; } }
    
    public override void Enter(BasketTeam _team)
    {
		if( _team.net ) return;
		
		_team.fixedPositionsRegions();
        
        BasketPlayer closestPlayer = _team.calculateClosestPlayerToBall(false);
        if (_team.attacking == true)
        {
		    foreach (BasketPlayer player in _team.players)
		    {
                if (player == closestPlayer)
                {
                    player.stateMachine.changeState(PlayerGoToStartCB.instance, 1);
                }
                else if (closestPlayer.role == BasketPlayer.PlayerRole.PointGuard && player.role == BasketPlayer.PlayerRole.ShootingGuard)
				{
					// Reached when the closest player is the point guard, so the shooting guard
					// moves to receive; in the next branch the point guard receives when someone
					// else restarts.
					player.stateMachine.changeState(PlayerMoveToReceptionPosition.instance, 1);
				}
                else if (closestPlayer.role != BasketPlayer.PlayerRole.PointGuard && player.role == BasketPlayer.PlayerRole.PointGuard)
			    {
				    player.stateMachine.changeState(PlayerMoveToReceptionPosition.instance, 1);
			    }
			    else
			    {
				    player.stateMachine.changeState(PlayerMoveToOffensivePosition.instance, 1);
			    }
		    }
        }
        else
        {
		    foreach (BasketPlayer player in _team.players)
		    {
                if (player == _team.onControl)
                {
                    // A CPU-controlled defender chases the opponent; a human one gets direct
                    // defend control.
                    if (player.cpu)
                        player.stateMachine.changeState(PlayerChaseOpp.instance, 1);
                    else
                        player.stateMachine.changeState(PlayerControlDefend.instance, 1);
                }
			    else
			    {
				    player.stateMachine.changeState(PlayerMoveToDefensivePosition.instance, 1);
			    }
		    }
	    }
    }

    public override void Execute(BasketTeam _team)
    {
    }
}       

/*
 * Handles a throw-in: Enter only rearms the ball-out report, and Execute sends the closest
 * uncontrolled player after a lost ball and reports an out-of-bounds ball once per entry for the
 * local team.
 */
using UnityEngine;

public class TeamThrowIn : State<BasketTeam>
{
	private bool m_bFirstTime = true;
	
    private static TeamThrowIn m_instance = new TeamThrowIn();
    public static TeamThrowIn instance { get { return m_instance; } }

    public override void Enter(BasketTeam _team)
    {
		m_bFirstTime = true;
	}

	
    public override void Execute(BasketTeam _team)
    {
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

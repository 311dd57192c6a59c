/*
 * Lines a team up for the opening jump ball: players take tactic set (2, 0) positions mirrored by
 * direction and face the ball, then centres go to PlayerJumpBallWait and everyone else stops.
 */
using UnityEngine;

public class TeamPrepareToStart : State<BasketTeam>
{
    private static TeamPrepareToStart m_instance = new TeamPrepareToStart();
    public static TeamPrepareToStart instance { get { return m_instance; } }

    public override void Enter(BasketTeam _team)
    {
        Vector3[] positions = TacticLibrary.instance.get(2, 0);
        for (int i = 0; i < 5; ++i)
        {
            Vector3 pos = positions[i];
            pos.x *= _team.direction;
            // Current and tactic position get the same point.
            _team.players[i].position = _team.players[i].tacticPosition = pos;
            _team.players[i].lookAt(BasketCourt.ball.position2D, true, false);
        }

        foreach (BasketPlayer player in _team.players)
        {
            if (player.role != BasketPlayer.PlayerRole.Center)
            {
                player.stateMachine.changeState(PlayerStop.instance);
            }
            else
            {
                player.stateMachine.changeState(PlayerJumpBallWait.instance);
            }
        }
    }

    public override void Execute(BasketTeam _team)
    {
    }
}

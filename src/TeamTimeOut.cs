/*
 * Sends every player off court for a time-out: tactic set (2, 1) positions, mirrored by the team's
 * direction, become targets and each player enters PlayerGoOut.
 */
using UnityEngine;

public class TeamTimeOut : State<BasketTeam>
{
    private static TeamTimeOut m_instance = new TeamTimeOut();
    public static TeamTimeOut instance { get { return m_instance; } }
    
    public override void Enter(BasketTeam _team)
    {
        Vector3[] positions = TacticLibrary.instance.get(2, 1);
        for (int i = 0; i < 5; ++i)
        {
            Vector3 pos = positions[i];
            pos.x *= _team.direction;
            _team.players[i].target = pos;
            _team.players[i].stateMachine.changeState(PlayerGoOut.instance, 1);
        }
    }
}

/// <summary>
/// On Enter, marks the player's team as attacking and immediately hands the player to tutorial
/// control: PlayerControlAttackCBTutorial for the team BasketTeam.me, PlayerControlNeutroTutorial
/// for any other team.
/// </summary>
public class PlayerPickBallDoTutorial : PlayerPickBallDo 
{
	private static PlayerPickBallDoTutorial m_instance = new PlayerPickBallDoTutorial();
    public static new PlayerPickBallDoTutorial instance { get { return m_instance; } }

	public override void Enter(BasketPlayer player)
	{
        if (player.team == BasketTeam.me)
        {
            MatchManager.instance.attackingTeam = player.team;
			player.stateMachine.changeState(PlayerControlAttackCBTutorial.instance,2);
        }
        else
        {
            MatchManager.instance.attackingTeam = player.team;
            player.stateMachine.changeState(PlayerControlNeutroTutorial.instance,2);
        }
    }
}

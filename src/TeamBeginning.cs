/*
 * Sets up the opening scene: each of the team's first five players is lined up off court with a
 * target from tactic set (2, 0), given its own ball of a randomly chosen model and sent to chase
 * it, while opponents move to layer 31. Exit restores the opponents' layer and destroys every
 * player's ball, so it relies on each player's aux still holding the BasketBall added in Enter.
 */
using UnityEngine;

public class TeamBeginning : State<BasketTeam>
{
    public static BasketBall[] balls = new BasketBall[10];

    private static TeamBeginning m_instance = new TeamBeginning();
    public static TeamBeginning instance { get { return m_instance; } }
    
    public override void Enter(BasketTeam team)
    {
        BasketCourt.court.switchObjects = true;
        CameraManager.activeType = "BeginningCamera";

        Vector3[] positions = TacticLibrary.instance.get(2, 0);
        for (int i = 0; i < 5; ++i)
        {
            team.players[i].gameObject.SetActiveRecursively(true);
            team.players[i].stateMachine.enabled = true;
            team.players[i].enabled = true;
            Vector3 pos = positions[i];
            // Tactic positions are mirrored on x by the team's direction.
            pos.x *= (float)team.direction;
            team.players[i].target = pos;
            // Players start in a row one unit apart from x -16.17 at z -8.888.
            team.players[i].position = new Vector3((-16.17f) + i, 0.0f, -8.888f);
			
            team.players[i].lookAt(Vector3.zero, true, false);

			string ballModel = "BalonNormal";
			// Range(1, 4) yields 1 to 3, so each of the three models is picked about one time in
			// three.
			switch( UnityEngine.Random.Range(1,4) )
			{
				case 1: ballModel = "BalonRojo"; break;
				case 2: ballModel = "BalonTriColor"; break;
				default: ballModel="BalonNormal"; break;				
			}
				
			GameObject instantiatedGO = (GameObject) Object.Instantiate(StreamingDaemon.getPackFile("Props").Load(ballModel, typeof(GameObject)));
            // Each ball sits at 0.8 of the attacked basket's x, with its z set to its player's id.
            instantiatedGO.transform.position = new Vector3(team.attackBasket.position.x * 0.8f, 0.5f,
                                                            (float)team.players[i].id);
            instantiatedGO.name = "basketBall" + i;
            team.players[i].aux = instantiatedGO.AddComponent<BasketBall>();

            // The player's collider ignores collisions with its own ball.
            Physics.IgnoreCollision(team.players[i].collider, (team.players[i].aux as BasketBall).collider);
            team.players[i].stateMachine.changeState(BeginningPlayerChaseBall.instance);
        }

        foreach (BasketPlayer player in team.opponent.players)
        {
            TeamRenderer.setPlayerLayer(player.gameObject, 31);
        }
    }
    
    public override void Exit(BasketTeam team)
    {
        foreach (BasketPlayer player in team.opponent.players)
        {
            TeamRenderer.setPlayerLayer(player.gameObject, 0);
        }

        BasketCourt.court.switchObjects = false;
        foreach (BasketPlayer player in team.players)
        {
            Object.Destroy((player.aux as BasketBall).Blob);
            Object.Destroy((player.aux as BasketBall).gameObject);
        }
    }
}

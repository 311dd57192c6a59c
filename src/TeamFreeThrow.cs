/*
 * Places both teams for a free throw. For attackers, orderOffReboundPlayer keeps the controlled
 * shooter in the last slot and sorts the other four by descriptor value 6; for defenders,
 * orderDefReboundPlayer sorts all five by value 7. Enter gives each ranked slot a target and a
 * go-to state, with higher ranks taking the free-throw positions, and sets a 2 s timeout after
 * which OnTimeout places everyone on their targets. Exit clears the timeout.
 */
using UnityEngine;

public class TeamFreeThrow : State<BasketTeam>
{
    /// <summary>
    /// Slot-to-player-index map filled by the order methods; the singleton shares it, so it is only
    /// meaningful right after one of them runs.
    /// </summary>
    private int[] m_ids = new int[5];

    private static TeamFreeThrow m_instance = new TeamFreeThrow();
    public static TeamFreeThrow instance { get { return m_instance; } }
    
    public override void Enter(BasketTeam team)
    {          
        if (team.attacking == true)
        {
            orderOffReboundPlayer(team);
            // Attackers measure positions on side 1 - team.side: the top two rebounders take
            // free-throw spots 0 and 1 with aux 1, the next two region centres 8 and 42 with aux
            // 0.
            team.players[m_ids[0]].target = BasketCourt.court.getAttackFreeThrowPosition(0, 1 - team.side);
            team.players[m_ids[0]].stateMachine.changeState(PlayerGoToWaitFreeThrow.instance);
            team.players[m_ids[0]].aux = 1;

            team.players[m_ids[1]].target = BasketCourt.court.getAttackFreeThrowPosition(1, 1 - team.side);
            team.players[m_ids[1]].stateMachine.changeState(PlayerGoToWaitFreeThrow.instance);
            team.players[m_ids[1]].aux = 1;

            team.players[m_ids[2]].target = BasketCourt.court.getRegionCenter(8, 1 - team.side);
            team.players[m_ids[2]].stateMachine.changeState(PlayerGoToWaitFreeThrow.instance, 1);
            team.players[m_ids[2]].aux = 0;
            
            team.players[m_ids[3]].target = BasketCourt.court.getRegionCenter(42, 1 - team.side);
            team.players[m_ids[3]].stateMachine.changeState(PlayerGoToWaitFreeThrow.instance, 1);
            team.players[m_ids[3]].aux = 0;

            // The controlled player, kept in slot 4, becomes the shooter.
            team.players[m_ids[4]].target = BasketCourt.court.getFreeThrowShooterPos(1 - team.side);
            team.players[m_ids[4]].stateMachine.changeState(PlayerGoToControlFreeThrowCB.instance, 1);
            team.players[m_ids[4]].aux = 0;
        }
        else
        {
            orderDefReboundPlayer(team);
            // The best defensive rebounder takes control, the first defensive spot and aux 2.
            team.onControl = team.players[m_ids[0]];
            team.players[m_ids[0]].target = BasketCourt.court.getDefenseFreeThrowPosition(0, team.side);
            team.players[m_ids[0]].stateMachine.changeState(PlayerGoToControlWaitFreeThrow.instance, 1);
            team.players[m_ids[0]].aux = 2;
            
            team.players[m_ids[1]].target = BasketCourt.court.getDefenseFreeThrowPosition(1, team.side);
            team.players[m_ids[1]].stateMachine.changeState(PlayerGoToWaitFreeThrow.instance, 1);
            team.players[m_ids[1]].aux = 1;

            team.players[m_ids[2]].target = BasketCourt.court.getDefenseFreeThrowPosition(2, team.side);
            team.players[m_ids[2]].stateMachine.changeState(PlayerGoToWaitFreeThrow.instance, 1);
            team.players[m_ids[2]].aux = 0;
            
            team.players[m_ids[3]].target = BasketCourt.court.getRegionCenter(14, team.side);
            team.players[m_ids[3]].stateMachine.changeState(PlayerGoToWaitFreeThrow.instance, 1);
            team.players[m_ids[3]].aux = 0;
            
            team.players[m_ids[4]].target = BasketCourt.court.getRegionCenter(36, team.side);
            team.players[m_ids[4]].stateMachine.changeState(PlayerGoToWaitFreeThrow.instance, 1);
            team.players[m_ids[4]].aux = 0;
        }
		
		team.stateMachine.timeout = 2.0f;
    }

    public override void OnTimeout( BasketTeam team )
    {
		foreach( BasketPlayer player in team.players )
		{
			player.position = player.target;
		}
	}

    public override void Execute(BasketTeam team)
    {   
    }

    public override void Exit(BasketTeam team)
    {
		team.stateMachine.timeout = 0.0f;
    }

    /// <summary>
    /// Example: values [30, 70, 50, 90, 60] with player 2 in control give m_ids [0, 1, 3, 4, 2]
    /// before sorting and [3, 1, 4, 0, 2] after. If no player matches onControl, player 4 ends up
    /// in slot 4.
    /// </summary>
    public void orderOffReboundPlayer(BasketTeam team)
    {
        int[] t_values = new int[5];
        int aux1 = 0;

        for (int i = 0; i < 5; ++i)
        {
            if (team.onControl != team.players[i])
            {
                m_ids[aux1] = i;
                t_values[aux1] = team.players[i].descriptor.values[6];
                ++aux1;
            }
            else
            {
                m_ids[4] = i;
                t_values[4] = team.players[i].descriptor.values[6];
            }
        }

        // Exchange sort over slots 0 to 3 only, descending; equal values are not swapped.
        for (int i = 0; i < 3; ++i)
        {
            for (int j = i + 1; j < 4; ++j)
            {
                if (t_values[j] > t_values[i])
                {
                    int aux = t_values[j];
                    t_values[j] = t_values[i];
                    t_values[i] = aux;

                    aux = m_ids[j];
                    m_ids[j] = m_ids[i];
                    m_ids[i] = aux;
                }
            }
        }
    }

    //Orden de jugadores en defensa:
    //El que mejor atiende lo que pasa a su espalda.
    public void orderDefReboundPlayer(BasketTeam team)
    {
        int[] t_values = new int[5];
        
        // Starts from identity order, then the same exchange sort runs over all five slots.
        for (int i = 0; i < 5; ++i)
        {
            m_ids[i] = i;
            t_values[i] = team.players[i].descriptor.values[7];
        }

        for (int i = 0; i < 4; ++i)
        {
            for (int j = i+1; j < 5; ++j)
            {
                if (t_values[j] > t_values[i])
                {
                    int aux = t_values[j];
                    t_values[j] = t_values[i];
                    t_values[i] = aux;

                    aux = m_ids[j];
                    m_ids[j] = m_ids[i];
                    m_ids[i] = aux;
                }
            }
        }
    }
}       

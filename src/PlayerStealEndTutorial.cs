/*
 * Ends the tutorial steal once its animation stops, choosing the next state from who holds the
 * ball.
 */
using UnityEngine;

public class PlayerStealEndTutorial : PlayerStealEnd 
{
    private static PlayerStealEndTutorial m_instance = new PlayerStealEndTutorial();
    public static PlayerStealEndTutorial instance { get { return m_instance; } }

	public override void Execute( BasketPlayer player )
    {
        if ( m_anmState.enabled == false )
        {
	      	// A loose ball or an opponent's ball returns the player to tutorial neutral control; a
	      	// teammate's ball makes them wait.
	      	if( BasketCourt.ball.owner == null || BasketCourt.ball.owner.team != player.team ) player.stateMachine.changeState(PlayerControlNeutroTutorial.instance,1);
            else player.stateMachine.changeState(PlayerWait.instance,1);
        }
    }
}

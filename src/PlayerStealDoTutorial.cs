/*
 * Runs the tutorial steal follow-through: Enter plays the steal animation and puts the robbed
 * player into PlayerStealedTutorial, and Execute, once 0.24 s into the clip, moves the controlled
 * player on to PlayerStealEndTutorial, or to PlayerControlNeutroTutorial when the clip stops.
 */
using UnityEngine;
//-------------------------------------------------
public class PlayerStealDoTutorial : PlayerStealDo
{
	//-------------------------------------------------
    private static PlayerStealDoTutorial m_instance = new PlayerStealDoTutorial();
    public static PlayerStealDoTutorial instance { get { return m_instance; } }

	//-------------------------------------------------
    public override void Enter( BasketPlayer player )
    {
		MyDebug.Log("PlayerStealDoTutorial::Enter");
		
        player.moveMode=true;
        m_animState = player.Play("DefRobo");
		
		if( m_stealed != null ) m_stealed.stateMachine.changeState( PlayerStealedTutorial.instance,2 );
		
		// Armed on each entry so the 0.24 s check in Execute acts only once.
		m_waitSteal=true;
    }
	
	//-------------------------------------------------
    public override void Execute( BasketPlayer player )
    {
        if ( m_animState.enabled == false )
        {
            player.stateMachine.endState(PlayerControlNeutroTutorial.instance);
        }
        else
        {
            float time = 0.24f;
            if ( m_animState.time > time && m_waitSteal )
            {
                m_waitSteal = false;
				if( player == player.team.onControl )
				{
					player.stateMachine.endState( PlayerStealEndTutorial.instance );
				}
            }
        }        
	}
}

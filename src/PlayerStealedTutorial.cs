/*
 * Keeps the robbed tutorial player in the stolen reaction until the clip stops or reaches its
 * length, then returns them to tutorial neutral control.
 */
using UnityEngine;
//-------------------------------------------------
public class PlayerStealedTutorial : PlayerStealed
{
	//-------------------------------------------------
    private static PlayerStealedTutorial m_instance = new PlayerStealedTutorial();
    public static PlayerStealedTutorial instance { get { return m_instance; } }

	//-------------------------------------------------
    public override void Execute( BasketPlayer player )
    {
        if ( m_animState.enabled == false || m_animState.time >= m_animState.length )
        {
            player.stateMachine.endState(PlayerControlNeutroTutorial.instance);
        }
    }
}

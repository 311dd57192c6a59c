/// <summary>
/// Tutorial hooked push: Execute waits for the inherited clip to stop, then switches the player to
/// PlayerControlHookedCBTutorial, configured by setParam with that same player.
/// </summary>
[NetState(PlayerStates.None)]
public class PlayerPushHookedCBTutorial : PlayerPushHookedCB 
{
	private static new PlayerPushHookedCBTutorial m_instance = new PlayerPushHookedCBTutorial();
	public static PlayerPushHookedCBTutorial instance{ get { return m_instance; } }
	//_________________________________________________
	//...............................................
	public override void Execute(BasketPlayer player)
    {

        if (!m_animState.enabled )
        {
            player.stateMachine.changeState(PlayerControlHookedCBTutorial.instance.setParam(player), 0);
        }
    }

}

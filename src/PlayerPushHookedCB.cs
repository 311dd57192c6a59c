using UnityEngine;

/// <summary>
/// The player has been pushed and can only move slowly while the reaction animation plays.
/// </summary>
[NetState(PlayerStates.PushHookedCB)]
/**
 * PlayerPushHookedCB: hemos sido empujados, golpeados y eso minimiza la capacidad de reacción.
 * Solo podemos movernos despacio y con una animación 
 */
public class PlayerPushHookedCB : State<BasketPlayer> {
	int m_param;
	protected AnimationState m_animState;
	//This is a singleton
	static PlayerPushHookedCB m_instance = new PlayerPushHookedCB();
	public static PlayerPushHookedCB instance {
		get {
			return m_instance;
		}
	}
	
	public override bool netOverride{
		get{ return true; }
	}
	
	public override int getParam(BasketPlayer player){
		return m_param;
	}
	
	/// <summary>
	/// The parameter picks the animation: 0 plays the push, 1 the right-side reaction, and any
	/// other value the left-side one. It is stored on the shared singleton, so it must be set right
	/// before each change to this state.
	/// </summary>
	public override State<BasketPlayer> setParam(BasketPlayer player, int _param){
		m_param = _param;
		return this;
	}
	
	public override void Enter (BasketPlayer player)
	{
		m_animState = player.Play(m_param==0?"DefEspaldasEmpujaCB":m_param==1?"DefEspaldasDerCB":"DefEspaldasIzqCB");
	}
	
	public override void Execute (BasketPlayer player)
	{
		// Control returns to the hooked state with parameter 0 once the reaction animation stops
		// playing.
		if(!m_animState.enabled){
			player.stateMachine.changeState(PlayerControlHookedCB.instance.setParam(player,0));
		}
	}
}

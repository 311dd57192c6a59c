/// <summary>
/// Tutorial spin: when the inherited clip stops or its time reaches the clip length, the player is
/// ended into PlayerControlAttackCBTutorial; until then Execute does nothing else.
/// </summary>
[NetState(PlayerStates.None)]
public class PlayerSpinTutorial : PlayerSpin 
{
    private static new PlayerSpinTutorial m_instance = new PlayerSpinTutorial();
    public static new PlayerSpinTutorial instance { get { return m_instance; } }
    //_________________________________________________
    //...............................................
    public override void Execute(BasketPlayer _player)
    {
        if (!m_animState.enabled || m_animState.time >= m_animState.length)
        {
            _player.stateMachine.endState(PlayerControlAttackCBTutorial.instance);
            return;
        }
    }
}

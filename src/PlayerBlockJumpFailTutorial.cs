/// <summary>
/// Tutorial version of a failed block jump: Enter plays the non-looping Tapon clip, and once it is
/// missing or finished Execute routes the player onward. A controlled CPU player goes to
/// PlayerChaseOpp, a controlled human to PlayerControlDefendTutorial, and any other player to
/// PlayerWait.
/// </summary>
[NetState(PlayerStates.None)]
public class PlayerBlockJumpFailTutorial : PlayerBlockJumpFail 
{
    private static new PlayerBlockJumpFailTutorial m_instance = new PlayerBlockJumpFailTutorial();
	public static PlayerBlockJumpFailTutorial instance{ get { return m_instance; } }
    //---------------------------------------------------
    public override void Enter(BasketPlayer _player)
    {
        m_animState = _player.Play("Tapon", false);
    }
    //---------------------------------------------------
    public override void Execute(BasketPlayer _player)
    {
        // A null clip counts as finished.
        if (m_animState == null || !m_animState.enabled )
        {
            if (_player.onControl)
            {
                if (_player.cpu)
                {
                    _player.stateMachine.endState(PlayerChaseOpp.instance);
                }
                else
                {
                    _player.stateMachine.endState(PlayerControlDefendTutorial.instance);
                }
            }
            else
            {
                _player.stateMachine.endState(PlayerWait.instance);
            }
        }
    }
}

/// <summary>
/// Sets the three defensive tutorial action flags, A, B and D, together to the given value.
/// </summary>
public static class PLAYERS_DEFENSIVE_ACTIONS
{
    public static void SetPlayerDefensiveActions(bool _value)
    {
		PlayerControlDefendTutorial.m_bActiveActionA = _value;	//Block
        PlayerControlDefendTutorial.m_bActiveActionB = _value;  //Pick&Roll
        PlayerControlDefendTutorial.m_bActiveActionD = _value;  //CHANGE
    }
}

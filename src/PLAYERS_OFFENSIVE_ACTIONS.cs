/*
 * Sets all eight offensive action and shot permission flags on the attack controller to one value,
 * so callers turn them on or off in a single call.
 */
using UnityEngine;

public static class PLAYERS_OFFENSIVE_ACTIONS {

	public static void SetPlayerOffensiveActions(bool _value)
	{
		PlayerControlAttackCB.m_bActiveActionA = _value;
		PlayerControlAttackCB.m_bActiveActionB = _value;
		PlayerControlAttackCB.m_bActiveSprint = _value;
		PlayerControlAttackCB.m_bActiveDunk = _value;
		PlayerControlAttackCB.m_bActiveLayout = _value;
		PlayerControlAttackCB.m_bActivePenetration = _value;
		PlayerControlAttackCB.m_b2PAllowed = _value;
		PlayerControlAttackCB.m_b3PAllowed = _value;
	}
}

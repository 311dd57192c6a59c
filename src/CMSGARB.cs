/// <summary>
/// Match arbiter message ids. They share the id space of every [NetMessage] class, so they sit in a
/// free block (1220-1240) of the 1200s, clear of 1205 and 1210-1214 and 1298.
/// </summary>
public enum CMSGARB : ushort
{
	BEGIN_GAME = 1220,
	BLOCK_JUMP,
	CHANGE_STATE,
	COURT_BACK,
	DRIBLING,
	END_POSESION,
	FREE_THROW,
	GET_BALL,
	JUMP_HIT_BALL,
	MODIFY,
	PASS,
	PICK_BALL,
	REBOUND,
	RECEIVE_PASS,
	RESTART,
	SCORE,
	SHOT,
	SHOTFT,
	SHOT_JUMP,
	STATISTICS,
	TAP
}

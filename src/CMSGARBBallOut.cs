/*
 * Message 1211 carries a ball position, a game state and a loose-ball team. Receiving it clears
 * MatchManager.waitResp and passes the team and position to MatchManager.instance.onBallOut.
 */
using UnityEngine;

[NetMessage(1211)]
public class CMSGARBBallOut : CMSGBase {
	public Vector3 m_ballPos = Vector3.zero;
	public byte m_gameState;
	public byte m_looseBallTeam;

	public CMSGARBBallOut() : base() {
	}

	public override void process(CNetwork _net) {
		MyDebug.LogWarning("RECIBO: CMSGARBBALLOUT gameState "+m_gameState+" looseBallTeam "+m_looseBallTeam);
		MatchManager.waitResp = false;

		MatchManager.instance.onBallOut( m_looseBallTeam, m_ballPos ); 
	}

	/// <summary>
	/// Only the position is set here; the two byte fields keep whatever this shared instance last
	/// held. When offline, process runs locally instead of sending.
	/// </summary>
	public void sendData(Vector3 ballPosition,bool cpu) {
		m_ballPos = ballPosition;

		MyDebug.LogWarning("ENVIO: CMSGARBBALLOUT ");
		if (CNetwork.connected)
			send(cpu);
		else {
			process(CNetwork.instance);
		}
	}
}

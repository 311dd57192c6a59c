/*
 * Resolves a rebound. sendData sets waitResp, stores the ball position and direction with
 * rebounder 0, and sends with the given cpu flag; offline it sets the rebounder to 0xFF and
 * processes locally. process clears waitResp, then either gives the rebound to a player or hits
 * the ball freely.
 */
using UnityEngine;

[NetMessage((ushort)CMSGARB.REBOUND)]
public class CMSGARBRebound : CMSGBase
{
    public byte m_rebounder;
    public byte m_teamType;   // BasketTeam.TeamTypes,
    public Vector3 m_ball_pos;
    public Vector3 m_ball_dir;
    public float m_max_dist;

    public CMSGARBRebound() { }

    public override void process(CNetwork _net)
    {      
        MyDebug.LogWarning("RECIBE: CMSGARBRebound m_rebounder " + m_rebounder + " BallPos(" + m_ball_pos + ") Speed(" + m_ball_dir + ")");

        MatchManager.waitResp = false;

        // Values below 10 are treated as a player id. That player gets the rebound, replaces any
        // other team member under control, who drops to PlayerWait, and enters PlayerRebound.
        if (m_rebounder < 10)
        {
            BasketPlayer rebounder = MatchManager.instance.getPlayerByID(m_rebounder);
            BasketCourt.ball.doRebound( rebounder.position);
            if (rebounder.team.onControl != null && rebounder.team.onControl != rebounder)
                {
                    rebounder.team.onControl.stateMachine.changeState(PlayerWait.instance, 0);
                }
            rebounder.team.onControl = rebounder;
            rebounder.stateMachine.changeState(PlayerRebound.instance, 2);
        }
        else      
        {
            BasketCourt.ball.doHit( m_ball_pos, m_ball_dir);			
			
			// After a free ball hit, teams return to TeamPlay only during MatchPlay or
			// MatchFreeThrow, and the opponent only when it is not net-controlled.
			if( 	MatchManager.instance.stateMachine.current == MatchPlay.instance || 
					MatchManager.instance.stateMachine.current == MatchFreeThrow.instance )
			{
				BasketTeam.me.stateMachine.changeState(TeamPlay.instance, 0);					
				if(!BasketTeam.you.net)
					BasketTeam.you.stateMachine.changeState(TeamPlay.instance, 0);
			}

        }
    }

    public void sendData(Vector3 ballPos, Vector3 ballDir, bool cpu)
    {
        MatchManager.waitResp = true;
        m_rebounder = 0;
        m_teamType = (byte)0;
		m_ball_pos = ballPos;
        m_ball_dir = ballDir;        
        m_max_dist = 4;
        MyDebug.LogWarning("ENVIA: CMSGARBRebound m_rebounder " + m_rebounder + " BallPos(" + m_ball_pos + ") Speed(" + m_ball_dir + ")");


        if (CNetwork.connected)
            send(cpu);
        else
        {
            m_rebounder = 0xFF;     //No la salva nadie
            process(CNetwork.instance);
        }
        
    }   
}

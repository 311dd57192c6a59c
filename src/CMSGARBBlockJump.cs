/*
 * Synchronises a block jump. sendData fills the blocker, a position and a direction toward the
 * ball owner, then either sends it or, offline, runs process locally with an unblocked result.
 */
using UnityEngine;

[NetMessage((ushort)CMSGARB.BLOCK_JUMP)]
public class CMSGARBBlockJump : CMSGBase
{
    public byte m_blocker;
    public byte m_success;
    public Vector3 m_ballPos;
    public Vector3 m_ballSpeed;
    public ushort m_effect;
    public byte m_affected;

    public CMSGARBBlockJump() {    
	}

    public override void process(CNetwork _net)
    {
        MyDebug.LogWarning("RECIBE: CMSGARBBlockJump " + m_blocker + " m_receiver " + m_success + " m_ballPos " + m_ballPos + " m_ballSpeed " + m_ballSpeed);
        
        BasketPlayer blocker = MatchManager.instance.getPlayerByID(m_blocker);
        // A non-zero effect plays with a one-element zero array when m_affected is 0, or targets
        // the blocker's descriptor id when it is 1.
        if (m_effect != 0)
        {
            if (m_affected == 0)
                effectManager.doEffect(0, m_effect, new int[1]);
            else if (m_affected == 1 && blocker != null)
                effectManager.doEffect(0, m_effect, new int[] { blocker.descriptor.id });
        }
        // 255 selects the failed branch; any other value, including the 252 set offline, runs
        // PlayerBlockJumpDo.
        if (m_success == 255)
            blocker.stateMachine.changeState(PlayerBlockJump.instance.sendMessage(false), 0);
        else
            blocker.stateMachine.changeState(PlayerBlockJumpDo.instance, 2);
    }
    
    public void sendData(byte _player, Vector3 _position)
    { 
        m_blocker = _player;
		m_ballPos = _position;
		// This is the unit direction from the blocker to the current ball owner; offline it is
		// scaled to length 6.
		m_ballSpeed = (BasketCourt.ball.owner.position - MatchManager.instance.getPlayerByID(m_blocker).position).normalized;
		MyDebug.LogWarning("ENVIA: CMSGARBBlockJump " + m_blocker + " BlockerPos(" + m_ballPos + ")" );
        if (CNetwork.connected)
            send(MatchManager.instance.getPlayerByID(m_blocker).cpuSend);
        else
        {
            m_success = 252;
			m_ballSpeed *= 6;
            process(CNetwork.instance);
        }
    }
}

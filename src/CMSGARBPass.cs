/*
 * Resolves a pass. sendData sets waitResp and sends through the passer's cpuSend flag, or offline
 * forces success and runs process locally. process clears waitResp and puts a net-controlled
 * passer into PlayerMakePass with the receiver and the success flag. For a local passer only a
 * failed pass has an effect: it frees the ball and puts the receiver into PlayerWaitLost.
 */
using UnityEngine;

[NetMessage((ushort)CMSGARB.PASS)]
public class CMSGARBPass : CMSGBase
{
    public byte m_sender;
    public byte m_receiver;
    public byte m_passType;
    public byte m_success;

    public CMSGARBPass() { }

    public override void process(CNetwork _net)
    {
		MyDebug.LogWarning("RECIBE: CMSGARBPass m_sender " + m_sender + " m_recibe " + m_receiver 
							+ " m_success " + m_success );
		
        MatchManager.waitResp = false;
        BasketPlayer passer = MatchManager.instance.getPlayerByID(m_sender);
        BasketPlayer reciver = MatchManager.instance.getPlayerByID(m_receiver);
        if (passer.net)
        {
            passer.stateMachine.changeState(PlayerMakePass.instance.setValues(reciver, m_success == 1), 0);
        }
        else
        {   //Lo que hace el cpu
			if (m_success == 0) 
			{   //Si la pelota la tiene el jugador entonces aplica el efecto
				// If the receiver already holds the ball, its velocity is multiplied by 1.5 before
				// it is freed.
				if (reciver.haveBall)
				{
					BasketCourt.ball.rigidbody.velocity *= 1.5f;
					BasketCourt.ball.stateMachine.changeState(BallFree.instance, 0);
				}
				MyDebug.Log("Pone a recebiber en PlayerWaitLost.instance " + reciver.name);	
				BasketCourt.ball.stateMachine.changeState(BallFree.instance, 0);
                reciver.stateMachine.changeState(PlayerWaitLost.instance, 1);			
			}	
        }
    }

    public void sendData(byte _sender, byte _receiver)
    {
		MatchManager.waitResp = true;
		m_sender = _sender;
		m_receiver = _receiver;
		
		// m_success is logged before it is set, so it shows the value left from any earlier use of
		// this instance.
		MyDebug.LogWarning("ENVIA: CMSGARBPass m_sender " + m_sender + " m_recibe " + m_receiver 
							+ " m_success " + m_success );
        
        if (CNetwork.connected)
            send(MatchManager.instance.getPlayerByID(m_sender).cpuSend);
        else
        {
            // En locales la recibe siempre
            m_success = 1;
            process(CNetwork.instance);
        }    
    }
}

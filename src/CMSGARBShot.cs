/*
 * Resolves a shot and shares its outcome through static fields read elsewhere: m_puntos, useBoard
 * and m_staticForceY. sendData sets waitResp and encodes the penalty as points, then sends through
 * the shooter's cpuSend flag or, offline, zeroes the points and processes locally. process clears
 * waitResp and applies board use, marking the basket tapped on zero points. It then replays the
 * shot animation for a net-controlled shooter and plays any effects.
 */
using UnityEngine;

[NetMessage((ushort)CMSGARB.SHOT)]
public class CMSGARBShot : CMSGBase
{
    public static byte m_puntos = 2;
    public byte m_shoter;
    public byte m_points;
    public byte m_shotType;
    public byte m_board;             //0: No tab  1:Tab
    public sbyte m_forceY;
    public ushort m_effectBola;
    public ushort m_effect;
    public byte m_affected;
    public static bool useBoard;
    public static float m_staticForceY;

    public CMSGARBShot() { }

    public override void process(CNetwork _net)
    {
        MyDebug.LogWarning("RECIBE: CMSGARBShot " + m_shoter + " m_penalty_points " + m_points + " forceY " + m_forceY);
        MatchManager.waitResp = false;
        useBoard = m_board == 1 ? true : false;
        BasketPlayer player = MatchManager.instance.getPlayerByID(m_shoter);
        //sale el aro
        m_staticForceY = 0;
        // Zero points means the ball comes off the rim: the vertical force is applied now if the
        // ball is in BallShot, otherwise it is kept in m_staticForceY for later.
        if (m_points == 0)
        {
			m_puntos = 0;
			if(BasketCourt.ball.stateMachine.current == BallShot.instance)
            	BasketCourt.ball.GetComponent<Rigidbody>().AddForce(new Vector3(0, m_forceY, 0));
            else
				m_staticForceY = m_forceY;

			player.team.attackBasket.setTap(true);
        }
        else
		{
			player.team.attackBasket.setTap(false);
			m_puntos = m_points;
		}
        if (player.net)
        {
            // Shot types other than 0, 1 and 2 leave the state unchanged.
            switch (m_shotType)  //0 Normal 1 Fadeaway 2Hook
            {
                case 0: player.stateMachine.changeState(PlayerShot.instance, 1);
                    break;
			case 1: player.stateMachine.changeState(PlayerFadeAway.instance, 1);
                    break;
                    
			case 2: player.stateMachine.changeState(PlayerHook.instance, 1);
                    break;
            }
        }
        if (m_effectBola != 0)
            effectManager.doEffect(0, m_effectBola, new int[1]);
        if (m_effect != 0)
            effectManager.doEffect(0, m_effect, new int[] { player.descriptor.id });
    }

    public void sendData(byte _shoter, float _penalty, byte _shotType = 0)
    {        
		MatchManager.waitResp = true;
        m_shoter = _shoter;
        // The penalty is scaled by 20 and truncated, so 0.1 gives 2 and 0.16 gives 3.
        m_points = (byte)(_penalty * 20f);
        m_shotType = _shotType;
        MyDebug.LogWarning("ENVIA: CMSGARBShot " + m_shoter + " m_penalty_points " + m_points);

        if (CNetwork.connected)
            send(MatchManager.instance.getPlayerByID(_shoter).cpuSend);
        else
        {
            m_points = 0;//CHAPUZA PARA QUE FUNCIONEN LOS JUGADORES LOCAL
            process(CNetwork.instance);
        }
    }
}

/*
 * Reports a score. process passes the team and points to MatchManager.onScore, while sendData
 * sends with the cpu flag or, offline, sets 2 points and processes locally.
 */
using UnityEngine;

[NetMessage((ushort)CMSGARB.SCORE)]
public class CMSGARBScore: CMSGBase
{
    public byte m_points;
    public byte m_teamScore;
    public byte m_remainingFT;
    public CMSGARBScore() { }

    public override void process(CNetwork _net)
    {
        MyDebug.LogWarning("RECIBE: CMSGARBScore " + m_points + " m_teamScore " + m_teamScore);
        MatchManager.instance.onScore(m_teamScore,m_points);
    }

    public void sendData(bool cpu)
    {
        MyDebug.LogWarning("ENVIA: CMSGARBScore " + cpu);

        if (CNetwork.connected)
            send(cpu);
        else
        {
            // Offline, m_teamScore keeps whatever value the instance already held.
            m_points = 2; //CHAPUZA SE LE PASA UN VALOR
            process(CNetwork.instance);
        }
    }
}

/*
 * Measures latency. doPing sends a ping stamped with the current time at most once every five
 * seconds. When a ping message is processed, the time elapsed since its m_time is folded into a
 * smoothed m_ping.
 */
using UnityEngine;

[NetMessage(102)]
public class CMSGPing : CMSGBase 
{
	public float m_time;
	public static float m_nextPing;

	public CMSGPing (){}
	public static float m_ping = 0;
	public override void process(CNetwork _net)
	{
		float seconds = Time.realtimeSinceStartup - m_time;
		if(m_ping == 0)
		{
			m_ping = seconds;
		}else{
			// Weights 80% old and 20% new, so an old 0.1 and a new 0.2 give 0.12; the first sample
			// is taken as is.
			m_ping = m_ping * 0.8f + seconds * 0.2f;
		}
	}
	public void sendValues()
	{
		m_time = Time.realtimeSinceStartup;
		send();
	}
	public static void doPing()
	{
		if(UnityEngine.Time.realtimeSinceStartup > m_nextPing)
		{
			float pingPeriod = 5.0f;
			m_nextPing = UnityEngine.Time.realtimeSinceStartup + pingPeriod;
			CNetwork.getMessage<CMSGPing>().sendValues();
		}
	}
}

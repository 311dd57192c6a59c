/*
 * Message 1404 starts a time-out for the given team: it clears MatchManager's wait flag, sets game
 * speed to 0.9 and then notifies MatchManager.
 */
using UnityEngine;

[NetMessage(1404)]
public class CMSGMNGStartTimeOut : CMSGBase 
{
	public byte m_team;
	
	public CMSGMNGStartTimeOut (){}
	public override void process(CNetwork _net)
	{
		MyDebug.LogWarning("RECIBE: CMSGMNGStartTimeOut");
		MatchManager.waitResp = false;
		Time.timeScale = 0.9f;
		MatchManager.instance.onStartTimeOut(m_team);
	}
}

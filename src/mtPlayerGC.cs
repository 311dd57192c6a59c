/*
 * Extends the player card for the match view: after the base update, it sets the fatigue gauge and
 * foul display and hides the three applied-card slots. Fatigue is rounded, capped at 9 and shown
 * inverted, so 2.6 gives frame 6. An out-of-range index is caught and logged.
 */
using System;
using UnityEngine;

public class mtPlayerGC : playerGC
{
	public mtPlayerGC()
	{
	}
	
	protected override void onUserValueChange(object _old, object _new)
	{
		base.onUserValueChange(_old, _new);
		int pid = (int)_new;
		try
		{
			teamDescriptor.playerDescriptor ply = Stats.currentTeam.players[pid];
			int fatiga = Mathf.RoundToInt(ply.fatige);
			if( fatiga > 9)
			{
				fatiga = 9;
			}
			getChildByName("mcFatiga").gotoAndStop(9-fatiga);
			getChildByName("faltas").userValue = ply.faltas;
			getChildByName("mcCartaAplicada0").visible = false;
			getChildByName("mcCartaAplicada1").visible = false; 
			getChildByName("mcCartaAplicada2").visible = false;
		}
		catch (Exception)
		{
			MyDebug.LogError ("playerID("+pid+") fuera de rango.");
		}
	}
}

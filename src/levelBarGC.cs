/*
 * Scales the bar horizontally by progress within the current level. If the level spans 1000 to
 * 2000 experience, 1500 gives a scale of 0.5; the float span forces real division.
 */
using UnityEngine;

public class levelBarGC : newSprite
{
	public levelBarGC()
	{
	}
	
	protected override void onUserValueChange(object _old, object _new)
	{
		int exp = (int)_new;
		int level = Utils.levelByExp(exp);
		int minLevel = Utils.minimaExperiencia(level);
		int maxLevel = Utils.maximaExperiencia(level);
		float expTotal = maxLevel - minLevel;
		int ExperienciaActual = exp - minLevel;
		float porcentual = ExperienciaActual/expTotal;

		transform.localScale = new Vector3(porcentual,1,1);
	}
	public void onFrame0()
	{
		transform.localScale = Vector3.one;
	}
}

/*
 * Card tooltip that passes its value to "mcCarta" and shows only while that value is non-null.
 */
using UnityEngine;
public class tooltipCartaGC : newSprite
{
	public void onFrame0()
	{
		visible = false;
	}

	protected override void onUserValueChange(object _old, object _new)
	{
		getChildByName("mcCarta").userValue = _new;
		if (_new != null)
		{
			visible = true;
		}
		else
		{
			visible = false;
		}
	}
}

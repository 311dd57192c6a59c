/*
 * Talent tooltip. A non-null id sets the type frame, fills the title and description in upper case
 * from tables 32 and 33, and shows the tooltip. A null id hides it.
 */
using System;
public class tooltipTalentoGC : newSprite
{
	public void onFrame0()
	{
		visible = false;
	}

	protected override void onUserValueChange(object _old, object _new)
	{
		if (_new != null)
		{
			talentDescriptor? byID = talentDescriptor.getByID((int)_new);
			if (byID.HasValue)
			{
				// A tipo of 1 selects frame 1 and any other tipo selects frame 0. An unknown id
				// leaves the frame as it was.
				getChildByName("mcTipo").gotoAndStop((byID.Value.tipo != 1) ? 0 : 1);
			}
			getChildByName("txtTitulo").text = newLocalization.getTextByID(32, (int)_new).ToUpper();
			getChildByName("txtDescripcion").text = newLocalization.getTextByID(33, (int)_new).ToUpper();
			visible = true;
		}
		else
		{
			visible = false;
		}
	}
}

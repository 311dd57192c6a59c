/*
 * Shows the enlarged view of the card whose ID is the user value. Title, description, summary,
 * duration, type letter, colour frame and artwork all come from the card descriptor and
 * localization. A null value or an unknown ID hides it, and only nonzero unknown IDs are logged.
 */
using System;
using UnityEngine;

public class bigCardGC : newSprite
{
	public bigCardGC()
	{
	}
	public void onFrame0()
	{
		visible = false;
	}
	
	protected override void onUserValueChange(object _old, object _new)
	{
		if(_new != null)
		{
			Nullable<cardDescriptor> cd = cardDescriptor.getByID((int)_new);
			if( cd != null)
			{
				visible = true;
				cardDescriptor info = cd.Value;
				getChildByName("txtTitulo").text = newLocalization.getTextByID(22,info.image).ToUpper();
				getChildByName("txtDescripcion").text = newLocalization.getTextByID(23,(int)_new);
				newCharacter resumen = getChildByName("mcResumen");
				// A summary made of a single space counts as empty and hides mcResumen.
				if(info.resume.Length > 0 && info.resume != " ")
				{
					resumen.visible = true;
					(resumen as newSprite).getChildByName("txtPorcentaje").text = info.resume;
				}
				else
				{
					resumen.visible = false;
				}
				resumen = getChildByName("mcDuracion");
				// Zero quarters hides the whole duration box. Otherwise, type 0 shows the quarter
				// counter on frame quarters-1 (2 quarters shows frame 1), and type 1 shows the
				// seconds followed by a quote mark.
				if(info.quarters != 0)
				{
					resumen.visible = true;
					resumen = resumen.getChildByName("mcCuartos");
					if(info.type == 0)
					{
						resumen.visible = true;
						resumen.gotoAndStop(info.quarters -1);
					}
					else
					{
						resumen.visible = false;
					}
					resumen = getChildByName("mcDuracion.txtSegundos");
					if(info.type == 1)
					{
						resumen.visible = true;
						resumen.text = info.duration + "\"";
					}
					else
					{
						resumen.visible = false;
					}
				}
				else
				{
					resumen.visible = false;
				}
				
				// Type 0 shows P, type 1 shows A, and any other type shows M.
				getChildByName("mcLetra.txtLetra").text = info.type == 0 ? "P" : (info.type == 1 ? "A" : "M") ;
				
				// Type 2 uses colour frame 0; other types use power+1, so power 0 gives frame 1.
				if( cd.Value.type == 2)
				{
					(getChildByName("color") as newSprite).gotoAndStop(0);
				}
				else
				{
					(getChildByName("color") as newSprite).gotoAndStop(cd.Value.power + 1);
				}
				getChildByName("imagen").texture = StreamingDaemon.getPackFile("Cartas").Load("FCarta" + cd.Value.image, typeof(Texture2D)) as Texture2D;
			}
			else
			{
				if ((int)_new !=0)
				{
					MyDebug.Log (">>> No reconozco la carta con id " + _new);
				}
				visible = false;
			}
		}
		else
		{
			visible = false;
		}
	}
}

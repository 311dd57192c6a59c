/*
 * Small card icon driven by a card ID user value; a negative ID shows the same card but disabled.
 * It takes the colour frame and artwork from the card descriptor, records the power and whether
 * the card is type 1, and routes tooltip show and hide to tooltipsGC.
 */
using System;
using UnityEngine;

public class cardGC : newSprite
{
	private bool m_isActive;
	private int m_power;
	
	public bool isActive
	{
		get
		{
			return m_isActive;
		}
	}
	
	public int getPower
	{
		get
		{
			return m_power;
		}
	}
	
	public cardGC()
	{
	}
	
	public void onFrame0()
	{
		(getChildByName("color") as newSprite).gotoAndStop(0);			
		visible = false;
		onShowToolTip = delegate( newCharacter _this )
		{
			if( tooltipsGC.instance != null)
			{
				tooltipsGC.instance.source = this;
			}
		}; 
		onHideToolTip = delegate( newCharacter _this )
		{
			if( tooltipsGC.instance != null)
			{
				tooltipsGC.instance.source = null;
			}
		}; 
	}
	
	protected override void onUserValueChange(object _old, object _new)
	{
		int cardID = (int)_new;
		// The sign only controls enable, so -7 and 7 both look up card 7.
		Nullable<cardDescriptor> cd = cardDescriptor.getByID(cardID < 0 ? -cardID : cardID);
		if( cd != null)
		{
			// Type 2 cards keep colour frame 0 and leave m_power and m_isActive as they were from
			// any previous card.
			if( cd.Value.type == 2)
			{
				(getChildByName("color") as newSprite).gotoAndStop(0);
			}
			else
			{
				(getChildByName("color") as newSprite).gotoAndStop(cd.Value.power + 1);
				m_power = cd.Value.power;
				m_isActive = cd.Value.type == 1;
			}
			(getChildByName("imagen") as newSprite).texture=StreamingDaemon.getPackFile("Cartas").Load("ICarta" + cd.Value.image, typeof(Texture2D)) as Texture2D;
			visible = true;

			enable = cardID > 0;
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
}

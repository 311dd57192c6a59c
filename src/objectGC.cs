/*
 * Item icon driven by a cloth ID. The descriptor type picks the texture pack and name, a stack
 * marker shows for limited-use items, and tooltip hover passes this icon and its use count to
 * tooltipsGC. A null or unknown ID clears the texture and hides the marker.
 */
using System;
using UnityEngine;

public class objectGC : newSprite
{
	private newSprite mc_pila;
	/// <summary>
	/// Starts at -1; inUseGC assigns each slot the player's use count for that item.
	/// </summary>
	private int m_forceUses = -1;
	
	public int forceUses
	{
		get
		{
			return m_forceUses;
		}
		set
		{
			m_forceUses = value;
		}
	}
	
	public objectGC()
	{
	}
	
	public void onFrame0()
	{
		onShowToolTip = delegate( newCharacter _this )
		{
			if( tooltipsGC.instance != null)
			{
				tooltipsGC.forceUses = m_forceUses;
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
		mc_pila = getChildByName("mcPila") as newSprite;
		if(mc_pila != null)
		{
			mc_pila.visible = false;
		}
	}
	
	protected override void onUserValueChange(object _old, object _new)
	{
		if(_new != null)
		{

			Nullable<clothDescriptor> cd = clothDescriptor.getByID((int)_new);
			if( cd != null)
			{
				// Types other than 0 to 3 leave the previous texture in place.
				switch(cd.Value.type)
				{
					case 0:
					{
						texture = StreamingDaemon.getPackFile("Tattoes").Load("Itattoo" + cd.Value.texture, typeof(Texture2D)) as Texture2D;
						break;
					}
					case 1:
					{
						// Model 2 with texture 5 loads IShoes2_5.
						texture = StreamingDaemon.getPackFile("Shoes").Load("IShoes" + cd.Value.model + "_" + cd.Value.texture, typeof(Texture2D)) as Texture2D;
						break;
					}
					case 2:
					{
						texture = StreamingDaemon.getPackFile("Wristbands").Load("Iwristband" + cd.Value.model + "_" + cd.Value.texture, typeof(Texture2D)) as Texture2D;
						break;
					}
					case 3:
					{
						texture = StreamingDaemon.getPackFile("Armbands").Load("Iarmband" + cd.Value.model + "_" + cd.Value.texture, typeof(Texture2D)) as Texture2D;
						break;
					}
				}
				if( mc_pila != null)
				{
					// The marker shows only for items with a use limit (usos not -1), and never
					// when this icon sits inside mcToolTipObjeto.
					if(cd.Value.usos != -1 && parent.name != "mcToolTipObjeto")
					{
						mc_pila.visible = true;
					}
					else{
						mc_pila.visible = false;
					}
				}
			}
			else
			{
				if ((int)_new !=0)
				{
					MyDebug.Log (">>> No reconozco el objeto con id " + _new);
				}
				texture = null;
				if( mc_pila != null)
				{
					mc_pila.visible = false;
				}
			}
		}
		else
		{
			texture = null;
			if( mc_pila != null)
			{
				mc_pila.visible = false;
			}
		}
	}
}

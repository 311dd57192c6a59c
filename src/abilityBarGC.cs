/*
 * Draws one ability bar: the value is shown as text, a signed indicator shows the power modifier
 * in green or red, and two scaled shapes show the base and modified levels. For a negative power,
 * the base shape shows the reduced value and a red bar shows the basic level behind it. Otherwise,
 * the base shape shows the basic level and a positive bar shows the value.
 */
using UnityEngine;

public class abilityBarGC : newSprite
{
	public abilityBarGC()
	{
	}
	
	public void setValues( int _basic, int _power, int _value)
	{
		// Clamping keeps the text within 0 to 100 and the value/100 scales within 0 to 1, so 130
		// becomes 100 and a scale of 1.
		if( _value > 100)
		{
			_value = 100;
		}
		else if( _value < 0)
		{
			_value = 0;
		}
		getChildByName("txtValor").text = _value.ToString();
		newCharacter mcIndicador = getChildByName("mcIndicador");
		if( mcIndicador != null)
		{
			// A zero power hides the indicator entirely instead of showing +0.
			if( _power == 0)
			{
				mcIndicador.visible = false;
			}
			else
			{
				if(_power > 0)
				{
					mcIndicador.getChildByName("txtIndicador").text = "+" + _power.ToString();
					mcIndicador.getChildByName("mcIndicadorVerde").visible = true;
					mcIndicador.getChildByName("mcIndicadorRojo").visible = false;
				}
				else
				{
					mcIndicador.getChildByName("txtIndicador").text = _power.ToString();
					mcIndicador.getChildByName("mcIndicadorRojo").visible = true;
					mcIndicador.getChildByName("mcIndicadorVerde").visible = false;
				}
				mcIndicador.visible = true;
			}
		}
		// Example: basic 60, power -10, value 50 scales the base shape to 0.5 and the negative
		// shape to 0.6. The basic level is not clamped.
		if (_power < 0)
		{
			(getChildByName("mcBarraBase").getChildByName("_shape") as newCharacter).transform.localScale = new Vector3(_value/100f, 1, 1);
		}
		else
		{
			(getChildByName("mcBarraBase").getChildByName("_shape") as newCharacter).transform.localScale = new Vector3(_basic/100f, 1, 1);
		}
	
		getChildByName("mcBarraProgresion").visible = false;
		newCharacter mcBarraPositivo = getChildByName("mcBarraPositivo._shape");
		newCharacter mcBarraNegativo = getChildByName("mcBarraNegativo._shape");
		if( _power < 0)
		{
			mcBarraPositivo.parent.visible = false;
			mcBarraNegativo.parent.visible = true;
			mcBarraNegativo.transform.localScale = new Vector3(_basic/100f,1,1);
		}
		else
		{
			mcBarraNegativo.parent.visible = false;
			mcBarraPositivo.parent.visible = true;
			mcBarraPositivo.transform.localScale = new Vector3(_value/100f,1,1);
		}
	}
}

/*
 * Item tooltip. A non-null item id is looked up as a clothDescriptor, which fills up to four
 * modifier rows and a uses counter. Name and description come from localization tables 11 and 12.
 * getPropiedad and getValor turn modifier codes into label and value text. A null value hides the
 * tooltip.
 */
using System;
public class tooltipObjetoGC : newSprite
{
	public void onFrame0()
	{
		visible = false;
	}

	protected override void onUserValueChange(object _old, object _new)
	{
		getChildByName("mcObjeto").userValue = _new;
		if (_new != null)
		{
			visible = true;
			clothDescriptor? byID = clothDescriptor.getByID((int)_new);
			if (byID.HasValue)
			{
				// Row i is shown only when its property is non-zero. If the id is unknown, the
				// rows keep whatever state they had before.
				for (int i = 0; i < 4; i++)
				{
					if (byID.Value.modifiers[i].property != 0)
					{
						getChildByName("mcContenedorHabilidad" + i).visible = true;
						getChildByName("mcContenedorHabilidad" + i + ".txtHabilidad").text = tooltipObjetoGC.getPropiedad(byID.Value.modifiers[i].property);
						getChildByName("mcContenedorHabilidad" + i + ".txtNumero").text = tooltipObjetoGC.getValor(byID.Value.modifiers[i].modifier, byID.Value.modifiers[i].value);
					}
					else
					{
						getChildByName("mcContenedorHabilidad" + i).visible = false;
					}
				}
			}
			getChildByName("txtNombreObjeto").text = newLocalization.getTextByID(11, (int)_new).ToUpper();
			getChildByName("txtDescripcion").text = newLocalization.getTextByID(12, (int)_new);
			newCharacter mcPila = getChildByName("mcPila");
			// An unknown id or a uses value of -1 hides the counter.
			if (byID.HasValue && byID.Value.usos != -1)
			{
				mcPila.visible = true;
				newCharacter txtDuracion = mcPila.getChildByName("txtDuracion");
				string text;
				// A forceUses of -1 means the descriptor's uses are shown. Any other value
				// replaces them, so forceUses 3 shows "3".
				if (tooltipsGC.forceUses == -1)
				{
					text = byID.Value.usos.ToString();
				}
				else
				{
					text = tooltipsGC.forceUses.ToString();
				}
				txtDuracion.text = text;
			}
			else
			{
				mcPila.visible = false;
			}
		}
		else
		{
			visible = false;
		}
	}

	public static string getPropiedad(int _prop)
	{
		// Properties 1 to 15 map to texts 10001 to 10015. The switch covers 50–55 (10017–10022),
		// 60–63 (10100–10103), 70–73 (10104–10107) and 80–81 (10108–10109). Anything else returns
		// "<ERR>".
		if (_prop > 0 && _prop < 16)
		{
			return newLocalization.getTextByID(10000 + _prop);
		}
		switch (_prop)
		{
		case 50:
			return newLocalization.getTextByID(10017);
		case 51:
			return newLocalization.getTextByID(10018);
		case 52:
			return newLocalization.getTextByID(10019);
		case 53:
			return newLocalization.getTextByID(10020);
		case 54:
			return newLocalization.getTextByID(10021);
		case 55:
			return newLocalization.getTextByID(10022);
		case 60:
			return newLocalization.getTextByID(10100);
		case 61:
			return newLocalization.getTextByID(10101);
		case 62:
			return newLocalization.getTextByID(10102);
		case 63:
			return newLocalization.getTextByID(10103);
		case 70:
			return newLocalization.getTextByID(10104);
		case 71:
			return newLocalization.getTextByID(10105);
		case 72:
			return newLocalization.getTextByID(10106);
		case 73:
			return newLocalization.getTextByID(10107);
		case 80:
			return newLocalization.getTextByID(10108);
		case 81:
			return newLocalization.getTextByID(10109);
		default:
			return "<ERR>";
		}
	}

	public static string getValor(int _modif, int _valor)
	{
		// Codes 1 and 2 give a plus or minus sign, and 3 and 4 add a percent sign. For example,
		// (3, 15) gives "+15%". Other codes give an empty string.
		switch (_modif)
		{
		case 1:
			return "+" + _valor;
		case 2:
			return "-" + _valor;
		case 3:
			return "+" + _valor + "%";
		case 4:
			return "-" + _valor + "%";
		default:
			return string.Empty;
		}
	}
}

/*
 * Drop-down selector. setCombo builds or reuses one option button per string, stacked 25 units
 * apart inside a panel whose middle background stretches and whose bottom cap moves with the
 * count. Clicking the header toggles the panel. Clicking an option copies its text and index into
 * userValue, which updates the shown text and the selected button, then fires onValueChange.
 * setCombo relies on the child references cached in onFrame0.
 */
using UnityEngine;

public class comboGC : selectionGroupGC
{
	private newCharacter bot_DesplegarFiltros;
	private newSprite mc_DesplegableFiltros;
	private newSprite mc_Back;
	private newText txt_OpcionSeleccionada;
	
	private string[] m_opciones;
	
	public comboGC()
	{
	}
	
	protected override void onUserValueChange(object _old, object _new)
	{
		updateTextSelection((int)_new);
		if(onValueChange != null)
		{
			onValueChange(this);
		}
	}
	
	public void onFrame0()
	{
		// No options exist yet at this point, so updateTextSelection returns early if it is
		// reached.
		userValue = 0;
		bot_DesplegarFiltros = getChildByName("botDesplegarFiltros");
		mc_DesplegableFiltros = getChildByName("mcDesplegableFiltros") as newSprite;
		txt_OpcionSeleccionada = getChildByName("txtOpcionSeleccionada") as newText;
		mc_Back = getChildByName("mcDesplegableFiltros.mcBack") as newSprite;
		bot_DesplegarFiltros.onRelease = delegate(newCharacter _this)
		{
			mc_DesplegableFiltros.visible = !mc_DesplegableFiltros.visible;
		};
	}
	
	public void setCombo(string[] array)
	{
		m_opciones = new string[array.Length];
		int i = 0;
		m_opciones = array;
		while(i < array.Length)
		{
			// Existing BotOpcion buttons are reused; only missing ones are created from the
			// selectButton resource.
			selectButtonGC bot_Opcion = mc_DesplegableFiltros.getChildByName("BotOpcion"+i) as selectButtonGC;
			if(bot_Opcion == null)
			{
				bot_Opcion = resources.getByName("selectButton").Create(mc_DesplegableFiltros) as selectButtonGC;
			}
			newSprite.needSort = true;
			bot_Opcion.name = "BotOpcion"+i;
			// Option i sits at y = -(10 + 25i), so option 2 is at -60.
			bot_Opcion.transform.localPosition = new Vector3(11,-(10+i*25),1);
			bot_Opcion.visible = true;
			bot_Opcion.userValue = i;
			newText txt_Opcion = bot_Opcion.getChildByName("txtOpcion") as newText;
			txt_Opcion.text = array[i];
			// The closure captures this iteration's bot_Opcion and txt_Opcion, because both are
			// declared inside the loop body.
			bot_Opcion.onRelease = delegate(newCharacter _this)
			{
				txt_OpcionSeleccionada.text = txt_Opcion.text;
				userValue = bot_Opcion.userValue;
			};
			
			//La escala en vez del _height.
			(mc_Back.getChildByName("mcFondoMiddle")).transform.localScale = new Vector3(1,i+1,1);
			//El incremento a partir de -10 y esta posicicon a partir de -14 es debido a que son las coordenadas originales que se venian utilizando y
			//quitando esa diferencia el combo se descoloca un poco.
			Vector3 nPos = (mc_Back.getChildByName("mcFondoBottom")).transform.localPosition;
			// The bottom cap follows the last option: with 3 options, the middle scales to 3 and
			// the cap ends at -(14 + 50) = -64.
			nPos.y = -(14+i*25);
			mc_Back.getChildByName("mcFondoBottom").transform.localPosition = nPos;
			i++;
		}
		
		// Hides leftover buttons up to index 5, so a shorter list does not show options left from
		// a longer one.
		while(i < 6)	//6 es el numero de elementos que tiene el combo por defecto.
		{
			selectButtonGC bot = mc_DesplegableFiltros.getChildByName("BotOpcion" + i) as selectButtonGC;
			if(bot != null)
			{
				bot.visible = false;
			}
			i++;
		}
		mc_DesplegableFiltros.visible = false;
		updateTextSelection(0);
	}
	
	private void updateTextSelection(int _comboSelected)
	{
		if(m_opciones == null)
		{
			return;
		}
		// An index past the end is clamped to the last option, so with 4 options, 9 becomes 3.
		if( _comboSelected >= m_opciones.Length)
		{
			_comboSelected = m_opciones.Length - 1;
		}
		txt_OpcionSeleccionada.text = m_opciones[_comboSelected];
		mc_DesplegableFiltros.visible = false;
		for(int i = 0; i < m_opciones.Length; i++)
		{
			selectButtonGC bot_Opcion = mc_DesplegableFiltros.getChildByName("BotOpcion"+i) as selectButtonGC;
			bot_Opcion.selected = i == _comboSelected;
		}
	}
	
	public int getNumItems()
	{
		return m_opciones.Length;
	}
	
}

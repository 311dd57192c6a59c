/// <summary>
/// Tab-style button in a group. init stores the label and the shared group array, and deselect arms
/// the hover animations and a press handler that selects. select sends any group member on frame 16
/// back to frame 0, then parks this button on frame 16 with its handlers cleared and its label
/// restored.
/// </summary>
public class grayStateButtonGC : newSprite
{
	private grayStateButtonGC[] m_botonera;
	private string m_botonName = string.Empty;
	public grayStateButtonGC()
	{
	}
	
	public void init(string _name, grayStateButtonGC[] _botonera)
	{
		m_botonera = _botonera;
		m_botonName = _name;
		getChildByName("txtBoton").text = m_botonName;
	}
	
	public void onFrame0()
	{
		deselect();
		stop();
	}
	public void onFrame8()
	{
		stop();
	}
	public void onFrame15()
	{
		stop();
	}
	public void select()
	{
		foreach (grayStateButtonGC boton in m_botonera)
		{
			if(boton.currentFrame == 16)
			{
				boton.gotoAndStop(0);
			}
		}
		onRollOver = null;
		onRollOut = null;
		onPress = null;
		gotoAndStop(16);
		getChildByName("txtBoton").text = m_botonName;
	}
	public void deselect()
	{
		getChildByName("txtBoton").text = m_botonName;
		onRollOver = delegate(newCharacter _target){gotoAndPlay(1);};
		onRollOut = delegate(newCharacter _target){gotoAndPlay(9);};
		onPress = delegate(newCharacter _target){select();};
	}
}

/// <summary>
/// Button with roll-over animation. Frame 0 resets the label and re-arms the hover handlers, which
/// play from frame 1 on roll-over and from frame 9 on roll-out. Frames 8 and 17 stop playback.
/// select parks the button on frame 16 with hover disabled until deselect runs.
/// </summary>
public class blueStateButtonGC : newSprite
{
	private string m_botonName = string.Empty;
	public blueStateButtonGC()
	{
	}
	
	public string textButton
	{
		get
		{
			return m_botonName;
		}
		set
		{
			m_botonName = value;
			getChildByName("txtBoton").text = m_botonName;
		}
	}
	
	public void init(string _name, blueStateButtonGC[] _botonera)
	{
		m_botonName = _name;
		text = _name;
	}
	
	public void onFrame0()
	{
		text = m_botonName;
		deselect();
		stop();
	}
	public void onFrame8()
	{
		stop();
	}
	public void onFrame17()
	{
		text = m_botonName;
		stop();
	}
	public void select()
	{
		onRollOver = null;
		onRollOut = null;
		gotoAndStop(16);
	}
	public void deselect()
	{
		onRollOver = delegate(newCharacter _target){gotoAndPlay(1);};
		onRollOut = delegate(newCharacter _target){gotoAndPlay(9);};
	}
}

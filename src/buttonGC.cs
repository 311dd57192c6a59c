/// <summary>
/// Hover button: roll-over plays from frame 1 and roll-out from frame 9, stopping at frames 0 and
/// 8.
/// </summary>
public class buttonGC : newSprite
{
	public buttonGC()
	{
	}
	
	public void onFrame0()
	{
		onRollOver = delegate(newCharacter _target){gotoAndPlay(1);};
		onRollOut = delegate(newCharacter _target){gotoAndPlay(9);};
		stop();
	}
	public void onFrame8()
	{
		stop();
	}
}

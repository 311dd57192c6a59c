/// <summary>
/// Player tooltip that passes its value to "mcJugador" and shows only while that value is non-null.
/// </summary>
public class tooltipJugadorGC : newSprite
{
	public void onFrame0()
	{
		visible = false;
	}

	protected override void onUserValueChange(object _old, object _new)
	{
		getChildByName("mcJugador").userValue = _new;
		if (_new != null)
		{
			visible = true;
		}
		else
		{
			visible = false;
		}
	}
}

/// <summary>
/// Text tooltip whose only behavior is hiding itself on its first frame.
/// </summary>
public class tooltipTextoGC : newSprite
{
	public void onFrame0()
	{
		visible = false;
	}
}

/// <summary>
/// Sprite whose timeline stops when it reaches frame 2.
/// </summary>
public class brilloGC : newSprite
{
	public brilloGC()
	{
	}
	
	public void onFrame2()
	{
		stop();
	}
}

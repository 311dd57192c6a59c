/// <summary>
/// Shows a foul count on three balls: below three, the first N balls are yellow and the rest grey;
/// at exactly three, all of them turn red.
/// </summary>
public class faltasGC : newSprite
{
	public faltasGC()
	{
	}
	
	protected override void onUserValueChange(object _old, object _new)
	{
		int _faltas = (int)_new;
		for(int i = 0; i < 3; i++)
		{
			newCharacter mc_Bola = getChildByName("mcBola" + i);
			mc_Bola.getChildByName("mcGris").visible = _faltas < 3 && !(i < _faltas);
			mc_Bola.getChildByName("mcAmarilla").visible = _faltas < 3 && i < _faltas;
			mc_Bola.getChildByName("mcRoja").visible = _faltas == 3;
		}
	}
}

/// <summary>
/// Shows a two-digit level number and one coloured shield by band: green up to 6, yellow 7 to 12,
/// orange 13 to 18, red 19 to 24, violet 25 to 9999, and blue above 10000 when that child exists.
/// The sprite starts hidden until a value arrives.
/// </summary>
public class levelGC : newSprite
{
	private newCharacter mc_EscudoVerde;
	private newCharacter mc_EscudoAmarillo;
	private newCharacter mc_EscudoNaranja;
	private newCharacter mc_EscudoRojo;
	private newCharacter mc_EscudoVioleta;
	private newCharacter mc_EscudoAzul;

	private int valor;
	
	public levelGC()
	{
	}

	protected override void onUserValueChange(object _old, object _new)
	{
		int _level	=	(int)_new;
		newCharacter testEscudo = getChildByName("mcEscudoAzul");
		if(testEscudo != null)
		{
			testEscudo.visible = (_level > 10000);
		}
		getChildByName("mcEscudoVioleta").visible = (_level > 24) && (_level < 10000);
		getChildByName("mcEscudoRojo").visible = (_level > 18) && !(_level > 24);
		getChildByName("mcEscudoNaranja").visible = (_level > 12) && !(_level > 18);
		getChildByName("mcEscudoAmarillo").visible = (_level > 6) && !(_level > 12);
		getChildByName("mcEscudoVerde").visible = (_level <= 6);
		newCharacter l = getChildByName("txtLevel");
		if(l != null)
		{
			l.text = _level.ToString("00");
		}
		visible = true;
	}
	public void onFrame0()
	{
		visible = false;
	}
}

public class latenciaGC : newSprite
{
	public latenciaGC()
	{
	}
	
	protected override void onUserValueChange(object _old, object _new)
	{
		int _ping = (int)_new;
		//A) verde: ping<125
		//B) ambar: 125<=ping<250
		//C) rojo: ping>=250
		
		getChildByName("mcRojo").visible = _ping >= 250;
		getChildByName("mcAmbar").visible = 125 <= _ping && _ping < 250;
		getChildByName("mcVerde").visible = 125 > _ping;
		getChildByName("txtLatencia").text = _ping.ToString();
	}
}

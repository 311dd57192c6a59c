/// <summary>
/// Takes a player descriptor as its user value and fills the fifteen child bars mcBarra0 to
/// mcBarra14 with each ability's basic, power and value.
/// </summary>
public class abilitiesGC : newSprite
{
	public abilitiesGC()
	{
	}
	
	protected override void onUserValueChange(object _old, object _new)
	{
		teamDescriptor.playerDescriptor _info = (teamDescriptor.playerDescriptor)_new;
		for( int i = 0; i < 15; i++)
		{
			( getChildByName("mcBarra" + i) as abilityBarGC).setValues( _info.basics[i], _info.powers[i], _info.values[i]);
		}
	}
}

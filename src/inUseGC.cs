/// <summary>
/// Takes a player descriptor and fills the seven item slots mcObjeto0 to mcObjeto6 with that
/// player's in-use item IDs and remaining use counts.
/// </summary>
public class inUseGC : newSprite
{
	public inUseGC()
	{
	}

	protected override void onUserValueChange(object _old, object _new)
	{
		for(int i = 0; i < 7; i++)
		{		
				objectGC mcObjeto = getChildByName("mcObjeto" + i) as objectGC;
				mcObjeto.userValue = ((teamDescriptor.playerDescriptor)_new).inUse[i];
				mcObjeto.forceUses = ((teamDescriptor.playerDescriptor)_new).inUseUses[i];
		}
	}
}

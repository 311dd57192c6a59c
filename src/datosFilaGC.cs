/*
 * Sprite whose first-frame handler does nothing.
 */
using UnityEngine;

public class datosFilaGC : newSprite
{
	public datosFilaGC() : base() {}
	
	public void onFrame0() 
	{
		

	}
}

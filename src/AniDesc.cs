/*
 * Serializable data for one animation: its name, layer, blending, an optional time segment, motion
 * values and the AnimationState it is bound to. The copying constructor binds a copy to a given
 * Animation component.
 */
using UnityEngine;

[System.Serializable]
public class timeSegment
{
	[SerializeField]	public int		used;
	[SerializeField]	public float	init;
	[SerializeField]	public float	end;
}

[System.Serializable]
public class AnimationDescriptor
{
	[SerializeField]	public string name;
	[SerializeField]	public float blending;
	[SerializeField]	public int layer;
	[SerializeField]	public	timeSegment	adjust;
	[SerializeField]	public	float	distance;
	[SerializeField]	public	float	velocity;
	[SerializeField]	public AnimationState	state;
	[SerializeField]	public	bool	inPlace;
	[SerializeField]	public	bool	canRotate;
	//-------------------------------------------------------------------
	public AnimationDescriptor()
	{
		name		= string.Empty;
		adjust		= null;
		distance	= 0;
		velocity	= 0;
		blending 	= 0.0f;
		inPlace		= false;
		canRotate	= false;
	}
	//-------------------------------------------------------------------
	public AnimationDescriptor( AnimationDescriptor _other, Animation _anim )
	{
		name		= _other.name;
		layer		= _other.layer;
		// timeSegment is a class, so the copy shares the same adjust object with _other.
		adjust		= _other.adjust;
		distance	= _other.distance;
		velocity	= _other.velocity;
		inPlace 	= _other.inPlace;
		canRotate	= _other.canRotate;
		blending 	= _other.blending;
		// The state is looked up on _anim by this descriptor's name and takes the descriptor's
		// layer.
		state 		= _anim[name];
		state.layer = layer;
		// Clips on any layer other than zero get full weight.
		if( layer != 0 )
			state.weight = 1;
	}
}

/*
 * Hosts a 3D model inside the sprite tree. Assigning gameObject3d hides the first newShape child
 * and takes its z as the depth. It then destroys any previous model, keeping its current animation
 * time, parents the new model under this transform and forces a fixed transform on both. The play
 * property stores an animation name, and onPlay starts that clip either at the kept time or at a
 * random point in its length. doVisible and setOrder extend newSprite so visibility reaches the
 * model and it gets its own depth slot when the tree is sorted.
 */
using UnityEngine;

public class newObject3DGC : newSprite
{
	private GameObject m_gameObject3d;
	private string m_currentAnim;
	
	public newObject3DGC() {}

	public override void doVisible(bool _value)
	{
		base.doVisible(_value);
		if (_value)
			onPlay();
		if (m_gameObject3d != null)
			Utils.activeRecursive(m_gameObject3d, _value);
	}

	public GameObject gameObject3d
	{
		get { return (m_gameObject3d); }
		set
		{
			newSprite.needSort = true;
			float depth = 1;
			foreach (newCharacter itChild in this.m_childs)
			{
				if (itChild is newShape)
				{
					depth = itChild.transform.position.z;
					itChild.visible = false;
					break;
				}
			}

			// -1 means there is no time to keep, so onPlay picks a random start instead.
			float time = -1;
			if (m_gameObject3d != null)
			{
				if (m_currentAnim != null && m_gameObject3d.animation[m_currentAnim] != null)
					time = m_gameObject3d.animation[m_currentAnim].time;
				DestroyImmediate(m_gameObject3d);
			}
			m_gameObject3d = value;
			TeamRenderer.setPlayerLayer(m_gameObject3d.gameObject, 30);
			m_gameObject3d.transform.parent = transform;

			// Force position, rotation and scale!
			Vector3 vScale = transform.localPosition;
			vScale.z = depth;
			transform.localPosition = vScale;
			transform.localRotation = Quaternion.Euler(0, 180, 0);
			transform.localScale = new Vector3(130, 130, 130);
			m_gameObject3d.transform.localPosition = Vector3.zero;
			m_gameObject3d.transform.localRotation = Quaternion.identity;
			m_gameObject3d.transform.localScale = Vector3.one;

			onPlay(time);
		}
	}

	public string play
	{
		get { return (m_currentAnim); }
		set
		{
			m_currentAnim = value;
			onPlay();
		}
	}

	private void onPlay(float _time = -1)
	{
		if (m_gameObject3d != null && m_currentAnim != null && m_gameObject3d.animation[m_currentAnim] != null)
		{
			m_gameObject3d.animation.Play(m_currentAnim);
			AnimationState state = m_gameObject3d.animation[m_currentAnim];
			if (_time == -1)
			{
				state.time = Utils.RandomRangeFloat(0, state.length);
			}
			else
				state.time = _time;
		}
	}

	public override float setOrder(float _depth)
	{
		if (m_gameObject3d != null)
		{
			// Places the model 250 below the incoming depth and returns 500 less, e.g. 1000 puts z
			// at 750 and hands 500 to the next node.
			Vector3 vScale = transform.position;
			_depth -= 250;
			vScale.z = _depth;
			_depth -= 250;
			transform.position = vScale;
		}
		return (_depth);
	}

}

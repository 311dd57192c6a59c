/*
 * Attaches a particle effect to the sprite. onFrame0 instantiates NivelLow for a sprite named
 * mcParticles and NivelHi otherwise, puts it on layer 30 one unit lower in z, and parents it to
 * this transform. doVisible then turns emission on or off along with visibility, using the effect
 * created in onFrame0.
 */
using UnityEngine;

public class particlesGC : newSprite
{
	private GameObject m_effect;
	public particlesGC()
	{
	}
	
	public void onFrame0()
	{
		if (name == "mcParticles")
		{
			m_effect = GameObject.Instantiate(StreamingDaemon.getPackFile("Effects").Load("NivelLow", typeof(GameObject))) as GameObject;
		}
		else
		{
			m_effect = GameObject.Instantiate(StreamingDaemon.getPackFile("Effects").Load("NivelHi", typeof(GameObject))) as GameObject;
		}
		m_effect.layer = 30;
		m_effect.transform.position = transform.position - new Vector3(0,0,1);
		m_effect.transform.parent = transform;
	}
	
	public override void doVisible(bool _value)
	{
		base.doVisible(_value);
		m_effect.particleEmitter.emit = _value;
	}
}

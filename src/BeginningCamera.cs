/*
 * Moves the opening camera once the local team exists. On the first LateUpdate after each enable
 * it jumps to a corner picked by the team's side. In smooth mode it then sweeps along z, drifts in
 * x, narrows its view and eases toward the far basket's height. Otherwise it looks straight at a
 * target or at that point.
 */
using UnityEngine;

public class BeginningCamera : MonoBehaviour 
{
	 
	
	
	[SerializeField]
	Transform m_target;
	
	public float m_damping = 6.0f;

	public bool m_smooth = true;
	/// <summary>
	/// Sweep speed along z, which reverses sign past z ±17 so the camera bounces between the ends.
	/// </summary>
	float m_vel = 1.5f;
	
	bool	m_firstTime = true;
	
	/// <summary>
	/// Only the first-time flag is reset, so sweep direction and field of view carry over from
	/// earlier runs.
	/// </summary>
	void OnEnable()
	{
		m_firstTime = true;
	}
	
	void LateUpdate ()
	{	
		if ( BasketTeam.me != null )
		{
			if ( m_firstTime )
			{
				m_firstTime = false;
				if ( BasketTeam.me.side == 1 )
				{
					transform.position = new Vector3 ( -12, 6, 17 );
				}
				else
				{
					transform.position = new Vector3 ( 12, 6, 17 );
				}
			}
			
			if (m_smooth)
			{
				Vector3 pos = transform.position;
				
				Vector3 look = new Vector3 ( 17,1.9f,0 );
				
				float half = 0.3f;
				float complete = 0.3f;
				
				pos.z -= Time.deltaTime * m_vel;
				
				if ( pos.z < -17 || pos.z > 17 )
					m_vel *= -1;
				
				camera.fieldOfView -= Time.deltaTime * 0.3f;
				
				if ( BasketTeam.me.side == 0 )
				{
					look.x *= -1;
					
					if ( pos.z > 0 )
					{
						pos.x += Time.deltaTime * half;
					}
					else
					{
						pos.x -= Time.deltaTime * complete;
					}
				}
				else
				{

					if ( pos.z > 0 )
					{
						pos.x -= Time.deltaTime * half;
					}
					else
					{
						pos.x += Time.deltaTime * complete;
					}
				}
				
				
				transform.position = pos;
					
				Quaternion wantedRotation = Quaternion.LookRotation(look-transform.position);	
			
				// Smoothly rotate towards the target point.
				transform.rotation 
					= Quaternion.Slerp(transform.rotation, wantedRotation, Time.deltaTime * m_damping);
			}
			else if ( m_target != null )
				transform.LookAt ( m_target );
			else
				transform.LookAt ( new Vector3 ( BasketTeam.me.side == 0 ? -17 : 17, 1.9f, 0 ) );
		}
	}
}

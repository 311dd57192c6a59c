/*
 * Camera that follows the ball carrier, or the ball itself when nobody holds it, easing its
 * position, look target, zoom and field of view every LateUpdate. The followed point is clamped to
 * the court depth and width, biased sideways toward the attacking side, and its depth picks the
 * camera's elevation angle.
 */
using UnityEngine;

public class NewCamera  : MonoBehaviour {
	
	private float m_lzoom = 0.0f;
	public float m_zoom =0.0f;
	public float m_angle =0.0f;
	public float m_depth = 0.0f;
	
	public float m_despX = 0.0f;
	
	private Vector3 m_position = new Vector3(0.0f,8.0f,25.0f);
	private Vector3 m_loffset = new Vector3(0.0f, 1.0f,0.0f);
	
	private Vector3 m_target = Vector3.zero;
	
	public float m_tFov = 20.0f;
	
	public Vector3 m_offset = new Vector3(0.0f, 1.0f,0.0f);
	public float m_velocity = 4.0f;
	public float m_distz = 30.0f;
	public float m_disty = 36.0f;
	public float m_minangle = 15.0f;
	public float m_maxangle = 52.0f;
	
	public float m_depthMul = 0.3f;
	public float m_mulAltura = 1.3f;
	
	public float desp_x = 3.5f;
	public float max_x = 12.0f;
	
	public bool firstTime = true;
	
	private void Start()
	{
		transform.position = new Vector3(4.5f,7.4f,23.5f);
		transform.LookAt(Vector3.zero);
	}
	
	private void OnEnable()
	{
		// Makes the next LateUpdate snap to the computed position instead of easing from wherever
		// the camera was.
		firstTime = true;
	}
	
    private void LateUpdate () {
		
		if (BasketCourt.court==null) return;
		
		Vector3 pos=Vector3.zero;

		BasketPlayer player=null;
		
		if (BasketCourt.ball!=null)
			player=BasketCourt.ball.owner;
		
		if (player!=null)
		{
			pos=player.position;
		}
		else
		{
			if (BasketCourt.ball!=null)
			{
				pos = BasketCourt.ball.position;
				pos.y=0;
			}
		}
		
		if(pos.z > 8.3238f) pos.z = 8.3238f;
		else if(pos.z < -8.3238f) pos.z = -8.3238f;	
		pos+=m_loffset;
		
		float localmax_x;
		
		float lookat_x=0.0f;
		if(player!=null) 
		{
			lookat_x = desp_x*-player.team.direction;
		} 
		
		float vel = Time.deltaTime*0.5f;
		if (vel>1.0f) vel=1.0f;
		// Eases toward an offset of desp_x opposite the owner's team direction, at half the frame
		// time per frame.
		m_despX = m_despX*(1.0f-vel) + lookat_x*vel;
		
		localmax_x = pos.x + m_despX;

		if(localmax_x < -max_x) localmax_x = -max_x;
		if(localmax_x > max_x) localmax_x = max_x;
		
		pos.x = localmax_x;
		
		vel = 0.1f;
		m_target = Vector3.Lerp(m_target, pos, vel);
		
		// With the z clamp, depth runs from about 0 at z = 8.238 to 16.476 at z = -8.238.
		m_depth = -(pos.z-8.238f);
		
		float depthnormal = 16.476f/(m_maxangle - m_minangle);
		
		// With defaults, depthnormal is 16.476 / 37, about 0.445, so the angle goes from 15
		// degrees at depth 0 to about 22.3 degrees at depth 16.476.
		m_angle = (m_minangle + m_depth*depthnormal)*Mathf.Deg2Rad;
		
		// At 15 degrees this gives a height of about 12.1 and a distance of about 29.
		Vector3 vPos = new Vector3(pos.x*0.75f, Mathf.Sin(m_angle)*m_disty*m_mulAltura, Mathf.Cos(m_angle)*m_distz);
		
		if (firstTime)
		{
			firstTime=false;
			transform.position=vPos;
		}
		else
		{
			transform.position = Vector3.Lerp(transform.position, vPos, vel);
		}
		// The scaled z stays in m_target and is the start point of the next frame's Lerp.
		m_target.z*=m_depthMul;
		transform.LookAt(m_target);

		// Pulls the camera back along its view line; the zoom is eased after use, so changes
		// appear one frame later.
		transform.position -= transform.forward*m_lzoom;
		
		vel =(m_velocity*Time.deltaTime);
		m_lzoom = (m_zoom*vel) + (m_lzoom*(1.0f-vel));

		m_loffset = (m_offset*vel) + (m_loffset*(1.0f-vel));
		
		if (player!=null)
		{
			// Field of view only eases while a player holds the ball, and snaps once within 0.01
			// degrees.
			if(m_tFov != camera.fov)
			{
				var m_fovDif = Mathf.Abs(m_tFov - camera.fov);
				if(m_fovDif < 0.01f)
				{
					camera.fov = m_tFov;
				}
				else
				{
					vel = Time.deltaTime*3.0f;
					if (vel>1.0f) vel=1.0f;
					camera.fov = (m_tFov*vel) + (camera.fov*(1.0f-vel));
				}
			}
		}
    } 
} 

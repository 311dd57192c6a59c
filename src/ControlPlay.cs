/*
 * Polls CInput once per call to Update and turns the keys into static state for other code to
 * query: a direction bitmask, an action bitmask, a smoothed movement vector and a double-tap flag.
 * Update copies the current masks into the previous-frame masks before rebuilding them, so the
 * press and release getters report an edge only during the one Update cycle in which a key
 * changes. Callers should read the getters after Update has run for the frame.
 */
using UnityEngine;

public class ControlPlay
{
	static private Vector3 m_move;
	static private Vector3 m_dir;
	private static Vector3 m_oldDir;
	private static Vector3 m_moveNorm;


	/// <summary>
	/// Action bits: 1 pass, 2 shot, 4 sprint, 8 change, 16/32/64 c1 to c3, 128/256/512 t1 to t3,
	/// 1024 timeout.
	/// </summary>
	private static int m_oldActions;
	private static int m_actions;

	/// <summary>
	/// True only on the Update where a direction combination is pressed again within 0.2 seconds of
	/// real time after that same combination was released.
	/// </summary>
	public static bool m_doubleClick;
	public static float m_lastDirectionsTime;
	
	/// <summary>
	/// Direction bits: 1 left, 2 right, 4 up, 8 down.
	/// </summary>
	public static byte m_directions;
	public static byte m_lastDirections;
	
	public static byte m_dblDirections;

	static private float m_velocidad = 4.0f;	
	/// <summary>
	/// Holding left steadily drives m_moveNorm to about (1.414, 0, 0), so move becomes about (5.66,
	/// 0, 0); with no keys held it decays to zero.
	/// </summary>
	public static Vector3 move { get { return m_moveNorm*m_velocidad; } }
	public static Vector3 dir { get { return m_dir; } }
	public static Vector3 oldDir { get { return m_oldDir; } }

	public static bool actionA { get { return (m_actions&1)==1; } }
	public static bool actionB { get { return (m_actions&2)==2; } }
	public static bool actionC { get { return (m_actions&4)==4; } }
	public static bool actionD { get { return (m_actions&8)==8; } }

	public static bool card1 { get { return (m_actions&16)==16; } }
	public static bool card2 { get { return (m_actions&32)==32; } }
	public static bool card3 { get { return (m_actions&64)==64; } }

	public static bool talent1 { get { return (m_actions&128)==128; } }
	public static bool talent2 { get { return (m_actions&256)==256; } }
	public static bool talent3 { get { return (m_actions&512)==512; } }

	public static bool timeout { get { return (m_actions&1024)==1024; } }

	public static bool oldActionA { get { return (m_oldActions&1)==1; } }
	public static bool oldActionB { get { return (m_oldActions&2)==2; } }
	public static bool oldActionC { get { return (m_oldActions&4)==4; } }
	public static bool oldActionD { get { return (m_oldActions&8)==8; } }

	public static bool oldCard1 { get { return (m_oldActions&16)==16; } }
	public static bool oldCard2 { get { return (m_oldActions&32)==32; } }
	public static bool oldCard3 { get { return (m_oldActions&64)==64; } }

	public static bool oldTalent1 { get { return (m_oldActions&128)==128; } }
	public static bool oldTalent2 { get { return (m_oldActions&256)==256; } }
	public static bool oldTalent3 { get { return (m_oldActions&512)==512; } }

	public static bool oldTimeout { get { return (m_oldActions&1024)==1024; } }

	/// <summary>
	/// Marking D as already held suppresses pressD until the next Update overwrites the old mask;
	/// if D is not held, releaseD reads true meanwhile.
	/// </summary>
	public static void resetD()
	{
		m_oldActions|=8;
	}
	
	public static bool pressA { get { return actionA && !oldActionA; } }
	public static bool pressB { get { return actionB && !oldActionB; } }
	public static bool pressC { get { return actionC && !oldActionC; } }
	public static bool pressD { get { return actionD && !oldActionD; } }

	public static bool pressC1 { get { return card1 && !oldCard1; } }
	public static bool pressC2 { get { return card2 && !oldCard2; } }
	public static bool pressC3 { get { return card3 && !oldCard3; } }

	public static bool pressT1 { get { return talent1 && !oldTalent1; } }
	public static bool pressT2 { get { return talent2 && !oldTalent2; } }
	public static bool pressT3 { get { return talent3 && !oldTalent3; } }

	public static bool pressTO { get { return timeout && !oldTimeout; } }

	public static bool releaseA { get { return !actionA && oldActionA; } }
	public static bool releaseB { get { return !actionB && oldActionB; } }
	public static bool releaseC { get { return !actionC && oldActionC; } }
	public static bool releaseD { get { return !actionD && oldActionD; } }

	public static bool releaseC1 { get { return !card1 && oldCard1; } }
	public static bool releaseC2 { get { return !card2 && oldCard2; } }
	public static bool releaseC3 { get { return !card3 && oldCard3; } }

	public static bool releaseT1 { get { return !talent1 && oldTalent1; } }
	public static bool releaseT2 { get { return !talent2 && oldTalent2; } }
	public static bool releaseT3 { get { return !talent3 && oldTalent3; } }

	public static bool releaseTO { get { return !timeout && oldTimeout; } }

	public static void Update()
	{
		// Starting at y = 1 makes the normalized target point straight up when no key is held, so
		// the horizontal part of the smoothed move falls to zero; opposite keys cancel on their
		// axis.
		Vector3 dir0=Vector3.up;

		m_lastDirections = m_directions;
		m_directions = 0;

		if (CInput.getKey(CInput.key.down))
		{
			m_directions |= 8;
			dir0.z+=1;
		}

		if (CInput.getKey(CInput.key.up))
		{
			m_directions |= 4;
			dir0.z-=1;
		}

		if (CInput.getKey(CInput.key.left))
		{
			m_directions |= 1;
			dir0.x+=1;
		}

		if (CInput.getKey(CInput.key.right))
		{
			m_directions |= 2;
			dir0.x-=1;
		}

		m_oldActions=m_actions;
		m_actions=0;

		m_actions |= CInput.getKey(CInput.key.pass)?1:0;
		m_actions |= CInput.getKey(CInput.key.shot)?2:0;
		m_actions |= CInput.getKey(CInput.key.sprint)?4:0;
		m_actions |= CInput.getKey(CInput.key.change)?8:0;

		m_actions |= CInput.getKey(CInput.key.c1)?16:0;
		m_actions |= CInput.getKey(CInput.key.c2)?32:0;
		m_actions |= CInput.getKey(CInput.key.c3)?64:0;

		m_actions |= CInput.getKey(CInput.key.t1)?128:0;
		m_actions |= CInput.getKey(CInput.key.t2)?256:0;
		m_actions |= CInput.getKey(CInput.key.t3)?512:0;

		m_actions |= CInput.getKey(CInput.key.timeout)?1024:0;

		
		m_doubleClick = false;
		
		// A fresh press after an idle frame is compared against the combination stored at the last
		// release.
		if (m_directions != 0 && m_lastDirections == 0)
		{
			if(m_dblDirections == m_directions && Time.realtimeSinceStartup - m_lastDirectionsTime < 0.2f)
			{
				m_doubleClick = true;
			}
		}
		else if (m_directions == 0 && m_lastDirections != 0)
		{
			// Recorded on the frame all directions are let go.
			m_lastDirectionsTime = Time.realtimeSinceStartup;
			m_dblDirections = m_lastDirections;
		}
		
		Vector3 targetMove = dir0.normalized;
		
		m_oldDir = m_dir;
		
		// With no keys, or opposite keys cancelling, this is the zero vector.
		m_dir = new Vector3(dir0.x, 0.0f, dir0.z).normalized;
		// Rotates gradually toward the target at a rate of 12 times the frame time, so direction
		// changes are eased rather than instant.
		m_move = Vector3.Slerp(m_move, targetMove, 12.0f*Time.deltaTime);

		// A single key gives a target of length 1 split between y and x or z, about 0.707 each;
		// doubling and dropping y restores about 1.414 horizontally.
		m_moveNorm = m_move*2.0f;
		m_moveNorm.y=0;
	}
}

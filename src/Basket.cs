/*
 * Runs one basket: it plays rim sounds, reports its position and court side, tests whether a ball
 * step drops through the rim, and swings the backboard when the hoop is grabbed and released.
 * Create clones a prefab and adds this component, and Awake then finds the board, hoop, rim and
 * cap colliders and the net by path. Sound clips are static and shared by every basket, while each
 * basket has its own AudioSource. grabHoop sets the board tilt and a tension value, and after
 * releaseHoop, Update swings the board with that tension fading each frame.
 */
using UnityEngine;

public class Basket : MonoBehaviour
{
	public delegate void callback ( Basket _basket );
	
	AudioSource	m_audioSource;
	
	static AudioClip [] m_dunks = null;
	static AudioClip m_swish;
	static AudioClip m_brick;
	static int		 m_dunk;
	
	/// <summary>
	/// Each instance adds its own AudioSource, but clips load from the Sounds pack only while
	/// m_swish is still null, so later baskets reuse the static clips.
	/// </summary>
	void loadSounds()
	{
		m_audioSource = ( AudioSource )gameObject.AddComponent( "AudioSource" );
		m_audioSource.minDistance = 20.0f;
		m_audioSource.maxDistance = 40.0f;
		m_audioSource.volume = Stats.sfxVolumen;
		
		
		if ( m_swish != null )
			return;
		
		var bundle = StreamingDaemon.getPackFile( "Sounds" );

		
		
		m_dunks = new AudioClip[3];
		
		m_dunks[0] = bundle.Load( "Dunk1" ) as AudioClip;
		m_dunks[1] = bundle.Load( "Dunk2" ) as AudioClip;
		m_dunks[2] = bundle.Load( "Dunk3" ) as AudioClip;
		
		m_swish = bundle.Load( "Swish" ) as AudioClip;
	}
	
	public void PlaySwish()
	{
		m_audioSource.clip = m_swish;
		m_audioSource.Play();
	}
	
	public void PlayDunk()
	{
		m_audioSource.clip = m_dunks[m_dunk];
		// m_dunk is static, so dunks on any basket cycle through clips 0, 1, 2, 0 in turn.
		m_dunk = ( m_dunk + 1 ) % 3;
		m_audioSource.Play();
	}
	
	public Vector3 position
	{
		get
		{
			return transform.position;
		}
	}
	
	public Vector3 position2D
	{
		get
		{
			return new Vector3( transform.position.x, 0f,
				transform.position.z );
		}
	}
	
	public int side
	{
		get
		{
			// Baskets at negative z are side 1, and all others are side 0.
			return position.z < 0 ? 1 : 0;
		}
	}
	
	public static Basket Create( GameObject _base, Transform _dummy, string _name )
	{
	
		GameObject go = GameObject.Instantiate( _base, _dummy.position,
			Quaternion.identity ) as GameObject;
		// AddComponent runs Awake at once, so the pose Awake captures is taken before
		// DummyLocation is moved to the dummy's position and rotation below.
		var basket = go.AddComponent<Basket>();
		
		Transform dummy = basket.transform.Find ( "DummyLocation" );
		
		dummy.position = _dummy.position;
		dummy.rotation = _dummy.rotation;
		
		basket.name = _name;
		return basket;
	}
	
	Transform	m_board;
	Quaternion	m_qBoard;
		
	Transform	m_hoop;
	Quaternion	m_qHoop;
	
	MeshCollider	m_colAro;
	MeshCollider	m_colTap;
	
	Vector3		m_vectorInit;
	Vector3		m_boardInit;
	Vector3		m_scoreThowIn;
	
	public Vector3 scoreThowIn
	{
		get{ return m_scoreThowIn;}
	}
	
	Plane		m_planeBasket;
	public float m_angle = 0;
	public bool m_grab;
	float	 m_tension;
	Vector3	m_grabPoint;
	
	void Awake()
	{
		loadSounds();
		m_angle 	= 0;
		m_board 	= this.transform.Find ( "DummyLocation/DummyRoot/BoneBoard" );
		m_qBoard 	= m_board.localRotation;
		m_hoop		= m_board.Find ( "BoneHoop" );
		m_qHoop 	= m_hoop.localRotation;
		// A horizontal plane 0.05 below the basket origin, which Intersect uses as the height a
		// ball must cross.
		m_planeBasket = new Plane( Vector3.up, transform.position -
			new Vector3 ( 0, 0.05f, 0 ) );
		
		Transform aro = this.transform.Find 
				 ( "DummyLocation/DummyRoot/BoneBoard/BoneHoop/ColliderAro" );
		
		Transform tablero = this.transform.Find
			( "DummyLocation/DummyRoot/BoneBoard/ColliderTablero" );
		
		Transform tapa = this.transform.Find 
			( "DummyLocation/DummyRoot/BoneBoard/BoneHoop/ColliderTapa" );
		
		m_vectorInit = ( aro.position - m_board.position ).normalized;
		m_boardInit = m_board.position;
		
		m_colTap = tapa.gameObject.GetComponent
				<MeshCollider>();
		
		m_colAro = aro.gameObject.GetComponent
				<MeshCollider>();
		
		// The throw-in point is mirrored in x to match the half of the court this basket is on.
		if ( transform.position.x < 0 )
		{
			m_scoreThowIn = new Vector3( -17.87f, 0, 4.444f );
		}
		else
		{
			m_scoreThowIn = new Vector3( 17.87f, 0, 4.444f );
		}
		
		InteractiveCloth cloth = transform.Find ( "Red/Cloth" ).gameObject.GetComponent
			<InteractiveCloth>();
		
		cloth.enabled = false;
		
		cloth.AttachToCollider ( aro.collider, false, false);
		cloth.AttachToCollider ( aro.collider, false, true );
		cloth.AttachToCollider ( aro.collider, false, true );
		cloth.AttachToCollider ( aro.collider, false, true );
		
		cloth.enabled = true;
		
		setTap ( true );
	}
	
	public void setTap( bool _val )
	{
		m_colTap.enabled = _val;
	}
	
	/// <summary>
	/// True makes the rim solid, and false turns it into a trigger so balls pass through it.
	/// </summary>
	public void setAro( bool _val )
	{
		m_colAro.isTrigger = !_val;
	}
	
	void Update()
	{
		// While released, the board swings about its rest rotation with amplitude m_tension, which
		// shrinks by 8% per frame, so -30 degrees becomes -27.6 one frame later.
		if ( !m_grab && m_tension != 0 )
		{
			m_hoop.localRotation = m_qHoop;
			m_board.localRotation = m_qBoard * Quaternion.Euler( 0, 0,
			m_tension * Mathf.Sin( 20.0f * Time.realtimeSinceStartup ) );
			m_tension *= 0.92f;
		}
	}
	
	/// <summary>
	/// True only when the step from _ant to _act moves downward and crosses the plane within the
	/// step, at a point within 0.2 of the origin. For example, from y 1 to y -1 straight over the
	/// origin, enter is 1.05, which is under the step length of 2, so the step counts.
	/// </summary>
	public bool Intersect( Vector3 _ant, Vector3 _act )
	{
		Vector3 newDifPosition = 
			( _act - _ant );
		
		if ( newDifPosition.y >= 0 )
			return false;
		
		Vector3 newDif = newDifPosition.normalized;
		
		Ray newRay = new Ray ( _ant, newDif );
			
		float enter = 0;
		
		if ( m_planeBasket.Raycast ( newRay, out enter ) )
		{
			if ( enter < newDifPosition.magnitude )
			{
				Vector3 p = _ant + newDif * enter;
				
				if ( ( p - this.transform.position).magnitude < 0.2f )
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Dot of the unit horizontal direction from the basket with its forward axis, from -1 to 1.
	/// The direction is reversed for baskets at negative x, so the sign is mirrored between the two
	/// ends.
	/// </summary>
	public float getSide( Vector3 _position )
	{
		if ( position.x > 0 )
			return Vector3.Dot ( ( _position - position2D ).normalized,
			this.transform.forward );
		
		return Vector3.Dot ( ( position2D - _position ).normalized,
			this.transform.forward );
	}
	
	/// <summary>
	/// Squared distance in the XZ plane, ignoring height.
	/// </summary>
	public float getSQDistance( Vector3 _position )
	{
		Vector3 v = _position - position;
		
		return v.x * v.x + v.z * v.z;
	}
	
	/// <summary>
	/// Positive when the point lies on the side of the basket toward x = 0, at either end.
	/// </summary>
	public float getXDistance( Vector3 _position )
	{
		if ( position.x > 0 )
			return position.x - _position.x;
		return _position.x - position.x;
	}
	
	public void grabHoop( Vector3 _ref )
	{
		m_angle = 0;
		m_grabPoint = _ref;
		m_grab = true;
		
		Vector3 newDif = _ref - m_boardInit;
		
		newDif.Normalize();
		
		// Acos of the dot of two unit vectors gives 0 to 180 degrees. Negating it keeps the tilt
		// in one direction about the local z axis, so a grab 30 degrees off the rest direction
		// gives -30.
		float angle = -Mathf.Acos ( Vector3.Dot ( m_vectorInit, newDif ) ) * Mathf.Rad2Deg;
		
		m_angle = angle;
		
		// The grab angle becomes the starting swing amplitude that Update uses once the hoop is
		// released.
		m_tension = m_angle;
		
		m_board.localRotation = m_qBoard * Quaternion.Euler ( 0, 0, m_angle );
	}
	
	public void releaseHoop()
	{
		m_grab = false;
	}
} 

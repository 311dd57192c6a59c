/*
 * Drives the game ball: doShot, doPass and doRebound pick an elevation angle, solve the launch
 * speed that lands a projectile on the target, set the rigidbody velocity, store the expected
 * flight time and switch the ball's state machine. Update advances the flight timer before running
 * the current state, so states can call shotEnd and testLost. The owner setter moves between
 * BallFree and BallGrab and reports a new local owner over the network; LateUpdate then pins an
 * owned ball to the owner's hand, plays dribble sounds and moves the shadow blob. Named rim and
 * board collisions play sounds and can start a rebound.
 */
using UnityEngine;
using System;

public class BasketBall : MonoBehaviour 
{
	
	
	/// <summary>
	/// Expected flight time in seconds, set by each launch; shotEnd compares it with m_shotTime.
	/// </summary>
	float 	m_endShotTime;
	float	m_shotTime;
	/// <summary>
	/// Extra force added by the next doShot only, then cleared.
	/// </summary>
	Vector3 m_desviacion = Vector3.zero;
	
	AudioClip [] m_dribbles;
	AudioClip	 m_brick;
	AudioClip	 m_pase;
	AudioClip	 m_aro;
	AudioClip	 m_tapon;
	
	/// <summary>
	/// Source 0 plays dribbles; source 1 plays the other impact and pass sounds, so a dribble does
	/// not cut them off.
	/// </summary>
	AudioSource [] m_audioSource = new AudioSource[2];
	int		m_dribble;
	
	
	Vector3		m_prevPosition = Vector3.zero;
	StateMachine
		<BasketBall> m_stateMachine;
	GameObject	m_blob;
	CMSGARBGetBall m_msg;
	BasketPlayer m_owner;
	
	public Vector3 desviacion 
	{
		get { return m_desviacion;}
		set { m_desviacion = value;}
	}
	/// <summary>
	/// Edge flag so one dribble sound plays per dip below 0.25.
	/// </summary>
	bool		m_lastDribble;
	
	/// <summary>
	/// Solves y = x·tan(a) − g·x²/(2·v²·cos²a) for v at horizontal distance d and rise h, giving v0
	/// = sqrt(g·d / (2·cos²a·(tan a − h/d))). E.g. h 0, d 6, a 45°, g 9.81: v0 = sqrt(58.86) ≈ 7.67
	/// and flight time 6/(7.67·0.707) ≈ 1.11 s.
	/// </summary>
	public void doShot( Vector3 _org, Basket _basket, bool _useBoard = false )
	{
		Vector3 dst = _basket.position;
		
		if ( _useBoard )
		{
			
			// With the board, the aim point moves 0.5 further from x = 0 on whichever side the
			// basket is.
			if ( dst.x > 0 )
			{
				dst.x += 0.5f;
			}
			else
			{
				dst.x -= 0.5f;
			}
				
		}
		
		transform.position = _org;
		BallShot.localShot = _basket == BasketTeam.me.attackBasket;
		
		Vector3 dir = new Vector3( dst.x - _org.x, 0, dst.z - _org.z );
		float d = dir.magnitude;
		
		// Random elevation between 35° and 45°, in radians.
		float angle = ( 35f + UnityEngine.Random.value * 10.0f ) * Mathf.Deg2Rad;
		float g = -Physics.gravity.y;
		float h = dst.y + 0.2f - _org.y;
		
		// Steeper floor for targets above the release: h 0 gives 40°, while d 6 and h 1 give about
		// 49.5°.
		float angle_min = Mathf.Atan( Mathf.Tan( 40.0f * Mathf.Deg2Rad ) + 2.0f * h / d );
		
		if ( angle_min > angle )
		{
			angle = angle_min;
		}
		
		// An angle at or below 40° jumps to 50°, so the final angle is above 40°.
		if ( angle <= 40.0f * Mathf.Deg2Rad )
		{
			angle = 50.0f * Mathf.Deg2Rad;
		}
		
		float tA = Mathf.Tan( angle );
		float tB = h / d;
		
		float c = tA - tB;
		
		// A negative c (target above the line of the angle) has no real speed, so the speed is
		// solved as if h were 0.
		if ( c < 0 )
		{
			c = Mathf.Tan( angle );
		}
		
		float cs = Mathf.Cos( angle );
		
		float tan_x = 2.0f * cs * cs * c;
		
		float v0 = Mathf.Sqrt( g * d / tan_x );
		
		// Yaw from the horizontal direction (z negated for Unity's rotation about y) and pitch by
		// the elevation turn +x into the launch direction.
		Matrix4x4 mat = Matrix4x4.TRS( Vector3.zero, Quaternion.Euler( 0, Mathf.Atan2( -dir.z, dir.x ) * Mathf.Rad2Deg, angle * Mathf.Rad2Deg ), Vector3.one );
		
		dir = mat.MultiplyPoint3x4 ( Vector3.right );
		
		rigidbody.velocity = dir * v0;
		// desviacion is added as a force after the velocity is set, then reset so it bends only
		// this shot.
		rigidbody.AddForce ( desviacion );
		desviacion = Vector3.zero;
		
		m_endShotTime = d / ( v0 * cs );
		m_shotTime = 0;
		// Clearing owner moves the ball to BallFree first; the change to BallShot must follow, or
		// the shot state would be overwritten.
		owner = null;
		stateMachine.changeState ( BallShot.instance );
		
		// A pending vertical force from the shot message is applied once and cleared.
		if ( CMSGARBShot.m_staticForceY != 0 )
		{
			rigidbody.AddForce ( new Vector3 ( 0,
				CMSGARBShot.m_staticForceY, 0 ) );
			
			CMSGARBShot.m_staticForceY = 0;
		}
	}
	
	/// <summary>
	/// Same projectile solution as doShot with a fixed shallow elevation: atan2(d/5, d) is atan 0.2
	/// ≈ 11.3° for any d &gt; 0. E.g. d 10 on level ground: tan_x ≈ 2·0.9615·0.2 ≈ 0.385, v0 =
	/// sqrt(98.1/0.385) ≈ 16, flight ≈ 0.64 s.
	/// </summary>
	public void doPass( Vector3 _org, Vector3 _dst )
	{
	
		transform.position = _org;
		
		
		Vector3 dir = new Vector3( _dst.x - _org.x, 0, _dst.z - _org.z );
		float d = dir.magnitude;
		
		float val = _dst.y - _org.y;
		float angle = Mathf.Atan2( d / 5.0f, d );
		float g = -Physics.gravity.y;
		
		float tan_y = Mathf.Tan( angle ) - ( val ) / d;
		
		if ( tan_y < 0 )
		{
			tan_y = Mathf.Tan( angle );
		}
		
		float cs = Mathf.Cos( angle );
		
		float tan_x = 2.0f * cs * cs * tan_y;
		
		// Floor of 0.1 caps the launch speed for targets well above the release.
		if ( tan_x < 0.1f )
		{
			tan_x = 0.1f;
		}
				
		float a = ( g * d ) / tan_x;
		
		float v0 = Mathf.Sqrt( a );
				
		Matrix4x4 mat = Matrix4x4.TRS( Vector3.zero, Quaternion.Euler( 0, Mathf.Atan2( -dir.z, dir.x ) * Mathf.Rad2Deg, angle * Mathf.Rad2Deg ), Vector3.one );
		
		dir = mat.MultiplyPoint3x4 ( Vector3.right );
		
		Vector3 vel = dir * v0;
		
		// A zero speed leaves the current velocity as it was.
		if ( vel != Vector3.zero )
		{
			this.rigidbody.velocity = vel;
		}
		
		
		m_endShotTime = d / ( v0 * cs );
		m_shotTime = 0;
		
		owner = null;
		
		stateMachine.changeState ( BallPass.instance );
	}
	
	/// <summary>
	/// Lobs the ball from where it is at a fixed 60° toward _dst raised to height 3.5, with the
	/// collider a trigger until BallRebound exits.
	/// </summary>
	public void doRebound( Vector3 _dst )
	{
		collider.isTrigger = true;
		
		Vector3 org = transform.position;
		
		_dst.y = 3.5f;
	
		Vector3 dir = new Vector3( _dst.x - org.x, 0, _dst.z - org.z );
		float d = dir.magnitude;
		
		float angle = 60.0f * Mathf.Deg2Rad;
		
		
		float g = -Physics.gravity.y;
		
		
		float val = _dst.y - org.y;
		
		float tan_y = Mathf.Tan( angle ) - ( val ) / d;
		
		if ( tan_y < 0 )
		{
			tan_y = Mathf.Tan( angle );
		}
		
		float cs = Mathf.Cos( angle );
		
		float tan_x = 2.0f * cs * cs * tan_y;
		
		float a = ( g * d ) / tan_x;
		
		// A negative a has no real square root; the method returns before setting velocity or
		// state.
		if ( a < 0 )
			return;
			
		float v0 = Mathf.Sqrt( a );
				
		Matrix4x4 mat = Matrix4x4.TRS( Vector3.zero, Quaternion.Euler( 0, Mathf.Atan2( -dir.z, dir.x ) * Mathf.Rad2Deg, angle * Mathf.Rad2Deg ), Vector3.one );
		
		dir = mat.MultiplyPoint3x4 ( Vector3.right );
		
		rigidbody.velocity = dir * v0;
		
		m_endShotTime = d / ( v0 * cs );
		m_shotTime = 0;
		owner = null;
		stateMachine.changeState ( BallRebound.instance );
	}
	
	/// <summary>
	/// Sets position and velocity directly, clears both teams' target players and frees the ball,
	/// without setting a flight time.
	/// </summary>
	public void doHit( Vector3 _org, Vector3 _spd )
	{
		BasketTeam.me.targetPlayer = null;
		BasketTeam.you.targetPlayer = null;
		
		transform.position = _org;
		rigidbody.position = _org;
		rigidbody.velocity = _spd;
		owner = null;
	}
	
	public float shotTime() 
	{
		return m_shotTime;
	}
	/// <summary>
	/// True once remaining flight time drops below _delta; e.g. end 1.1 s and elapsed 1.2 s give
	/// −0.1 &lt; 0.
	/// </summary>
	public bool shotEnd( float _delta = 0 )
	{
		if ( ( m_endShotTime - m_shotTime) < _delta )
			return true;
		return false;
	}
	
	void loadSounds()
	{
		m_audioSource[0] = ( AudioSource )gameObject.AddComponent( "AudioSource" );
		m_audioSource[0].minDistance = 20.0f;
		m_audioSource[0].maxDistance = 40.0f;
		m_audioSource[0].volume = Stats.sfxVolumen;
		
		m_audioSource[1] = ( AudioSource )gameObject.AddComponent( "AudioSource" );
		m_audioSource[1].minDistance = 20.0f;
		m_audioSource[1].maxDistance = 40.0f;
		m_audioSource[1].volume = Stats.sfxVolumen;
		
		// Clips come from the Sounds pack by name; the as cast leaves a slot null when the asset
		// is not an AudioClip.
		var bundle = StreamingDaemon.getPackFile( "Sounds" );

		
		
		m_dribbles = new AudioClip[3];
		
		m_dribbles[0] = bundle.Load( "Dribble1" ) as AudioClip;
		m_dribbles[1] = bundle.Load( "Dribble2" ) as AudioClip;
		m_dribbles[2] = bundle.Load( "Dribble3" ) as AudioClip;
		
		m_brick = bundle.Load( "Brick" ) as AudioClip;
		
		
		
		m_aro = bundle.Load( "Aro2" ) as AudioClip;
		
		m_pase = bundle.Load( "Pase01" ) as AudioClip;
		
		m_tapon = bundle.Load( "Tapon01" ) as AudioClip;
	}
	
	void checkDribble()
	{
		if ( transform.position.y < 0.25f )
		{
			if ( !m_lastDribble )
			{
				PlayDribble();
				m_lastDribble = true;
			}
		}
		else
			m_lastDribble = false;
	}
	
	void PlayDribble()
	{
		m_audioSource[0].clip = m_dribbles[m_dribble];
		m_audioSource[0].Play();
		// Cycles clips 0, 1, 2, 0, and so on.
		m_dribble = ( m_dribble + 1 ) % 3;		
	}
	
	public void PlayTablero()
	{
		// Board hits reuse the third dribble clip on the second source.
		m_audioSource[1].clip = m_dribbles[2];
		m_audioSource[1].Play();
	}
	
	public void PlayAro()
	{
		m_audioSource[1].clip = m_aro;
		m_audioSource[1].Play();
	}
	
	public void PlayBrick()
	{
		m_audioSource[1].clip = m_brick;
		m_audioSource[1].Play();
	}
	
	public void PlayPase()
	{
		m_audioSource[1].clip = m_pase;
		m_audioSource[1].Play();
	}
	
	public void PlayRobo()
	{
		m_audioSource[1].clip = m_pase;
		m_audioSource[1].Play();
		effectManager.doEffect ( 0, 300 , new int[1], 1 );
	}
	
	public void PlayTapon()
	{
		m_audioSource[1].clip = m_tapon;
		m_audioSource[1].Play();
		effectManager.doEffect ( 0, 300 , new int[1], 99999 );
	}
	
	
	public Vector3 position 
	{ 
		get{ return transform.position;} 
		set { transform.position = value;}
	}
	
	public Vector3 position2D
	{
		get
		{
			return new Vector3( transform.position.x, 0.0f,
				transform.position.z );
		}
	}
	
	public Quaternion rotation
	{
		get{ return transform.rotation; }
		set{ transform.rotation = value; }
	}
	
	public Vector3 scale
	{
		get{ return transform.localScale; }
		set{ transform.localScale = value; }
	}
	
	public Vector3 prevPosition 
	{
		get{ return m_prevPosition;}
	}
	
	public StateMachine<BasketBall> stateMachine { get { return m_stateMachine;}} 
	
	public GameObject Blob { get { return m_blob;}}
	
	public BasketPlayer owner
	{
		get { return m_owner;}
		// Null resets scale and enters BallFree. A player changes state only for the court ball:
		// rotation reset, BallGrab, and outside the tutorial a change to a non-net owner sends the
		// owner's id. m_owner is written last so that comparison sees the previous owner.
		set
		{
			if ( value == null )
			{
				scale = Vector3.one;
				stateMachine.changeState ( BallFree.instance );
			}
			else if ( this == BasketCourt.ball )
			{
				rotation = Quaternion.identity;
				stateMachine.changeState ( BallGrab.instance );
				if ( Stats.gameMode != Mode.tutorial && m_owner != value )
				{
					if ( !value.net && m_msg != null )
						m_msg.sendData ( value.id );
				}
			}
			
			m_owner = value;
		}
	}
	
	public void OnDestroy()
	{
		if ( m_blob != null )
		{
			DestroyImmediate ( m_blob );
		}
	}
	private void Awake () 
	{
		loadSounds();
		m_stateMachine = new StateMachine
				<BasketBall>( this );
		// Set directly, so BallGrab.Enter does not run here.
		m_stateMachine.current = BallGrab.instance;
		m_stateMachine.previous = BallGrab.instance;
	}

	// Use this for initialization
	void Start ()
	{
		// Until Start runs, m_msg is null and owner changes send nothing.
		m_msg = CNetwork.getMessage<CMSGARBGetBall>();
		
		// Shadow blob only at the Fastest quality level; refreshBlob skips it when absent.
		if ( QualitySettings.currentLevel == QualityLevel.Fastest )
		{
			m_blob = GameObject.Instantiate(
				StreamingDaemon.getPackFile( "Props").Load ( "blob" ) ) as GameObject;
			
			m_blob.transform.localScale = m_blob.transform.localScale
				* 0.5f;
			m_blob.name = name + "_blob";
		}
	}
	
	public void refreshBlob()
	{
		if ( m_blob != null)
		{
			m_blob.transform.position = new Vector3 ( transform.position.x,
				 0, transform.position.z );
		}
	}
	
	void Update () 
	{
		// Timer advances before the state runs, so shotEnd sees this frame's time.
		m_shotTime += Time.deltaTime;
		
		if ( m_stateMachine != null )		
			m_stateMachine.Update();
	}
	
	void LateUpdate()
	{
		checkDribble();
		// Recorded before the ball is moved to the owner's hand.
		m_prevPosition = transform.position;
		
		if ( owner != null )
		{
			position = owner.ballPosition;
			rotation = owner.ballRotation;
		}
		
		refreshBlob();
	}
	
	float m_colTime;
	
	void OnCollisionEnter(Collision collision) 
	{
		if ( collision.gameObject.name == "ColliderAro"
			|| collision.gameObject.name == "ColliderTablero" 
			|| collision.gameObject.name == "ColliderTapa" )
		{
			m_colTime = Time.realtimeSinceStartup;
			if ( collision.gameObject.name == "ColliderAro" )
			{
				// Rim sound only above a squared speed of 1.5, about 1.22 units/s.
				if ( rigidbody.velocity.sqrMagnitude > 1.5f )
				{
					PlayAro();
				}
			}
			
			if ( collision.gameObject.name == "ColliderTablero" )
			{
				PlayTablero();
			}
			
			onRebound();
		}
	}
	
	void OnCollisionStay(Collision collision) 
	{
		
		if ( collision.gameObject.name == "ColliderAro"
			|| collision.gameObject.name == "ColliderTablero" 
			|| collision.gameObject.name == "ColliderTapa" )
		{
			// After 3 s since the last Enter with these colliders, the ball is nudged to x·0.95
			// and y·1.2, e.g. (15, 3, 0) to (14.25, 3.6, 0).
			if ( ( Time.realtimeSinceStartup - m_colTime ) > 3.0f )
			{
				rigidbody.position = new Vector3( rigidbody.position.x * 0.95f, 
					rigidbody.position.y * 1.2f, rigidbody.position.z );
			}
		}
	}
	
	public void onRebound()
	{
		// Only a court ball still in BallShot with no points pending becomes a rebound; the flag
		// is true for a local shot or when the opposing team is CPU.
		if( BasketCourt.ball != null
			&& BasketCourt.ball.stateMachine.current == BallShot.instance
			&& CMSGARBShot.m_puntos == 0 )
		{			
			PlayDribble();
			BasketCourt.ball.stateMachine.changeState 
				( BallRebound.instance );
			MatchManager.instance.onRebound( 
				(BallShot.localShot) || 
				(!BallShot.localShot && BasketTeam.you.cpu ) );
		}
	}
	
	public bool canGetBall( BasketPlayer _player )
	{
		// Ignores the player; any unowned ball can be taken.
		return owner == null;
	}

	public void testLost()
	{
		Vector3 spd = rigidbody.velocity;
		// Lost once below 0.2 and slower than 10 units/s (squared speed under 100).
		if ( position.y < 0.2f && spd.sqrMagnitude < 100.0f )
		{
			stateMachine.changeState ( BallLost.instance );
		}
	}
	
	public bool isOut
	{
		get
		{
			if ( m_owner != null )
				return false;
			
			// Out only when past a bound and not moving back in; zero velocity counts as outward
			// on the negative sides. E.g. x −16.5 with vx 0 is out, x 16.5 with vx 0 is not.
			if ( rigidbody.velocity.x <= 0 && position.x <= -16.17f 
				|| rigidbody.velocity.x > 0 && position.x > 16.17f
				|| rigidbody.velocity.z <= 0 && position.z <= -8.8880005f
				|| rigidbody.velocity.z > 0 && position.z > 8.8880005f
				)
			{
				return true;
			}
			
			return false;
		}
	}
	
	public static void createGameBall( string _ballType = "BalonNormal" )
	{
		var packProps = StreamingDaemon.getPackFile( "Props");
		
		GameObject go = GameObject.Instantiate( packProps.Load( _ballType,
			typeof( GameObject )) ) as GameObject;
		
		
		go.name = "basketBall";
		BasketCourt.ball = go.AddComponent 
			<BasketBall>();
		
		
		// Local players always ignore ball collisions, remote players only if active; each cover
		// is the opponent at index id % 5.
		foreach ( var p in BasketTeam.me.players )
		{
			Physics.IgnoreCollision ( p.collider, 
				BasketCourt.ball.collider );
			p.cover = p.team.opponent.players [ p.id % 5 ];
		}
		
		foreach ( var p in BasketTeam.you.players )
		{
			if ( p.gameObject.active )
			{
				Physics.IgnoreCollision ( p.collider, 
					BasketCourt.ball.collider );
			}
			p.cover = p.team.opponent.players [ p.id % 5 ];
		}
	}
 }

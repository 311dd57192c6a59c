using UnityEngine;
using System.Linq;
using System;
using System.Text;

public class BasketPlayer : MonoBehaviour 
{
	/// <summary>
	/// The m_ball in range sq.
	/// </summary>
	const float m_ballInRangeSq = 4f;

	public const float c_med_sphere = 0.65f;


	const float m_playerInMaxTargetRangeSq = 1.2675f;

	/// <summary>
	/// Types of player and description of the player stack
	/// </summary>
	public enum PlayerRole
	{
		None = -1,
		PointGuard = 0,
		ShootingGuard,
		SmallForward,
		PowerForward,
		Center,
		BenchPlayer1,
		BenchPlayer2,
		BenchPlayer3,
		BenchPlayer4,
		BenchPlayer5,
		NotRostered1,
		NotRostered2,
		NotRostered3,
		NotRostered4,
		NotRostered5
	};

	/// <summary>
	/// Types of modifiers for sending a fatigue message
	/// </summary>
	public enum ModifierType : byte
	{
		Jump,
		Sprint
	}

	/// <summary>
	/// Push direction of a hooked player, as setParam takes it: 0 with the stick ahead, 1 and 2 to
	/// the sides.
	/// </summary>
	public enum HookedDirection { BACKWARD, LEFT, RIGHT }

	/// <summary>
	/// Body types by model prefix MU, MT, MS, MM; the int type property holds one.
	/// </summary>
	public static class BasketPlayerType { public const int Base = 0, Escolta = 1, Alero = 2, Pivot = 3; }

	/// <summary>
	/// Types of stats
	/// </summary>
	public enum stats
	{
		two_point,
		three_point,
		free_throw,
		agressive,
		dribbling,
		pass,
		off_rebound,
		def_rebound,
		steal,
		block,
		defense,
		stamina,
		speed,
		sprint,
		teamwork
	};

	#region Class properties

	Transform m_spine;
	Transform m_spine1;
	Transform m_head;

	/// <summary>
	/// Lookation handling
	/// </summary>
	Quaternion m_toLook = Quaternion.identity; public Quaternion toLook { get { return m_toLook; } set { m_toLook = value; } }
	bool m_lastNoSlerp = false;


	/// <summary>
	/// Rotation handling
	/// </summary>
	float m_turn, m_turnHead, m_toTurn, m_toTurnHead; Vector3 m_toFace; float m_velocidadBase = 7.0f, m_sprintBase = 1.5f;
	float m_animSpeedMultiplier = 1; public Vector3 toFace {get { return m_toFace; } set { m_toFace = value; } }

	float m_playerInMinTargetRangeSq = c_med_sphere;

	float m_incAngle;
	Vector3 m_lastBip01Position;


	void initAlign()
	{
		m_spine = transform.Find ("Bip01/Bip01 Pelvis/Bip01 Spine");
		m_spine1 = transform.Find ("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1");
		m_head = transform.Find ("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head");
	}

	public void forceDirection(Vector3 _dir, bool _forced, bool _slerp = false)
	{
		_dir.Normalize ();
		if (_forced) 
			this.heading = _dir;
		m_toLook = Quaternion.LookRotation (_dir);

		if(!_slerp)
			this.transform.rotation = m_toLook;
	}

	public Vector3 lookAt(Vector3 _dst, bool _forced = true, bool _slerp = false)
	{
		Vector3 _diffUp = (_dst - this.position);
		m_lastNoSlerp = _slerp;
		_diffUp.y = 0;
		if (_forced)
			this.heading = _diffUp.normalized;
		// LookRotation needs a direction that is not zero, so a destination directly above or at
		// the player leaves the rotation unchanged, although the heading may already have been set
		// to zero.
		if (_diffUp != Vector3.zero) {
			m_toLook = Quaternion.LookRotation (_diffUp);
			if(!_slerp)
				transform.rotation = toLook;
		}
		return _diffUp;
	}

	public float getAngle(Vector3 _val)
	{
		Vector3 _diff = _val - this.transform.position;
		float _angle = Vector3.Angle(_diff, this.transform.forward);
		// This is the sign of the cross product of forward and the offset, both projected on XZ;
		// the angle is made negative for targets on one side, so the result runs from -180 to 180.
		float _xz = _diff.x * -this.transform.forward.z + _diff.z * this.transform.forward.x;
		if (_xz > 0)
			_angle *= -1;
		return _angle;
	}

	public void facin()
	{
		m_turn = m_toTurn = 0;
		m_turnHead = m_toTurnHead = 0;
	}
	public bool facin(Vector3 _val) { return facin(_val, 65.0f, true); }
	public bool facin(Vector3 _val, float _angle) { return facin(_val, _angle, true); }
	public bool facin(Vector3 _val, bool _assign) { return facin(_val, 65.0f, _assign); }
	public bool facin(Vector3 _val, float _angle, bool _assign)
	{
		float _calcu = getAngle(_val); 
		if (Mathf.Abs(_calcu) < _angle){
			if (_assign)
			{
				m_toTurnHead = m_toTurn = _calcu;
			}
		}
		else 
			return false;

		return true;
	}
	public void face()
	{
		m_toTurnHead = 0;
	}
	public bool face(Vector3 _dst) { return face(_dst, 45.0f, true); }
	public bool face(Vector3 _dst, float _angle) { return face(_dst, _angle, true); }
	public bool face(Vector3 _dst, bool _assign) { return face(_dst, 45.0f, _assign); }
	public bool face(Vector3 _dst, float _angle, bool _assign) { 
		float _calcu = getAngle(_dst); 
		if (Mathf.Abs(_calcu) < _angle){
			if(_assign)
				m_toTurnHead = _calcu;
		}
		else 
			return false;
		return true;
	}


	public bool face90(Vector3 _dst, float _angle, bool _assign, int _side) { 
		float _calcu;
		if (_side == 1) 
			_calcu = getAngle(_dst)+90.0f; 
		else 
			_calcu = getAngle(_dst)-90.0f; 
		if (Mathf.Abs(_calcu) < _angle){
			if(_assign)
				m_toTurnHead = _calcu;
		}
		else 
			return false;
		return true;
	}

	public void realign()
	{
		// The heading is rebuilt from the body's yaw. y is not touched, so it keeps whatever value
		// it had before.
		m_heading.x = Mathf.Sin (transform.rotation.eulerAngles.y * Mathf.Deg2Rad);
		m_heading.z = Mathf.Cos (transform.rotation.eulerAngles.y * Mathf.Deg2Rad);
	}

	private void UpdateAlign()
	{
		if (m_toTurn != m_turn) {
			// Each frame the turn eases 18% toward its goal, an exponential approach that depends
			// on frame rate. The float check on the line above stays true until the values
			// actually meet, so the spine keeps being rotated.
			m_turn = m_turn*0.82f + m_toTurn*0.18f;
			// The extra twist is applied on top of the current bone rotation, so this must run
			// after the animation has posed the bones for the frame; the spine takes 35% of the
			// turn and spine1 takes 25%.
			m_spine.rotation = Quaternion.Euler(0, m_turn * 0.35f, 0) * m_spine.rotation;
			m_spine1.rotation = Quaternion.Euler(0, m_turn * 0.25f, 0) * m_spine1.rotation;
		}
		if (m_toTurnHead != m_turnHead) {
			m_turnHead = m_turnHead * 0.82f + m_toTurnHead * 0.18f;
			// The head turns only by its difference from the body turn, so the twist is not
			// counted twice.
			m_head.rotation = Quaternion.Euler(0, (m_turnHead - m_turn) * 0.7f, 0) * m_head.rotation;
		}
	}

    /// <summary>
    /// Serialize the network view and store it in the packets for network syncronization
    /// </summary>
    /// <param name="_buff">buffer where we store packet</param>
    /// <param name="_idx">index of the packet</param>
	public void SerializeNetworkView(ref byte[] _buff, ref int _idx)
	{
		// Each coordinate is sent as a 16-bit integer in thousandths of a unit, so values must
		// stay within about ±32.767; the court walls below keep positions near ±17.7 on x and
		// ±10.4 on z, well inside that range.
		Array.Copy (BitConverter.GetBytes ((Int16)((position.x)*1000)), 0, _buff, _idx, 2);
		_idx += 2;
		Array.Copy (BitConverter.GetBytes ((Int16)((position.z)*1000)), 0, _buff, _idx, 2);
		_idx += 2;
		Array.Copy (BitConverter.GetBytes ((Int16)((target.x)*1000)), 0, _buff, _idx, 2);
		_idx += 2;
		Array.Copy (BitConverter.GetBytes ((Int16)((target.z)*1000)), 0, _buff, _idx, 2);
		_idx += 2;
		// Yaw goes out as degrees times 90, so 359 degrees becomes 32310, which still fits in an
		// Int16; the receiver skips these two bytes without reading them.
		Array.Copy (BitConverter.GetBytes ((Int16)((transform.rotation.eulerAngles.y)*90.0f)), 0, _buff, _idx, 2);
		_idx += 2;
			// Speed is packed into one byte at twentieths, so 7.5 becomes 150; anything above
			// 12.75 wraps when cast, and the sign is dropped.
			_buff[_idx++] = (byte)Mathf.Abs(baseSpeed * 20);
	}


    /// <summary>
    /// Deserialize the network view and extract the info to syncronize the game
    /// </summary>
    /// <param name="_buff">buffer where we store packet</param>
    /// <param name="_idx">_idx index of the packet</param>
	public void DeserializeNetworkView(byte[] _buff, ref int _idx, float _diffTime, bool _onControl)
	{
		float px = System.BitConverter.ToInt16 (_buff, _idx) / 1000.0f;
		_idx += 2;
		float pz = System.BitConverter.ToInt16 (_buff, _idx) / 1000.0f;
		_idx += 2;
		float tx = System.BitConverter.ToInt16 (_buff, _idx) / 1000.0f;
		_idx += 2;
		float tz = System.BitConverter.ToInt16 (_buff, _idx) / 1000.0f;
		_idx += 2;
		// Skips the two rotation bytes written by SerializeNetworkView; the read order here must
		// match the write order there, byte for byte.
		_idx += 2;
		// The index always advances through all eleven bytes, even when the values below are
		// ignored, so that later records in the same buffer stay aligned.
		baseSpeed =  _buff [_idx++] / 20.0f;
		if (team.onControl == this) {
			if (stateMachine.current != null) {
				Vector3 _pos = new Vector3 (px, 0, pz);
				// Position is corrected only when the local copy has drifted more than 4.5 units
				// (20.25 squared), and then it blends 60% toward the received value instead of
				// snapping to it.
				if ((position - _pos).sqrMagnitude > (4.5f * 4.5f)) {
					// Assigning position also resets the target to the new point, which is why the
					// target is set again from the packet on the next line.
					position = _pos * 0.6f + position * 0.4f;
				}
			}
			target = new Vector3 (tx, 0, tz);
		}

	}

	public void sendFatigueMsg(ModifierType modType, byte _isControl = 0)
	{
		if(!net) CNetwork.getMessage<CMSGARBModify> ().sendData ((byte) modType, id, _isControl);
	}

	public bool atTarget
	{
		// The threshold is compared with the squared distance, so 0.65 here means a radius of
		// about 0.806 units.
		get { return (((m_target - position).sqrMagnitude) < m_playerInMinTargetRangeSq); }
	}

	public bool leaveHome
	{
		// Exactly at the threshold, both atTarget and leaveHome are false.
		get { return (((m_target - position).sqrMagnitude) > m_playerInMinTargetRangeSq); }
	}

	public bool inArea
	{
		get { return ( Mathf.Abs(position.x) > 5 ? true : false);}
	}

	/// <summary>
	/// True when the player stands on its own team's half of the court
	/// </summary>
	public bool mySide
	{
		get {
			if (team.side == 0)
				return position.x >= 0;
			return position.x <= 0;
		}
	}

	Vector3 m_target;
	/// <summary>
	/// Once settled, the target is chased by the player, in the move method
	/// </summary>
	public Vector3 target
	{
		get { return m_target; }
		set { m_target = value; m_target.y = 0; }
	}

	/// <summary>
	/// Normalized direction from the player to its target
	/// </summary>
	public Vector3 targetDir
	{
		get { return (m_target - position).normalized; }
	}

	/// <summary>
	/// Heading handling, should be a unit vector
	/// </summary>
	Vector3 m_heading = Vector3.zero;


	public void stop()
	{
		this.m_target = position;
	}

	/// <summary>
	/// Heading of the player stored into a vector, the body is rotated towards it
	/// </summary>
	public Vector3 heading
	{ 
		get { return m_heading; }
		set { m_heading = value;}
	}

	/// <summary>
	/// The movement flag, if false, the player does not move towards its target
	/// </summary>
	bool m_moveMode = false;
	public bool moveMode { get { return m_moveMode; } set { m_moveMode = value; } }

	Vector3 m_previus = Vector3.zero;

	void move()
	{
		UpdateAlign ();
		if ( m_moveMode && !atTarget)
		{
			// A light mass while moving and a heavy one when standing still means a running player
			// is easily pushed and a standing one is hard to shove.
			rigidbody.mass = 0.5f;
			// A slerp factor of 0.8 per frame snaps the heading almost at once toward the target
			// direction, whatever the frame rate.
			m_heading=Vector3.Slerp(m_heading, targetDir, 0.8f);
			float _speed;
			if (onControl && team.running) {
				// When sprinting, the animation multiplier adds only sprintBase per unit above 1.
				// For example, with a base of 7, sprint 1.5 and multiplier 2, the speed is 8.5
				// before fatigue.
				_speed = (m_velocidadBase + m_sprintBase * (m_animSpeedMultiplier - 1))*fatigeVel;
			} else
				_speed = m_velocidadBase * m_animSpeedMultiplier* fatigeVel;


			m_previus = this.transform.position;
			transform.position += targetDir * _speed * Time.deltaTime;

		} else {
			rigidbody.mass = 5f;
		}
		// Movement is stepped first and then clamped to the walls; the tighter ball-carrier walls
		// apply only during MatchPlay or the tutorial.
		Vector3 _auxpos = boundingWallsUpdate( this.transform.position, MatchManager.instance.stateMachine.current == MatchPlay.instance || (Stats.gameMode == Mode.tutorial) );
		this.transform.position = _auxpos;
		if (toLook != transform.rotation)
			transform.rotation = Quaternion.Slerp(transform.rotation, toLook, 0.1f);
		if (m_heading != Vector3.zero) {
			// The turn rate is 8 per second, capped at 1 so that a long frame cannot overshoot.
			float _delta = 8 * Time.deltaTime;
			if(_delta > 1)
				_delta = 1;
			// A lookAt call with slerp skips the heading rotation for exactly one frame; the flag
			// is cleared right after.
			if(!m_lastNoSlerp){
				Quaternion _q = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation(m_heading), _delta);
				transform.rotation = _q;
				toLook = _q;
			}
			m_lastNoSlerp = false;
		}
	}

	public Vector3 boundingWallsUpdate(Vector3 pos, bool bBounds = true) {        
		// With no ball in the scene, the position is returned unclamped and y is left as it was.
		if (BasketCourt.ball == null)
			return pos;
		if ((BasketCourt.ball.owner == this) && bBounds) {
			// This check has no braces, so it governs only the line after it: the center-line hold
			// is applied outside tutorial mode, and the court clamps below apply in every mode.
			if ((Stats.gameMode != Mode.tutorial))

			if (Vector3.Dot (pos - m_previus, team.attackBasket.position2D) < 0 && Mathf.Abs (pos.x) < 0.65f)
				pos.x = m_previus.x;
			
			// The ball carrier is held inside 16.17 by 8.888, minus the 0.65 body radius, so the
			// center can reach at most ±15.52 on x and ±8.238 on z.
			if (pos.x + 0.65f > 16.17f) {
				pos.x = 16.17f - 0.65f;
			}
			if (pos.x - 0.65f < -16.17f) {
				pos.x = -16.17f + 0.65f;
			}
			if (pos.z + 0.65f >   8.888f) {
				pos.z =    8.888f - 0.65f;
			}
			if (pos.z - 0.65f < -8.888f) {
				pos.z = -8.888f + 0.65f;
			}
		} else {
			// Players without the ball get a wider area of 18.37 by 11.088, again minus the 0.65
			// radius.
			if (pos.x + 0.65f > (18.37f)) {
				pos.x = (18.37f) - 0.65f;
			}
			if (pos.z + 0.65f > (11.088f)) {
				pos.z = (11.088f) - 0.65f;
			}

			if (pos.x - 0.65f < -(18.37f)) {
				pos.x = -(18.37f) + 0.65f;
			}
			if (pos.z - 0.65f < -(11.088f)) {
				pos.z = -(11.088f) + 0.65f;
			}
		}
		pos.y = 0;
		return pos;
	}
	public Direction direction
	{
		get {
			float _dot, _xz;
			_dot = transform.forward.x * heading.x + transform.forward.z * heading.z;
			_xz = -transform.forward.z * heading.x + transform.forward.x * heading.z;
			// Front is a cone about 41 degrees either side of heading (cosine 0.75), and back
			// starts past 120 degrees (cosine -0.5); between those, the sign of the cross product
			// chooses left or right.
			if(_dot > 0.75){
				return Direction.front;
			}
			else if(_dot < -0.5){
				return Direction.back;
			}
			else if(_xz < 0){
				return Direction.left;
			}
			else{
				return Direction.right;
			}
		}
	}

	public byte id
	{
		// Ids assume five roles per team; a bench or unrostered role, or None (-1), gives ids that
		// collide with other players or wrap when cast to a byte.
		get{ return (byte)((int)m_role + (team.id * 5)); }
	}

	/// <summary>
	/// True if this player's team is controlled by the CPU
	/// </summary>
	public bool cpu { get { return team.cpu; } }

	/// <summary>
	/// True if this player is not on the local team and the game mode is pve
	/// </summary>
	public bool cpuSend { get { return m_team != BasketTeam.me && Stats.gameMode == Mode.pve; } }

	/// <summary>
	/// True if this player's team is controlled over the network
	/// </summary>
	public bool net{ get{ return team.net; } }

    /// <summary>
    /// Variable that sets and gets the region owned by a player
    /// </summary>
	int m_region;
	public int region { get{ return m_region; } set{ m_region = value; } }

	/// <summary>
	/// Variable that gets and sets the team to witch this player belongs.
	/// </summary>
	BasketTeam m_team;
	public BasketTeam team { get { return m_team; } set { m_team = value; } }

	/// <summary>
	/// Variable that gets and sets the cover player
	/// </summary>
	BasketPlayer m_cover;
	public BasketPlayer cover { get { return m_cover; } set { m_cover = value; } }

	/// <summary>
	/// True if this player is the one controlled by its team's input
	/// </summary>
	public bool onControl { get { return team.onControl == this; } }

	/// <summary>
	/// Variable that sets and gets a player's favorite position to has the ball.
	/// </summary>
	Vector3 m_tacticPosition;
	public Vector3 tacticPosition { get { return m_tacticPosition; } set { m_tacticPosition = value; } }

	/// <summary>
	/// Variable that sets and gets the position to which a player should go when its team doesn't have the ball.
	/// </summary>
	Vector3 m_coverEnterPos;
	public Vector3 coverEnterPos { get { return m_coverEnterPos; } set { m_coverEnterPos = value; } }

	/// <summary>
	/// Variable that sets and gets the position to which a player should go when its team has the ball.
	/// </summary>
	Vector3 m_coverBackPos;
	public Vector3 coverBackPos { get { return m_coverBackPos; } set { m_coverBackPos = value; } }

	/// <summary>
	/// Variable that gets and sets a player's role on a team
	/// </summary>
	PlayerRole m_role = PlayerRole.None;
	public PlayerRole role { get { return m_role; } set { m_role = value; } }

	/// <summary>
	/// Variable that gets whether or not a player has the ball
	/// </summary>
	public bool haveBall { get { return (BasketCourt.ball.owner == this); } }

	int m_type = 3;
	public int type { get { return m_type; } set { m_type = value; } }

	float m_fatigeVel = 1.0f;
	public float fatigeVel { get { return m_fatigeVel; } set { m_fatigeVel = value; } }

	teamDescriptor.playerDescriptor m_descriptor;
	public teamDescriptor.playerDescriptor descriptor { set { m_descriptor = value; } get { return m_descriptor; } }

	float m_baseSpeed;
	public float baseSpeed { set { m_baseSpeed = value; } get { return m_baseSpeed; } }

	/// <summary>
	/// Refference to the state machine for easy access in the game
	/// </summary>
	StateMachine<BasketPlayer> m_stateMachine;
	public StateMachine<BasketPlayer> stateMachine { get { return m_stateMachine; } }
    #endregion


	#region Class properties getters, setters
	/// <summary>
	/// Props to move, rotate and scale the player
	/// </summary>
	public Vector3 position { get { return transform.position; } set { var _aux = value; _aux.y = 0; var _aux2 = _aux; transform.position = _aux2; target = _aux2; } }
	public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
	public Vector3 scale { get { return transform.localScale; } set { transform.localScale = value; } }

	/// <summary>
	/// We need a reff to the ball to know where is and also rotate it when player is owner
	/// </summary>
	Transform m_ball;
	/// <summary>
	/// Same with the the basket's finger, to get its position for getting the ball on his hand
	/// </summary>
	Transform m_finger;
	Transform m_Bip01;
	Transform m_aro;
	GameObject m_blob;
	public Vector3 ballPosition { get { return m_ball.transform.position; } }
	public Quaternion ballRotation { get { return m_ball.transform.rotation; } }
	public Vector3 ballScale { get { return m_ball.transform.localScale; } }

	public Vector3 bipPosition { get { return new Vector3(m_Bip01.position.x, 0, m_Bip01.position.z); } }

	public Vector3 fingerPosition { get { return m_finger.transform.position; } }
	object m_aux;
	public object aux { get { return m_aux; } set { m_aux = value; } }
	bool m_doOnce = false;
	public bool doOnce { get { return m_doOnce; } set { m_doOnce = value; } }

	AnimationState m_animState;
	public AnimationState animState { get { return m_animState; } set { m_animState = value; } }

	/// <summary>
	/// Radius of the player
	/// </summary>
	float m_radius = c_med_sphere;
	public float radius { set { m_radius = value; } get { return m_radius; } }

	CapsuleCollider m_collider;
	public bool allowCollisions { get { return !m_collider.isTrigger; } set { if ( m_collider != null) m_collider.isTrigger = !value; } }

	public int faltas { get { return descriptor.faltas; } set { descriptor.faltas = value; } }


	/// <summary>
	/// Draws the target direction, heading and target for debugging
	/// </summary>
	public void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawRay (transform.position, targetDir);
		Gizmos.color = Color.blue;
		Gizmos.DrawRay (transform.position, heading);
		Gizmos.color = Color.red;
		Gizmos.DrawLine (transform.position, target);
	}

	#endregion

	#region state properties
	/// <summary>
	/// Gets a value indicating whether the player is not too far away from the ball to retrieve it.
	/// </summary>
	/// <value><c>true</c> if the player is within ball reach; otherwise, <c>false</c>.</value>
	public bool ballInRange { get {
			// The ball must be within 2 units on the flat plane (4 squared) and below 1.25 in
			// height.
			if((BasketCourt.ball.position - position).sqrMagnitude < m_ballInRangeSq
			   && (BasketCourt.ball.transform.position.y < 1.25f)) return true; else return false;
		} }

	/// <summary>
	/// Sets up the transform references, blob shadow, collider and rigidbody of the player
	/// </summary>
	void addRefs()
	{
		GameObject _gcirc = new GameObject("Balon");
		m_ball = _gcirc.transform;
		// The ball anchor is parented under the right-hand bone, so its position follows the
		// animated hand.
		m_ball.parent = transform.Find ("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand");

		m_finger = transform.Find ("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand/Bip01 R Finger1");
		m_Bip01 = transform.Find ("Bip01");


		GameObject auxGo = new GameObject ("Aro");
		m_aro = auxGo.transform;
		m_aro.parent = this.gameObject.transform;

		if (this.gameObject.GetComponent<CBlink>() == null) {
			this.gameObject.AddComponent<CBlink>();
		}

		// The blob shadow is created only at the lowest quality level, so m_blob stays null at
		// every other level.
		if (QualitySettings.currentLevel == QualityLevel.Fastest) {
			if (StreamingDaemon.getPackFile ("Props") != null) {
				m_blob = GameObject.Instantiate (StreamingDaemon.getPackFile ("Props").Load ("blob")) as GameObject;
				m_blob.transform.parent = this.gameObject.transform;
				m_blob.name = "blob";
			}
		}

		// If a CapsuleCollider already exists, m_collider is never assigned, so reading
		// allowCollisions will fail; its setter checks for null, but its getter does not.
		if (this.gameObject.GetComponent<CapsuleCollider> () == null) {
			m_collider = (CapsuleCollider)this.gameObject.AddComponent<CapsuleCollider> ();
			m_collider.height = 2f;
			m_collider.radius = c_med_sphere;
			m_collider.center = new Vector3 (0, 1f, 0.25f);
		}

		if (this.gameObject.GetComponent<Rigidbody> () == null) {
			Rigidbody _rigidbody = (Rigidbody)this.gameObject.AddComponent<Rigidbody> ();
			_rigidbody.freezeRotation = true;
			_rigidbody.mass = 1f;
			_rigidbody.useGravity = false;
			// Very high drag with no gravity means physics pushes die out almost immediately,
			// while movement comes from writing the transform directly.
			_rigidbody.drag = 1000f;
		}
	}

	/// <summary>
	/// Signed angle between the origin vector and the difference from origin to destination
	/// </summary>
	public float getAngleBetween(Vector3 _org, Vector3 _dst)
	{
		Vector3 _diff = _dst - _org;
		float _angle = Vector3.Angle(_diff, _org);
		float _xz = _diff.x * -_org.z + _diff.z * _org.x;
		if (_xz > 0)
			_angle *= -1;
		return _angle;
	}

	public float getUAngle(Vector3 _val)
	{
		return Vector3.Angle(_val - transform.position, transform.forward);
	}

	/// <summary>
	/// Interchanges the current and previous states between two players
	/// </summary>
	/// <param name="_firstPlayer">first player whose state is to be interchanged</param>
	/// <param name="_secondPlayer">second player whose state is to be interchanged with the first</param>
	public void interchangeStateBetweenTwoPlayer(BasketPlayer _firstPlayer, BasketPlayer _secondPlayer)
	{
		if (_firstPlayer == _secondPlayer) return;
		State<BasketPlayer> auxState = _secondPlayer.stateMachine.current;
		State<BasketPlayer> auxPrevious = _secondPlayer.stateMachine.previous;
		// The mode value 1 makes this a quiet change, and both current and previous states are
		// captured before either machine is changed.
		_secondPlayer.stateMachine.changeState (_firstPlayer.stateMachine.current, 1); //change to second player state system the state of the first, and do it quietly
		_secondPlayer.stateMachine.previous = _firstPlayer.stateMachine.previous; // make the second player previous state to be the first player
		_firstPlayer.stateMachine.changeState (auxState, 1); //same, from first to second player
		_firstPlayer.stateMachine.previous = auxPrevious;
	}

	/// <summary>
	/// I am alone.
	/// </summary>
	/// <returns><c>false</c> if there is an opponent inside or near my region.</returns>
	public bool iAmAlone(){
		return  !BasketCourt.court.isAnyOpponentInsideMyRegion (this) && !BasketCourt.court.isAnyOpponentNearMyRegion (this);
	}

	/// <summary>
	/// Slipped away.
	/// </summary>
	/// <returns><c>false</c> if there is an opponent inside my region.</returns>
	public bool SlippedAway(){
		return  !BasketCourt.court.isAnyOpponentInsideMyRegion (this);
	}

	/// <summary>
	/// Counts the amount of defenders in my region.
	/// </summary>
	/// <returns>the amount of defenders in my region.</returns>
	public int ammountOfDefendersInMyRegion(){
		return BasketCourt.court.getAmmountofOpponentsInMyRegion (this);
	}

	/// <summary>
	/// Counts the amount of defenders in my region and near it.
	/// </summary>
	/// <returns>the amount of defenders in my region and near it.</returns>
	public int ammountOfDefenders(){
		return BasketCourt.court.getAmmountofOpponentsInMyRegion (this) +  BasketCourt.court.getAmmountofOpponentsNearMyRegion (this) ;
	}


	public void loadData(){
		if (descriptor.values [(int)stats.three_point] > 50) { 
			threePointShooter = true;
		}
		this.passAmmount = descriptor.values [(int)stats.pass];
		// For example, two_point 80, aggressive 60 and dribbling 50 give (80 + 42 + 15) / 2 =
		// 68.5.
		this.twoPointsAmmount = (descriptor.values [(int)stats.two_point] + (descriptor.values [(int)stats.agressive] * 0.7f) + (descriptor.values [(int)stats.dribbling] * 0.3f)) / 2f;
		this.threePointsAmmount = descriptor.values [(int)stats.three_point];
		this.stealAmmount = descriptor.values [(int)stats.steal] - (descriptor.values [(int)stats.agressive] * 0.3f);
		this.blockAmmount = descriptor.values [(int)stats.block];
		this.staminaAmmount = descriptor.values [(int)stats.stamina];
		this.agressiveAmmount = descriptor.values [(int)stats.agressive];
	}

	public void loadPassData(){
		this.passAmmount = descriptor.values [(int)stats.pass];
	}

	public void loadBlockDefenseAndStaminaData(){
		this.blockAmmount = descriptor.values [(int)stats.block];
		this.defenseAmmount = descriptor.values [(int)stats.defense];
		this.staminaAmmount = descriptor.values [(int)stats.stamina];
	}

	void passIfPossible(BasketPlayer _sender, BasketPlayer _receiver){
		State<BasketPlayer> currentstate = _sender.stateMachine.current;
		if(!CPUPlayerControlAttack.instance.checkBackCourt(_sender,_receiver)
		   && currentstate != PlayerShotJump.instance && currentstate!=PlayerShot.instance && currentstate != PlayerDunk.instance
		   && currentstate != PlayerLayUp.instance && currentstate != PlayerPreShot.instance && currentstate != PlayerMakePass.instance){
			_sender.stateMachine.changeState(PlayerMakePass.instance.setValues(_receiver, true),0);
		}
	}

    /// <summary>
    /// CPU player support move:
    /// See if the is free pass to it.
    /// </summary>
	bool InformFreePosition()
	{
		if (!BasketCourt.ball)
			return false;
		if(!BasketCourt.ball.owner)
			return false;
		if(BasketCourt.ball.owner == this)
			return false;
		// The names are compared as strings from the state's ToString, which Update refreshes each
		// frame, so renaming a state class changes these results.
		if(BasketCourt.ball.owner.m_currentState != "CPUPlayerControlAttack")
			return false;
		if(m_currentState == "CPUAttackingStillOnMySide")
			return false;
		if(mySide)
			return false;

		bool _gotPoints = MatchManager.myTeamIsWinning(team);
		BasketPlayer _owner = BasketCourt.ball.owner;
		if (_owner)
		{
			switch(role){
			case BasketPlayer.PlayerRole.PointGuard:
			case BasketPlayer.PlayerRole.ShootingGuard:
				if (iAmAlone()) { //is free so I can do sth
					if(BasketCourt.three_pointer_front.Contains (currentRegion) || BasketCourt.two_pointer_long.Contains (currentRegion)){
						if (team.players.Contains(_owner)) {
							if ( (!_gotPoints && descriptor.values [(int)stats.three_point] > 70) 
							    || descriptor.values [(int)stats.two_point] > 65 
							    || UnityEngine.Random.Range(0, 2) > 0) {
								passIfPossible(_owner,this);
							}
						}
					}
				}
				break;
			case BasketPlayer.PlayerRole.SmallForward:
				if (iAmAlone() && team.players.Contains(_owner)) {
					// Stats are reloaded here before each check because the checks below read the
					// cached fields.
					loadData();
					if (BasketCourt.three_pointer_lat.Contains (currentRegion) || BasketCourt.three_pointer_front.Contains (currentRegion)) {
						// For example, aggressive 60 and three-point 80 give (18 + 56) / 2 = 37,
						// which fails; a score over 50 needs high stats with these weights, so
						// winning teams seldom call for the ball from there.
						if(!_gotPoints || (((this.agressiveAmmount*0.3f) + (this.threePointsAmmount*0.7))/2.0) > 50){
						passIfPossible(_owner,this);
						}
					} else if (BasketCourt.two_pointer_long.Contains (currentRegion)) {

						if(!_gotPoints || (((this.agressiveAmmount*0.4f) + (this.twoPointsAmmount*0.6))/2.0) > 50){
						passIfPossible(_owner,this);
						}
					}
				}
				break;
			case BasketPlayer.PlayerRole.PowerForward:
				
				if (iAmAlone() && team.players.Contains(_owner)) {
					if (BasketCourt.lane.Contains(currentRegion) || BasketCourt.two_pointer_mid.Contains(currentRegion)){
						if (!_gotPoints || UnityEngine.Random.Range(0, 2) > 0){
							passIfPossible(_owner,this);
						}
					}
				}
				break;
			case BasketPlayer.PlayerRole.Center:
				if (iAmAlone () 
				    && BasketCourt.lane.Contains (currentRegion) 
				    && team.players.Contains (_owner))
				{
					if(!_gotPoints || UnityEngine.Random.Range(0, 2) > 0){
						passIfPossible(_owner,this);
					}
				}
                break;
            }
        }
        return true;
    }

    /// <summary>
    /// estado de player para flagg de control de state del player
    /// </summary>
	public string m_currentState = "<none>";

	public Vector3 destino = Vector3.zero;
	public bool readyToShoot;
	public bool threePointShooter;
	public int currentRegion = -1;
	public bool alone;
	public int passAmmount;
	public float twoPointsAmmount;
	public float threePointsAmmount;
	public float stealAmmount;
	public int blockAmmount;
	public int staminaAmmount;
	public int defenseAmmount;
	public int agressiveAmmount;

	Vector3 m_diff;

	AnimationDescriptor m_animDescriptor = null;

	static AniBundle m_animBundle = null;

	AnimationState m_anmState;
	public AnimationState Play(string _anim, bool _fade = false)
	{
		// in place fixes ///
		if( m_animDescriptor != null){
			// Before switching clips, any root drift left by an in-place or adjusted animation is
			// moved into the transform and the hip is zeroed on XZ, so the next clip starts from
			// the real spot.
			if( m_animDescriptor.inPlace || (m_animDescriptor.adjust != null && m_animDescriptor.adjust.used == 1)){
				Vector3 _lclpos = m_Bip01.localPosition;
				if(_lclpos.x != 0 || _lclpos.z != 0){
					this.position = m_Bip01.position;
					m_Bip01.localPosition = new Vector3(0, _lclpos.y, 0);
				}
			}
		}
		// angles assigned by time frames, applied by hand ///
		if (m_incAngle != 0) {
			this.position = m_Bip01.position;
			transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y + m_incAngle, 0);
			this.heading = transform.forward;
			m_incAngle = 0;
		}

		// Unknown clip names return null and play nothing, but the drift fixes above have already
		// run.
		m_animDescriptor = m_animBundle.get ( _anim );

		if (m_animDescriptor != null) {
			m_anmState = this.animation[_anim];
			if (m_animDescriptor.velocity != 0) {
				m_animSpeedMultiplier = m_animDescriptor.velocity;
			}

			if (m_animDescriptor.layer != 0) {
				m_anmState.layer = m_animDescriptor.layer;
				m_anmState.weight = 1;
			}

			m_ball.localScale = Vector3.one;
			if(_fade == false)
				animation.Play(_anim, PlayMode.StopAll);
			else
				animation.CrossFade(_anim, 0.15f, PlayMode.StopAll);
			// The hip baseline is recorded so that animationMove measures root motion from the
			// first frame, and resetting the offset makes the adjust step recompute its
			// interpolation.
			m_lastBip01Position = m_Bip01.localPosition;
			m_offset = Vector3.zero;
			return m_anmState;
		}
		return null;

	}

	Vector3 m_targetOffset = Vector3.zero;
	Vector3 m_initOffset = Vector3.zero;
	Vector3 m_offset = Vector3.zero;
	bool m_useAdjust = true;
	public void setAdjustTarget(Vector3 _target) { m_targetOffset = _target;  m_useAdjust = true; }
	public void notAdjust() {m_useAdjust = false; }

	/// <summary>
	/// Per frame, this method moves the player following the root motion of in place animations and the adjust towards the target offset
	/// </summary>
	void animationMove()
	{   
		if ( m_anmState != null && m_animDescriptor != null) {
			if ( m_animDescriptor.inPlace || (m_animDescriptor.adjust != null && m_animDescriptor.adjust.used == 1) ) {
                /* si la animacion no usa el ajuste*/
				if(m_animDescriptor.adjust.used == 0){
                    /* Esto se usa para animaciones in place que no usan el ajuste, mueve al jugador igual que la animacion*/
                    if (m_anmState.enabled) {
						/* agarro la diferencia entre el frame anterior y el actual*/
						Vector3 _inc = m_Bip01.localPosition - m_lastBip01Position;
						/* la guarda para el siguiente frame*/
						m_lastBip01Position = m_Bip01.localPosition;
						// The hip's local movement is rotated into the heading frame, so root
						// motion follows the way the player faces rather than the transform.
						Matrix4x4 _mat = Matrix4x4.TRS(Vector3.zero, Quaternion.LookRotation(heading), Vector3.one);                  
						position = position + _mat.MultiplyPoint(_inc); //se multiplica para llevar el incremento a la direccion del jugador
					}
					m_Bip01.localPosition = new Vector3(0, m_Bip01.localPosition.y, 0); //se clampea en x z a 0
				}

                /* y si el adjust es usado en 1*/
				if (m_anmState.enabled && m_animDescriptor.adjust.used == 1 && m_useAdjust) {
					if (m_anmState.time >= m_animDescriptor.adjust.init) {
						if (m_anmState.time > m_animDescriptor.adjust.end) {
                            /* si el tiempo supera el final del ajuste, se coloca al jugador en el objetivo*/
                            position = m_targetOffset - (m_aro.position - position);
						} else if (m_offset == Vector3.zero) {
                            /* sacar el offset de su posición */
                            Vector3 _auxTarget = m_targetOffset; _auxTarget.y = 0;
							m_initOffset = position;

							_auxTarget =  m_targetOffset - (m_aro.position - position);
							_auxTarget.y = 0;
							// This is the speed per second over the adjust window. A zero-length
							// window divides by zero, and if the computed speed is exactly zero
							// this branch runs again every frame.
							m_offset = (_auxTarget - m_initOffset) / (m_animDescriptor.adjust.end - m_animDescriptor.adjust.init);
						} else {
							float _time = m_anmState.time - m_animDescriptor.adjust.init;
							position = m_initOffset + m_offset * _time;
						}
					}
				}
			}
		}
	}

    /// <summary>
    /// Receives the events triggered from the animation time line as strings
    /// and forwards them to the state machine
    /// </summary>
    ///<param name="_event">_event the event received from the animation board via string</param>
	public void Event(string _event) {
		m_stateMachine.Event(_event);
	}


	public void onAnimationTurn (string _angle)
	{
		m_incAngle = float.Parse(_angle, System.Globalization.CultureInfo.InvariantCulture);
	}

	public bool isPlaying (string _anim) { return this.animation.IsPlaying (_anim); }
	public void Stop (string _anim) { this.animation.Stop (_anim); }

	#endregion

    /// <summary>
    /// Sets up the references, the state machine and the animations
    /// </summary>
	void Awake()
	{
		addRefs();
		m_stateMachine = new StateMachine<BasketPlayer>(this);
			// The animation bundle is static and loads once, so only the first player that wakes
			// plays Idle here.
			if (m_animBundle == null) {
				m_animBundle = Resources.Load ("Animations/Animations", typeof(AniBundle)) as AniBundle;
				Play ("Idle", false);
			}
	}

	private void OnDisable(){
		if(!gameObject.active){

		}
	}

    /// <summary>
    /// Speed and sprint initialization from the player's stats
    /// </summary>
	void Start()
	{
		// Speed 75 gives the base of 7, and each 25 points moves it by 1 (speed 100 gives 8).
		// Sprint 75 gives 1.0, and each 50 points moves it by 1.
		float _aux = (descriptor.values [(int)stats.speed] - 75) / 50f * 2f;
		m_velocidadBase = 7f + _aux;
		_aux = (descriptor.values [(int)stats.sprint] - 75) / 50f;
		m_sprintBase = 1.0f + _aux;
		descriptor.fatige = 0;
		initAlign ();
	}

	/// <summary>
	/// Let the state machine evaluate
	/// Only movement and rotation are handled in the move method
	/// </summary>
	void Update ()
	{        
		// The state machine runs before move, so the targets and headings it sets are used in the
		// same frame.
		m_stateMachine.Update();
        if(m_stateMachine.current != null)
            m_currentState = m_stateMachine.current.ToString();
        else
            m_currentState = "<none>";
		move();

		if (Stats.gameMode == Mode.pve)
			InformFreePosition();
	}

	void LateUpdate()
	{
		// This runs in LateUpdate, after the animation has sampled the hip for the frame; the blob
		// and the control circle then follow the corrected hip position.
		animationMove ();

        Vector3 _bip = m_Bip01.transform.position;
        _bip.y = 0;

        if (m_blob != null) {
			m_blob.transform.position = _bip;
		}

		if (onControl) {
			team.circle.transform.position = bipPosition;
		}
	}

	/// <summary>
	/// Forwards collisions with other players to the state machine
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		// Contact with the floor object named "Suelo" is ignored; only contact with other players
		// is passed to the state.
		if (collision.collider.name != "Suelo") {
			BasketPlayer _aux = (BasketPlayer)collision.collider.gameObject.GetComponent ("BasketPlayer");
			if (_aux != null) {
				if (stateMachine != null) {
					stateMachine.OnCollisionEnter (_aux);
				}
			}
		}
	}
}

/*
 * Holds a CPU ball handler briefly before its next attack decision. On entry the player either
 * jogs to a random other region from CPUPlayerControlAttack's region array or stands idle. Each
 * frame it waits until the player reaches the target or three seconds pass on its own timer.
 * OnTimeout then returns control to CPUAttackingStillOnMySide or CPUPlayerControlAttack by court
 * half. Collisions either switch to dribbling or call Runaway, which CPUPlayerControlAttack also
 * reuses.
 */
using UnityEngine;
//############################################
// FREEZER ATTACK CPU
//############################################
public class CPUPlayerDelayCB : State<BasketPlayer>
{
	public CPUPlayerDelayCB() { }

	OwnTimer myTimer = new OwnTimer();
	
	private static CPUPlayerDelayCB m_instance = new CPUPlayerDelayCB ();
	public static CPUPlayerDelayCB instance { get { return m_instance; } }

	public override bool netOverride
	{ get{ return true; } }

	public override void Enter( BasketPlayer _player )
	{
		_player.team.onControl = _player;
		BasketCourt.ball.owner = _player;
		
		if(_player.stateMachine.previous == CPUPlayerControlAttack.instance)
		{
			_player.stateMachine.timeout = Utils.RandomRangeFloat(1.5f, 2f);
			
			// Integer Random.Range excludes the upper bound, so values 0 to 4 come out and the
			// player jogs in four of five cases, idling only on 0.
			if(Random.Range(0,5) > 0)
			{
				_player.moveMode = true;
				
				// Copying the array keeps the removal out of CPUPlayerControlAttack's shared
				// array; the target is the centre of a different region on the opposing half, side
				// 1 - team.side.
				var list = new System.Collections.Generic.List<int>(CPUPlayerControlAttack.instance.array);
				list.Remove(_player.currentRegion);
				
				_player.target = _player.destino = BasketCourt.court.getRegionCenter( list[Random.Range(0, list.Count)], 
				                                                                      (1 - _player.team.side));
				
				_player.lookAt( _player.destino, true );
				_player.Play("TroteCB", false);
			}
			else
			{
				_player.moveMode = false;
				_player.stop();
				
				_player.Play("IdleCB", false);

			}
			
		}
		else
		{
			_player.stateMachine.timeout = Utils.RandomRangeFloat(0.1f, 0.7f);
			
			_player.moveMode = false;
			_player.stop();
			
			_player.Play("IdleCB", false);
		}

		CPUPlayerControlAttack.instance.CheckShotAfterDribbling(_player);
		
		myTimer.StartTimer();
	}
	
	public override void Execute(BasketPlayer _player)
	{
		// The state's own timer ends the delay after three seconds even if the target is never
		// reached.
		myTimer.UpdateTimer();

		//-> CHECK IF HITS POSSESION IS IN DANGER
		if(MatchManager.instance.CheckShotToAvoidPossessionFault())
		{
			_player.stateMachine.changeState(PlayerShotJump.instance, 0);
			return;
		}
		
		//-> CHECK IF POSSESSION IS TO CHANGE
		if(Utils.OnPossessionChange()){ Blackboard.instance.OnEndPossesion(); }
		/////
		
		if(_player.atTarget || myTimer.realtimeSinceStartup > 3) { OnTimeout(_player); }
		else if(_player.moveMode) { _player.Play("TroteCB", false); }
		else { _player.Play("IdleCB", false); }
	}

	public override void Exit(BasketPlayer _player)
	{
		_player.stop();
	}

	public override void OnTimeout( BasketPlayer _player )
	{		
		if(_player.mySide) // still on my side of the court
		{
			_player.stateMachine.changeState(CPUAttackingStillOnMySide.instance, 0);
		}
		else // on the attacking side
		{
			_player.stateMachine.changeState(CPUPlayerControlAttack.instance, 0);
		}

	}

	#region Collision

	public override void OnCollisionEnter( BasketPlayer _player, BasketPlayer _other )
	{
		if( (_player.descriptor.values[04] > 50 && _other.descriptor.values[10] < 40 && Utils.DicePonderation(50)) || 
			Utils.DicePonderation(85))
		{
			if(Blackboard.instance.isDribblingAllowed())
			{
				_player.stateMachine.changeState(PlayerDribling.instance, 0);
				return;
			}
		}

		Runaway(_player, _other);
	}

	public void Runaway( BasketPlayer _player, BasketPlayer _other )
	{
		Vector2 deslocPlayer = new Vector2(_player.position.x - _other.position.x, _player.position.z - _other.position.z);
		// The offset from the other player is turned 90 degrees, (x, z) becoming (-z, x), and
		// capped at 20; an offset of (1, 0) puts the target one unit along +z.
		Vector2 target = Vector2.ClampMagnitude(new Vector2(-deslocPlayer.y, deslocPlayer.x), 20);

		// calculate orientation
		Vector3 runTarget = new Vector3(target.x, 0f, target.y);
		_player.target = _player.position + runTarget;


		//-> By the rules there is now way you could not pass, or run backwards on my court
		if(!_player.mySide)
		{
			// Off the own half the sideways target is replaced by a 2 unit step along +z, then -z
			// if that step is in bounds but the sweep is blocked.
			_player.target = new Vector3(_player.position.x, 
			                             _player.position.y, 
			                             _player.position.z + Vector3.forward.z * 2f);

			// if the right is blocked, try the left
			if(!CheckPlayerOutOfBounds(_player) && TestSweep(_player.rigidbody, _player.target - _player.transform.position))
			{
				_player.target = new Vector3(_player.position.x, 
				                             _player.position.y, 
				                             _player.position.z + Vector3.forward.z * -2f);
			}

			// only if the way is ok, look to it
			if(!CheckPlayerOutOfBounds(_player) && !TestSweep(_player.rigidbody, _player.target - _player.transform.position))
			{
				_player.destino = _player.target;
				_player.lookAt(_player.target, true);
			}
			// stop runnning, rotate with ball
			else
			{
				_player.stop();
				_player.lookAt(_player.team.attackBasket.position, true);
			}

			// run
			_player.Play("TroteCB", false);
		}

		// debug
		Vector3 pp = _player.target; pp.y = 10;
		Debug.DrawLine(_player.target, pp, Color.white, 20f);

	}

	/// <summary>
	/// Only the player in control is tested; anyone else counts as in bounds. A target at x = 14.2
	/// gives 14.2 + 0.65 = 14.85 &gt; 14.7 and counts as out.
	/// </summary>
	private bool CheckPlayerOutOfBounds(BasketPlayer _player)
	{
		if(!_player.onControl)
		{
			return false;
		}

		Vector3 playerSimulated = _player.target;

		return playerSimulated.x + 0.65f > 14.7f ||
			   playerSimulated.x - 0.65f < -14.7f ||
			   playerSimulated.z + 0.65f > 8.08f ||
			   playerSimulated.z - 0.65f < -8.08f;

	}

	/// <summary>
	/// True means the sweep along dir hit a collider within 5 units, so callers treat true as a
	/// blocked path.
	/// </summary>
	private bool TestSweep(Rigidbody _rb, Vector3 dir)
	{
		RaycastHit hitInfo;
		bool bMoveAhead = _rb.SweepTest(dir, out hitInfo, 5f);
		
		return bMoveAhead;
	}

	#endregion
}

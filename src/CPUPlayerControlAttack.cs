using UnityEngine;

//############################################
// CONTROL ATTACK BY CPU
//############################################
/// <summary>
/// CPU ORGANIZATION RULES
/// </summary>
public class CPUPlayerControlAttack : State<BasketPlayer>
{
	
	int count;
	internal int[] array;
	bool m_bPrevFreeWay;
	bool m_bPenetrationFinish;
	BasketPlayer[] playerList = new BasketPlayer[5];

    /// <summary>
    /// Squared distance (4.5 * 4.5 = 20.25), compared against sqrMagnitude in handleCPUShot so no
    /// square root is taken.
    /// </summary>
    protected const float m_cDistanciaMinimaTiro = 20.25f; // 4.5^2
    /// <summary>
    /// Also compared against the squared distance, so it means a radius of 2 around the basket.
    /// </summary>
    protected const float m_areaPivot = 4f; // 2x2 de distancia
	const float m_time = 2f; // time it takes do decides what to do with the ball
	bool m_bPonderateFreeWay = true;

	OwnTimer myTimer = new OwnTimer();

	public CPUPlayerControlAttack() { }
	
	/// <summary>
	/// Single shared instance, so count, array, the penetration flags and the timer are shared by
	/// every CPU ball carrier.
	/// </summary>
	private static CPUPlayerControlAttack m_instance = new CPUPlayerControlAttack ();
	public static CPUPlayerControlAttack instance { get { return m_instance; } }

	public override void Enter( BasketPlayer _player )
	{
		_player.team.onControl = _player;
		BasketCourt.ball.owner = _player;
		_player.moveMode = true;

		_player.Play("IdleCB", false);

		switch(_player.role)
		{
			case BasketPlayer.PlayerRole.PointGuard : array = BasketCourt.pointguard_regions; break;
			case BasketPlayer.PlayerRole.ShootingGuard: array = BasketCourt.two_pointer_long; break;
			case BasketPlayer.PlayerRole.SmallForward: array = BasketCourt.three_pointer_lat; break;
			case BasketPlayer.PlayerRole.PowerForward: array = BasketCourt.two_pointer_mid; break;
			case BasketPlayer.PlayerRole.Center: array = BasketCourt.lane; break;
		}

		// The region list is shuffled in place; the arrays come straight from BasketCourt, so the
		// static arrays themselves get reordered.
		Utils.Shuffle(array);

		// Players are stored five per team in MatchManager.players, so team id 1 reads indices 5
		// to 9.
		int idx = _player.team.id * 5;
		for(int i = 0; i < 5; ++i)
		{
			playerList[i] = MatchManager.instance.players[i + idx];
		}

		CheckShotAfterDribbling(_player);
		CheckPassingHalfCourt(_player);

		myTimer.StartTimer();
	}

	// shot after dribbling to blocked
	internal void CheckShotAfterDribbling(BasketPlayer _player)
	{
		if(_player.stateMachine.previous == PlayerDriblingDo.instance && !_player.mySide)
		{
			int[] array = null;

			switch(_player.role)
			{
				case BasketPlayer.PlayerRole.PointGuard : array = BasketCourt.pointguard_afterDribbling; break;
				// Other roles reuse the region list picked in Enter of the attack state, which
				// must have run at least once before.
				default: array = instance.array; break;
			}

			if(Utils.Contains(array, BasketCourt.court.getRegionID(_player.transform.position)) && _player.ammountOfDefendersInMyRegion() < 2)
			{
				instance.handleCPUShot(_player);
			}
		}
	}

	// if hes passing half court in transition, or hes going there after attacking
	void CheckPassingHalfCourt(BasketPlayer _player)
	{
		if(_player.stateMachine.previous == CPUAttackingStillOnMySide.instance)
		{
			Utils.Shuffle(array);
			// Regions are resolved against the opponent's side (1 - side), the half this team
			// attacks.
			_player.destino = BasketCourt.court.getRegionCenter(array[0], (1 - _player.team.side));
			_player.target = _player.destino;
			
			_player.Play("TroteCB", false);
		}
	}
	
	public override void Execute(BasketPlayer _player)
	{
		myTimer.UpdateTimer();

		//-> CHECK IF HITS POSSESION IS IN DANGER
		if(MatchManager.instance.CheckShotToAvoidPossessionFault())
		{
			// A forced jump shot takes priority over every other decision when the possession
			// clock is about to run out.
			_player.stateMachine.changeState(PlayerShotJump.instance, 0);
			return;;
		}

		//-> PENETRATION: check for a free way to the basket
		CheckFreeWayToBasket(_player);

		// keep dribling to the basket, it improves precison on LayUp
		if(m_bPenetrationFinish && Mathf.Abs(Utils.Distance2D(_player.transform.position, _player.team.attackBasket.position2D)) < 2f)
		{
			m_bPenetrationFinish = false;
			instance.handleCPUShot(_player);
			return;
		}

		//-> CHECK IF POSSESSION IS TO CHANGE
		if(Utils.OnPossessionChange()){ Blackboard.instance.OnEndPossesion(); }
		/////

		_player.currentRegion = BasketCourt.court.getRegionID(_player.transform.position);
		 
		//########################
		// first, check for specifc courts and timeout, to decide whats to be done before organized atk
		if(myTimer.realtimeSinceStartup < m_time)
		{

			// During the first 2 seconds the rebound check is skipped (false), so a Center or
			// PowerForward in range may shoot straight away.
			if(CenterShotResolution(_player, false))
			{
				handleCPUShot(_player);
			}
			else if(_player.atTarget)
			{
				if(_player.iAmAlone() && !Utils.Contains(BasketCourt.half_court, _player.currentRegion))
				{
					handleCPUShot(_player);
				}
				else if(!findAPartnerToPass(_player))
				{
					_player.stateMachine.changeState(CPUPlayerDelayCB.instance, 0);
				}
			}
		}
		////
		else // calculated attack
		{
			// The timer is reset here, so the organized attack runs one evaluation and then the
			// quick window reopens.
			myTimer.ResetTimer();

			if(CenterShotResolution(_player))
			{
				handleCPUShot(_player);
			}
			
			// if still on backcourt
			else if(!Utils.Contains(BasketCourt.half_court, _player.currentRegion) && !findASpotToShot(_player))
			{
				if(!findAPartnerToPass(_player))
				{
					if(_player.ammountOfDefenders() < 2)  // shot
					{
						handleCPUShot(_player);
					}
					else
					{
						//back to your guard
						revertToGuard(_player);
					}

				}
			}
			else if(_player.atTarget && Utils.Contains(array, _player.currentRegion) ||
			        Utils.Contains(BasketCourt.proximity_penetration, _player.currentRegion)) // spot situation
			{
				if(_player.SlippedAway()) // penetration shot
				{
					handleCPUShot(_player);
				}
				else if(_player.ammountOfDefenders() < 2)
				{
					// decides to shot or pass
					if(!findAPartnerToPass(_player))
					{
						handleCPUShot(_player);
					}
				}
				else
				{
					//back to your guard
					revertToGuard(_player);
				}
			}

		}
		/////
	}

	void CheckFreeWayToBasket(BasketPlayer _player)
	{
		// While a free path is held, m_bPonderateFreeWay stays false and the dice roll is skipped;
		// the flag is set again once the path is lost.
		if(!m_bPonderateFreeWay || PonderateFreeWay(_player))
		{
			if(CheckFreeWayToBasketAux(_player))
			{
				_player.Play("TroteCB", false);
				_player.target = _player.team.attackBasket.position2D;
				m_bPonderateFreeWay = false;
				return;
			}
		}

		// if i am in the basket, check if i need to keep or stop
		if(Mathf.Abs(_player.transform.position.x - _player.team.attackBasket.position2D.x) < 0.25f)
		{
			if(Mathf.Abs(_player.transform.position.z - _player.team.attackBasket.position2D.z) < 0.25f)
			{
				_player.target = _player.transform.position;
				m_bPenetrationFinish = true;
			}
		}
		
		m_bPonderateFreeWay = true; // prepares for next time
	}
	
	bool CheckFreeWayToBasketAux (BasketPlayer _player)
	{
		Vector3 basket = new Vector3(_player.team.attackBasket.position2D.x, 1f, _player.team.attackBasket.position2D.z);
		Vector3 player = _player.transform.position; player.y = 1f;
		float distance = (basket - player).magnitude;

		// The cast sweeps from the player toward the basket with radius 1; every hit is
		// checked for an opponent.
		RaycastHit[] results = Physics.CapsuleCastAll(player, basket, 1f, basket - player, distance / 0.75f);
		foreach(RaycastHit hit in results)
		{
			BasketPlayer plQueEstaEnMiCamino = hit.collider.gameObject.GetComponent("BasketPlayer") as BasketPlayer;
			if(plQueEstaEnMiCamino is BasketPlayer &&
			   plQueEstaEnMiCamino != _player && 
			   plQueEstaEnMiCamino.team != _player.team &&
			   distance > 1f)
			{
				// Losing a path that was free on the previous frame ends the penetration, and the
				// next check near the basket triggers a shot.
				if(m_bPrevFreeWay)
				{
					m_bPenetrationFinish = true;
					m_bPrevFreeWay = false;
				}

				return false;
			}
		}

		m_bPenetrationFinish = false;
		m_bPrevFreeWay = true;
		return true;
	}

	// the CPU will only try to penetrate one time, and the decision is weighted acording
	// to the player parameters
	bool PonderateFreeWay (BasketPlayer _player)
	{
		// Positive when values[0] exceeds values[1]; a higher result lowers the chance passed to
		// DicePonderation.
		int valorAgressivo = _player.descriptor.values[0] - _player.descriptor.values[1];
		int habilidadeDuende = _player.descriptor.values[3];

		float sensibilidade = 50;
		if(habilidadeDuende < 50)
		{
			// Below 50 the value is negated, so subtracting value/10 raises the chance instead.
			// Example: 30 gives 50 - aggr + 3; 80 gives 42 - aggr - 8.
			habilidadeDuende = -habilidadeDuende;
		}
		else
		{
			sensibilidade = 50 - habilidadeDuende / 10;
		}

		return (m_bPonderateFreeWay && Utils.DicePonderation((int)sensibilidade - valorAgressivo - (habilidadeDuende / 10)));
	}

	#region SPOT RESOLUTION -----------------------------------------------------

	bool findASpotToShot (BasketPlayer _player)
	{
		count = 0;
		for(int i = 0; i < array.Length; i++)
		{
			// The array is reshuffled on each pass, so array[i] is a random pick and some regions
			// may be tried twice or never.
			Utils.Shuffle(array);
			int reg = array[i];
			count ++;

			// free space on the array
			if(!BasketCourt.occupiedRegions.Exists(item => item == reg))
			{
				// Rays start half a unit to the player's right at height 1, matching the
				// destination height.
				Vector3 origin = _player.transform.TransformPoint(0.5f, 1f, 0f);
				_player.destino = BasketCourt.court.getRegionCenter( reg , ( 1 - _player.team.side ) );
				Vector3 destiny = _player.destino; destiny.y = 1f;

				RaycastHit[] results = Physics.RaycastAll(origin, destiny - origin, (destiny - origin).magnitude);

				bool ok = false;
				BasketPlayer plBlock = null;
				if(results.Length > 0)
				{
					foreach(RaycastHit hit in results)
					{
						plBlock = hit.collider.gameObject.GetComponent("BasketPlayer") as BasketPlayer;

						if(plBlock is BasketPlayer)
						{
							if(plBlock.team == _player.team)
							{
								//if i find a teamate closer than 2 meters in my way, im not OK!
								if(plBlock != _player)
								{
									float dist = (_player.position - plBlock.position).magnitude;
									if(dist < 2f)
									{
										ok = false;
										break;
									}
								}

								//if it a teamate, just continue if theres no one else in my way
								ok = true;
							}
							else //an opponent blocks the way to this spot
							{
								ok = false;
								break;
							}
						}

					}
				}
				else // im ok to continue to this spot
				{ ok = true; }

				if(ok)
				{
					_player.Play("TroteCB", false);
					_player.target = _player.destino;
					_player.lookAt( _player.destino, true );
					return true;
				}
			}

		}

		// Returns true only if the loop breaks early, which cannot happen because every early exit
		// already returned.
		if(count >= array.Length) { return false; } else { return true; }
		
	}

	#endregion

	bool findAPartnerToPass (BasketPlayer _player)
	{
		Utils.Shuffle(playerList);

		for(int i = 0; i < 5; ++i)
		{
			BasketPlayer pl = playerList[i];
			if(pl != _player)
			{
				
				// A receiver counts as back court when the ball is not past 0.3 along the team's
				// attack direction and the receiver is at or behind centre.
				if(checkBackCourt(_player, pl)){ continue; }
				
				if(pl.iAmAlone() || 
				   ( pl.SlippedAway() && pl.ammountOfDefendersInMyRegion() < 2 && Utils.DicePonderation(80) )
				   )
				{

					// prevents ping pong pass
					if(_player.stateMachine.previous == PlayerReceiveBall.instance &&
					   !Blackboard.instance.isHandballPassAllowed()
					   )
					{
						continue;
					}

					// pass the ball
					_player.stateMachine.changeState(PlayerMakePass.instance.setValues(pl, true), 0);
					
					return true;
				}
			}
		}
		
		return false;
	}
	
	internal bool checkBackCourt (BasketPlayer _sender, BasketPlayer _receiver)
	{
		Vector3 ballPosition = BasketCourt.ball.transform.position;
		Vector3 receiverPosition = _receiver.transform.position; receiverPosition.y = 0f;

		if(ballPosition.x * _sender.team.direction < 0.3 &&
		   receiverPosition.x * _sender.team.direction >= 0f)
		{ return true;  }

		return false;
	}

	void revertToGuard(BasketPlayer _player)
	{
		// Assumes the role enum values are the 0 to 4 slot order inside each team's block of five.
		BasketPlayer pg = MatchManager.instance.players[(int)BasketPlayer.PlayerRole.PointGuard + _player.team.id * 5];
		if(_player == pg) {  pg = MatchManager.instance.players[(int)BasketPlayer.PlayerRole.ShootingGuard + _player.team.id * 5]; }

		if(checkBackCourt(_player, pg))
		{
			_player.stateMachine.changeState(CPUPlayerDelayCB.instance, 0);
		}
		else
		{
			_player.stateMachine.changeState(PlayerMakePass.instance.setValues(pg, true), 0);
		}
	}

	bool CenterShotResolution(BasketPlayer _player, bool bAfterRebound = true)
	{
		// center and power forward, leave after a rebound for survival on the basket
		if(!(_player.stateMachine.previous != PlayerReboundDo.instance && bAfterRebound) && 
		   (_player.role == BasketPlayer.PlayerRole.Center || _player.role == BasketPlayer.PlayerRole.PowerForward) && 
		   ( (_player.role == BasketPlayer.PlayerRole.Center && Utils.Contains(BasketCourt.lane, _player.currentRegion)) || 
		   (_player.role == BasketPlayer.PlayerRole.PowerForward && (Utils.Contains(BasketCourt.lane, _player.currentRegion) 
		                                            || Utils.Contains(BasketCourt.two_pointer_mid, _player.currentRegion)))))
		{
			BasketPlayer def = Utils.GetMyDefensor(_player);

			if(def == null)
			{ return true; }

			_player.loadData();
			def.loadBlockDefenseAndStaminaData();

			return ( (_player.ammountOfDefendersInMyRegion() < 4 && 
			          _player.twoPointsAmmount > (def.defenseAmmount * 0.25f + def.blockAmmount * 0.5f)) ||
			        _player.iAmAlone() ||
			 		(_player.ammountOfDefendersInMyRegion() < 2 && _player.agressiveAmmount > 30) ||
			 		(_player.ammountOfDefendersInMyRegion() < 3 && _player.agressiveAmmount > 50)
			   );
			
		}

		return false;
	}

	/// <summary>
	/// Handles the CPU shot.
	/// </summary>
	/// <returns><c>true</c>, si for atirar, <c>false</c> si for passar.</returns>
	/// <param name="player">Player.</param>
	internal bool handleCPUShot(BasketPlayer player)
	{
		
		float distance = (player.position - player.team.attackBasket.position).sqrMagnitude;

		bool bDunkShot = false;

		// Beyond 4.5 units this is a jump shot; a sideways-facing player who is still moving takes
		// the pre-shot state to turn first.
		if(distance > m_cDistanciaMinimaTiro)
		{
			Vector3 myPosition = new Vector3(player.team.attackBasket.position.x - player.position.x,
			                                 0f,
			                                 player.team.attackBasket.position.z - player.position.z).normalized;
			
			// Absolute cosine between facing and basket direction; under 0.5 means more than about
			// 60 degrees off, either way.
			float dot = Mathf.Abs(myPosition.x * player.transform.forward.x + myPosition.z * player.transform.forward.z);
			if(dot < 0.5f && !player.atTarget)
			{
				player.stateMachine.changeState(PlayerPreShot.instance, 0);
			}
			else
			{
				player.stateMachine.changeState(PlayerShotJump.instance, 0);
			}
		}
		else // layup . dunk
		{
			bDunkShot = true;

			// can not cross this, or ill be out of bounds
			if(Mathf.Abs(player.position.x) > Mathf.Abs(player.team.attackBasket.position.x) + 0.25f)
			{
				if(Mathf.Abs(player.position.z) < m_areaPivot)
				{
					return false;	
				}
			}
			bool bDunk = false;

			// if im not in front of the basket, verify blocks
			// if im clear, ill consider dunking
			if(distance > m_areaPivot)
			{
				Quaternion oldRotation = player.transform.rotation;
				// The player is turned toward the basket only so InverseTransformPoint gives
				// basket-relative coordinates, then the rotation is restored.
				player.transform.LookAt(player.team.attackBasket.position2D);

				if(player.team.opponent != null)
				{
					foreach(BasketPlayer block in player.team.opponent.players)
					{
						Vector3 myPosition = player.transform.InverseTransformPoint(block.position);

						// only if the block is ahead of me
						if(myPosition.z > 0.5f)
						{
							// Blocking width shrinks as values[4] beats the defender's values[10].
							// Example: 80 vs 40 gives 1.3 * (1 - 40/120) = 0.87, half-width about
							// 0.43.
							float maxDistance = 1.3f * (1f - ( (float)player.descriptor.values[4] - block.descriptor.values[10] ) / ( (float)player.descriptor.values[4] + block.descriptor.values[10]) );
							if(Mathf.Abs(myPosition.x) < maxDistance * 0.5f)
							{
								bDunkShot = false;
								break;
							}
						}
					}
				}
				
				if(bDunkShot)
				{
					// duente dunk
					if(Random.Range(0,100) <= player.descriptor.values[3])
					{
						bDunk = true;
					}
					else
					{ bDunk = false; }
				}

				player.transform.rotation = oldRotation;
			}
			else // im near the basket, so my chances of dunking is maximum
			{
				float maxValue = 0f;

				if(player.team.opponent != null)
				{
					foreach(BasketPlayer block in player.team.opponent.players)
					{
						// Only defenders within 2 units (squared 4) count, and the strongest
						// values[10] among them is used.
						if( (player.position - block.position).sqrMagnitude < 4f)
						{
							if(block.descriptor.values[10] > maxValue)
							{
								maxValue = block.descriptor.values[10];
							}
						}
					}

					if(maxValue + Random.Range(0, 50) <= player.descriptor.values[3] + Random.Range(0, 50))
					{
						bDunk = true;
					}
					else
					{ bDunk = false; }
				}
				else
				{ bDunk = true; }
			}

			if(bDunkShot)
			{
				if(bDunk)
				{
					player.stateMachine.changeState(PlayerDunk.instance, 0);
				}
				else
				{
					player.stateMachine.changeState(PlayerLayUp.instance, 0);
				}
			}
			else
			{
				player.stateMachine.changeState(PlayerLayUp.instance, 0);
			}
		}

		return true;
	}

	public override void OnCollisionEnter( BasketPlayer _player, BasketPlayer _other )
	{
		// aggressive players tries to dribble to get open space
		if( (_player.descriptor.values[4] > 50 && _other.descriptor.values[10] < 40 && Utils.DicePonderation(50)) || 
		    	Utils.DicePonderation(85))
		{
			if(Blackboard.instance.isDribblingAllowed())
			{
				_player.stateMachine.changeState(PlayerDribling.instance, 0);
				return;
			}
		}

		// runaway on the CPU planned movement
		CPUPlayerDelayCB.instance.Runaway(_player, _other);
	}
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Single shared instance, so m_receiver and m_DestRegion hold values for whichever player is
/// running this state.
/// </summary>
public class CPUAttackingStillOnMySide : State<BasketPlayer>
{
	private static CPUAttackingStillOnMySide m_instance = new CPUAttackingStillOnMySide();
	public static CPUAttackingStillOnMySide instance {get{return m_instance;}}
	private const int MAX_PASS_DISTANCE = 5;

	private BasketPlayer m_receiver;
	private int m_DestRegion = -1;

	private float distanceToCheck = 2;

	#region Impelmentation of the State methods
	public override void Enter(BasketPlayer _player)
	{
		_player.team.onControl = _player;
		BasketCourt.ball.owner = _player;

		m_receiver = null;
		_player.moveMode = true;

		// m_DestRegion still holds the last region chosen, so that region is left out of the
		// candidates.
		GoToRegion(_player, m_DestRegion);

		ManageFinalQuarterSprint (_player);
	}

	public override void Execute(BasketPlayer _player)
	{
		if (Utils.OnPossessionChange ()){
			Blackboard.instance.OnEndPossesion();
		}

		// Keep in mind that we are in a enter/exit region scenario here, so a player could be out of his region long after been pointed by a defense man. This will help to that.
		if (!_player.mySide) {
			_player.stop();
			_player.stateMachine.changeState (CPUPlayerControlAttack.instance);

			return;
		}

		// A pass is checked every frame before any movement, so a good receiver always wins over
		// running.
		if (PonderatePass (_player, ref m_receiver)) {
			_player.stateMachine.changeState (PlayerMakePass.instance.setValues (m_receiver, true));
		} else {
			if (DestinationStillReachable (_player)){
				_player.Play ("TroteCB");
			} else {

				BasketPlayer marker = GoToRegion(_player, m_DestRegion);

				// No region was free of opponents along the path: the first time the player
				// switches to a delay state, and when already coming from it he runs away from the
				// opponent found.
				if (m_DestRegion == -1){
					if (_player.stateMachine.previous != CPUPlayerDelayCB.instance){
						_player.stateMachine.changeState (CPUPlayerDelayCB.instance);
					} else {

						CPUPlayerDelayCB.instance.Runaway (_player, marker);
					}
				}
			}
		}
	}

	public override void Exit(BasketPlayer _player)
	{
	}
	#endregion

	// used this method to init a region
	private BasketPlayer GoToRegion(BasketPlayer _player, int discarded=-1){

		BasketPlayer marker=null;
		bool hasmarker = false;

		// Eight candidate region IDs; discarding one leaves seven.
		List<int> shuffledregions = new List<int>(8) { 0, 28, 1, 29, 2, 30, 3, 31 };
		if (discarded != -1) shuffledregions.Remove(discarded);
		Utils.Shuffle<int>(shuffledregions);

		foreach(int i in shuffledregions){
			hasmarker = false;

			// check if enemies are near target. If there are, go to another region
			Vector3 origin =_player.transform.TransformPoint(new Vector3(0.5f, 1, 0));
			// Regions are measured on the opposite team side index, 1 - side.
			_player.destino = BasketCourt.court.getRegionCenter(i, 1 - _player.team.side);
			Vector3 endpoint = _player.destino;

			RaycastHit[] hits = (Physics.RaycastAll(origin, endpoint-origin, distanceToCheck));

			if (hits.Length > 0){
				foreach(RaycastHit h in hits){
					BasketPlayer other = h.collider.gameObject.GetComponent<BasketPlayer>() as BasketPlayer;
					if (other is BasketPlayer && other.team != _player.team)
					{
						hasmarker = true;
						marker=other;
						break;
					}
				}
				// hasmarker is reset for each region, so a region whose hits include no opponent
				// can still be chosen.
				if (!hasmarker){
					_player.target = _player.destino;
					_player.lookAt(_player.destino);
					_player.Play ("TroteCB");
					m_DestRegion = i;
					return marker;
				}
			} else {
				_player.target = _player.destino;
				_player.lookAt(_player.destino);
				_player.Play ("TroteCB");
				m_DestRegion = i;
				return marker;
			}
		}
		m_DestRegion = -1;
		return marker;
	}

	private bool DestinationStillReachable(BasketPlayer _player){

		if (m_DestRegion == -1){
			return false;
		}
		// The same ray origin that GoToRegion uses, so both checks follow the same path.
		Vector3 origin = _player.transform.TransformPoint(new Vector3(0.5f, 1, 0));
		Vector3 endpoint = BasketCourt.court.getRegionCenter(m_DestRegion, 1 - _player.team.side); endpoint.y = 1;
		// How far ahead to look depends on role: guards check 2 units, small forwards 3, and bigs
		// the full distance to the region.
		switch (_player.role){
		case BasketPlayer.PlayerRole.PointGuard:
		case BasketPlayer.PlayerRole.ShootingGuard:
			distanceToCheck = 2;
			break;
		case BasketPlayer.PlayerRole.SmallForward:
			distanceToCheck = 3;
			break;
		case BasketPlayer.PlayerRole.PowerForward:
		case BasketPlayer.PlayerRole.Center:
			distanceToCheck = (endpoint-origin).magnitude;
			break;
		default:
			distanceToCheck = 2;
			break;
		}
		// The ray length is clamped to the distance to the region, so opponents standing past the
		// destination are not counted.
		RaycastHit[] hits = (Physics.RaycastAll(origin, endpoint-origin, (endpoint-origin).magnitude < distanceToCheck ? (endpoint-origin).magnitude : distanceToCheck));
		if (hits.Length > 0){
			foreach(RaycastHit h in hits){
				BasketPlayer other = h.collider.gameObject.GetComponent<BasketPlayer>() as BasketPlayer;
				if (other is BasketPlayer && other.team != _player.team)
				{
					return false;
				}
			}
		}
		return true;
	}

	#region analize if pass
	private bool PonderatePass (BasketPlayer _player, ref BasketPlayer _receiver)
	{
		// Guards never pass from this state, and _receiver stays as it was (null after Enter).
		if (_player.role != BasketPlayer.PlayerRole.PointGuard && _player.role != BasketPlayer.PlayerRole.ShootingGuard){
			_receiver = CheckPassBaseOnDistanceAndOpponentsAndRole(_player);
		}
		
		return _receiver != null; 
	}

	protected struct VALUE_BASKETPLAYER
	{
		public BasketPlayer player;
		public byte index;
		public float value;
	}
	public class VALUE_BASKETPLAYER_Comparer : IComparer<VALUE_BASKETPLAYER>
	{
		int IComparer<VALUE_BASKETPLAYER>.Compare(VALUE_BASKETPLAYER player1, VALUE_BASKETPLAYER player2)
		{
			if(player1.value > player2.value)
				return 1;
			else if(player1.value < player2.value)
				return -1;
			else
			 	return 0;

		}
	}

	private BasketPlayer CheckPassBaseOnDistanceAndOpponentsAndRole(BasketPlayer _sender){

		// values[5] compared with values[4]: a higher values[5], or values[5] over 50, makes a
		// quick pass to players[0] or players[1] more likely when either is within 10 units.
		float decissionMakingDifference = _sender.descriptor.values[5] - _sender.descriptor.values[4];
		float decissionMaking = _sender.descriptor.values[5];

		// faster player with higher decission making value, tends to pass very close to their point or shooting guards, very likely to the point guard.
		if (decissionMakingDifference > 0 || decissionMaking > 50 ) { 
			if (Utils.DistanceBetweenPlayers(_sender, _sender.team.players[0]) < 10){
				return _sender.team.players[0];
			}
			if (Utils.DistanceBetweenPlayers(_sender, _sender.team.players[1]) < 10){
				return _sender.team.players[1];
			}
		}

		List<VALUE_BASKETPLAYER> preferred = new List<VALUE_BASKETPLAYER>();
		List< Utils.VALUE_PLAYER> visible = new List<Utils.VALUE_PLAYER>(Utils.DistanceToAllMyTeamMates(_sender));
		visible.Sort(new Utils.VALUE_PLAYER_Comparer());
		for (int j =0  ; j < visible.Count ; j++){
			// Only teammates closer than 5 units are kept, sorted from nearest.
			if (visible[j].value < 5){
				VALUE_BASKETPLAYER item; item.player = _sender.team.players[visible[j].index]; item.index = visible[j].index; item.value = visible[j].value;
				preferred.Add(item);
			}
		}

		preferred.Sort(new VALUE_BASKETPLAYER_Comparer());

		foreach (VALUE_BASKETPLAYER o in preferred)
		{
			switch (o.player.role){
			case BasketPlayer.PlayerRole.PowerForward:
			case BasketPlayer.PlayerRole.Center:
				// Role order is taken from the enum values, so a lower value counts as the better
				// positioned player in these comparisons.
				if ( (int) _sender.role < (int) o.player.role && _sender.ammountOfDefendersInMyRegion() > 1 && o.player.ammountOfDefendersInMyRegion() == 0 )
				{
					return o.player;
				}
				break;
			case BasketPlayer.PlayerRole.SmallForward:
				// if we are receiving a pass from a better positioned player with two or more players near, pass to a forward, if the forward in particular is not in that situation
				// if we are receiving a pass from a worst positioned player and he has lees or equal amount of near players, pass to the forward
				if ( 
					(int) _sender.role < (int) o.player.role && _sender.ammountOfDefendersInMyRegion() > 1 && o.player.ammountOfDefendersInMyRegion() == 0 || 
					(int) _sender.role > (int) o.player.role && _sender.ammountOfDefendersInMyRegion() <= o.player.ammountOfDefendersInMyRegion()
					)
				{
					return o.player;
				}
				break;
			case BasketPlayer.PlayerRole.PointGuard:
			case BasketPlayer.PlayerRole.ShootingGuard:
				// if the sender is a better positioned player and he has more near players than the guard, pass to the guard
				if ((int) _sender.role >= (int) o.player.role && _sender.ammountOfDefendersInMyRegion() > o.player.ammountOfDefendersInMyRegion() )
				{
					return o.player;
				}
				break;
			}
		}

		// find passing about what we sorted for distance
		foreach (VALUE_BASKETPLAYER o in preferred)
		{
			if (o.player.ammountOfDefendersInMyRegion() < _sender.ammountOfDefendersInMyRegion())
			{
				return o.player;
			}
		}

		return null;
	}
	#endregion

	private void ManageFinalQuarterSprint(BasketPlayer _player){
		// Sprinting is switched on only while time is under the effective possession time and the
		// team was not already running; any other call turns it off, so entering twice in a row
		// toggles it.
		if (MatchManager.instance.currentTime < Stats.effectivePossessionTime && !_player.team.running) {
			_player.team.running = true;
		} else {
			_player.team.running = false;
		}
	}
}

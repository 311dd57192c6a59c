/*
 * Runs one side of a basketball match. addTeam creates the static me and you teams and fetches
 * each team's descriptor and logo in the background; once hasDescriptors is true, renderTeams
 * builds the models and calls registerTeam, after which hasRenders is true. During play, UpdateAll
 * drives each team's state machine, and NewShortByDist with NewChangeControl picks the controlled
 * player by distance to where the ball is heading. The network-stamp methods pack and unpack the
 * five players' views, doSlot and removeSlot show card and talent use in the interface, and
 * makeChanges swaps substitutes into the descriptor and then rebuilds the lineup through
 * titulares.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
[System.Serializable]
public class BasketTeam {
	/// <summary>
	/// The first team passed to addTeam becomes m_me and any later one becomes m_you; opponent
	/// switches between them, and clear resets both.
	/// </summary>
	static BasketTeam m_me = null;
	static BasketTeam m_you = null;

	int m_userID;
	uint m_teamID;
	/// <summary>
	/// Set from _side in the constructor and never changed afterwards, so id keeps the starting
	/// side while m_side flips in switchSide.
	/// </summary>
	byte m_id;
	byte m_side;
	Texture2D m_logo = null;
	bool m_logoDown = false;
	teamDescriptor m_descriptor = null;
	bool m_rendered = false;
	StateMachine<BasketTeam> m_stateMachine;
	GameObject m_circle;
	BasketPlayer m_onControl = null;
	BasketPlayer m_targetPlayer = null;
	BasketPlayer m_onChaseBall = null;
	BasketPlayer m_receiver = null;
	int m_chasers = 0;
	int m_score;
	bool m_cpu = false;
	bool m_net = false;
	bool m_running = false;
	/// <summary>
	/// Always five slots; titulares fills them from the first five descriptor players, and many
	/// loops here assume exactly five.
	/// </summary>
	BasketPlayer[] m_players = new BasketPlayer[5];
	MatchManager m_match;

	public BasketTeam(int _userID, uint _id, byte _side) {
		m_match = MatchManager.instance;
		m_id = _side;
		m_userID = _userID;
		m_teamID = _id;
		m_side = _side;
		score = 0;
		m_stateMachine = new StateMachine<BasketTeam>(this);
	}

	/// <summary>
	/// Static, so it is shared by both teams and refreshed whenever either team receives a stamp.
	/// </summary>
	public static float m_lastNetTime = Time.realtimeSinceStartup;
	/// <summary>
	/// Slots 0–2 are cards and slots above 2 are talents, folded back to 0–2 with %3 (slot 4 →
	/// talent slot 1). For a talent, effect 200 is spawned on the caster and given the texture
	/// named by the two-digit item id, so item 7 loads "talento07".
	/// </summary>
	public void doSlot(int _caster, int _slot, int _itemID, int _duration = 0, int _cooldown = 0) {
		if(_slot > 2) {
			_slot %= 3;
			GameObject lightObj = effectManager.doEffect(id,
				200,
				new int[]{_caster},
				_duration);
			if(lightObj != null) {
				Material mat = lightObj.transform.FindChild("talento").renderer.material;
				Texture2D textura = StreamingDaemon.getPackFile("Talentos").Load("talento" + _itemID.ToString("00"), typeof(Texture2D)) as Texture2D;
				lightObj.transform.FindChild("talento_doble").renderer.material.mainTexture = textura;
				mat.mainTexture = textura;
			}
			else
				MyDebug.Log("ERROR en activateLocalSlot >>> " + _itemID + "<<<");
			teamDescriptor.playerDescriptor ply = descriptor.getPlayerByID(_caster);
			// The talent bar animation also needs barraTalentos; the upper-bar slot is only shown
			// when the player has that bar.
			if(ply != null && ply.barraTalentosSuperior != null) {
				if(ply.barraTalentos != null)
					cartasTalentosGC.instance.doTalent(ply.barraTalentos, _slot, _duration, _cooldown);
				if(ply.barraTalentosSuperior != null)
					ply.barraTalentosSuperior.getChildByName("mcSlot" + _slot).visible = true;
			}
		}
		else {
			// Only the local team records card use. A negative _itemID skips this, and the upper
			// bar stores its absolute value instead.
			if(this == BasketTeam.me && _itemID >= 0) {
				descriptor.barraCartas.doCard(_slot, _duration);
				// cardsUsed holds three entries per quarter: in quarter 2, slot 1 maps to 1 + 3 =
				// 4.
				int idx = _slot + (MatchManager.instance.quarter - 1) * 3;
				descriptor.cardsUsed[idx] = 1;
			}
			if(descriptor.barraCartasSuperior != null) {
				newCharacter ch = descriptor.barraCartasSuperior.getChildByName("mcCarta" + _slot);
				ch.onShowToolTip = null;
				ch.userValue = ((_itemID < 0)? -_itemID: _itemID);
			}
		}
	}
	/// <summary>
	/// Undoes doSlot's display. For the local team, a card slot that was marked as used in the
	/// current quarter has both cardSlots and cardsUsed cleared.
	/// </summary>
	public void removeSlot(int _caster, int _slot, int _itemID) {
		if(_slot > 2) {
			_slot %= 3;
			teamDescriptor.playerDescriptor ply = descriptor.getPlayerByID(_caster);
			if(ply != null && ply.barraTalentosSuperior != null)
				ply.barraTalentosSuperior.getChildByName("mcSlot" + _slot).visible = false;
		}
		else {
			if(descriptor.barraCartasSuperior != null)
				descriptor.barraCartasSuperior.getChildByName("mcCarta" + _slot).userValue = 0;
			if(this == BasketTeam.me) {
				int idx = _slot + (MatchManager.instance.quarter - 1) * 3;
				if(descriptor.cardsUsed[idx] == 1) {
					descriptor.cardSlots[idx] = 0;
					descriptor.cardsUsed[idx] = 0;
				}
			}
		}
	}
	/// <summary>
	/// Layout: byte 0 is the flag byte, byte 1 is the controlled player's index mod 5 (0xFF when
	/// none), bytes 2–5 are CNetwork.netTime in BitConverter's byte order, then each player's view,
	/// then one running byte. The result is trimmed to the bytes actually written.
	/// </summary>
	public byte[] serializeNetworkStamp() {
		// Scratch buffer: after the 6-byte header and the trailing byte, 55 bytes remain for the
		// five player views.
		byte[] nsp = new byte[62];
		// Comprueba si el ataque es nuestro
		int idx = 2;
		byte attk;
		// 0x20 plus the ball owner's index when the local team owns the ball while attacking, 0x30
		// when attacking without owning it, 0 when defending.
		if(attacking) {
			BasketPlayer attacker = BasketCourt.ball.owner;
			if(attacker != null && attacker.team == BasketTeam.me)
				attk = (byte)(0x20 + (attacker.id % 5));
			else
				attk = 0x30;
		}
		else
			attk = 0;
		nsp[0] = attk;
		if(onControl == null)
			nsp[1] = 0xFF;
		else
			nsp[1] = (byte)(onControl.id % 5);
		System.Array.Copy(System.BitConverter.GetBytes(CNetwork.netTime), 0, nsp, idx, 4);
		idx += 4;
		// deserializeNetworkStamp reads bit i as "player i's view is present"; this loop sets all
		// five bits, giving 0x1F.
		byte mask = 0;
		for(int i = 0; i < 5; ++i) {
			mask |= (byte)(1 << i);
			m_players[i].SerializeNetworkView(ref nsp, ref idx);
		}
		nsp[idx++] = (byte)((running == true)? 1: 0);
		// This mask replaces the attack code in byte 0, so byte 0 carries the player mask.
		nsp[0] = mask;
		byte[] ret = new byte[idx];
		System.Array.Copy(nsp, ret, idx);
		return ret;
	}
	public void deserializeNetworkStamp(byte[] _data) {
		// Refreshed before the early returns, so stamps that are ignored in pve or too short still
		// count as received.
		m_lastNetTime = Time.realtimeSinceStartup;

		if(Stats.gameMode == Mode.pve)
			return;
		// Six bytes is the header size: two flag bytes plus the four-byte time.
		if(_data == null || _data.Length < 6)
			return;
		int idx = 2;
		byte flags = _data[0];
		byte control = _data[1];
		// Age of the stamp in netTime units: local 1500 minus sent 1420 gives 80, which each
		// player receives.
		int t = CNetwork.netTime - System.BitConverter.ToInt32(_data, idx);
		idx += 4;
		// All players advance the same idx, so views must be read in the order they were written.
		for(int i = 0; i < 5; ++i) {
			if((flags & (1 << i)) != 0)
				m_players[i].DeserializeNetworkView(_data,
					ref idx,
					t,
					onControl == m_players[i]);
		}
		// The running byte is optional; an older or truncated stamp leaves running unchanged.
		if(idx >= 0 && idx < _data.Length)
			running = (_data[idx++] == 1)? true: false;
	}
	float m_lastTime = 0;
	bool m_sortAgain = false;


	/// <summary>
	/// Pairs a player index with its weighted squared distance so the players can be sorted.
	/// </summary>
	class PlayerDis
	{
		public byte id = 0;
		public float dist = 0;
	}

	class MyComparer : IComparer
	{
		int IComparer.Compare(System.Object x, System.Object y)
		{
			// The float difference is truncated to int, so distances less than 1 apart compare as
			// equal (3.7 vs 3.2 gives 0).
			return (int)(((PlayerDis)x).dist - ((PlayerDis)y).dist);
		}

	}
	/// <summary>
	/// Order kept between calls: m_nextPlayerOnControl is a cursor into this sorted array.
	/// </summary>
	PlayerDis[] m_playerCopy = new PlayerDis[5];
	int m_nextPlayerOnControl = 0;

	public static BasketTeam me {
		get { return m_me; }
		set { m_me = value; }
	}
	public static BasketTeam you {
		get { return m_you; }
		set { m_you = value; }
	}
	public uint teamID {
		get { return m_teamID; }
	}
	/// <summary>
	/// 0: izquierda -> derecha
	/// 1: derecha -> izquierda
	/// </summary>
	public byte id {
		get { return m_id; }
	}
	/// <summary>
	/// 0: izquierda
	/// 1: derecha
	/// </summary>
	public byte side {
		get { return m_side; }
		set { m_side = value; }
	}
	/// <summary>
	/// +1 for side 0, which attacks the right basket, and -1 for side 1.
	/// </summary>
	public float direction {
		get { return (m_side == 0)? 1.0f: -1.0f; }
	}
	public Basket attackBasket {
		get { return (m_side == 0)? BasketCourt.rightBasket: BasketCourt.leftBasket; }
	}
	public Basket homeBasket {
		get { return (m_side == 0)? BasketCourt.leftBasket: BasketCourt.rightBasket; }
	}
	public Texture2D logo {
		get { return m_logo; }
		set { m_logo = value; }
	}
	public bool logoDown {
		get { return m_logoDown; }
		set { m_logoDown = value; }
	}
	public teamDescriptor descriptor {
		get { return m_descriptor; }
		set { m_descriptor = value; }
	}

	public bool rendered {
		get { return m_rendered; }
		set { m_rendered = value; }
	}
	public BasketTeam opponent {
		// Any team other than m_me gets m_me back.
		get { return (this == m_me)? m_you: m_me; }
	}
	public StateMachine<BasketTeam> stateMachine {
		get { return m_stateMachine; }
	}
	public GameObject circle {
		get { return m_circle; }
		set { m_circle = value; }
	}
	public BasketPlayer onControl {
		get { return m_onControl; }
		set {
			// Logs only real changes to another player, and never in tutorial mode.
			if(value != null && value != m_onControl && Stats.gameMode != Mode.tutorial)
				MyDebug.Log("Pone onControl a " + value + " se lo quita a " + m_onControl);
			m_onControl = value;
		}
	}
	public BasketPlayer targetPlayer {
		get { return m_targetPlayer; }
		set { m_targetPlayer = value; }
	}
	public BasketPlayer onChaseBall {
		get { return m_onChaseBall; }
		set { m_onChaseBall = value; }
	}
	public BasketPlayer receiver {
		get { return m_receiver; }
		set { m_receiver = value; }
	}
	public int chasers {
		get { return m_chasers; }
		set { m_chasers = value; }
	}
	public int score {
		get { return m_score; }
		set { m_score = value; }
	}
	public bool cpu {
		get { return m_cpu; }
		set { m_cpu = value; }
	}
	public bool cpuSend {
		// True for every team except me, whatever the cpu flag says.
		get { return this != me; }
	}
	public bool net {
		get { return m_net; }
		set { m_net = value; }
	}
	public bool running {
		get { return m_running; }
		set { m_running = value; }
	}
	public BasketPlayer[] players {
		get { return m_players; }
		set { m_players = value; }
	}
	public bool attacking {
		get { return this == m_match.attackingTeam; }
	}

	/// <summary>
	/// Picks the teammate most in line with _ply's facing on the XZ plane: one straight ahead
	/// scores 1 and one behind scores -1. Returns null when no other teammate has an enabled state
	/// machine.
	/// </summary>
	public BasketPlayer getBestReceiver(BasketPlayer _ply) {
		BasketPlayer best = null;
		float bestScore = float.NegativeInfinity;
		foreach(BasketPlayer ply in players) {
			if(ply == _ply || ply.stateMachine.enabled == false)
				continue;
			Vector3 dir = (ply.position - _ply.position).normalized;
			float dot = dir.x * _ply.transform.forward.x + dir.z * _ply.transform.forward.z;
			if(dot > bestScore) {
				bestScore = dot;
				best = ply;
			}
		}
		return best;
	}
	/// <summary>
	/// Sorts the five players by weighted distance to the point the ball is heading for. m_lastTime
	/// is refreshed on every call, so the sort only runs when more than half a second has passed
	/// since the previous call (or when m_sortAgain is set).
	/// </summary>
	public void NewShortByDist()
	{
		if (Time.realtimeSinceStartup - m_lastTime > 0.5f)
			m_sortAgain = true;

		
		if (m_sortAgain)
		{
			m_sortAgain = false;
			m_lastTime = Time.realtimeSinceStartup;
			// Ordena por cercania
			m_nextPlayerOnControl = 0;
			Vector3 ballPilotDest;
			State<BasketBall> s = BasketCourt.ball.stateMachine.current;
			// A shot heads for our home basket, a pass heads for the opponent's receiver, a free
			// or lost ball (or one the opponent does not control) is the target itself, and
			// otherwise the target is the opponent's ball handler.
			if(s == BallShot.instance) {
				ballPilotDest = homeBasket.position2D;
			}
			else if(s == BallPass.instance && opponent.receiver != null) {
				ballPilotDest = opponent.receiver.transform.position;
			}
			// Si la bola esta a csus anchas en medio, el que controla es el más cercano
			else if(opponent.onControl == null || s == BallFree.instance || s == BallLost.instance) {
				ballPilotDest = BasketCourt.ball.position;
			}
			// Si la bola esta siendo controlada por el otro equipo, los que le persiguen son los que
			// estan cerca de la canasta amenazada o si el chaval que la lleva hace ya rato que la controla
			else {
				ballPilotDest = opponent.onControl.transform.position;
			}
			for(int i = 0; i < 5; ++i) {
				if(m_playerCopy[i] == null)
					m_playerCopy[i] = new PlayerDis();
				m_playerCopy[i].id = (byte)i;
				m_playerCopy[i].dist = (ballPilotDest - players[i].position).sqrMagnitude;

				// While the ball is grabbed or passed and our home basket has positive x, any
				// player not level in x with the target gets 25 times the squared distance, which
				// is 5 times the real distance.
				if (s == BallGrab.instance || s == BallPass.instance)
				{
					if (homeBasket.position.x > 0)
					{
						if (ballPilotDest.x < players[i].position.x)
							m_playerCopy[i].dist *= 25;
						else if (ballPilotDest.x > players[i].position.x)
							m_playerCopy[i].dist *= 25;
					}
				}
			}
			// Ascending, so index 0 is the nearest player.
			System.Array.Sort(m_playerCopy, new MyComparer());
		}

		m_lastTime = Time.realtimeSinceStartup;
	}
	/// <summary>
	/// Tries up to five players in sorted order, starting at the cursor, and hands control to the
	/// first one that is not already controlled and not busy in one of the listed states, swapping
	/// states with the current controller. onControl must not be null. Without a new sort, the next
	/// call starts on the player just chosen, who is now onControl and is skipped, so repeated
	/// calls cycle to the next nearest.
	/// </summary>
	public void NewChangeControl()
	{
		NewShortByDist();
		for(int i = 5; i > 0; --i) {
			BasketPlayer ply = players[m_playerCopy[m_nextPlayerOnControl].id];
			if(onControl != ply && 
				ply.stateMachine.current != PlayerReboundDo.instance &&
				ply.stateMachine.current != PlayerPickBallDo.instance &&
				ply.stateMachine.current != PlayerStealDo.instance &&
				ply.stateMachine.current != PlayerControlAttackCB.instance &&
				ply.stateMachine.current != PlayerBlockJumpDo.instance &&
				ply.stateMachine.current != PlayerWaitToRestartCB.instance) {
				onControl.interchangeStateBetweenTwoPlayer (onControl, ply);
				onControl = ply;
				break;
			}
			m_nextPlayerOnControl = ++m_nextPlayerOnControl % 5;
		}
	}
	/// <summary>
	/// Uses ControlPlay.dir as the aim. Teammates within 15° always win over those outside, and
	/// among them the nearest wins: at 10°/8 m and 5°/12 m, the 10° one is picked. With no teammate
	/// inside the cone, the smallest angle wins. The result is also stored in receiver, so with no
	/// eligible teammate the previous receiver is returned.
	/// </summary>
	public BasketPlayer getBestReceiver2(BasketPlayer _ply) {
		
		float bestScoreAngle = float.PositiveInfinity;
		float maxAngle = 15.0f;
		float bestDist = float.PositiveInfinity;
		float aux;
		foreach(BasketPlayer ply in players) {
			if(ply == _ply || ply.stateMachine.enabled == false)
				continue;
			Vector3 dir = (ply.position - _ply.position).normalized;
			float dot = dir.x * ControlPlay.dir.x + dir.z * ControlPlay.dir.z;
			dot = Mathf.Acos(dot) * Mathf.Rad2Deg;

			if (dot < maxAngle)
			{
				aux = (ply.position - _ply.position).sqrMagnitude;
				if(aux < bestDist) {
					bestDist = aux;
					receiver = ply;
					if (dot < bestScoreAngle)
					{
						bestScoreAngle = dot;
					}
				}
			}
			else if (dot < bestScoreAngle)
			{
				bestScoreAngle = dot;
				receiver = ply;
			}
		}
		return receiver;
	}
	/// <summary>
	/// Squared distances are enough for comparing. Inactive objects and disabled state machines are
	/// skipped, and onControl is skipped unless _allowOnControl is set. Returns null when no player
	/// qualifies.
	/// </summary>
	public BasketPlayer calculateClosestPlayerToBall(bool _allowOnControl)
	{
		BasketPlayer bestPly = null;
		float bestDist = float.PositiveInfinity;
		foreach (BasketPlayer ply in players)
		{
			if(ply.gameObject.active == false){
				continue;
			}
			if(ply.stateMachine.enabled == false) {
				continue;
			}
			float dist = (ply.position - BasketCourt.ball.position).sqrMagnitude;

			if ((_allowOnControl || ply != onControl) && dist < bestDist)
			{
				bestDist = dist;
				bestPly = ply;
			}
		}
		return bestPly;
	}
	//POSICIONES EN SAQUES Y REBOTES
	public void fixedPositionsRegions() {
		if(players.Length < 5)
			return;
		if(attacking) {
			switch(Random.Range(0,4)) {
				case 0:
					players[0].region = 41;
					players[1].region = 23;
					players[2].region = 55;
					players[3].region = 17;
					players[4].region = 53;
					break;
				case 1:
					players[0].region = 13;
					players[1].region = 23;
					players[2].region = 55;
					players[3].region = 45;
					players[4].region = 25;
					break;
				case 2:
					players[0].region = 13;
					players[1].region = 27;
					players[2].region = 55;
					players[3].region = 45;
					players[4].region = 53;
					break;
				default:
					players[0].region = 41;
					players[1].region = 27;
					players[2].region = 51;
					players[3].region = 17;
					players[4].region = 25;
					break;
			}
		}
		else {
			int rand = Random.Range(0,2);
			switch(rand) {
				case 0:
					players[0].region = 12;
					players[1].region = 22;
					players[2].region = 50;
					players[3].region = 48;
					players[4].region = 52;
					break;
				default:
					players[0].region = 40;
					players[1].region = 26;
					players[2].region = 54;
					players[3].region = 16;
					players[4].region = 24;
					break;
			}
		}
	}
	public void reboundPositionsRegions() {
		if(players.Length < 5)
			return;
		// Only slot 0 differs between the attacking and defending rebound layouts.
		if(attacking) {
			players[0].region = 4;
			players[1].region = 20;
			players[2].region = 48;
			players[3].region = 52;
			players[4].region = 24;
		}
		else {
			players[0].region = 45;
			players[1].region = 20;  
			players[2].region = 48;
			players[3].region = 52;
			players[4].region = 24;
		}
	}
	public static void clear() {
		m_you = null;
		m_me = null;
	}
	/// <summary>
	/// The first call creates me and any later call replaces you. logoDown becomes true whether the
	/// image loads or fails, so hasDescriptors and hasRenders do not wait forever; on failure logo
	/// stays null.
	/// </summary>
	public static void addTeam(int _id, uint _team, byte _side) {
		if(m_me == null) {
			m_me = new BasketTeam(_id, _team, _side);
			newWSDaemon.callWS(
				"/publicWS/datos_equipo_alineacion.jsp", 
				delegate(string _resp) {
					newWSDaemon.callWS("/publicWS/consultar_carta_equipo.jsp", delegate(string _resp2) {
						// Card data is parsed into Stats.currentTeam, which the enclosing callback
						// sets from me's descriptor.
						teamDescriptor.parseCardsDescriptor(_resp2, Stats.currentTeam);
						}, 
						delegate(int _ret, string _msg) { 
							Debug.Log("ERROR2 " + _ret + " " + _msg);
						}, 
						"equipo_id", m_me.teamID.ToString());
					m_me.descriptor = teamDescriptor.parseDescriptor(_resp);
					Stats.currentTeam = m_me.descriptor;
				}, 
				delegate(int _ret, string _msg) { 
					Debug.Log("ERROR1 " + _ret + " " + _msg);
				}, 
				"idEquipo", m_me.teamID.ToString());
			newWSDaemon.callIMG("/equipos/publico/" + Utils.idToURL(_team) + ".png",
				delegate(Texture2D _texture, object _userParam) {
					m_me.logo = _texture;
					m_me.logoDown = true;
				}, 
				delegate(object _param) {
					m_me.logoDown = true;
				}, 
				null
			);
		}
		else {
			m_you = new BasketTeam(_id, _team, _side);
			newWSDaemon.callWS(
				"/publicWS/datos_equipo_alineacion.jsp", 
				delegate(string _resp) { m_you.descriptor = teamDescriptor.parseDescriptor(_resp); }, 
				delegate(int _ret, string _msg) { 
					Debug.Log("ERROR3 " + _ret + " " + _msg);
				}, 
				"idEquipo", m_you.teamID.ToString());
			newWSDaemon.callIMG("/equipos/publico/" + Utils.idToURL(_team) + ".png",
				delegate(Texture2D _texture, object _userParam) {
					m_you.logo = _texture;
					m_you.logoDown = true;
				}, 
				delegate(object _param) {
					m_you.logoDown = true;
				}, 
				null
			);
		}
	}
	public static bool hasTeams() {
		return (m_me != null && m_you != null);
	}
	/// <summary>
	/// Reads both teams directly, so call it only after hasTeams returns true.
	/// </summary>
	public static bool hasDescriptors() {
		return (m_me.descriptor != null && m_you.descriptor != null && m_me.logoDown && m_you.logoDown);
	}
	/// <summary>
	/// Builds the teams in sequence: you is created only inside me's completion callback. A team on
	/// id 1 gets its second kit when Utils.correctColors rejects the pair of color11 values. me
	/// registers as human and local, and you as cpu, networked unless in pve.
	/// </summary>
	public static void renderTeams() {
		bool bSegundaEquipacion = m_me.id == 1 && !Utils.correctColors(m_me.descriptor.color11, m_you.descriptor.color11);
		TeamRenderer.createTeam(m_me.descriptor, bSegundaEquipacion, delegate() {
			registerTeam(m_me, false, false);
			bSegundaEquipacion = m_you.id == 1 && !Utils.correctColors(m_me.descriptor.color11, m_you.descriptor.color11);
			TeamRenderer.createTeam(m_you.descriptor, bSegundaEquipacion, delegate() {
				registerTeam(m_you, true, ((Stats.gameMode == Mode.pve)? false: true));
			}, 100);
		}, 100);
	}
	/// <summary>
	/// dir makes name suffixes 0–4 or 5–9, and dif mirrors x: player 2 of team 0 starts at x =
	/// 2·1.3 − 16.17 = −13.57, its team-1 counterpart at 13.57, both at z = −8.888. Cpu teams get
	/// the blue circle prefab, others the red one.
	/// </summary>
	public static void registerTeam(BasketTeam _team, bool _cpu, bool _net) {
		_team.rendered = true;
		int dir = 0;
		int dif = 1;
		if(_team.id == 1) {
			dir = 5;
			dif = -1;
		}
		_team.titulares();
		for(int i = 0; i < _team.players.Length; ++i) {
			_team.players[i].name = "<" + _team.players[i].name + "(" + (i+dir) + ")>";
			_team.players[i].team = _team;
			_team.players[i].position = new Vector3((i*1.3f-16.17f)*dif,0,-7.888f-1.0f);
		}
		_team.cpu = _cpu;
		_team.net = _net;
		if(_cpu)
			_team.circle = UnityEngine.Object.Instantiate(StreamingDaemon.getPackFile("Props").Load("blueCircle")) as GameObject;
		else
			_team.circle = UnityEngine.Object.Instantiate(StreamingDaemon.getPackFile("Props").Load("redCircle")) as GameObject;
		
		// After titulares, slot 0 is the role-0 player.
		_team.onControl = _team.players[0];
	}
	/// <summary>
	/// Compares the incoming ids with the oldPlayers backup: matched ids are removed, leaving the
	/// outgoing players in remplazados and the incoming ones in to_foto. Old {1,2,3,4,5} and new
	/// {1,2,3,4,9} give {5} and {9}.
	/// </summary>
	public void paintChanges(int[] _ids, bool _home) {
		
		List<int> remplazados = new List<int>();
		List<int> to_foto = new List<int>();

		for(int i=0; i<5; ++i)
			remplazados.Add(descriptor.oldPlayers[i].id);

		for(int i=0; i<5; ++i) {
			bool change = false;
			int id = _ids[i];
			for ( int j=0; j<remplazados.Count; ++j) {
				if(id == remplazados[j]){
					remplazados.RemoveAt(j);
					change = true;
					break;
				}
			}
			if(!change) {
				to_foto.Add(_ids[i]);
			}
		}
		for(int i = 0; i < 5; ++i)
			Debug.Log("ID(" + _ids[i] + ") DESC (" + descriptor.players[i].id + ") BACKUP (" + descriptor.oldPlayers[i].id + ")");
		for(int i = 0; i < remplazados.Count; ++i)
			Debug.Log("OLD ( " + remplazados[i] + ") NEW (" + to_foto[i] + ")");
		inGameGC.instance.playerChanges(remplazados, to_foto, _home);
	}
	/// <summary>
	/// Remembers the controller's role index, then for each target slot i finds where _ids[i]
	/// currently sits and swaps the two descriptor entries. The incoming player takes the outgoing
	/// one's transform, and control and state pass along if the outgoing player was controlled. Ids
	/// not found (-1) are ignored. onControl must not be null.
	/// </summary>
	public void makeChanges(int[] _ids, bool _home = false) {
		paintChanges(_ids, _home);
		int role = (int)onControl.role;
		for(int i=0; i<5; ++i) {
			int slot = descriptor.getSlotByID(_ids[i]);
			if (slot != -1)
			{
				if (i != slot)
				{
					teamDescriptor.playerDescriptor tmp = descriptor.players[slot];
					teamDescriptor.playerDescriptor act = descriptor.players[i];

					tmp.gameObject.transform.position = act.gameObject.transform.position;
					tmp.gameObject.transform.rotation = act.gameObject.transform.rotation;
					Debug.LogError("-------------------------------------- ");
					Debug.LogError("makeChanges::act: " + act.gameObject.GetComponent<BasketPlayer>().name);
					Debug.LogError("makeChanges::tmp: " + tmp.gameObject.GetComponent<BasketPlayer>().name);

					if (act.gameObject.GetComponent<BasketPlayer>() == onControl)
					{
						onControl = tmp.gameObject.GetComponent<BasketPlayer>();
						onControl.stateMachine.current = act.gameObject.GetComponent<BasketPlayer>().stateMachine.current;
					}
					
					descriptor.players[slot] = act;
					descriptor.players[i] = tmp;
				}
			}
		}
		// Rebuilds players from the reordered descriptor before control is restored by role.
		titulares();
		onControl = players[role]; // Recupera el rol (si el que controla el ataque ha cambiado nos dan igual los switches siguientes)
	}
	/// <summary>
	/// Linear search over all descriptor players, including the bench; logs and returns null when
	/// the id is absent.
	/// </summary>
	public teamDescriptor.playerDescriptor getPlayerByIdUNICO(int _id) {
		foreach(teamDescriptor.playerDescriptor p in descriptor.players) {
			if(p.id == _id)
				return p;
		}
		MyDebug.Log("No encuentro el ID " + _id);
		return null;
	}
	/// <summary>
	/// The first five descriptor entries become the players, with role equal to index, visible
	/// layer 0 and no collision with the ball, registered in MatchManager.players at i or i+5 for
	/// id 1. Entries 5–9 go to layer 31. Needs at least five descriptor players.
	/// </summary>
	public void titulares() {
		int dir = 0;
		if(m_id == 1)
			dir = 5;
		for(int i=0; i<5; ++i) {
			players[i] = descriptor.players[i].gameObject.GetComponent<BasketPlayer>();
			TeamRenderer.setPlayerLayer(players[i].gameObject, 0);
			if(BasketCourt.ball != null)
				Physics.IgnoreCollision(players[i].collider, BasketCourt.ball.collider);
			players[i].role = (BasketPlayer.PlayerRole)i;
			players[i].team = this;
			MatchManager.instance.players[i+dir] = players[i];
		}
		for(int i = 5; i < 10; ++i) {
			if(i >= descriptor.players.Length)
				break;
			TeamRenderer.setPlayerLayer(descriptor.players[i].gameObject, 31);
		}
	}
	public static bool hasRenders() {
		return (m_me.rendered && m_you.rendered && m_me.logoDown && m_you.logoDown);
	}

	/// <summary>
	/// A human team's running follows ControlPlay.actionC every frame; cpu teams keep the value set
	/// by the network or AI.
	/// </summary>
	public void Update() {
		if(cpu == false)
			running = ControlPlay.actionC;
		if(stateMachine != null)
			stateMachine.Update();
	}
	/// <summary>
	/// Flipping side reverses direction, attackBasket and homeBasket, while id stays the same.
	/// </summary>
	public void switchSide() {
		if(m_side == 0)
			m_side = 1;
		else
			m_side = 0;
		descriptor.teamFouls = 0;
	}
	public static void UpdateAll() {
		if(m_me != null)
			m_me.Update();
		if(m_you != null)
			m_you.Update();
	}
	public void setCovers() {
		foreach(BasketPlayer ply in players) {
			// Each player covers the opponent's player at index ply.id % 5, so both teams must be
			// registered.
			ply.cover = ply.team.opponent.players[ply.id%5];
		}
	}
	public void addScore(int _score) {
		score += _score;
		inGameGC.instance.updateScores();
	}
	public override string ToString() {
		return (this == m_me)? "Me(" + id + ")": "You(" + id + ")";
	}



	/// <summary>
	/// Same as NewChangeControl, except that PlayerControlAttackCBTutorial is excluded instead of
	/// PlayerControlAttackCB.
	/// </summary>
	public void Tutorial_NewChangeControl()
	{
		NewShortByDist();
		for(int i = 5; i > 0; --i) {
			BasketPlayer ply = players[m_playerCopy[m_nextPlayerOnControl].id];
			if(onControl != ply && 
				ply.stateMachine.current != PlayerReboundDo.instance &&
				ply.stateMachine.current != PlayerPickBallDo.instance &&
				ply.stateMachine.current != PlayerStealDo.instance &&
				ply.stateMachine.current != PlayerControlAttackCBTutorial.instance &&
				ply.stateMachine.current != PlayerBlockJumpDo.instance &&
				ply.stateMachine.current != PlayerWaitToRestartCB.instance) {
				onControl.interchangeStateBetweenTwoPlayer (onControl, ply);
				onControl = ply;
				break;
			}
			m_nextPlayerOnControl = ++m_nextPlayerOnControl % 5;
		}
	}
	public void Tutorial_FixedPositionsRegions() {
		if(players.Length < 5)
			return;
		if(attacking) {
			switch(Random.Range(0,4)) {
			case 0:
				players[0].region = 41;
				players[1].region = 23;
				players[2].region = 55;
				players[3].region = 17;
				players[4].region = 53;
				break;
			case 1:
				players[0].region = 13;
				players[1].region = 23;
				players[2].region = 55;
				players[3].region = 45;
				players[4].region = 25;
				break;
			case 2:
				players[0].region = 13;
				players[1].region = 27;
				players[2].region = 55;
				players[3].region = 45;
				players[4].region = 53;
				break;
			default:
				players[0].region = 41;
				players[1].region = 27;
				players[2].region = 51;
				players[3].region = 17;
				players[4].region = 25;
				break;
			}
		}
		else {
			int rand = Random.Range(0,2);
			// Only the default case exists, so the defending layout is always the same regardless
			// of rand.
			switch(rand) {
			default:
				players[0].region = 23;
				players[1].region = 26;
				players[2].region = 25;
				players[3].region = 44;
				players[4].region = 24;
				break;
			}
		}
	}

	//Creo array de back up con los jugadores para puder recuperar los originales
	public void savePlayers()
	{
		// Copies references only; paintChanges reads this copy, so it must run before
		// substitutions, and oldPlayers must be at least as long as players.
		for(int i=0; i<descriptor.players.Length; ++i)
			descriptor.oldPlayers[i] = descriptor.players[i];
	}
}

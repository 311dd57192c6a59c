using UnityEngine;

#region SELECTMENU

	/// <summary>
	/// Explicit byte values keep stored or sent numbers fixed if members are reordered.
	/// </summary>
	public enum changeableMode: byte {normal=0,encolable=1,forzado=2};

#endregion

#region Enums

	/// <summary>
	/// The first member is zero, so a default Direction or Mode is none.
	/// </summary>
	public enum Direction {none, front,right,back,left}
	public enum Mode {none, tutorial, online, pve, _1VS1}
	public enum player_enum { eSuplente1 = 5 }
	/// <summary>
	/// Indexes into playerDescriptor.values.
	/// </summary>
	public enum Skills { DUNK = 3, PENETRATION = 4, BLOCK = 10 }
	/// <summary>
	/// Values are implicit, so inserting a member renumbers every later state; None stays 0 as the
	/// default.
	/// </summary>
	public enum PlayerStates {None, ChaseOpp, ChaseOppSB, Cover, CoverRole, CoverBallOwner, Dunk ,LayUp ,FadeAway ,Hook ,PreShot, Spin, MoveToDefensivePosition, MoveToOffensivePosition ,MoveToReceptionPosition,WaitToReceptionPosition,Zone,Stop,Delay,Wait,ControlAttackCB,ControlHookedCB,ControlDefend,ControlNeutro,PushHookedCB,GoToStartCB,MsgJumpBall,WaitToRestartCB,ChaseBall,ChaseBallOwner,ReboundDo,ControlFreeThrowCBShot,GoToControlWaitFreeThrow,GoToWaitFreeThrow,GoToControlFreeThrowCB,PlayerControlFreeThrowCB,WaitToRebound,NoBallRebound,GoToRebound,GoToOffRebound,GoToDefRebound,DefensiveRebound,ControlRebound,GoOut,BlockJumpFail,ShotJump,Shot};
	public enum newEvent { RollOver,RollOut,Press,Pressed,Release,ReleaseOutside,ShowToolTip,HideToolTip,Drag,Drop,DoubleClick};

#endregion

#region Constants

	/// <summary>
	/// Lobby challenge types, as sent in tipo_partido (3 is ranked, as "Play now" sends).
	/// </summary>
	public static class enumChallengeTypes {
		public const ushort CHALLENGE_FRIENDLY_TYPE = 1;
		public const ushort CHALLENGE_TOURNAMENT_TYPE = 2;
		public const ushort CHALLENGE_TEAM_TYPE = 3;
	}

	/// <summary>
	/// The multiplayer game is the 1vs1 mode, which no menu starts.
	/// </summary>
	public static class Constants {
		public static class GameMode {
			public const Mode MULTIPLAYER_GAME = Mode._1VS1;
		}
	}

#endregion

#region Delegates

	public delegate void NetCallbackType();

#endregion

#region Structures

	/// <summary>
	/// A value type: assignment copies both fields, and a default instance holds zeros.
	/// </summary>
	public struct TSlots{
		public int slotType;
		public int slotModel;
	}

	/// <summary>
	/// Chest ball data as the match server sends it.
	/// </summary>
	public struct TChestBall{
		public string datos;
		public TChestBall(string _datos) { datos = _datos; }
	}

#endregion

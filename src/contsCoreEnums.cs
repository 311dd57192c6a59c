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
	public enum Mode {none, tutorial, online, pve}
	/// <summary>
	/// Values are implicit, so inserting a member renumbers every later state; None stays 0 as the
	/// default.
	/// </summary>
	public enum PlayerStates {None, ChaseOpp, ChaseOppSB, Cover, CoverRole, CoverBallOwner, Dunk ,LayUp ,FadeAway ,Hook ,PreShot, Spin, MoveToDefensivePosition, MoveToOffensivePosition ,MoveToReceptionPosition,WaitToReceptionPosition,Zone,Stop,Delay,Wait,ControlAttackCB,ControlHookedCB,ControlDefend,ControlNeutro,PushHookedCB,GoToStartCB,MsgJumpBall,WaitToRestartCB,ChaseBall,ChaseBallOwner,ReboundDo,ControlFreeThrowCBShot,GoToControlWaitFreeThrow,GoToWaitFreeThrow,GoToControlFreeThrowCB,PlayerControlFreeThrowCB,WaitToRebound,NoBallRebound,GoToRebound,GoToOffRebound,GoToDefRebound,DefensiveRebound,ControlRebound,GoOut,BlockJumpFail,ShotJump,Shot};
	public enum newEvent { RollOver,RollOut,Press,Pressed,Release,ReleaseOutside,ShowToolTip,HideToolTip,Drag,Drop,DoubleClick};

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

#endregion

/*
 * Provides the tutorial versions of a basketball player's control states: attacking with the ball,
 * defending, being hooked by a defender, neutral play, waiting, passing, receiving, dunking,
 * fade-away shots, layups and a pre-shot turn. Each class is a singleton state that a
 * BasketPlayer's state machine switches between. Player input is read from the static ControlPlay
 * values and checked against static enable flags that gate which actions exist, and each state
 * picks an animation clip. Control moves on through animation events ("hide", "show", "take",
 * "free") or when a clip stops playing, which ends the state and leads to the next one. The ball
 * is a single shared BasketCourt.ball whose owner and state the passing, shooting and dunking
 * states update.
 */
using UnityEngine;
using System;

#region ControlPlay CB defend

[NetState(PlayerStates.None)]
public class PlayerControlAttackCBTutorial : PlayerControlAttackCB
{
    /// <summary>
    /// The single shared instance. Every player uses this same object, so per-player data must live
    /// on the BasketPlayer and not in fields here.
    /// </summary>
    private static PlayerControlAttackCBTutorial m_instance = new PlayerControlAttackCBTutorial();
    public new static PlayerControlAttackCBTutorial instance { get { return m_instance; } }

    public static bool m_bActiveTalentsAction = true;
    public static bool m_bActiveCardsAction = true;


    /// <summary>
    /// Listeners get the allow flag that blocked the shot, so the argument is false whenever
    /// OnActionB raises the event.
    /// </summary>
    public delegate void HandlerShotNotAllowed(bool allow);

    public event HandlerShotNotAllowed Inform_Shot_Not_Allowed;

    private void OnShotNotAllowed(bool _allow)
    {
        if (Inform_Shot_Not_Allowed != null) Inform_Shot_Not_Allowed(_allow);
    }


    /// <summary>
    /// Chooses the running, trotting or idle clip from whether the player has reached its target.
    /// Before trotting, a stick reversal on one axis hands a human player to the spin state.
    /// </summary>
    protected override void OnMove(BasketPlayer _player)
    {
        bool l_left = false;

        if (!_player.atTarget)
        {
            if (_player.team.running && m_bActiveSprint)
            {
                if(l_left) _player.Play("CorrerIzqCB");
                else _player.Play("CorrerCB");
            }
            else
            {
                // Reversal test: one axis of dir is zero and move points the other way along the
                // remaining axis. Example: dir = (0,0,1) and move.z = -0.3 pass, so the spin
                // branch runs.
                if (ControlPlay.dir.x == 0f && (ControlPlay.move.z < 0f && ControlPlay.dir.z > 0f || ControlPlay.move.z > 0f && ControlPlay.dir.z < 0f) ||
                   ControlPlay.dir.z == 0f && (ControlPlay.move.x < 0f && ControlPlay.dir.x > 0f || ControlPlay.move.x > 0f && ControlPlay.dir.x < 0f))
                {
                    if (!_player.cpu)
                    {
                        _player.stateMachine.changeState(PlayerSpinTutorial.instance);
                    }
                    // CPU players also return here, so no trot clip is played on a reversal frame.
                    return;
                }

                if (l_left) _player.Play("TroteIzqCB");
                else _player.Play("TroteCB");
            }
        }
        else _player.Play("IdleCB");
    }

    /// <summary>
    /// Hands off to the pass state aimed at getBestReceiver2. It returns true even when no receiver
    /// is found, so the press is still consumed and Execute checks no further actions that frame.
    /// </summary>
    protected override bool OnActionA(BasketPlayer _player)
    {
        if (!m_bActiveActionA) return false;

        var _playerPass = _player.team.getBestReceiver2(_player);

        if (_playerPass != null) _player.stateMachine.changeState(PlayerMakePassTutorial.instance.setValues(_playerPass, true));

        return true;
    }
        
    /// <summary>
    /// Decides between blocked shots, jump shot, pre-shot turn, dunk and layup, in that order of
    /// checks. A false result lets the caller continue with the other inputs and movement.
    /// </summary>
    protected override bool OnActionB(BasketPlayer player)
    {
        if (!m_bActiveActionB) return false;

        // Evitar los tiros no permitidos
        var l_allow_shot = PlayerShotJumpTutorial.ShotType(PlayerShotJumpTutorial.BasketSIDE.right);
        // Shot types 3 and 2 are checked against their own allow flags. A disallowed shot fires
        // the event and does nothing else.
        if (l_allow_shot == 3 && !m_b3PAllowed)
        {
            OnShotNotAllowed(m_b3PAllowed);
            return false;
        }
        if (l_allow_shot == 2 && !m_b2PAllowed)
        {
            OnShotNotAllowed(m_b2PAllowed);
            return false;
        }
        
        // Squared distance to the basket, so both the threshold below and the 4f further down are
        // compared in squared units.
        float targetDist = (player.position - player.team.attackBasket.position).sqrMagnitude;

        if (targetDist > m_cDistanciaMinimaTiro)
        {
            Vector3 targetDir = new Vector3(player.team.attackBasket.position.x - player.position.x, 0f, player.team.attackBasket.position.z - player.position.z).normalized;
            // Absolute XZ dot of facing and basket direction. It is below 0.5 when the player
            // faces more than 60 degrees away from the line to the basket, whichever way round.
            float dotLeftWall = Mathf.Abs(player.transform.forward.x * targetDir.x + player.transform.forward.z * targetDir.z);   // Wich is the player orientation dot center basket
            // A badly turned player who is still moving first plays the pre-shot turn. Otherwise
            // the jump shot starts at once.
            if (dotLeftWall < 0.5f && !player.atTarget)
            {
                player.stateMachine.changeState(PlayerPreShotTutorial.instance);
            }
            else
            {
                player.stateMachine.changeState(PlayerShotJumpTutorial.instance);
            }
            return true;
        }
        else
        {
            if (Mathf.Abs(player.position.x) > Mathf.Abs(player.team.attackBasket.position.x) + 0.25f)
            {
                if (Mathf.Abs(player.position.z) < 3f) // Posición caminando hacia atrás, como un pívot. No dejamos hacer entrada ni mate.
                {
                    return false;
                }
            }

            // Entrada muy cerca, comprobación de penetración
            bool penetradeOk = true && m_bActivePenetration;
            bool l_dunk = false;

            // More than 2 units out (squared distance above 4) the drive lane is tested. Closer
            // in, the block and dunk ratings are compared directly.
            if (targetDist > 4f)
            {
                // The player is turned to face the basket only so that InverseTransformPoint gives
                // rival positions along the drive line. The rotation is put back afterwards.
                Quaternion lastRot = player.transform.rotation;
                player.transform.LookAt(player.team.attackBasket.position2D);

                if (player.team.opponent != null)
                {
                    foreach (BasketPlayer l_rival in player.team.opponent.players)
                    {
                        Vector3 rivalLocalPosition = player.transform.InverseTransformPoint(l_rival.position);
                        // Only rivals more than 0.5 units ahead on the drive line can close the
                        // lane.
                        if (rivalLocalPosition.z > 0.5f)
                        {
                            // The blocked lane is narrower when the driver's PENETRATION outweighs
                            // the rival's BLOCK and wider when BLOCK outweighs it. A rival within
                            // half of it sideways stops the drive.
                            float maxDist = 1.3f * (1f - ((player.descriptor.values[(int)Skills.PENETRATION] - l_rival.descriptor.values[(int)Skills.BLOCK]) / (player.descriptor.values[(int)Skills.PENETRATION] + l_rival.descriptor.values[(int)Skills.BLOCK])));
                            if (Mathf.Abs(rivalLocalPosition.x) < maxDist * 0.5f)
                            {
                                penetradeOk = false;
                                break;
                            }
                        }
                    }
                }
                if (penetradeOk)
                {
                 
                    // Range(0,100) gives 0 to 99, so a DUNK rating of 99 or more always dunks.
                    // With layups off and dunks on, a dunk is forced.
                    if (UnityEngine.Random.Range(0, 100) <= player.descriptor.values[(int)Skills.DUNK] || (!m_bActiveLayout && m_bActiveDunk)) l_dunk = true;
                    else l_dunk = false;
                }

                player.transform.rotation = lastRot;
            }
            else //Colisión directa, mate o entrada por sorpresa
            {
                // Keeps the highest BLOCK among rivals within 2 units (squared distance below 4).
                // Each side then gets a random bonus of 0 to 49 before the dunk contest.
                float maxBlock = 0;
                if (player.team.opponent != null)
                {
                    foreach (BasketPlayer l_rival in player.team.opponent.players)
                    {
                        if ((player.position - l_rival.position).sqrMagnitude < 4f && l_rival.descriptor.values[(int)Skills.BLOCK] > maxBlock)
                        {
                            maxBlock = l_rival.descriptor.values[(int)Skills.BLOCK];
                        }
                    }

                    if (maxBlock + UnityEngine.Random.Range(0, 50) <= player.descriptor.values[(int)Skills.DUNK] + UnityEngine.Random.Range(0, 50) || (!m_bActiveLayout && m_bActiveDunk)) l_dunk = true;
                    else l_dunk = false;
                    

                }
                else
                {
                    // With no opponent team, the result depends only on whether dunks are enabled.
                    l_dunk = true && m_bActiveDunk;
                }
            }

            // A dunk still needs m_bActiveDunk. Failing that, a layup is tried, then the jump shot
            // is the fallback, which also covers a blocked drive.
            if (penetradeOk && m_bActivePenetration)
            {
                if (l_dunk && m_bActiveDunk) player.stateMachine.changeState(PlayerDunkTutorial.instance);
                else if (m_bActiveLayout) player.stateMachine.changeState(PlayerLayUpTutorial.instance);
                else player.stateMachine.changeState(PlayerShotJumpTutorial.instance);
            }
            else
            {
                player.stateMachine.changeState(PlayerShotJumpTutorial.instance);
            }
        }
        
        return true;
    }
        

    /// <summary>
    /// Starts the hooked state when a moving attacker bumps an opponent between 3 and 7.5 units
    /// from the basket. Net players and teammates are ignored.
    /// </summary>
    public override void OnCollisionEnter(BasketPlayer player, BasketPlayer _other)
    {
        if (player.net)
        {
            return;
        }
        if (_other.team == player.team)
        {
            return;
        }

        Vector3 basketPosition = player.team.attackBasket.position2D;

        // Hooked right, left or coming near the border eliminated (sqrMagnitude = 7.5 * 7.5)
        if (ControlPlay.move.sqrMagnitude > 0.5f && (player.position - basketPosition).sqrMagnitude < 56.25f)
        {
            if ((player.position - basketPosition).sqrMagnitude > 9f) // 3 * 3
            {
                Vector3 _otherDirection = (_other.position - player.position).normalized;
                Vector3 basket = (basketPosition - player.position).normalized;
                float dotBasket = basket.x * _otherDirection.x + basket.z * _otherDirection.z;
                // The opponent must lie within 60 degrees of the direction to the basket, meaning
                // it stands between the player and the hoop.
                if (dotBasket > 0.5f)
                {
                    // The hooker is set before the state change because the hooked state reads
                    // this static in Execute.
                    PlayerControlHookedCB.m_hooker = _other;
                    player.stateMachine.changeState(PlayerControlHookedCBTutorial.instance.setParam(player, 1), 1);
                }
            }
        }
    }
}

// PlayerControl CB Defend

[NetState(PlayerStates.None)]
public class PlayerControlDefendTutorial : PlayerControlDefend
{
    /// <summary>
    /// Shared singleton for every defending player. These statics shadow the attack flags of the
    /// same names and only gate the defensive actions below.
    /// </summary>
    private static PlayerControlDefendTutorial m_instance = new PlayerControlDefendTutorial();
    public new static PlayerControlDefendTutorial instance { get { return m_instance; } }

    public static bool m_bActiveActionA = true;
    public static bool m_bActiveActionB = true;
    public static bool m_bActiveActionD = true;
    public static bool m_bActiveSprint = true;


    /// <summary>
    /// Each frame, a lost ball sends the player to neutral. The local player in control then tries
    /// steal (A), block (B) and control switch (D) in that order, and otherwise walks toward
    /// position + stick. OnMove runs for CPU and network players as well.
    /// </summary>
    public override void Execute(BasketPlayer _player)
    {
        if (BasketCourt.ball.stateMachine.current == BallLost.instance)
        {
            _player.stateMachine.changeState(PlayerControlNeutroTutorial.instance);
            return;
        }

        if (!_player.cpu && !_player.net)
        {
            // Jugador elegido está sin control
            if (_player.team.onControl != _player)
            {
                // A local human player who no longer holds team control is parked in PlayerWait
                // until control returns.
                _player.stateMachine.changeState(PlayerWait.instance);
                return;
            }

            if (ControlPlay.actionA && OnActionA(_player))
                return;
            if (ControlPlay.actionB && OnActionB(_player))
                return;
            if (ControlPlay.pressD && OnActionD(_player))
                return;

            _player.target = _player.position + ControlPlay.move;
        }

        OnMove(_player);
    }

    protected override bool OnActionA(BasketPlayer _player)
    {
        if (!m_bActiveActionA) return false;

        _player.stateMachine.changeState(PlayerStealTutorial.instance);
        return true;
    }

    protected override bool OnActionB(BasketPlayer _player)
    {
        if (!m_bActiveActionB) return false;

        // The argument passed to sendMessage is set on the shared block instance before the state
        // is entered.
        _player.stateMachine.changeState(PlayerBlockJumpTutorial.instance.sendMessage(true));
        return true;
    }

    protected override bool OnActionD(BasketPlayer _player)
    {
        // The D press is cleared before the flag test, so a press made while switching is disabled
        // is dropped and not replayed later.
        ControlPlay.resetD();

        if (!m_bActiveActionD) return false;

        _player.team.Tutorial_NewChangeControl();
        
        return true;
    }
}

#endregion


#region ControlPlay hook

[NetState(PlayerStates.None)]
public class PlayerControlHookedCBTutorial : PlayerControlHookedCB
{
    /// <summary>
    /// Shared singleton. m_reset and m_anmState come from the base class and are shared by every
    /// hooked player.
    /// </summary>
    private static PlayerControlHookedCBTutorial m_instance = new PlayerControlHookedCBTutorial();
    public new static PlayerControlHookedCBTutorial instance { get { return m_instance; } }

    /// <summary>
    /// Human actions go first. Then stick direction relative to heading decides the response:
    /// pulling back releases the hook, and pushing forward, left or right starts a push, but only
    /// when no push animation is running and the stick was released since the last push.
    /// </summary>
    public override void Execute(BasketPlayer player)
    {
        if (!player.cpu && !player.net)
        {
            if (ControlPlay.actionA && OnActionA(player))
                return;
            if (ControlPlay.actionB && OnActionB(player))
                return;
            if (ControlPlay.actionC && OnActionC(player))
                return;
        }

        if (!player.net)
        {
            // A neutral stick re-arms m_reset, so holding one direction produces a single push
            // rather than repeated ones.
            if (ControlPlay.dir.x == 0f && ControlPlay.dir.z == 0f)
                m_reset = true;
            Vector3 _temp = PlayerControlHookedCB.m_hooker.position - player.position;
            // XZ dot of heading and stick direction. Below -0.5 means the stick points more than
            // 120 degrees away from the heading.
            var dot = player.heading.x * ControlPlay.dir.x + player.heading.z * ControlPlay.dir.z;

            if (dot < -0.5f)
            {
                player.facin();
                player.stateMachine.changeState(PlayerControlAttackCBTutorial.instance);
                return;
            }
            else if (m_anmState == null && m_reset)
            {
                if (dot > 0.5f)
                {
                    player.stateMachine.changeState(
                        PlayerPushHookedCBTutorial.instance.setParam(player, (int)BasketPlayer.HookedDirection.BACKWARD));
                    return;
                }
                else
                {
                    // XZ cross term that separates left from right when the stick is roughly
                    // sideways to the heading. Its sign picks the push direction, and between -0.5
                    // and 0.5 no push starts.
                    dot = player.heading.z * ControlPlay.dir.x - player.heading.x * ControlPlay.dir.z;
                    if (dot < -0.5f)
                    {
                        player.stateMachine.changeState(
                            PlayerPushHookedCBTutorial.instance.setParam(player, (int)BasketPlayer.HookedDirection.LEFT));
                        return;
                    }
                    else if (dot > 0.5f)
                    {
                        player.stateMachine.changeState(
                            PlayerPushHookedCBTutorial.instance.setParam(player, (int)BasketPlayer.HookedDirection.RIGHT));
                        return;
                    }
                }
            }
        }

        // When the push clip has stopped, the next push is allowed and the player returns to the
        // back-to-basket defensive idle.
        if (m_anmState != null && !m_anmState.enabled)
        {
            m_reset = true;
            m_anmState = null;
            player.Play("DefIdleEspaldasCB");
        }
    }

    private bool OnActionA(BasketPlayer _player)
    {
        // Idle is played before the pass state so the hooked pose is dropped even when no receiver
        // is found. True is still returned in that case.
        _player.Play("IdleCB");
        var _playerPass = _player.team.getBestReceiver2(_player);

        if (_playerPass != null) _player.stateMachine.changeState(PlayerMakePassTutorial.instance.setValues(_playerPass, true));
        return true;
    }

    private bool OnActionB(BasketPlayer _player)
    {
        _player.stateMachine.changeState(PlayerFadeAwayTutorial.instance);
        return true;
    }

    private bool OnActionC(BasketPlayer _player)
    {
        _player.stateMachine.changeState(PlayerDribling.instance);
        return true;
    }
}

#endregion

#region ControlPlay Neutro

[NetState(PlayerStates.None)]
public class PlayerControlNeutroTutorial : PlayerControlNeutro
{
    private static PlayerControlNeutroTutorial m_instance = new PlayerControlNeutroTutorial();
    public new static PlayerControlNeutroTutorial instance { get { return m_instance; } }

    /// <summary>
    /// Reported as true here and in the other states that override it. Its effect is in the state
    /// machine.
    /// </summary>
    public override bool netOverride { get { return true; } }

    /// <summary>
    /// A live ball with the other team attacking switches this player to defense. Otherwise the
    /// local player in control may block or switch control but not pass, and may move. Any player
    /// of BasketTeam.me that is near a lost ball tries to pick it up.
    /// </summary>
    public override void Execute(BasketPlayer _player)
    {
        if (BasketCourt.ball.stateMachine.current != BallLost.instance && MatchManager.instance.attackingTeam != _player.team)
        {
            _player.stateMachine.changeState(PlayerControlDefendTutorial.instance);
            return;
        }

        if (!_player.cpu && !_player.net)
        {
            // Jugador elegido está sin control
            if (_player.team.onControl != _player)
            {
                _player.stateMachine.changeState(PlayerWait.instance);
                return;
            }

            if (ControlPlay.actionB && OnActionB(_player))
                return;
            if (ControlPlay.pressD && OnActionD(_player))
                return;

            _player.target = _player.position + ControlPlay.move;
        }

        OnMove(_player);
        
        if ((BasketCourt.ball.stateMachine.current == BallLost.instance) &&
            _player.ballInRange &&
            _player.team == BasketTeam.me && _player.doOnce)
        {
            // doOnce is cleared first, so only the first frame in range starts the pick-up state.
            _player.doOnce = false;
            _player.stateMachine.changeState(PlayerPickBallDoTutorial.instance, 1);
        }
    }

    protected override void OnMove(BasketPlayer _player)
    {
        if (!_player.atTarget)
        {
            // Uses the base attack class's sprint flag, not the tutorial class's, and plays the
            // clips without the CB suffix.
            if (_player.team.running && PlayerControlAttackCB.m_bActiveSprint)
                _player.Play("Correr");
            else
                _player.Play("Trote");
        }
        else
            _player.Play("Idle");
    }
}

/// <summary>
/// Stops the player and holds the CB idle clip. The only difference from PlayerWaitTutorial below
/// is the clip name.
/// </summary>
public class PlayerWaitCBTutorial : State<BasketPlayer>
{
    private static PlayerWaitCBTutorial m_instance = new PlayerWaitCBTutorial();
    public static PlayerWaitCBTutorial instance { get { return m_instance; } }

    public override bool netOverride { get { return true; } }
    public override void Enter(BasketPlayer _player)
    {
        _player.moveMode = false;
        _player.stop();
        _player.Play("IdleCB");
    }
}

public class PlayerWaitTutorial : State<BasketPlayer>
{
    private static PlayerWaitTutorial m_instance = new PlayerWaitTutorial();
    public static PlayerWaitTutorial instance { get { return m_instance; } }

    public override bool netOverride { get { return true; } }
    public override void Enter(BasketPlayer _player)
    {
        _player.moveMode = false;
        _player.stop();
        _player.Play("Idle");
    }
}

#endregion

#region Pass

public class PlayerMakePassTutorial : PlayerMakePass
{
    private static PlayerMakePassTutorial m_instance = new PlayerMakePassTutorial();
    public new static PlayerMakePassTutorial instance { get { return m_instance; } }

    /// <summary>
    /// Requires m_receiver to be set already, through setValues in the callers. The receiver is put
    /// into its wait-ball state and the passer is marked as owner before a clip is chosen.
    /// </summary>
    public override void Enter(BasketPlayer _player)
    {
        // During a ball-out restart the passer stands still.
        if (_player.team.stateMachine.current == TeamBallOut.instance)
        {
            _player.moveMode = false;
            _player.Play("IdleCB");
        }

        m_receiver.stateMachine.changeState(PlayerWaitBallTutorial.instance, 2);
        BasketCourt.ball.owner = _player;

        var dist = (m_receiver.target - _player.position).sqrMagnitude;

        // Despite its name, dot holds the unit direction to the receiver's target. heading below
        // 0.5 means the passer is moving more than 60 degrees away from it, so they stop to pass.
        var dot = (m_receiver.target - _player.position).normalized;
        var heading = dot.x * _player.targetDir.x + dot.z * _player.targetDir.z;
        if (heading < 0.5f)
        {
            _player.stop();
            _player.Play("IdleCB");
            _player.moveMode = false;
        }

        // Clip choice by range: under 5.4 units "Pase"; from 5.4 up to 10.8 a coin flip between
        // "Pase1Mano" and "Pase"; 10.8 or more "PaseLargo". Example: a receiver 8 units away gives
        // dist 64, which is inside 116.64 but not under 29.16, so the coin flip is used.
        if (dist < 10.8f * 10.8f)
        {
            if (dist < 5.4f * 5.4f)
            {
                m_animState = _player.Play("Pase", false);
            }
            else if (UnityEngine.Random.value < 0.5f)
            {
                m_animState = _player.Play("Pase1Mano", false);
            }
            else
            {
                m_animState = _player.Play("Pase", false);
            }
        }
        else
            m_animState = _player.Play("PaseLargo", false);
    }

    public override void OnEvent(BasketPlayer _player, string _event)
    {
        // Releases the ball on the "hide" event. Clearing m_receiver afterwards makes any later
        // "hide" in the same clip do nothing.
        if (_event == "hide" && m_receiver != null && _player.haveBall)
        {
            // Height above the receiver's feet for the catch point, taken from the receiver's
            // type. Types outside 0 to 3 keep 1.27.
            float playerShield = 1.27f;
            switch ((int)m_receiver.type)
            {
                case 0:
                    playerShield = 1.554f;
                    break;
                case 1:
                    playerShield = 1.536f;
                    break;
                case 2:
                    playerShield = 1.27f;
                    break;
                case 3:
                    playerShield = 1.125f;
                    break;
            }

            // Turning the receiver toward the passer first makes the point one unit in front of
            // them lie on the passer's side.
            m_receiver.transform.LookAt(_player.position);
            Vector3 to = _player.ballPosition;
            Vector3 from = m_receiver.transform.TransformPoint(0f, playerShield, 1f);
            
            BasketCourt.ball.doPass(to, from);
            m_receiver = null;
        }
    }
}

public class PlayerReceiveBallTutorial : PlayerReceiveBall
{
    private static PlayerReceiveBallTutorial m_instance = new PlayerReceiveBallTutorial();
    public new static PlayerReceiveBallTutorial instance { get { return m_instance; } }

    /// <summary>
    /// When the catch clip stops, the player goes to attack if they hold the ball and to neutral if
    /// not.
    /// </summary>
    public override void Execute(BasketPlayer _player)
    {
        if (!m_animState.enabled)
        {
            if (_player.haveBall)
                _player.stateMachine.endState(PlayerControlAttackCBTutorial.instance);
            else
                _player.stateMachine.endState(PlayerControlNeutroTutorial.instance);

            return;
        }
    }

    public override void OnEvent(BasketPlayer _player, string _event)
    {
        // Ownership and team control move to the receiver only if the ball is still in flight as a
        // pass.
        if (_event == "show" && BasketCourt.ball.stateMachine.current == BallPass.instance)
        {
            BasketCourt.ball.owner = _player;
            _player.team.onControl = _player;
        }
    }
}

public class PlayerWaitBallTutorial : PlayerWaitBall
{
    private static PlayerWaitBallTutorial m_instance = new PlayerWaitBallTutorial();
    public new static PlayerWaitBallTutorial instance { get { return m_instance; } }

    /// <summary>
    /// While the pass flies, the receiver switches to the catch state once shotEnd(0.2f) reports
    /// true. If the ball is neither flying as a pass nor grabbed, waiting is dropped for
    /// PlayerWait.
    /// </summary>
    public override void Execute(BasketPlayer _player)
    {
        if (BasketCourt.ball.stateMachine.current == BallPass.instance)
        {
            if (BasketCourt.ball.shotEnd(0.2f))
            {
                _player.stateMachine.endState(PlayerReceiveBallTutorial.instance);
            }
        }
        else
        if (BasketCourt.ball.stateMachine.current != BallGrab.instance)
        {
            _player.stateMachine.endState(PlayerWait.instance);
        }
    }
}

#endregion

#region dunk

[NetState(PlayerStates.None)]
public class PlayerDunkTutorial : PlayerDunk
{
    private static PlayerDunkTutorial m_instance = new PlayerDunkTutorial();
    public new static PlayerDunkTutorial instance { get { return m_instance; } }

    public override void Enter(BasketPlayer _player)
    {
        _player.moveMode = false;
        // Within 1 unit of the basket along x, the player is aligned with the basket's forward
        // axis and does not turn toward the rim.
        if (_player.team.attackBasket.getXDistance(_player.position) < 1f)
            _player.forceDirection(_player.team.attackBasket.transform.forward, true);
        else
            _player.lookAt(_player.team.attackBasket.position);
        _player.allowCollisions = false;
        _player.setAdjustTarget(_player.team.attackBasket.position);

        // m_param picks the clip: 0 for "MateBasico02", 1 for "Mate02", anything else for
        // "Mate03".
        m_animState = _player.Play(m_param == 0 ? "MateBasico02" : m_param == 1 ? "Mate02" : "Mate03", false);
        m_animState.speed = 1.0f; //Wait it's important because waitball sync!!!
    }

    public override void Execute(BasketPlayer _player)
    {
        _player.lookAt(_player.team.attackBasket.position);
        // endState is called without returning, so the hoop grab below still runs on the frame the
        // clip ends.
        if (!m_animState.enabled)
        {
            _player.stateMachine.endState(PlayerControlNeutroTutorial.instance);
        }
        // Between the "take" and "free" events the rim follows the player's finger.
        if (m_bgrab)
        {
            _player.team.attackBasket.grabHoop(_player.fingerPosition);
        }
    }

    public override void OnEvent(BasketPlayer _player, string _event)
    {
        if (_event == "hide")
        {
            BasketCourt.ball.owner = null;
            // Random.Range(0f,1f) above 0.15 scores 2 points, about 85 percent of the time.
            // Otherwise the dunk misses with 0.
            CMSGARBShot.m_puntos = (byte)(UnityEngine.Random.Range(0f, 1f) > 0.15f ? 2 : 0);

            if (CMSGARBShot.m_puntos != 0)
            {
                _player.team.attackBasket.setTap(false);
                BasketCourt.court.playEvent(1);
                // The ball is moved above the rim centre, its horizontal speed is removed and any
                // upward speed is turned downward, so it drops through before BallScored is set.
                // The 2 points go to BasketTeam.me.
                BasketCourt.ball.position = new Vector3(_player.team.attackBasket.transform.position.x, BasketCourt.ball.position.y, _player.team.attackBasket.transform.position.z);
                var vel = BasketCourt.ball.GetComponent<Rigidbody>().velocity;
                vel.x = 0f;
                vel.z = 0f;

                if (vel.y > 0f)
                    vel.y *= -1;
                BasketCourt.ball.GetComponent<Rigidbody>().velocity = vel;
                BasketCourt.ball.stateMachine.changeState(BallScored.instance);
                
                MatchManager.instance.onScore(BasketTeam.me.id, 2);
            }
            else
            {
                _player.team.attackBasket.setTap(true);
                BasketCourt.court.playEvent(3);
                BasketCourt.ball.stateMachine.changeState(BallFree.instance);
                // A miss knocks the ball from 0.3 above the rim with horizontal speed 5 toward the
                // court centre: +x for a basket on the negative x side, -x otherwise.
                if (_player.team.attackBasket.position.x < 0f)
                    BasketCourt.ball.doHit(_player.team.attackBasket.transform.position + new Vector3(0,0.3f,0f), new Vector3(5f, 1f, 0f));
                else
                    BasketCourt.ball.doHit(_player.team.attackBasket.transform.position + new Vector3(0, 0.3f, 0f), new Vector3(-5f, 1f, 0f));
            }
        }
        else if (_event == "take")
        {
            _player.team.attackBasket.PlayDunk();
            m_bgrab = true;
        }
        else if (_event == "free")
        {
            m_bgrab = false;
            _player.team.attackBasket.releaseHoop();
        }
    }
}

#endregion

#region fading

public class PlayerFadeAwayTutorial : PlayerFadeAway
{
    private static PlayerFadeAwayTutorial m_instance = new PlayerFadeAwayTutorial();
    public new static PlayerFadeAwayTutorial instance { get { return m_instance; } }

    public override void Enter(BasketPlayer _player)
    {
        _player.moveMode = false;
        // WrapMode.Once lets the clip stop at its end, which Execute uses to return to neutral.
        m_anmState = _player.Play("TiroMediaVuelta", false);
        m_anmState.wrapMode = WrapMode.Once;
    }
    public override void Execute(BasketPlayer _player)
    {
        _player.lookAt(_player.team.attackBasket.position, false, true);
        if (!m_anmState.enabled)
        {
            _player.stateMachine.endState(PlayerControlNeutroTutorial.instance);
        }
    }

    public override void OnEvent(BasketPlayer _player, string _event)
    {
        // The shot fires only if the player still has the ball at "hide". Both teams then switch
        // to rebounding, except an opponent driven over the network.
        if (_event == "hide" && _player.haveBall)
        {
            BasketCourt.ball.doShot(_player.ballPosition, _player.team.attackBasket, CMSGARBShot.useBoard);

            BasketTeam.me.stateMachine.changeState(TeamRebound.instance);
            if(!BasketTeam.you.net)
			{
				BasketTeam.you.stateMachine.changeState(TeamRebound.instance);
			}
        }
    }
}

#endregion

#region Layup

[NetState(PlayerStates.None)]
public class PlayerLayUpTutorial : PlayerLayUp
{
    private static PlayerLayUpTutorial m_instance = new PlayerLayUpTutorial();
    public new static PlayerLayUpTutorial instance { get { return m_instance; } }
    /// <summary>
    /// Picks the layup clip from distance and side. Then, for non-network players only, it sets the
    /// hoop's tap and stores 2 points in CMSGARBShot.m_puntos.
    /// </summary>
    public override void Enter(BasketPlayer player)
    {
        player.moveMode = false;
        string l_anim;
        float l_xBasketSide = player.team.attackBasket.getSide(player.position);
        float l_xSQBasketDistance = player.team.attackBasket.getSQDistance(player.position);

        // Close and centred means within 1 unit along x and within 2 units overall (squared
        // distance below 4). Under 1 unit (squared below 1) the under-basket shot plays, otherwise
        // the side picks the right or left layup.
        if (player.team.attackBasket.getXDistance(player.position) < 1f && l_xSQBasketDistance < 4)
        {
            player.forceDirection(player.team.attackBasket.transform.forward, true);
            if (l_xSQBasketDistance < 1)
                l_anim = "TiroBajoCesta";
            else if (l_xBasketSide >= 0f)
                l_anim = "BandejaDer";
            else
                l_anim = "BandejaIzq";
        }
        else
        {
            player.lookAt(player.team.attackBasket.position);
            if (l_xBasketSide >= 0f)
                l_anim = "BandejaDerPaso";
            else
                l_anim = "BandejaIzqPaso";
        }
        player.setAdjustTarget(player.team.attackBasket.position);
        m_anmState = player.Play(l_anim, false);
        m_anmState.speed = 1;
        if(!player.net)
        {
            
        // The branch above 0.15, about 85 percent, calls setTap(true) and the rest call
        // setTap(false). m_puntos is 2 in both cases.
        if (UnityEngine.Random.Range(0f, 1f) > 0.15f)
        {
            player.team.attackBasket.setTap(true);
        }
        else
        {
            player.team.attackBasket.setTap(false);
        }
        CMSGARBShot.m_puntos = 2;
        }
    }

    public override void Execute(BasketPlayer _player)
    {
        if (!m_anmState.enabled)
        {
            _player.stateMachine.endState(PlayerControlNeutroTutorial.instance);
            return;
        }
    }
}

#endregion

#region preshot

/// <summary>
/// A short turn toward the basket before a jump shot, entered from the attack state when the player
/// faces away. It keeps its own clip reference, shared by all players through the singleton.
/// </summary>
public class PlayerPreShotTutorial : State<BasketPlayer>
{
    private AnimationState m_animState;

    private static PlayerPreShotTutorial m_instance = new PlayerPreShotTutorial();
    public static PlayerPreShotTutorial instance { get { return m_instance; } }

    public override bool netOverride { get { return true; } }
    public override bool criticalPosition { get { return true; } }

    public override void Enter(BasketPlayer player)
    {
        player.moveMode = false;

        Vector3 targetDir = (player.team.attackBasket.position - player.position);
        targetDir.y = 0f;
        targetDir.Normalize();
        // A positive XZ dot with the right vector means the basket lies to the player's right, and
        // zero (straight ahead or behind) also picks the right-hand clip.
        float dotRightBasket = player.transform.right.x * targetDir.x + player.transform.right.z * targetDir.z;   // Wich is the player orientation dot center basket
        if (dotRightBasket >= 0f)
        {
            m_animState = player.Play("AntelacionTiroDer", false);
        }
        else
        {
            m_animState = player.Play("AntelacionTiroIzq", false);
        }
        // Rewinds the clip to its start in case the clip was left part-way through.
        m_animState.time = 0f;
    }

    public override void Execute(BasketPlayer player)
    {
        player.lookAt(player.team.attackBasket.position, false, true);
        if (!m_animState.enabled)
        {
            // When the turn clip ends, the jump shot starts with setVar(0.36f) applied to the
            // shared shot instance.
            player.stateMachine.changeState(PlayerShotJumpTutorial.instance.setVar(0.36f));
        }
    }
}

#endregion

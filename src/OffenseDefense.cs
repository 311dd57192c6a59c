/*
 * Per-player states for a basketball player state machine: defenders chasing and covering
 * opponents, plus the human-controlled ball carrier, post-up, defender and loose-ball states. Each
 * class is a singleton whose Enter, Execute and Exit receive the player, so any field on a class
 * is shared by every player in that state. Execute runs each tick and usually ends by moving the
 * player to another state through stateMachine.changeState, then returning at once. Defensive
 * states hand off among themselves based on whether the covered opponent has the ball, distance to
 * the home basket, and timers. Human states read ControlPlay input only when the player is neither
 * CPU nor networked, and Blackboard gates and records delayed reactions, blocks and steals per
 * role index.
 */
using UnityEngine;
using System;

/// <summary>
/// On-ball chase: the defender moves to stay between the opponent and the home basket, and hands
/// off to cover, off-ball chase or defensive position.
/// </summary>
[NetState(PlayerStates.ChaseOpp)]
public class PlayerChaseOpp : State<BasketPlayer>
{
  /// <summary>
  /// Set in Enter when the reaction roll succeeds; while true, Execute holds the player idle. It
  /// lives on the shared instance, so all players in this state use one flag.
  /// </summary>
  private bool m_bDelayedReaction;
  private static PlayerChaseOpp m_instance = new PlayerChaseOpp();
  public static PlayerChaseOpp instance { get { return m_instance; } }
  public override bool netOverride { get { return true; } }
  /// <summary>
  /// Seconds accumulated from TimeManager.deltaTime since the delay began; reset in Exit and when
  /// the delay ends.
  /// </summary>
  private float myTime;
  
  /// <summary>
  /// Rolls for a delayed reaction on entry. On success the role's delayed reaction is consumed on
  /// the Blackboard, and the player starts in Idle with the timer at zero.
  /// </summary>
  public override void Enter(BasketPlayer _player) 
  {
    _player.moveMode = true;
    if(PonderateDelayedReaction(_player))
    {
      Blackboard.instance.ConsumeDefDelayedReaction((int)_player.role);
      m_bDelayedReaction = true;
      _player.Play("Idle");
      myTime = 0;
    }
    else m_bDelayedReaction = false;
  }
  
  public override void Execute(BasketPlayer _player) 
  {
    // The timer advances every tick even without a delay; it only matters while the flag is set.
    myTime += TimeManager.deltaTime;
    if(m_bDelayedReaction)
    {
      // Holds idle for 0.25 seconds. The first tick past that clears the flag and carries on with
      // normal chasing in the same tick.
      if(myTime < 0.25f) 
      {
        _player.Play("Idle");
        return;
      }
      else
      {
        m_bDelayedReaction = false;
        myTime = 0.0f;
      }
    }
    // Within 7 units of the home basket (squared 49), the player switches to covering once at
    // target and standing on the side the cover's targetDir points to.
    Vector3 _basket = _player.team.homeBasket.position2D;
    if((_player.position - _basket).sqrMagnitude < 7.0f * 7.0f)
    {
      Vector3 _direction = (_player.position - _player.cover.position).normalized;
      // Flat dot product of the cover's targetDir with the unit vector from cover to player. Above
      // 0.25 means the defender sits roughly where the opponent is heading, within about 75
      // degrees when targetDir is a unit vector.
      float _look = _player.cover.targetDir.x * _direction.x + _player.cover.targetDir.z * _direction.z;
      if(_player.atTarget && _look > 0.25f)
      {
        _player.stateMachine.changeState(PlayerCover.instance);
        return;
      }
    }
    
    // This is checked before the ball test, so an opponent on mySide sends the defender to its
    // defensive position whether or not he holds the ball.
    if(_player.cover.mySide)
    {
      _player.stateMachine.changeState(PlayerMoveToDefensivePosition.instance);
      return;
    }
    
    if(!_player.cover.haveBall)
    {
      _player.stateMachine.changeState(PlayerChaseOppSB.instance);
    } 
    else 
    {
      // The target sits on the line from the basket toward a point 2 units ahead of the opponent.
      // Beyond 5 units it is at three quarters of the opponent's distance: at 8 units the defender
      // aims 6 units out. Closer in, it is 4 units minus both radii, for example 3 units with
      // radii of 0.5.
      float _distance = (_basket - _player.cover.position).magnitude;
      if(_distance > 5.0f)
        _player.target = _basket + (_player.cover.position + _player.cover.heading * 2.0f - _basket).normalized * _distance * 0.75f;
      else 
        _player.target = _basket + (_player.cover.position + _player.cover.heading * 2.0f - _basket).normalized * (4.0f - _player.radius - _player.cover.radius);
        
      // Both players must have reached their targets before the defender settles into PlayerCover;
      // until then the animation follows movement direction and lookAt keeps the body turned to
      // the ball owner.
      if(_player.atTarget && _player.cover.atTarget)
      {
        _player.stateMachine.changeState(PlayerCover.instance);
      }
      else 
      {
        switch(_player.direction)
        {
          case Direction.front:
            _player.Play("Trote");
            break;
          
          case Direction.back:
            _player.Play("DefAtras");
            break;
          
          case Direction.left:
            _player.Play("DefStrDer");
            break;
          
          case Direction.right:
            _player.Play("DefStrIzq");
            break;
        }
        
        _player.lookAt(BasketCourt.ball.owner.position, false, true);
      }
    }
  }
  
  /// <summary>
  /// Clears the shared delay and timer so the next player entering starts fresh.
  /// </summary>
  public override void Exit(BasketPlayer _player) 
  {
      m_bDelayedReaction = false;
      myTime = 0;
  }
  
  /// <summary>
  /// With &amp;&amp; binding tighter than ||, this reads as (values[10] under 20 and a 70 roll) or
  /// a separate 90 roll. The second roll alone can trigger the delay for any player.
  /// </summary>
  private bool PonderateDelayedReaction(BasketPlayer _player)
  {
    if(_player.descriptor.values[10] < 20 && Utils.DicePonderation(70) || Utils.DicePonderation(90))
      return true;
    return false;
  }
}

/// <summary>
/// Off-ball chase: the defender shadows an opponent without the ball from the basket side. It uses
/// the same delayed-reaction scheme as PlayerChaseOpp, but with a 0.5 second idle.
/// </summary>
[NetState(PlayerStates.ChaseOppSB)]
public class PlayerChaseOppSB : State<BasketPlayer>
{
  private bool m_bDelayedReaction;
  private static PlayerChaseOppSB m_instance = new PlayerChaseOppSB();
  public static PlayerChaseOppSB instance { get { return m_instance; } }
  public override bool netOverride { get { return true; } }
  private float myTime;
  
  public override void Enter(BasketPlayer _player) 
  {
    _player.moveMode = true;
    if(PonderateDelayedReaction(_player))
    {
      Blackboard.instance.ConsumeDefDelayedReaction((int)_player.role);
      m_bDelayedReaction = true;
      _player.Play("Idle");
      myTime = 0;
    }
    else m_bDelayedReaction = false;
  }
  
  public override void Execute(BasketPlayer _player) 
  {
    myTime += TimeManager.deltaTime;
    if(m_bDelayedReaction)
    {
      // The idle lasts 0.5 seconds here, twice the on-ball delay.
      if(myTime < 0.5f) 
      {
        _player.Play("Idle");
        return;
      }
      else
      {
        m_bDelayedReaction = false;
        myTime = 0.0f;
      }
    }
    
    // The exits are checked in order: the opponent getting the ball switches back to on-ball
    // chasing, and leaving inArea or being on mySide sends the defender to its defensive position.
    if(_player.cover.haveBall)
    {
      _player.stateMachine.changeState(PlayerChaseOpp.instance);
      return;
    }
    
    if(!_player.cover.inArea)
    {
      _player.stateMachine.changeState(PlayerMoveToDefensivePosition.instance);
      return;
    }
    
    if(_player.cover.mySide)
    {
      _player.stateMachine.changeState(PlayerMoveToDefensivePosition.instance);
      return;
    }
    
    // The target is 3 radii from the opponent toward the home basket: with radius 0.5 the defender
    // stands 1.5 units goal-side. It uses homeBasket.position rather than position2D, unlike the
    // on-ball state.
    _player.target = _player.cover.position + (_player.team.homeBasket.position - _player.cover.position).normalized * _player.radius * 3.0f;
    // When both players are settled, the defender hands over to PlayerCoverRole; otherwise he
    // keeps trotting toward the target.
    if(_player.atTarget && _player.cover.atTarget)
    {
      _player.stateMachine.changeState(PlayerCoverRole.instance);
      return;
    }
    
    _player.Play("Trote");
  }
  
  public override void Exit(BasketPlayer _ett) 
  {
      m_bDelayedReaction = false;
      myTime = 0;
  }
  
  /// <summary>
  /// Same roll as PlayerChaseOpp.PonderateDelayedReaction.
  /// </summary>
  private bool PonderateDelayedReaction(BasketPlayer _player)
  {
    if(_player.descriptor.values[10] < 20 && Utils.DicePonderation(70) || Utils.DicePonderation(90))
      return true;
    return false;
  }
}

/// <summary>
/// Human ball carrier on offense: reads actions and stick movement, picks a pass, shot, dunk or
/// layup, and detects contact that starts a post-up.
/// </summary>
[NetState(PlayerStates.ControlAttackCB)]
public class PlayerControlAttackCB : State<BasketPlayer> 
{
  /// <summary>
  /// Compared against squared distance, so the cut-off is 4.5 units from the attacking basket.
  /// </summary>
  public const float m_cDistanciaMinimaTiro = 20.25f;
  /// <summary>
  /// Static switches shared by all players. Turning one off makes the matching branch fall back or
  /// decline the input.
  /// </summary>
  public static bool m_bActiveActionA = true;
  public static bool m_bActiveActionB = true;
  public static bool m_bActiveSprint = true;
  public static bool m_bActiveDunk = true;
  public static bool m_bActiveLayout = true;
  /// <summary>
  /// Evaluated once when the type is initialised; changing m_bActiveDunk or m_bActiveLayout later
  /// does not update it.
  /// </summary>
  public static bool m_bActivePenetration = m_bActiveDunk || m_bActiveLayout;
  public static bool m_b2PAllowed = true;
  public static bool m_b3PAllowed = true;
  /// <summary>
  /// Used both as a linear limit on |z| (4 units) and against squared distance in OnActionB, where
  /// it means 2 units.
  /// </summary>
  public const float m_areaPivot = 4.0f;
  
  private static PlayerControlAttackCB m_instance = new PlayerControlAttackCB();
  public static PlayerControlAttackCB instance { get { return m_instance; } }
  public override bool netOverride { get { return true; } }
  
  /// <summary>
  /// Taking this state makes the player the team's controlled player and the ball owner.
  /// </summary>
  public override void Enter(BasketPlayer _player) 
  {
    _player.stop();
    _player.team.onControl = _player;
    BasketCourt.ball.owner = _player;
    _player.moveMode = true;
    _player.Play("IdleCB");
  }
  
  public override void Execute(BasketPlayer _player) 
  {
    // Only a local human reads input. CPU and networked players just run OnMove against whatever
    // target was set elsewhere.
    if(_player.cpu == false && _player.net == false)
    {
      // A handler returning true ends the tick, skipping the target update and OnMove.
      if(ControlPlay.actionA)
      if(OnActionA(_player))
          return;
      
      if(ControlPlay.actionB)
      if(OnActionB(_player))
          return;
      
      // The target is one stick vector ahead of the current position each tick, so a zero stick
      // puts the target on the player.
      _player.target = _player.position + ControlPlay.move;
    }
    
    OnMove(_player);
  }
  
  public override void Exit(BasketPlayer _player) 
  {
  }
  
  protected virtual void OnMove(BasketPlayer _player)
  {
    bool _leftArm = false;
    
    if(_player.atTarget == false)
    {
      // Sprinting takes precedence over the reversal checks below.
      if(_player.team.running && m_bActiveSprint)
      {
        if(_leftArm == false)
          _player.Play("CorrerCB", true);
        else
          _player.Play("CorrerIzqCB");
      } 
      else
      {
        // When the facing lies purely on z and the stick pushes against it, a human player spins,
        // while a CPU player returns without changing animation. For example, dir (0,0,1) with
        // move.z of -0.8 triggers it.
        if(0.0f == ControlPlay.dir.x)
          if(ControlPlay.move.z < 0.0f && ControlPlay.dir.z > 0.0f || ControlPlay.move.z > 0.0f && ControlPlay.dir.z < 0.0f)
          {
            if(_player.cpu == false)
            {
              _player.stateMachine.changeState(PlayerSpin.instance);
              return;
            }
            
            return;
          }
      
        // Same reversal test on the x axis.
        if(0.0f == ControlPlay.dir.z)
          if(ControlPlay.move.x < 0.0f && ControlPlay.dir.x > 0.0f || ControlPlay.move.x > 0.0f && ControlPlay.dir.x < 0.0f)
          {
            if(_player.cpu == false)
            {
              _player.stateMachine.changeState(PlayerSpin.instance);
              return;
            }
            
            return;
          }
        
        if(_leftArm == false)
          _player.Play("TroteCB");
        else
          _player.Play("TroteIzqCB");
      }
    } 
    else
    {
      _player.Play("IdleCB");
    }
  }
  
  /// <summary>
  /// Returns true even when no receiver is found, so the press is consumed and the rest of Execute
  /// is skipped for that tick.
  /// </summary>
  protected virtual bool OnActionA(BasketPlayer _player)
  {
    if(m_bActiveActionA == false) return false;
    
    BasketPlayer _receiver = _player.team.getBestReceiver2(_player);
    if(_receiver != null)
    {
      _player.stateMachine.changeState(PlayerMakePass.instance.setValues(_receiver, true));
    }
    return true;
  }
  
  protected virtual bool OnActionB(BasketPlayer player)
  {
      if(m_bActiveActionB == false) return false;
      
      // Squared distance to the attacking basket; all range tests below compare squared values.
      float _distance = (player.position - player.team.attackBasket.position).sqrMagnitude;
      
      // Beyond 4.5 units the result is a jump shot. Facing is tested with an absolute dot product,
      // so facing away counts the same as facing toward the basket.
      if(_distance > m_cDistanciaMinimaTiro)
      {
        if(m_b3PAllowed == false) return false;
        
        Vector3 _targetDir = new Vector3(
          player.team.attackBasket.position.x - player.position.x,
          0.0f,
          player.team.attackBasket.position.z - player.position.z).normalized;
        float _look = Mathf.Abs(player.transform.forward.x * _targetDir.x + player.transform.forward.z * _targetDir.z);
        
        // Under 0.5 means more than about 60 degrees off the basket line; if the player is also
        // still moving, PlayerPreShot runs first.
        if(_look < 0.5f && !player.atTarget)
          player.stateMachine.changeState(PlayerPreShot.instance);
        else
          player.stateMachine.changeState(PlayerShotJump.instance);  
      } 
      else
      {
        // Declines the input when the player is past the basket's |x| by more than 0.25 and within
        // 4 units of the centre line in z.
        if(Mathf.Abs(player.position.x) > Mathf.Abs(player.team.attackBasket.position.x) + 0.25f)
          if(Mathf.Abs(player.position.z) < m_areaPivot)
            return false;
        
        bool _penetration = false;
        bool _dunk = false;
        
        // A squared distance above 4 means between 2 and 4.5 units: the player drives unless an
        // opponent stands in the lane.
        if(_distance > (m_areaPivot))
        {
          if(m_b2PAllowed == false) return false;
          
          _penetration = true && m_bActivePenetration;
          // The transform is turned toward the basket only so that InverseTransformPoint gives
          // lane-relative coordinates; the rotation is restored after the scan.
          Quaternion _rotation = player.transform.rotation;
          player.transform.LookAt(player.team.attackBasket.position2D);
          if(player.team.opponent != null)
            foreach(BasketPlayer p in player.team.opponent.players)
            {
              Vector3 _localPosition = player.transform.InverseTransformPoint(p.position);
              // An opponent more than 0.5 units ahead whose sideways offset is under half the
              // blocker radius stops the drive.
              if(_localPosition.z > 0.5f)
              {
                // The radius shrinks as the attacker's values[4] exceeds the defender's
                // values[10]. Values of 60 against 40 give 1.3 × (1 − 20/100) = 1.04, a lane
                // half-width of 0.52; equal values give 1.3. If both are zero the ratio is NaN,
                // the comparison below is false, and that opponent never blocks.
                float _blockerRadius = 1.30f * (1.0f - (float)(player.descriptor.values[4] - p.descriptor.values[10]) / (float)(player.descriptor.values[4] + p.descriptor.values[10]));
                if(Mathf.Abs(_localPosition.x) < _blockerRadius * 0.5f)
                {
                  _penetration = false;
                  break;
                }
              }
            }
          
          if(_penetration)
          {
            // Random.Range(0, 100) on ints yields 0 to 99, so values[3] of 30 dunks on 31 of 100
            // outcomes. With layups off and dunks on, the player always dunks.
            if(UnityEngine.Random.Range(0, 100) <= (float)player.descriptor.values[3] || m_bActiveLayout == false && m_bActiveDunk == true)
              _dunk = true;
            else
              _dunk = false;
          }
          player.transform.rotation = _rotation;
        }
        else
        {
          // Within 2 units, the highest values[10] among opponents within 2 units (squared 4)
          // becomes the contact score.
          float _contact = 0.0f;
          _penetration = m_bActivePenetration;
          if(player.team.opponent != null)
          {
            foreach(BasketPlayer o in player.team.opponent.players)
            {
              if((player.position - o.position).sqrMagnitude < 4.0f)
                if((float)o.descriptor.values[10] > _contact)
                  _contact = (float)o.descriptor.values[10];
            }
          
            // Each side adds its own 0 to 49 roll. Contact 40 against values[3] of 60 dunks
            // whenever the defender's roll is at most the attacker's roll plus 20.
            if(_contact + UnityEngine.Random.Range(0, 50) <= (float)player.descriptor.values[3] + UnityEngine.Random.Range(0, 50) || m_bActiveLayout == false && m_bActiveDunk == true)
              _dunk = true;
            else
              _dunk = false;
          } 
          else _dunk = true && m_bActiveDunk;
        }
         
        // The final choice honours the toggles: a disabled dunk becomes a layup, and with layups
        // disabled every case falls back to the jump shot.
        if(_penetration && m_bActivePenetration)
        {
          if((_dunk && m_bActiveDunk))
          {
            player.stateMachine.changeState(PlayerDunk.instance);
          }
          else if(m_bActiveLayout)
          {
            player.stateMachine.changeState(PlayerLayUp.instance);
          }
          else
          {
            player.stateMachine.changeState(PlayerShotJump.instance);
          }
        } 
        else
        {
          if(m_bActiveLayout)
          {
            player.stateMachine.changeState(PlayerLayUp.instance);
          }
          else
          {
            player.stateMachine.changeState(PlayerShotJump.instance);
          }
        }
        
      }
      
      // Every path that reaches here has already changed state.
      return true;
  }
  
  /// <summary>
  /// Contact from an opponent starts a post-up while the stick is pushed (squared magnitude over
  /// 0.5) and the player is between 3 and 7.5 units from the basket (squared 9 to 56.25).
  /// </summary>
  public override void OnCollisionEnter(BasketPlayer player, BasketPlayer _other) 
  {
    if(player.net == true) return;  
    if(_other.team == player.team) return;
    
    Vector3 _basketPosition = player.team.attackBasket.position2D;
    if(ControlPlay.move.sqrMagnitude > 0.5f)
    if(((player.position - _basketPosition).sqrMagnitude) < 56.25f)
    if((player.position - _basketPosition).sqrMagnitude > 9.0f)
    {
      Vector3 _collision = (_other.position - player.position).normalized;
      float _look = player.heading.x * _collision.x + player.heading.z * _collision.z;
      Vector3 _direction = (_basketPosition - player.position).normalized;
      // The value that counts is the dot of the basket direction with the direction to the
      // opponent. Above 0.5 means the opponent stands within about 60 degrees of the line to the
      // basket.
      _look = _direction.x * _collision.x + _direction.z * _collision.z;
      if(_look > 0.5f )
      {
        // The hooker is stored statically before the state change so PlayerControlHookedCB can
        // read it; param 1 makes its Enter play the entry animation.
        PlayerControlHookedCB.m_hooker = _other;
        player.stateMachine.changeState(PlayerControlHookedCB.instance.setParam(player, 1), 1);
        return;
      }
    }
  }
}

/// <summary>
/// Human defender: reads steal, block and switch-player input, and otherwise runs toward the stick
/// target.
/// </summary>
[NetState(PlayerStates.ControlDefend)]
public class PlayerControlDefend : State<BasketPlayer> 
{
  private static PlayerControlDefend m_instance = new PlayerControlDefend();
  public static PlayerControlDefend instance { get { return m_instance; } }
  public override bool netOverride { get { return true; } }
  
  public override void Enter(BasketPlayer _player) 
  {
    _player.stop();
    _player.team.onControl = _player;
    _player.moveMode = true;
  }
  
  public override void Execute(BasketPlayer _player) 
  {
    // A loose ball moves the player to the neutral state before any input is read.
    if(BasketCourt.ball.stateMachine.current == BallLost.instance)
    {
        _player.stateMachine.changeState(PlayerControlNeutro.instance);
        return;
    }
    
    if(_player.cpu == false && _player.net == false)
    {
      // If control has passed to a teammate, this player drops to PlayerWait.
      if(_player.team.onControl != _player)
      {
        _player.stateMachine.changeState(PlayerWait.instance);
        return;
      }
      if(ControlPlay.actionA)
      if(OnActionA(_player))
          return;
      
      if(ControlPlay.actionB)
      if(OnActionB(_player))
          return;
      
      if(ControlPlay.pressD)
      if(OnActionD(_player))
          return;
      
      _player.target = _player.position + ControlPlay.move;
    }
    
    OnMove(_player);
  }
  
  public override void Exit(BasketPlayer _player) 
  {
  }
  
  protected void OnMove(BasketPlayer _player)
  {
    if(_player.atTarget == false)
    {
      if(_player.team.running)
      {
        _player.Play("Correr");
      }
      else
      {
        _player.Play("Trote");
      }
    } 
    else
    {
      _player.Play("Idle");
    }
  } 
   
  /// <summary>
  /// A steal only starts while the team is in TeamPlay, but the press is consumed either way, which
  /// skips movement that tick.
  /// </summary>
  protected virtual bool OnActionA(BasketPlayer _player)
  {
    if(_player.team.stateMachine.current == TeamPlay.instance)
      _player.stateMachine.changeState(PlayerSteal.instance);
    
    return true;
  }
  
  protected virtual bool OnActionB(BasketPlayer _player)
  {
    _player.stateMachine.changeState(PlayerBlockJump.instance.sendMessage(true));
    
    return true;
  }
  
  /// <summary>
  /// Returns true so the old controlled player skips its movement for the tick in which control is
  /// handed over.
  /// </summary>
  protected virtual bool OnActionD(BasketPlayer _player)
  {
    ControlPlay.resetD();
    _player.team.NewChangeControl();
    return true;
  }
}

/// <summary>
/// Human ball carrier backing into a defender. From here the player can pass, fade away, dribble,
/// turn back to face the basket, or push in one of three directions.
/// </summary>
[NetState(PlayerStates.ControlHookedCB)]
public class PlayerControlHookedCB : State<BasketPlayer> 
{
  /// <summary>
  /// Set through setParam right before changeState; 1 selects the entry animation in Enter. It is
  /// shared by all players, since the instance is a singleton.
  /// </summary>
  private int m_param;
  /// <summary>
  /// The opponent in contact, set by PlayerControlAttackCB.OnCollisionEnter before entering.
  /// </summary>
  public static BasketPlayer m_hooker;
  /// <summary>
  /// Non-null while the entry animation plays; pushes wait until it is cleared.
  /// </summary>
  protected AnimationState m_anmState;
  /// <summary>
  /// Becomes true once the stick has been neutral or the entry animation has finished. Pushes
  /// require it, so a stick held from before entering does not push.
  /// </summary>
  protected bool m_reset;
  private static PlayerControlHookedCB m_instance = new PlayerControlHookedCB();
  public static PlayerControlHookedCB instance { get { return m_instance; } }
  public override bool netOverride { get { return true; } }
  
  public override int getParam(BasketPlayer player)
  {
    return m_param;
  }
  
  /// <summary>
  /// Returns this so the call can be passed straight to changeState.
  /// </summary>
  public override State<BasketPlayer> setParam(BasketPlayer player, int _param = 0)
  {
    m_param = _param;
    return this;
  }
  
  public override void Enter(BasketPlayer player) 
  {
    player.lookAt(player.team.attackBasket.position, true, false);
    player.stop();
    player.moveMode = false;
    m_reset = false;
    if(m_param == 1)
    {
      m_anmState = player.Play("EntrarEspaldasCB");
    } 
    else
    {
      m_anmState = null;
      player.Play("DefIdleEspaldasCB");
    }
  }
  
  public override void Execute(BasketPlayer player) 
  {
    if(player.cpu == false && player.net == false)
    {
      if(ControlPlay.actionA)
      if(OnActionA(player))
          return;
      
      if(ControlPlay.actionB)
      if(OnActionB(player))
          return;
      
      if(ControlPlay.actionC)
      if(OnActionC(player))
          return;
    }
    
    if(player.net == false)
    {
      // A neutral stick arms the push inputs.
      if(ControlPlay.dir.x == 0.0f)
        if(ControlPlay.dir.z == 0.0f)
          m_reset = true;
      
      Vector3 _targetDir = m_hooker.position - player.position;
      // Dot of heading and stick. Below -0.5 the stick pulls back against the heading, so the
      // player turns with facin and returns to normal ball handling.
      float _look = player.heading.x * ControlPlay.dir.x + player.heading.z * ControlPlay.dir.z;
      if(_look < -0.5f)
      {
        player.facin();
        player.stateMachine.changeState(PlayerControlAttackCB.instance);
        return;
      }
      
      // Pushes happen only after the entry animation is done and pushes are armed. A forward stick
      // (dot above 0.5) pushes with param 0. For a sideways stick with heading (0,0,1), stick
      // (1,0,0) gives 1 and param 2, while stick (-1,0,0) gives -1 and param 1.
      if(m_anmState == null && m_reset)
      {
        if(_look > 0.5f)
        {
          player.stateMachine.changeState(PlayerPushHookedCB.instance.setParam(player, 0));
          return;
        }
        else 
        {
        // The axes are swapped in this cross product. It gives a sideways component, and its sign
        // selects push direction 1 or 2.
        _look = player.heading.z * ControlPlay.dir.x - player.heading.x * ControlPlay.dir.z;
          if(_look < -0.5f)
          {
            player.stateMachine.changeState(PlayerPushHookedCB.instance.setParam(player, 1));
            return;
          }
          else if(_look > 0.5f)
          {
            player.stateMachine.changeState(PlayerPushHookedCB.instance.setParam(player, 2));
            return;
          }
        }
      }
    }
    
    // When the entry animation stops, the state switches to the looping idle and arms pushes. This
    // runs after the push checks, so a push can start on the next tick at the earliest.
    if(m_anmState != null)
    if(m_anmState.enabled == false)
    {
      m_reset = true;
      m_anmState = null;
      player.Play("DefIdleEspaldasCB");
    }
  }
  
  /// <summary>
  /// Plays IdleCB first; like the other actions, it returns true even without a receiver.
  /// </summary>
  private bool OnActionA(BasketPlayer _player)
  {
    _player.Play("IdleCB");
    BasketPlayer _receiver = _player.team.getBestReceiver2(_player);
    if(_receiver != null)
      _player.stateMachine.changeState(PlayerMakePass.instance.setValues(_receiver, true));
    return true;
  }
  
  private bool OnActionB(BasketPlayer _player)
  {
    _player.stateMachine.changeState(PlayerFadeAway.instance);
    return true;
  }
  
  private bool OnActionC(BasketPlayer _player)
  {
    _player.stateMachine.changeState(PlayerDribling.instance);
    return true;
  }
}

/// <summary>
/// Neutral control while the ball is loose: moves the human player, asks for a rebound, switches
/// player, and requests pickup of a loose ball in range.
/// </summary>
[NetState(PlayerStates.ControlNeutro)]
public class PlayerControlNeutro : State<BasketPlayer> 
{
  private static PlayerControlNeutro m_instance = new PlayerControlNeutro();
  public static PlayerControlNeutro instance { get { return m_instance; } }
  public override bool netOverride { get { return true; } }
  
  public override void Enter(BasketPlayer _player) 
  {
    _player.stop();
    _player.team.onControl = _player;
    _player.moveMode = true;
    _player.doOnce = true;
  }
  
  public override void Execute(BasketPlayer _player) 
  {
    // Once the ball is not lost and the other team is attacking, CPU players chase and human
    // players take defensive control.
    if(BasketCourt.ball.stateMachine.current != BallLost.instance && MatchManager.instance.attackingTeam != _player.team)
    {
      if(_player.cpu == true)
      {
        _player.stateMachine.changeState(PlayerChaseOpp.instance);
        return;
      }
      else
      {
        _player.stateMachine.changeState(PlayerControlDefend.instance);
        return;
      }
    }
    
    if(_player.cpu == false && _player.net == false)
    {
      if(_player.team.onControl != _player)
      {
        _player.stateMachine.changeState(PlayerWait.instance);
        return;
      }
      if(ControlPlay.actionB)
      if(OnActionB(_player))
          return;
      
      if(ControlPlay.pressD)
      if(OnActionD(_player))
          return;
      
      _player.target = _player.position + ControlPlay.move;
    }
    
      
    OnMove(_player);
    // Pickup is requested only during play or a throw-in. doOnce, set in Enter, limits it to one
    // network message per entry, and this check is not limited to human players.
    if(BasketCourt.ball.stateMachine.current == BallLost.instance)
    if(_player.ballInRange)
    {
      if(MatchManager.instance.stateMachine.current == MatchPlay.instance || MatchManager.instance.stateMachine.current == MatchThrowIn.instance)
      {
        if(_player.doOnce)
        {
          _player.doOnce = false;
          CNetwork.getMessage<CMSGARBPickBall>().sendData(_player.id);
        }
      }
    }
  }
  
  protected virtual void OnMove(BasketPlayer _player)
  {
    if(_player.atTarget == false)
    {
      if(_player.team.running)
      {
        _player.Play("Correr");
      }
      else
      {
        _player.Play("Trote");
      }
    } 
    else
    {
      _player.Play("Idle");
    }
  } 
  
  protected bool OnActionB(BasketPlayer _player)
  {
    _player.stateMachine.changeState(PlayerControlRebound.instance);
    return true;
  }
  
  protected bool OnActionD(BasketPlayer _player)
  {
    ControlPlay.resetD();
    _player.team.NewChangeControl();
    return true;
  }
}   

/// <summary>
/// Defender guarding an opponent at close range near the home basket, with chances to block shots
/// and, in pve mode, to steal.
/// </summary>
[NetState(PlayerStates.Cover)]
public class PlayerCover : State<BasketPlayer> 
{
  /// <summary>
  /// Minimum seconds between steal rolls.
  /// </summary>
  private float m_time = 1.0f;
  /// <summary>
  /// A single timer shared by every player in this state, since the state is a singleton; Enter
  /// restarts it.
  /// </summary>
  private OwnTimer myTimer = new OwnTimer();
  
  private static PlayerCover m_instance = new PlayerCover();
  public static PlayerCover instance { get { return m_instance; } }
  public override bool netOverride { get { return true; } }
  
  public override void Enter(BasketPlayer _player) 
  {
    _player.moveMode = false;
    // Records where the opponent was on entry; later movement is measured from this point.
    _player.coverEnterPos = _player.cover.position;
    _player.lookAt(_player.coverEnterPos, true, false);
    myTimer.StartTimer();
  }
  
  public override void Execute(BasketPlayer _player) 
  {
    myTimer.UpdateTimer();
    Vector3 _direction = (_player.position - _player.cover.position).normalized;
    float _look = _player.cover.heading.x * _direction.x + _player.cover.heading.z * _direction.z;
    // Leaves for PlayerChaseOpp only when the defender is out of position and the opponent has
    // moved more than 0.15 units since entry. Out of position means over 7 units from the home
    // basket, or a dot under 0.75 (not within about 41 degrees in front of the opponent's
    // heading).
    if((_player.position - _player.team.homeBasket.position2D).sqrMagnitude > 7.0f * 7.0f || _look < 0.75f)
    {
      Vector3 _change = _player.cover.position - _player.coverEnterPos;
      if(_change.sqrMagnitude > 0.15f * 0.15f)
      {
        _player.stateMachine.changeState(PlayerChaseOpp.instance);
        return;
      }
    }
    
    if(!_player.cover.haveBall)
    {
      _player.stateMachine.changeState(PlayerChaseOppSB.instance);
    } 
    else 
    {
      // Direction.back has no case, so the current animation keeps playing.
      switch(_player.direction)
      {
        // Contact animations mirror the opponent's post-up states; otherwise the defender plays
        // plain defensive idle and stops DefIdleContacto.
        case Direction.front:
          if(_player.cover.isPlaying("DefAtrasEspaldasCB")) 
            _player.Play("DefAtrasContacto");
          else if(_player.cover.stateMachine.current == PlayerControlHookedCB.instance || _player.cover.stateMachine.current == PlayerPushHookedCB.instance) 
            _player.Play("DefIdleContacto");
          else
          {
            _player.Play("DefIdle");
            _player.Stop("DefIdleContacto");
          }
          
          break;
        case Direction.left:
          _player.Play("DefIzq");
          break;
        case Direction.right:
          _player.Play("DefDer");
          break;
      }
      
      // A block chance exists only while the opponent plays a shot animation and the defender is
      // on the side set by mySide: outside the opponent in |x| when true, inside when false.
      if(_player.cover.isPlaying("SuspensionDobles") || _player.cover.isPlaying("Tiro02Dobles"))
        if(_player.mySide && Mathf.Abs(_player.position.x) > Mathf.Abs(_player.cover.position.x) || _player.mySide == false && Mathf.Abs(_player.position.x) < Mathf.Abs(_player.cover.position.x))
          if(PonderateBlock(_player, _player.cover, (int)_player.role))
          {
            Blackboard.instance.ConsumeBlockAttempt((int)_player.role);
            _player.stateMachine.changeState(PlayerBlockJump.instance.sendMessage(true));
            return;
          }
      
      // A steal attempt needs pve mode, TeamPlay, a CPU defender, a ball-holding opponent within 2
      // units, and a successful timed roll.
      if(Stats.gameMode == Mode.pve)
        if(_player.team.stateMachine.current == (State<BasketTeam>)TeamPlay.instance)
          if(_player.cpu && _player.cover.haveBall)
            if((_player.cover.position - _player.position).magnitude < 2.0f)
              if(PonderateSteal(_player, _player.cover, (int)_player.role))
              {
                Blackboard.instance.ConsumeStealAttempt((int)_player.role);
                _player.stateMachine.changeState(PlayerSteal.instance);
              }
    }
  }
  
  /// <summary>
  /// Rolls at most once per m_time seconds. The timer resets on every roll, successful or not, so a
  /// failed roll waits another second.
  /// </summary>
  private bool PonderateSteal(BasketPlayer _thief, BasketPlayer _opponent, int _idx)
  {
    if(myTimer.realtimeSinceStartup > m_time)
    {
      myTimer.ResetTimer();
      // Reads as Blackboard permission and either (a 70 roll, thief values[8] over 50 and opponent
      // values[4] under 40) or an independent 75 roll.
      if(Blackboard.instance.isStealAllowed(_idx) && (Utils.DicePonderation(70) && _thief.descriptor.values[8] > 50 && _opponent.descriptor.values[4] < 40 || Utils.DicePonderation(75)))
        return true;
      else 
        return false;
    }
    
    return false;
  }
  
  /// <summary>
  /// Not timed, so it rolls every tick while the shot conditions hold. Requires Blackboard
  /// permission and either a 65 roll with values[9] over 50 or an independent 75 roll.
  /// </summary>
  private bool PonderateBlock(BasketPlayer _blocker, BasketPlayer _opponent, int _idx)
  {
    if(Blackboard.instance.isBlockAllowed(_idx) && (Utils.DicePonderation(65) && _blocker.descriptor.values[9] > 50 || Utils.DicePonderation(75)))
      return true;
    
    return false;
  }
}

/// <summary>
/// Defender guarding the ball owner in place. Drops to off-ball chase when the owner leaves the
/// role's court regions, re-chases when the owner moves away, and rolls for blocks and steals like
/// PlayerCover.
/// </summary>
[NetState(PlayerStates.CoverBallOwner)]
public class PlayerCoverBallOwner : State<BasketPlayer> 
{
  private float m_time = 1.0f;
  private OwnTimer myTimer = new OwnTimer();
  
  private static PlayerCoverBallOwner m_instance = new PlayerCoverBallOwner();
  public static PlayerCoverBallOwner instance { get { return m_instance; } }
  public override bool netOverride { get { return true; } }
  
  public override void Enter(BasketPlayer _player) 
  {
    // chasers counts players in this state; Exit decrements it, so each entry is paired with an
    // exit.
    _player.team.chasers++;
    _player.moveMode = false;
    // Without a ball owner, coverEnterPos keeps its previous value.
    if(BasketCourt.ball.owner != null)
    {
      _player.coverEnterPos = BasketCourt.ball.owner.position;
      _player.lookAt(_player.coverEnterPos, true, false);
    }
    myTimer.StartTimer();
  }
  
  public override void Execute(BasketPlayer _player) 
  {
    myTimer.UpdateTimer();
    // With no ball owner, the tick does nothing and the state holds.
    if(BasketCourt.ball.owner != null)
    {
      // The reference point is one radius from coverBackPos toward the home basket. The region
      // check runs only when the owner is at least 4.3 units from it.
      Vector3 _targetPos = _player.coverBackPos + (_player.team.homeBasket.position - _player.coverBackPos).normalized * _player.radius;
      float _distance = (_targetPos - BasketCourt.ball.owner.position).magnitude;
      if(_distance >= 4.30f)
      {
        // Each role has a fixed set of region IDs it keeps guarding, and an owner in any other
        // region sends the defender to PlayerChaseOppSB. A role without a case passes through
        // unchanged.
        int _courtMark = BasketCourt.court.getRegionID(BasketCourt.ball.owner.position);
        switch(_player.role)
        {
          case BasketPlayer.PlayerRole.PointGuard:
            if(   _courtMark != 16 
               && _courtMark != 44
               && _courtMark != 12
               && _courtMark != 40)
               {
                  _player.stateMachine.changeState(PlayerChaseOppSB.instance);
                  return;
               }  
            break;
            
          case BasketPlayer.PlayerRole.ShootingGuard:
            if(    _courtMark != 16
               &&  _courtMark != 17
               &&  _courtMark != 20
               &&  _courtMark != 24
               &&  _courtMark != 21
               &&  _courtMark != 25
               &&  _courtMark != 22
               &&  _courtMark != 18
               )
               {
                  _player.stateMachine.changeState(PlayerChaseOppSB.instance);
                  return;
               }  
            break;
            
          case BasketPlayer.PlayerRole.SmallForward:
            if(    _courtMark != 49
                && _courtMark != 53
                && _courtMark != 44
                && _courtMark != 45
                && _courtMark != 48
                && _courtMark != 52
                && _courtMark != 50
                && _courtMark != 46
                )
                {
                  _player.stateMachine.changeState(PlayerChaseOppSB.instance);
                  return;
                }
            break;
            
          case BasketPlayer.PlayerRole.PowerForward:
            if(   _courtMark != 16
               && _courtMark != 20
               && _courtMark != 21
               && _courtMark != 48
               && _courtMark != 49
               && _courtMark != 44
               && _courtMark != 17
               && _courtMark != 45
               && _courtMark != 12
               && _courtMark != 40
               )
               {
                  _player.stateMachine.changeState(PlayerChaseOppSB.instance);
                  return;
               }
            break;
            
          case BasketPlayer.PlayerRole.Center:
            if(    _courtMark != 20
                && _courtMark != 24
                && _courtMark != 48
                && _courtMark != 52
                && _courtMark != 25
                && _courtMark != 53
                && _courtMark != 16
                && _courtMark != 44
               )
               {
                  _player.stateMachine.changeState(PlayerChaseOppSB.instance);
                  return;
               }
            break;
        }
      }
      
      // While the owner is within 0.7 units of where he was on entry, the defender holds and
      // shuffles. Otherwise he switches to PlayerChaseBallOwner, so the block and steal checks
      // below run only while holding.
      if((BasketCourt.ball.owner.position - _player.coverEnterPos).magnitude < 0.7f)
      {
        _player.stop();
        _player.realign();
        switch(_player.direction)
        {
          case Direction.left:
            _player.Play("DefIzq");
            break;
          case Direction.right:
            _player.Play("DefDer");
            break;
          default:
            _player.Play("DefIdle");
            break;
        }
      }
      else
      {
        _player.stateMachine.changeState(PlayerChaseBallOwner.instance);
        return;
      }
      
      // Position tests use the ball owner, while PonderateBlock and PonderateSteal receive
      // _player.cover.
      if(BasketCourt.ball.owner.isPlaying("SuspensionDobles") || BasketCourt.ball.owner.isPlaying("Tiro02Dobles"))
        if(_player.mySide && Mathf.Abs(_player.position.x) > Mathf.Abs(BasketCourt.ball.owner.position.x) || _player.mySide == false && Mathf.Abs(_player.position.x) < Mathf.Abs(BasketCourt.ball.owner.position.x))
          if(PonderateBlock(_player, _player.cover, (int)_player.role))
          {
            Blackboard.instance.ConsumeBlockAttempt((int)_player.role);
            _player.stateMachine.changeState(PlayerBlockJump.instance.sendMessage(true));
            return;
          }
      
      // Unlike PlayerCover, this does not check that the cover has the ball; distance is measured
      // to the ball owner.
      if(Stats.gameMode == Mode.pve)
        if(_player.cpu)
          if(_player.team.stateMachine.current == (State<BasketTeam>)TeamPlay.instance)
            if((BasketCourt.ball.owner.position - _player.position).magnitude < 2.0f)
              if(PonderateSteal(_player, _player.cover, (int)_player.role))
              {
                Blackboard.instance.ConsumeStealAttempt((int)_player.role);
                _player.stateMachine.changeState(PlayerSteal.instance);
              }
    }
  }
  
  /// <summary>
  /// Balances the increment in Enter.
  /// </summary>
  public override void Exit(BasketPlayer _player) 
  {
    _player.team.chasers--;
  }
  
  /// <summary>
  /// Same timed steal roll as PlayerCover, using this state's own shared timer.
  /// </summary>
  private bool PonderateSteal(BasketPlayer _thief, BasketPlayer _opponent, int _idx)
  {
    if(myTimer.realtimeSinceStartup > m_time)
    {
      myTimer.ResetTimer();
      if(Blackboard.instance.isStealAllowed(_idx) && (Utils.DicePonderation(70) && _thief.descriptor.values[8] > 50 && _opponent.descriptor.values[4] < 40 || Utils.DicePonderation(75)))
        return true;
      else 
        return false;
    }
    
    return false;
  }
  
  /// <summary>
  /// Same untimed block roll as PlayerCover.
  /// </summary>
  private bool PonderateBlock(BasketPlayer _blocker, BasketPlayer _opponent, int _idx)
  {
    if(Blackboard.instance.isBlockAllowed(_idx) && (Utils.DicePonderation(65) && _blocker.descriptor.values[9] > 50 || Utils.DicePonderation(75)))
      return true;
    
    return false;
  }
}

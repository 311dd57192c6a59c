using UnityEngine;

//Player rebound do state (rebounder player)
[NetState(PlayerStates.ReboundDo)]
public class PlayerReboundDo : State<BasketPlayer>
{
    //Instance
    protected static PlayerReboundDo m_instance = new PlayerReboundDo();
    public static PlayerReboundDo instance
    {
        get
        {
            return m_instance;
        }
    }
    
    //Network Override
    public override bool netOverride
    {
        get
        {
            return true;
        }
    }
    
    //Current changeable state
    public override changeableMode changeable { get { return changeableMode.encolable; } }
    
    //Rebound animation clip
    protected AnimationState m_animState;
    
    //Enter state
    public override void Enter(BasketPlayer _player)
    {
        _player.moveMode = false;
        // The clip is held on the shared instance. This assumes only one rebounder is in this
        // state at a time.
        m_animState = _player.Play("ReboteSaltoCB", false);

        //If player is local
        if (!_player.net)
        {
            _player.sendFatigueMsg(BasketPlayer.ModifierType.Jump, 0);
        }
        
        //Re-start animation
        m_animState.time = 0;

        //Stop animation following
        _player.notAdjust();
    }
    
    //Execute state
    public override void Execute(BasketPlayer _player)
    {
        //Ball is not involved with any rebound player        
        if (BasketCourt.ball.stateMachine.current != BallRebound.instance && BasketCourt.ball.stateMachine.current != BallGrab.instance)
        {
            //Player have finger on ball            
            if (_player.onControl)
            {
                _player.stateMachine.endState(PlayerControlNeutro.instance);
            }
            //Some other player have finger on ball
            else
            {
                _player.stateMachine.endState(PlayerWait.instance);
            }
        }
        //On end animation
        else if (!m_animState.enabled)
        {
            //CPU vs Player mode
            if (Stats.gameMode == Mode.pve && _player.cpu)
            {
                //If player is on my field
                if (!_player.mySide)
                {
                    // The inverted side test here matches PlayerReceiveBall.
                    _player.stateMachine.changeState(CPUPlayerControlAttack.instance, 2);
                }
                //If player is on CPU field
                else
                {
                    _player.stateMachine.changeState(CPUAttackingStillOnMySide.instance, 2);
                }
            }
            //Player vs Player
            else
            {
                // These changes use mode 2, which is the same value used to enter this state from
                // PlayerRebound.
                _player.stateMachine.changeState(PlayerControlAttackCB.instance, 2);
            }
        }
    }
    
    //Exit state
    public override void Exit(BasketPlayer _player)
    {
        //Handle player have no ball after rebound state is complete
        if (!_player.haveBall)
        {
            //Throw error if player have no ball
            if (_player.stateMachine.current != PlayerControlAttackCB.instance && _player.stateMachine.current != CPUPlayerControlAttack.instance)
            {
                MyDebug.LogError("Me han sacado de PlayerReboundDo a "+_player.stateMachine.current+" ball "+BasketCourt.ball.stateMachine.current);
            }
            else
            {
                //Set ball owner as player
                BasketCourt.ball.owner = _player;

                //Set the rebounder player as attacking player
                MatchManager.instance.attackingTeam = _player.team;
            }
        }
        
        //Reset do rebound parameter
        MatchManager.doRebound = false;
    }
    
    //On event
    public override void OnEvent(BasketPlayer player, string _event)
    {
        //On show event        
        if (_event == "show" && BasketCourt.ball.stateMachine.current == BallRebound.instance)
        {
            //Set ball owner as player
            BasketCourt.ball.owner = player;

            //Set the rebounder player as attacking player
            MatchManager.instance.attackingTeam = player.team;

            //If system is on play state
            if (MatchManager.instance.stateMachine.current == MatchPlay.instance)
            {
                //Set both teams to start a counter attack
                BasketTeam.me.stateMachine.changeState(TeamPlay.instance, 0);
                
                //On networked player, cant controll team logic!
                if (!BasketTeam.you.net)
                {
                    // The remote team's state is driven by its own peer, so it is only changed
                    // here when that team is local.
                    BasketTeam.you.stateMachine.changeState(TeamPlay.instance, 0);
                }
            }
        }
    }    
}

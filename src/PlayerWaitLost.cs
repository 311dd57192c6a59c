using UnityEngine;

//Wait for ball player state
public class PlayerWaitLost : State<BasketPlayer>
{
    //Instance
    protected static PlayerWaitLost m_instance = new PlayerWaitLost();
    /// <summary>
    /// Same idle-wait as PlayerWaitBall, but leaving this state always starts a throw-in.
    /// </summary>
    public static PlayerWaitLost instance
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
    public override changeableMode changeable { get { return changeableMode.forzado; } }
    
    //Set owner event method    
    public PlayerWaitLost setValue(string _anim)
    {        
        // The argument is ignored; only the instance is returned.
        return this;
    }   
    
    //Enter state
    public override void Enter(BasketPlayer _player)
    {
        //Init movement state
        _player.moveMode = false;
        
        //Look at ball
        _player.lookAt(BasketCourt.ball.position, true, false);
        
        //Player stop
        _player.stop();
        
        //Change to wait animation
        if (Random.value >= 0.5f)
        {
            // Random.value lies in [0,1], so each idle clip plays about half of the time.
            _player.Play("Idle", false);
        }
        else
        {
            _player.Play("Idle02", false);
        }
    }
    
    //Execute state
    public override void Execute(BasketPlayer _player)
    {
        //If ball is in pass state
        if (BasketCourt.ball.stateMachine.current == BallPass.instance)
        {
            //Quit from control state when ball is on fly
            if (BasketCourt.ball.shotEnd(0.2f))
            {
                // Moves to neutral control near the end of the pass, which fires Exit and so the
                // throw-in.
                _player.stateMachine.endState(PlayerControlNeutro.instance);
            }
        }
    }
    
    //On exit state start throw in
    public override void Exit(BasketPlayer _player)
    {
        // This runs on every exit, whatever state comes next, so any way out of this state
        // triggers the match throw-in.
        MatchManager.instance.stateMachine.changeState(MatchThrowIn.instance, 0);
    }
}

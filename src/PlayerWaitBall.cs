using UnityEngine;

//Wait for ball player state
public class PlayerWaitBall : State<BasketPlayer>
{
    //Instance
    protected static PlayerWaitBall m_instance = new PlayerWaitBall();
    /// <summary>
    /// Shared single instance, with no per-player data kept.
    /// </summary>
    public static PlayerWaitBall instance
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
    public PlayerWaitBall setValue(string _anim)
    {        
        // The argument is ignored; the method only returns the instance so it can be used inline
        // in a state change.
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
        _player.Play("Idle02", false);
    }
    
    //Execute state
    public override void Execute(BasketPlayer _player)
    {
        //If ball is in pass state
        if (BasketCourt.ball.stateMachine.current == BallPass.instance)
        {
            //If ball is on shot end position
            if (BasketCourt.ball.shotEnd(0.2f))
            {
                // The receive state starts shortly before the ball arrives (shotEnd with 0.2), so
                // its "show" event can take ownership.
                _player.stateMachine.endState(PlayerReceiveBall.instance);
            }
        }
        //On ball arrived to player incorrectly
        else if (BasketCourt.ball.stateMachine.current != BallGrab.instance)
        {
            // Any ball state other than pass or grab means the pass did not reach this player, so
            // the player falls back to the ordinary wait.
            MyDebug.Log("PlayerWaitBall sale por no estar en pase");
            
            //Wait for the play like the most of players
            _player.stateMachine.endState(PlayerWait.instance);
        }
    }
}

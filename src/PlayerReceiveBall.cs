using UnityEngine;

//Receive ball player state
public class PlayerReceiveBall : State<BasketPlayer>
{
    //Instance
    protected static PlayerReceiveBall m_instance = new PlayerReceiveBall();
    /// <summary>
    /// Every player shares this single instance, so the animation state stored in the field belongs
    /// to whichever player entered last.
    /// </summary>
    public static PlayerReceiveBall instance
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
    
    //Receive animation clip state
    protected AnimationState m_animState;
                
    //Enter state
    public override void Enter(BasketPlayer _player)
    {
        _player.moveMode = false;
        // Execute polls this clip's enabled flag to find the end of the reception, so it must be
        // assigned before the first Execute.
        m_animState = _player.Play("Recepcion", false);
        _player.stop();
    }
    
    //Execute state
    public override void Execute(BasketPlayer _player)
    {
        //On end state
        if (!m_animState.enabled)
        {
            //If player have ball on hands
            if (_player.haveBall)
            {
                //CPU vs Player Mode
                if (Stats.gameMode == Mode.pve && _player.cpu)
                {
                    //If player is on my field
                    if (!_player.mySide)
                    {
                        // The CPU's side test is inverted here: not on mySide sends the CPU to
                        // full attack control, while mySide gives the still-on-my-side attack.
                        _player.stateMachine.endState(CPUPlayerControlAttack.instance);
                    }
                    //If player is on CPU field
                    else
                    {
                        _player.stateMachine.endState(CPUAttackingStillOnMySide.instance);
                    }
                }
                //Player vs Player
                else
                {
                    // In player-versus-player games, and for non-CPU players in pve, the receiver
                    // always goes to the attack control state.
                    _player.stateMachine.endState(PlayerControlAttackCB.instance);
                }
            }
            //If player doesnt have a ball
            else if (_player.onControl)
            {
                // No ball but marked as team controller, so control continues without the ball.
                _player.stateMachine.endState(PlayerControlNeutro.instance);
            }
            //Another player is on control
            else
            {
                _player.stateMachine.endState(PlayerWait.instance);
            }
        }
    }
    
    //Exit state
    public override void Exit(BasketPlayer _player)
    {
        //On exit if player cant execute receive method due to steal state conditions
        if (_player.stateMachine.current != PlayerStealed.instance && BasketCourt.ball.stateMachine.current == BallPass.instance)
        {
            // A fallback for when the "show" event never fired while the ball was still in its
            // pass state. Ownership is then assigned on exit, so the ball is not left without an
            // owner.
            MyDebug.LogError("Error al salir de PlayerReceiveBall "+_player.stateMachine.current+" ball "+BasketCourt.ball.stateMachine.current);
            
            //If player is local
            if (!_player.net)
            {
                //Send receive ball event to network
                CNetwork.getMessage<CMSGARBReceivePass>().sendData(_player.id);
            }

            //Set ball owner to receiver
            BasketCourt.ball.owner = _player;

            //Set get ball to attacking team
            _player.team.onControl = _player;
        }
    }
    
    //On event handler
    public override void OnEvent(BasketPlayer _player, string _event)
    {
        //On show event
        if (_event == "show" && BasketCourt.ball.stateMachine.current == BallPass.instance)
        {
            //If player is local
            if (!_player.net)
            {
                //Send receive ball event to network
                CNetwork.getMessage<CMSGARBReceivePass>().sendData(_player.id);
            }

            //Set ball owner to receiver
            BasketCourt.ball.owner = _player;

            //Set get ball to attacking team
            _player.team.onControl = _player;
        }
    }
}

using UnityEngine;

//Player Dunk state
[NetState(PlayerStates.Dunk)]
public class PlayerDunk : State<BasketPlayer>
{
    //Instance
    protected static PlayerDunk m_instance = new PlayerDunk();
    public static PlayerDunk instance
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
    
    //Can be overrided position?
    public override bool positionOverride { get { return true; } }
             
    //Animation parameter
    protected int m_param;
    
    //Dunk animation clip
    protected AnimationState m_animState;
    
    //Dunk net grab flag
    protected bool m_bgrab;

    //Forced rotation
    protected bool m_forceLook;

    //CPU state overriden method
    public override int getParam(BasketPlayer player)
    {
        //Set which dunk animation will be played
        m_param = Random.Range(0,3);
        
        return m_param;
    }
    
    //On set parameter method
    public override State<BasketPlayer> setParam(BasketPlayer player, int _param)
    {
        // The networked side sets the same clip index as the sender, so both peers play the same
        // dunk.
        m_param = _param;
        
        return this;
    }

    //Enter state
    public override void Enter(BasketPlayer _player)
    {
        //Stop player
        _player.moveMode = false;
        
        //On basket is very near
        if (_player.team.attackBasket.getXDistance(_player.position) < 1f)
        {
            _player.forceDirection(-_player.team.attackBasket.transform.right * _player.team.direction, true, false);
            m_forceLook = true;
        }
        else
        {
            _player.lookAt(_player.team.attackBasket.position, true, false);
            // Otherwise the facing is refreshed every frame in Execute.
            m_forceLook = false;
        }

        //Disallow collisions on this animation state
        _player.allowCollisions = false;
        
        //Ajust player to look basket
        _player.setAdjustTarget(_player.team.attackBasket.position);
        
        //Play animation
        m_animState = _player.Play(m_param == 0 ? "MateBasico02" : m_param == 1 ? "Mate02" : "Mate03", false);
        // The speed is reset in case an earlier use of the clip changed it.
        m_animState.speed = 1f;
        
        //If player is local
        if (!_player.net)
        {
            //Send dunk message
            CNetwork.getMessage<CMSGARBNearShot>().sendData(_player.id, 0);
        }
    }
    
    //Execute state
    public override void Execute(BasketPlayer _player)
    {
        //Can be forced look?
        if (!m_forceLook)
        {
            _player.lookAt(_player.team.attackBasket.position, true, false);
        }

        //End state
        if (!m_animState.enabled)
        {
            _player.stateMachine.endState(PlayerControlNeutro.instance);
        }

        //Emulates player grabbing net
        if (m_bgrab)
        {
            // While the grab flag is set, the hoop follows the player's hand every frame, between
            // the "take" and "free" events.
            _player.team.attackBasket.grabHoop(_player.fingerPosition);
        }
    }
    
    //Exit state
    public override void Exit(BasketPlayer _player)
    {
        //Reset net grab flag
        m_bgrab = false;
        
        //Enable collisions
        _player.allowCollisions = true;
        
        //Treat net to sinkup to base position
        _player.team.attackBasket.releaseHoop();
    }
    
    //On event handler
    public override void OnEvent(BasketPlayer _player, string _event)
    {
        //Pass between hide and show the ball
        if (_event == "hide")
        {
            //Release player from ball finger
            BasketCourt.ball.owner = null;
            
            //If player is thrown good!
            if (CMSGARBShot.m_puntos != 0)
            {
                //Script event listener
                BasketCourt.court.playEvent(1);
                
                //Ball position to crazy things, to asure you that the point is done!
                BasketCourt.ball.position = new Vector3(_player.team.attackBasket.transform.position.x, BasketCourt.ball.position.y, _player.team.attackBasket.transform.position.z);
                
                //Reset horizontal velocity
                Vector3 _vel = BasketCourt.ball.rigidbody.velocity;
                _vel.x = 0f;
                _vel.z = 0f;

                //Invert vertical velocity
                if (_vel.y > 0f)
                {
                    // Only upward speed is flipped, so the ball always leaves moving down. For
                    // example, y = 3 becomes -3, and -2 stays -2.
                    _vel.y = -_vel.y;
                }
                BasketCourt.ball.rigidbody.velocity = _vel;
                
                //Change ball to scoring
                BasketCourt.ball.stateMachine.changeState(BallScored.instance, 0);
                
                //If player is local
                if (!_player.net)
                {                                                       
                    //CPU vs Player mode
                    if (_player.cpu)
                    {  
                        MatchManager.instance.onScoringCPU();
                    }
                    //Player vs Player mode
                    else
                    {
                        MatchManager.instance.onScoring();
                    }
                }

            }
            //If player is not throwing properly
            else
            {
                //Script event listener
                BasketCourt.court.playEvent(3);
                
                //Change state to free
                BasketCourt.ball.stateMachine.changeState(BallFree.instance, 0);
                
                // On a miss the ball bounces off, 0.3 above the basket, toward court centre: +5 on
                // X for a basket at negative X, and -5 otherwise.
                if (_player.team.attackBasket.position.x < 0f)
                {
                    BasketCourt.ball.doHit(_player.team.attackBasket.transform.position + new Vector3(0,0.3f,0), new Vector3(5, 1, 0));
                }
                else
                {
                    BasketCourt.ball.doHit(_player.team.attackBasket.transform.position + new Vector3(0, 0.3f, 0), new Vector3(-5, 1, 0));
                }
            }
        }
        //Grab flag
        else if (_event == "take")
        {
            //Play dunk sound
            _player.team.attackBasket.PlayDunk();
            
            //Can grab the net
            m_bgrab = true;
        }
        //Free flag
        else if (_event == "free")
        {
            // Releasing the hoop here and in Exit is harmless if it happens twice.
            m_bgrab = false;
            _player.team.attackBasket.releaseHoop();
        }
    }
}

using UnityEngine;

//Player preshot state
[NetState(PlayerStates.PreShot)]
public class PlayerPreShot : State<BasketPlayer>
{
    //Instance
    protected static PlayerPreShot m_instance = new PlayerPreShot();
    public static PlayerPreShot instance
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
    
    //Is critical position overriding
    public override bool criticalPosition { get { return true; } }
    
    //Can be overrided position?
    public override bool positionOverride { get { return true; } }
    
    //Player animation state
    private AnimationState m_animState;

    //Enter state
    public override void Enter(BasketPlayer player)
    {
        player.moveMode = false;
        
        //Compute direction player will look for
        Vector3 _dir = player.team.attackBasket.position - player.position;
        // Height is dropped so the dot product below only measures horizontal side.
        _dir.y = 0;
        _dir.Normalize();

        //Distinguish side
        float _dot = player.transform.right.x * _dir.x + player.transform.right.z * _dir.z;
        if (_dot >= 0)
        {
            m_animState = player.Play("AntelacionTiroDer", false);
        }
        else
        {
            m_animState = player.Play("AntelacionTiroIzq", false);
        }
                
        // The clip time is reset so a repeat shot starts from the first frame.
        m_animState.time = 0f;
    }
    
    //Execute state
    public override void Execute(BasketPlayer player)
    {
        //Look at basket
        player.lookAt(player.team.attackBasket.position, false, true);
        
        //On end animation state always jump and force animation end
        if (!m_animState.enabled)
        {
            // The jump always follows, with the value 0.36 passed through setVar; its meaning is
            // defined in PlayerShotJump.
            player.stateMachine.changeState(PlayerShotJump.instance.setVar(0.36f), 0);
        }
    }
}

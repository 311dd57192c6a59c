/*
 * Times the release of a jump shot and turns it into a shot power. Enter starts the
 * SuspensionDobles clip, optionally at a time given through setVar, and, for a CPU, picks a random
 * release frame. Execute reads the clip at 25 frames per second and derives a power mostly from
 * when a human lets go of B, or from the CPU's chosen frame, within the 11 to 21 frame window; a
 * local player sends that power over the network before switching to PlayerShot. In PvE,
 * anti-frustration checks can force a CPU's power to 1 or 0.
 */
using UnityEngine;

[NetState(PlayerStates.ShotJump)]
public class PlayerShotJump : State<BasketPlayer>
{
    //-------------------------------------------------------------------
    protected bool m_earlyShot;
    //-------------------------------------------------------------------
    protected AnimationState m_animState;
    protected float randomFrame;
    //-------------------------------------------------------------------
    //-------------------------------------------------------------------
    private static PlayerShotJump m_instance = new PlayerShotJump();
    public static PlayerShotJump instance { get { return m_instance; } }
    //-------------------------------------------------------------------
     float m_time;
    public override bool netOverride { get { return true; } }
    public override bool criticalPosition { get { return true; } }
    public override bool positionOverride { get { return true; } }
    //-------------------------------------------------------------------
    public PlayerShotJump setVar(float _frames)
    {
        // Start time for the next Enter only; Enter clears it back to 0 after using it.
        m_time = _frames;
        return this;
    }
    //-------------------------------------------------------------------
    public override void Enter(BasketPlayer _player)
    {
        _player.stop();
        //-------------------------------------------------------------------
        m_animState = _player.Play("SuspensionDobles",false);
        m_animState.time = m_time;
        //-------------------------------------------------------------------
        m_earlyShot = false;
        m_time = 0;
        //-------------------------------------------------------------------
        if (!_player.net)
        {
            CNetwork.getMessage<CMSGARBShotJump>().sendData(_player.id);
        }
        if (_player.cpu)
        {
            // CPU release frame, inside the 11 to 21 frame window.
            randomFrame = Utils.RandomRangeFloat(11.1f, 20.9f);
        }
    }

    //-------------------------------------------------------------------
    public override void Execute(BasketPlayer _player)
    {
        _player.lookAt(_player.team.attackBasket.position, false, true);
        //-------------------------------------------------------------------
        if (!m_animState.enabled)
        {
            _player.stateMachine.changeState(PlayerWait.instance);
            return;
        }
        //-------------------------------------------------------------------
        float power = 100;
        float LIMITE_SHOT_MIN = 11f;
        float LIMITE_SHOT_MAX = 21f;
        float animTime = m_animState.time * 25;
        if (!_player.cpu)
        {
            if (animTime < LIMITE_SHOT_MIN)
            {
                // Letting go of B before frame 11 marks the shot as early.
                if (!ControlPlay.actionB)
                    m_earlyShot = true;
            }
            else if (animTime >= LIMITE_SHOT_MIN && animTime <= LIMITE_SHOT_MAX)
            {
                if (m_earlyShot)
                    power = 1.0f;
                // Runs after the early check, so releasing B inside the window replaces the early
                // value. Power is 0 at frame 16 and rises to 1 at frames 11 and 21; frame 13.5
                // gives |2.5/5 - 1| = 0.5.
                if (!ControlPlay.actionB)
                    power = Mathf.Abs((animTime - LIMITE_SHOT_MIN) / ((LIMITE_SHOT_MAX - LIMITE_SHOT_MIN) / 2) - 1);
            }
            else if (animTime > LIMITE_SHOT_MAX)
            {
                // Holding B past frame 21 forces power 1.
                power = 1;
            }
        }
        else
        {
            if (animTime >= randomFrame)
            {
                // A CPU with randomFrame 18 fires on the first tick at or after it, giving about
                // |7/5 - 1| = 0.4.
                power = Mathf.Abs((animTime - LIMITE_SHOT_MIN) / ((LIMITE_SHOT_MAX - LIMITE_SHOT_MIN) / 2) - 1);
            }
        }
        //-------------------------------------------------------------------
        if (power != 100)
        {
            if (Stats.gameMode == Mode.pve)
            {
                if (_player.cpu)
                {
                    // This check passes the cover's team before the player's own; the reverse
                    // order below forces 0 instead.
                    if (Blackboard.instance.AntiFrustration(_player.cover.team, _player.team))
                    {
                        power = 1.0f;
                        MyDebug.Log("*** *** ANTIFRUSTRATION CPU WINNING: MODE ON!!");
                    }
                    else if (Blackboard.instance.AntiFrustration(_player.team, _player.cover.team))
                    {
                        power = 0.0f;
                        MyDebug.Log("*** *** ANTIFRUSTRATION CPU LOSING: MODE ON!!");
                    }
                }
            }
            if (!_player.net)
            {
                CNetwork.getMessage<CMSGARBShot>().sendData(_player.id, power);
            }
            _player.stateMachine.changeState(PlayerShot.instance);
        }
		//-------------------------------------------------------------------
    }   
}

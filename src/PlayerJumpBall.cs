/*
 * Drives the opening jump ball. PlayerJumpBallWait idles a local player and times how long it
 * waits; a press of A or B, or 0.75 s without input, hands that time to PlayerJumpBall through
 * setTimeValue. PlayerJumpBall plays the jump, picks a teammate as receiver and, for a local
 * player, sends the receiver id and timing value over the network. PlayerJumpBallDo, given a
 * receiver through setValues, passes the ball to that receiver partway through the jump and sends
 * the jumper to PlayerMoveToOffensivePosition. PlayerGoJumpBall has no behaviour beyond its
 * netOverride flag.
 */
using UnityEngine;

//---------------------------------------------------
// SALTO INICIAL:   SaltoDribling:  SaltoRotura
//---------------------------------------------------
[NetState(PlayerStates.MsgJumpBall)]
public class PlayerJumpBall : State<BasketPlayer> 
{
    /// <summary>
    /// Timing result, 1 or 0, stored on the shared singleton by setTimeValue and read in Enter, so
    /// setTimeValue must run before the state is entered.
    /// </summary>
    private byte m_value;

    private AnimationState m_animState;
    //---------------------------------------------------
    private static PlayerJumpBall m_instance = new PlayerJumpBall();
    public static PlayerJumpBall instance { get { return m_instance; } }
    public override bool netOverride { get { return true; } }
    public override changeableMode changeable { get { return changeableMode.forzado; } }

    //---------------------------------------------------
    public PlayerJumpBall setTimeValue(float _diff)
    {
        // Only a wait in [0.30, 0.70) scores 1: 0.5 gives 1, 0.2 gives 0, and a 0.8 timeout gives
        // 0.
        if (_diff < 0.30f || _diff >= 0.70f)
            m_value = 0;
        else
            m_value = 1;

        return this;
    }
    //---------------------------------------------------
    public override void Enter(BasketPlayer _player)
    {
        _player.moveMode = false;
        _player.stop();

        m_animState = _player.Play("SaltoInicialSalto", false);
        _player.setAdjustTarget(BasketCourt.ball.position);
        m_animState.speed = 0.6f;

         BasketPlayer p=null;
        // Random.value above 0.75 picks players[3], about one time in four; otherwise players[2]
        // receives.
        if (Random.value > 0.75f)
            p = _player.team.players[3];
        else
            p = _player.team.players[2];
     
        if (!_player.net)
            CNetwork.getMessage<CMSGARBJumpHitBall>().sendData(_player.id, p.id, m_value);
    }
    //---------------------------------------------------
    public override void Execute(BasketPlayer _player)
    {
        // A null clip keeps the player in this state; only a stopped clip ends it into PlayerWait.
        if (m_animState != null && !m_animState.enabled)
        {
            _player.stateMachine.endState(PlayerWait.instance);
        }
    }
    //---------------------------------------------------
    public override void Exit(BasketPlayer _player)
    {
        _player.moveMode = true;
    }
}
//---------------------------------------------------
// SALTO INICIAL: SALTO: DISPARO  --(caza o suelta)
//---------------------------------------------------
public class PlayerJumpBallDo : State<BasketPlayer> 
{
    //---------------------------------------------------
    private AnimationState m_animState;
    private bool m_waitShot;
    /// <summary>
    /// Must be set by setValues before the shot moment, because Execute dereferences it; it is
    /// cleared after the pass.
    /// </summary>
    private BasketPlayer m_receiver;
    //---------------------------------------------------
    private static PlayerJumpBallDo m_instance = new PlayerJumpBallDo();
    public static PlayerJumpBallDo instance { get { return m_instance; } }
    public override bool netOverride { get { return true; } }

    //---------------------------------------------------
    public PlayerJumpBallDo setValues(BasketPlayer _receiver)
    {
        m_receiver = _receiver;
        return this;
    }
    //---------------------------------------------------
    public override void Enter(BasketPlayer _player)
    {
        m_waitShot = true;
        _player.moveMode = false;

        //---------------------------------------------------
     
		m_animState = _player.Play("SaltoInicialSalto",false);
        m_animState.speed = 1;
		_player.setAdjustTarget(BasketCourt.ball.position);
        //---------------------------------------------------
    }
    //---------------------------------------------------
    public override void Execute(BasketPlayer _player)
    {
        if (!m_animState.enabled)
        {
            _player.stateMachine.endState(PlayerMoveToOffensivePosition.instance);
        }
        else
        {
            float max = 0.40f;
            // m_waitShot makes the pass fire once, on the first tick past 0.40 s of clip time.
            if (m_animState.time > max && m_waitShot)
            {
                m_waitShot = false;

                //---------------------------------------------------
                float ballHeight = 1.270f;
                // Targets a point 1.27 units up and 1 unit forward in the receiver's local space,
                // and the receiver is switched straight to PlayerWaitBall with the RecepcionAlta
                // clip.
                BasketCourt.ball.doPass(BasketCourt.ball.transform.position, m_receiver.transform.TransformPoint(0, ballHeight, 1));
                m_receiver.stateMachine.changeState(PlayerWaitBall.instance.setValue("RecepcionAlta"), 1);
                m_receiver = null;
            }
        }
        //---------------------------------------------------
    }
}
//---------------------------------------------------
// SALTO INICIAL: IDLE.. ESPERA
//---------------------------------------------------
public class PlayerJumpBallWait : State<BasketPlayer> 
{
    //---------------------------------------------------

    //---------------------------------------------------
    private static PlayerJumpBallWait m_instance = new PlayerJumpBallWait();
    public static PlayerJumpBallWait instance { get { return m_instance; } }
    public override bool netOverride { get { return true; } }

    //---------------------------------------------------
    private float m_timer;
    //---------------------------------------------------
    public override void Enter(BasketPlayer _player)
    {
        _player.moveMode = false;
        _player.stop();

        _player.team.onControl = _player;
        _player.Play("SaltoInicialIdle", false);
        // realtimeSinceStartup keeps counting regardless of Time.timeScale, so the measured wait
        // ignores game slow-down or pause.
        m_timer = Time.realtimeSinceStartup;
    }
    //---------------------------------------------------
    public override void Execute(BasketPlayer _player)
    {
        // Network-driven players never decide the jump here; only local ones time it.
        if (_player.net) return;
        float diff = Time.realtimeSinceStartup - m_timer;
        // The 0.75 s cap ends the wait even without input; such a wait scores 0 in setTimeValue.
        if (ControlPlay.actionA || ControlPlay.actionB || diff > 0.75f)
        {
            _player.stateMachine.changeState(PlayerJumpBall.instance.setTimeValue(diff));
        }
    }
    //---------------------------------------------------
    public override void Exit(BasketPlayer _player)
    {
        _player.moveMode = true;
    }
}
//---------------------------------------------------
// SALTO INICIAL: CAZA.. VA A LA PELOTA
//---------------------------------------------------
public class PlayerGoJumpBall : State<BasketPlayer> 
{
    //---------------------------------------------------
    private static PlayerGoJumpBall m_instance = new PlayerGoJumpBall();
    public static PlayerGoJumpBall instance { get { return m_instance; } }
    public override bool netOverride { get { return true; } }
}

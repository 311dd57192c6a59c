/*
 * Tries a tutorial steal when a defender enters: if the ball owner is within 75 degrees and 3
 * units, a weighted dice roll decides. On success the ball is knocked loose and the defender moves
 * on to PlayerStealDoTutorial with the victim's id; otherwise the steal animation plays out and
 * Execute returns the defender to defence.
 */
using UnityEngine;
public class PlayerStealTutorial : PlayerSteal
{

    private BasketPlayer m_stealed;         //Jugador del adversario al que robamos.
    private int m_iStealProbability = 80;   //Probabilidad base de robo.

    //-----------------------------------
    private static PlayerStealTutorial m_instance = new PlayerStealTutorial();
    public static PlayerStealTutorial instance { get { return m_instance; } }

    //-----------------------------------
    private static ushort m_usStealAttempts = 0;    //Intentos de robo que lleva un jugador.

    //-----------------------------------
    public override void Enter(BasketPlayer player)
    {
        player.moveMode = true;
        m_animState = player.Play("DefRobo");

        if (BasketCourt.ball.owner != null)
        {
            m_stealed = BasketCourt.ball.owner;

            var stealedState = m_stealed.stateMachine.current;



            // Attempts count only when the owner is inside the angle and distance limits; other
            // entries just play the animation.
            if (player.getUAngle(m_stealed.position) < 75.0f)
            {
                if ((player.position - m_stealed.position).magnitude < 3.0f)
                {
                    // The counter is static, so attempts by any player add up in one place and
                    // only a successful steal resets it; after 16 failed attempts the odds passed
                    // to DicePonderation reach 0.
                    m_usStealAttempts++;

                    MyDebug.Log("m_iStealProbability - (m_usStealAttempts*5): " + (m_iStealProbability - (m_usStealAttempts*5)).ToString());


                    // Each attempt since the last steal lowers the chance by 5 from a base of 80, so
                    // the fourth try rolls at 60.
                    if ( Utils.DicePonderation(m_iStealProbability - (m_usStealAttempts*5)) )
                    {
                        m_usStealAttempts = 0;
                        player.lookAt(m_stealed.position, true, false);
                        MatchManager.waitResp = false;
						BasketCourt.ball.PlayRobo();
						// The ball is set down to its own x and z at height 1 between the two
						// PlayRobo calls.
						Vector3 pos=new Vector3(BasketCourt.ball.position.x,0.0f,BasketCourt.ball.position.z);
						pos.y=1;
						BasketCourt.ball.position=pos;
						BasketCourt.ball.PlayRobo();
						
						// Ball kick
						Vector3 dir = MatchManager.instance.getPlayerByID(player.id).targetDir;
						if( dir == Vector3.zero )	dir = player.position-m_stealed.position;
						dir*=6;
							
						BasketCourt.ball.doHit(BasketCourt.ball.position,dir);
                        BasketCourt.ball.owner = null;

                        player.stateMachine.changeState(PlayerStealDoTutorial.instance.setData(m_stealed.id), 2);

                    }

                }
            }

        }

        // Also runs after the transition above, rewinding the steal animation.
        m_animState.time = 0.0f;
    }

    public override void Execute(BasketPlayer player)
    {
        if (m_animState.enabled == false)
        {
            if (!player.net)
                player.stateMachine.endState(PlayerControlDefendTutorial.instance);
            else
                player.stateMachine.endState(PlayerWait.instance);
        }
        // Runs every frame, including the frame that ends the state.
        if (player.atTarget)
            player.Play("Idle");
        else player.Play("Trote");
    }

}

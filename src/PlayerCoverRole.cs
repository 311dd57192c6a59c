/*
 * Holds a defender in a stationary contact stance against the player it covers and decides each
 * frame whether to leave it. Enter picks a left, right or swaying defensive idle, using the angle
 * between the directions to the cover and to the opposing ball handler. It also stores the cover's
 * position in coverEnterPos. Execute checks, in order: the cover getting the ball (back to
 * PlayerCover), chasing the ball owner, the cover moving away (PlayerChaseOppSB), and a block
 * jump. Otherwise it keeps the stance aligned. Exit resets the facing set during the stance.
 */
using System;
using UnityEngine;


/**
 * CLASE: PlayerCoverRole
 * Dado que un Jugador cubre a su marcador y se encuentra en la zona de la pelota, o bien está sirviendo de cobertura,
 * por tanto la posición será su cubierto o a la izquierda o a la derecha, depende de donde estén el defensor y el ataquante,
 * entonces se ejecuta la animación de la defensa que corresponda manteniendo la posición exacta del cubierto
 */

[NetState(PlayerStates.CoverRole)]
public class PlayerCoverRole : State<BasketPlayer>
{

    private static PlayerCoverRole m_instance = new PlayerCoverRole();
    public static PlayerCoverRole instance
    {
        get { return m_instance; }
    }

    override public bool netOverride
    {
        get
        {
            return true;

        }
    }

    public override void Enter(BasketPlayer _player)
    {
        _player.moveMode = false;
        // The angle is converted from degrees to radians; only its sign is used below to choose
        // the contact side.
        float angle = _player.getAngleBetween(
                                (_player.cover.position - _player.position).normalized,
                                (_player.team.opponent.onControl.position - _player.position).normalized) * Mathf.Deg2Rad;

        // When the cover stands where x and z share a sign, the angle is replaced by its sine. In
        // the other two quadrants, or on either axis, the raw radian value is kept.
        if ((_player.cover.position.z < 0 && _player.cover.position.x < 0) ||
            (_player.cover.position.z > 0 && _player.cover.position.x > 0))
        {
            angle = Mathf.Sin(angle);
        }


        // Half the time a side contact stance is used; otherwise the swaying stance is played
        // whatever the angle.
        if (UnityEngine.Random.value < 0.5f)
        {
            if (angle < 0)
            {
                _player.Play("DefIdleContactoIzq", false);
            }
            else
            {
                _player.Play("DefIdleContactoDer", false);
            }

        }
        else
            _player.Play("DefIdleBasculante", false);


        _player.realign();
        // Reference point for the movement check in Execute, which compares the cover's current
        // position against it.
        _player.coverEnterPos = _player.cover.position;
    }

    public override void Execute(BasketPlayer _player)
    {

        _player.lookAt(_player.cover.position, true, false);
        // Every chase rule below applies only while someone owns the ball.
        if (BasketCourt.ball.owner != null)
        {
            if (_player.cover.haveBall)
            {
                _player.stateMachine.changeState(PlayerCover.instance, 0);
                return;
            }
            else
            {
                // pos lies one player radius from the defender toward his home basket; it is
                // stored as coverBackPos before any chase.
                Vector3 pos = _player.position + (_player.team.homeBasket.position - _player.position).normalized * _player.radius;
                // While the cover is still moving to its target, the defender chases only if pos
                // is within 4 units of the owner and fewer than two teammates chase. Either way it
                // returns, skipping the movement and block checks this frame.
                if (!_player.cover.atTarget)
                {
                    float dist = (pos - BasketCourt.ball.owner.position).magnitude;
                    if (dist < 4.0f && _player.team.chasers < 2)
                    {
                        _player.coverBackPos = pos;
                        _player.stateMachine.changeState(PlayerChaseBallOwner.instance, 0);
                    }
                    return;
                }
                else
                {
                    // With the cover at its target, the chase depends on the owner's court region,
                    // which must be in the role's list. Guards and small forwards allow fewer than
                    // two chasers, power forwards and centers fewer than three. Point guards have
                    // no case and fall through to the checks below.
                    int regionID = BasketCourt.court.getRegionID(BasketCourt.ball.owner.position);
                    switch (_player.role)
                    {
                        case BasketPlayer.PlayerRole.ShootingGuard:   //escolta

                            if (regionID == 21 || regionID == 20 || regionID == 24 || regionID == 25
                                || regionID == 22)
                            {
                                if (_player.team.chasers < 2)
                                {
                                    _player.coverBackPos = pos;
                                    _player.stateMachine.changeState(PlayerChaseBallOwner.instance, 0);
                                    return;
                                }
                            }

                            break;

                        case BasketPlayer.PlayerRole.SmallForward:   //alero

                            if (regionID == 49 || regionID == 53 || regionID == 48 || regionID == 52
                                || regionID == 50)
                            {
                                if (_player.team.chasers < 2)
                                {
                                    _player.coverBackPos = pos;
                                    _player.stateMachine.changeState(PlayerChaseBallOwner.instance, 0);
                                    return;
                                }
                            }

                            break;

                        case BasketPlayer.PlayerRole.PowerForward:   //alapivot

                            if (regionID == 12 || regionID == 40 || regionID == 16 || regionID == 20 ||
                                regionID == 44 || regionID == 48)
                            {
                                if (_player.team.chasers < 3)
                                {
                                    _player.coverBackPos = pos;
                                    _player.stateMachine.changeState(PlayerChaseBallOwner.instance, 0);
                                    return;
                                }
                            }

                            break;

                        case BasketPlayer.PlayerRole.Center:   //pivot

                            if (regionID == 20 || regionID == 24 || regionID == 48 || regionID == 52 || regionID == 16 || regionID == 44
                                || regionID == 21 || regionID == 49)
                            {
                                if (_player.team.chasers < 3)
                                {
                                    _player.coverBackPos = pos;
                                    _player.stateMachine.changeState(PlayerChaseBallOwner.instance, 0);
                                    return;
                                }
                            }
                            break;

                    }

                }

            }
        }

        // The comparison uses squared lengths: if the cover moved 0.1 on x and 0.12 on z, then
        // 0.0244 > 0.0225, so the defender switches to PlayerChaseOppSB.
        if ((_player.cover.position - _player.coverEnterPos).sqrMagnitude > 0.15f * 0.15f)
        {
            _player.stateMachine.changeState(PlayerChaseOppSB.instance, 0);
            return;
        }

        // During either of these animations on this player, the block jump fires when the player's
        // |x| exceeds the cover's on mySide, or is below it otherwise.
        if (_player.isPlaying("SuspensionDobles") || _player.isPlaying("Tiro02Dobles"))
        {
            if ((_player.mySide && (Mathf.Abs(_player.position.x) > Mathf.Abs(_player.cover.position.x))) ||
                (!_player.mySide && (Mathf.Abs(_player.position.x) < Mathf.Abs(_player.cover.position.x))))
            {
                _player.stateMachine.changeState(PlayerBlockJump.instance.sendMessage(true), 0);
                return;
            }

        }

        // In a contact stance, facing is held toward the cover within 45 and toward the opposing
        // ball handler within 90. The last argument is 1 for the left stance and 0 for the right
        // one.
        if (_player.isPlaying("DefIdleContactoIzq"))
        {
            _player.facin(_player.cover.position, 45.0f);
            _player.face90(_player.team.opponent.onControl.position, 90.0f, true, 1);
            _player.realign();
        }
        else if (_player.isPlaying("DefIdleContactoDer"))
        {
            _player.facin(_player.cover.position, 45.0f);
            _player.face90(_player.team.opponent.onControl.position, 90.0f, true, 0);
            _player.realign();
        }

        // moveMode is forced off on every frame the defender stays in the stance.
        _player.moveMode = false;
    }

    public override void Exit(BasketPlayer _player)
    {
        _player.facin();
        _player.face();
    }
}

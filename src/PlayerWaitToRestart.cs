//.........................................
public class PlayerWaitToRestart : State<BasketPlayer> 
{
    //---------------------------------------------------
    private static PlayerWaitToRestart m_instance = new PlayerWaitToRestart();
    public static PlayerWaitToRestart instance { get { return m_instance; } }
  

    //---------------------------------------------------
    public override void Enter(BasketPlayer _player)
    {
        _player.moveMode = false;
        _player.lookAt(_player.team.attackBasket.position,true);
        _player.Play("Idle", false);
        // Position and target both go to outPosition, so the player stands on the restart spot
        // with nothing to move toward.
        _player.position = _player.target = MatchManager.instance.outPosition;

        // Only a player that is not network-driven sends the wait-to-restart message.
        if (!_player.net)
        {
            CNetwork.getMessage<CMSGARBWaitToRestart>().sendData(_player.id);
        }
    }
    //---------------------------------------------------

}

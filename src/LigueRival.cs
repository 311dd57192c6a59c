/// <summary>
/// Holds one scheduled match against a rival: the tournament's id, name and round, the home/away
/// flag, and the opponent's ids, names, level and logo.
/// </summary>
public class LigueRival
{
	public int tourney_id;
	public int home_away;
	public int opponent_id;
	public string opponent_name;
	public string opponent_nick;
	public int opponent_level;
	public string opponent_user_nick;
	public int opponent_logo;
	public int tourney_round;
	public string tourney_name;
	public LigueRival()
	{
		
	}
}

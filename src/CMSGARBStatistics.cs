/*
 * Receives statistics for both teams and writes them into the finPartidoGC.m_home and m_away
 * records, creating these on first use. quarterStats is the per-team record, holding cumulative
 * totals, per-quarter points and best-player figures. Because the message labels its teams home
 * and away, process maps them onto local records by BasketTeam.me.id. When the local team id is 0,
 * the message's home figures go to m_home; otherwise they go to m_away.
 */
using UnityEngine;

/// <summary>
/// Per-team record kept across messages; totals are overwritten each time, while quarter points are
/// derived from the running total.
/// </summary>
public class quarterStats {
	public int m_points;
	/// <summary>
	/// Points scored within each quarter, stored when a message arrives during that quarter; at
	/// quarter 4 they add up to m_points.
	/// </summary>
	public int m_pointsQ1;
	public int m_pointsQ2;
	public int m_pointsQ3;
	public int m_pointsQ4;
	public byte m_free_throw_attempted;
	public byte m_free_throw_made;
	public byte m_two_points_attempted;
	public byte m_two_points_made;
	public byte m_three_points_attempted;
	public byte m_three_points_made;
	public byte m_total_rebounds;
	public byte m_total_assists;
	public byte m_total_recovers;
	public byte m_total_turnovers;
	public byte m_total_fouls;
	public byte m_total_blocks;
	public int m_rating;

	/// <summary>
	/// Figures for the team's best player, copied as sent.
	/// </summary>
	public int   m_BestPlayerID;
	public byte  m_BestPlayerPoints;
	public byte  m_BestPlayerRebounds;
	public byte  m_BestPlayerAssists;
	public int   m_BestPlayerRating;
}

[NetMessage((ushort)CMSGARB.STATISTICS)]
public class CMSGARBStatistics: CMSGBase
{
	/// <summary>
	/// Home figures of the message; process may store them in either local record, depending on
	/// BasketTeam.me.id.
	/// </summary>
	public byte m_HomeTeam_points;
	public byte m_HomeTeam_free_throw_attempted;
	public byte m_HomeTeam_free_throw_made;
	public byte m_HomeTeam_two_points_attempted;
	public byte m_HomeTeam_two_points_made;
	public byte m_HomeTeam_three_points_attempted;
	public byte m_HomeTeam_three_points_made;
	public byte m_HomeTeam_total_rebounds;
	public byte m_HomeTeam_total_assists;
	public byte m_HomeTeam_total_recovers;
	public byte m_HomeTeam_total_turnovers;
	public byte m_HomeTeam_total_fouls;
	public byte m_HomeTeam_total_blocks;
	public int m_HomeTeam_rating ;

	public int  m_HomeTeam_BestPlayerID;
	public byte m_HomeTeam_BestPlayerPoints;
	public byte  m_HomeTeam_BestPlayerRebounds;
	public byte  m_HomeTeam_BestPlayerAssists;
	public int m_HomeTeam_BestPlayerRating ;

	/// <summary>
	/// Away figures, stored in whichever record the home figures did not use.
	/// </summary>
	public byte m_AwayTeam_points;
	public byte m_AwayTeam_free_throw_attempted;
	public byte m_AwayTeam_free_throw_made;
	public byte m_AwayTeam_two_points_attempted;
	public byte m_AwayTeam_two_points_made;
	public byte m_AwayTeam_three_points_attempted;
	public byte m_AwayTeam_three_points_made;
	public byte m_AwayTeam_total_rebounds;
	public byte m_AwayTeam_total_assists;
	public byte m_AwayTeam_total_recovers;
	public byte m_AwayTeam_total_turnovers;
	public byte m_AwayTeam_total_fouls;
	public byte m_AwayTeam_total_blocks;
	public int m_AwayTeam_rating ;

	public int   m_AwayTeam_BestPlayerID;
	public byte m_AwayTeam_BestPlayerPoints;
	public byte m_AwayTeam_BestPlayerRebounds;
	public byte m_AwayTeam_BestPlayerAssists;
	public int m_AwayTeam_BestPlayerRating ;

	public CMSGARBStatistics(){
	}

    public override void process( CNetwork _net )
    {
		// Records are created only when missing, so quarter points from earlier messages stay
		// available.
		if( finPartidoGC.m_home == null)
			finPartidoGC.m_home = new quarterStats();

		if( finPartidoGC.m_away == null)
			finPartidoGC.m_away = new quarterStats();

		quarterStats m1,m2;
		// m1 receives the message's home figures and m2 its away figures; with local team id 0, m1
		// is m_home.
		if( BasketTeam.me.id == 0){
			m1 = finPartidoGC.m_home;
			m2 = finPartidoGC.m_away;
		}else{
			m2 = finPartidoGC.m_home;
			m1 = finPartidoGC.m_away;
		}

		// m_points is overwritten with the cumulative total, not added to.
		m1.m_points = m_HomeTeam_points ;
		// Each quarter's points are the running total minus the earlier quarters: 20 after quarter
		// 1 and 45 after quarter 2 give m_pointsQ2 = 25. A quarter outside 1 to 4 leaves the
		// per-quarter fields untouched.
		if( MatchManager.instance.quarter == 1){
			m1.m_pointsQ1 = m_HomeTeam_points;
		}
		if( MatchManager.instance.quarter == 2){
			m1.m_pointsQ2 = m_HomeTeam_points - m1.m_pointsQ1;
		}
		if( MatchManager.instance.quarter == 3){
			m1.m_pointsQ3 = m_HomeTeam_points - m1.m_pointsQ1 - m1.m_pointsQ2;
		}
		if( MatchManager.instance.quarter==4){
			m1.m_pointsQ4 = m_HomeTeam_points - m1.m_pointsQ1 - m1.m_pointsQ2 - m1.m_pointsQ3;
		}
		m1.m_free_throw_attempted  =  m_HomeTeam_free_throw_attempted;
		m1.m_free_throw_made  =  m_HomeTeam_free_throw_made;
		m1.m_two_points_attempted = m_HomeTeam_two_points_attempted;
		m1.m_two_points_made = m_HomeTeam_two_points_made;          
		m1.m_three_points_attempted = m_HomeTeam_three_points_attempted;
		m1.m_three_points_made = m_HomeTeam_three_points_made;
		m1.m_total_rebounds = m_HomeTeam_total_rebounds;
		m1.m_total_assists = m_HomeTeam_total_assists;
		m1.m_total_recovers = m_HomeTeam_total_recovers;
		m1.m_total_turnovers = m_HomeTeam_total_turnovers;
		m1.m_total_fouls = m_HomeTeam_total_fouls;
		m1.m_total_blocks = m_HomeTeam_total_blocks;
		m1.m_rating = m_HomeTeam_rating ;

		m1.m_BestPlayerID = m_HomeTeam_BestPlayerID;
		m1.m_BestPlayerPoints = m_HomeTeam_BestPlayerPoints;
		m1.m_BestPlayerRebounds = m_HomeTeam_BestPlayerRebounds;
		m1.m_BestPlayerAssists = m_HomeTeam_BestPlayerAssists;
		m1.m_BestPlayerRating = m_HomeTeam_BestPlayerRating ;

		// The away figures go through the same split on m2.
		m2.m_points = m_AwayTeam_points ;
		if( MatchManager.instance.quarter==1){
			m2.m_pointsQ1 = m_AwayTeam_points;
		}
		if( MatchManager.instance.quarter==2){
			m2.m_pointsQ2 = m_AwayTeam_points - m2.m_pointsQ1;
		}
		if( MatchManager.instance.quarter==3){
			m2.m_pointsQ3 = m_AwayTeam_points - m2.m_pointsQ1 - m2.m_pointsQ2;
		}
		if( MatchManager.instance.quarter==4){
			m2.m_pointsQ4 = m_AwayTeam_points - m2.m_pointsQ1 - m2.m_pointsQ2 - m2.m_pointsQ3;
		}
		m2.m_free_throw_attempted  =  m_AwayTeam_free_throw_attempted;
		m2.m_free_throw_made  =  m_AwayTeam_free_throw_made;
		m2.m_two_points_attempted = m_AwayTeam_two_points_attempted;
		m2.m_two_points_made = m_AwayTeam_two_points_made;          
		m2.m_three_points_attempted = m_AwayTeam_three_points_attempted;
		m2.m_three_points_made = m_AwayTeam_three_points_made;
		m2.m_total_assists = m_AwayTeam_total_assists;
		m2.m_total_rebounds = m_AwayTeam_total_rebounds;
		m2.m_total_recovers = m_AwayTeam_total_recovers;
		m2.m_total_turnovers = m_AwayTeam_total_turnovers;
		m2.m_total_fouls = m_AwayTeam_total_fouls;
		m2.m_total_blocks = m_AwayTeam_total_blocks;
		m2.m_rating = m_AwayTeam_rating ;

		m2.m_BestPlayerID = m_AwayTeam_BestPlayerID;
		m2.m_BestPlayerPoints = m_AwayTeam_BestPlayerPoints;
		m2.m_BestPlayerRebounds = m_AwayTeam_BestPlayerRebounds;
		m2.m_BestPlayerAssists = m_AwayTeam_BestPlayerAssists;
		m2.m_BestPlayerRating = m_AwayTeam_BestPlayerRating ;
	}
}

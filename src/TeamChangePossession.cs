/*
 * Team state that defines only its shared instance and adds no behaviour of its own.
 */
using UnityEngine;
//--------------------------------------------------------------------
public class TeamChangePossession : State<BasketTeam>
{
	//--------------------------------------------------------------------
    private static TeamChangePossession m_instance = new TeamChangePossession();
    public static TeamChangePossession instance { get { return m_instance; } }
	
}       

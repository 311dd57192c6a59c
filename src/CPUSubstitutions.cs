/*
 * Chooses CPU substitutions for BasketTeam.you by swapping entries in its descriptor's player
 * array, where slots 0 to 4 are sent as the on-court ids. Each court slot has a fixed pair of
 * bench slots and is checked for illness, then foul-out, then fatigue, so a swap earlier in a pass
 * changes what later checks see. Exceptions are caught and logged, keeping any swaps already made.
 */
using UnityEngine;
using System.Collections.Generic;

//############################################
// SUBSTITUTIONS BY CPU
//############################################
internal class CPUSubstitutions
{
	private static CPUSubstitutions m_instance = new CPUSubstitutions();

	/// <summary>
	/// Ids of players to take off; they are also skipped as fatigue replacements.
	/// </summary>
	public static List<int> illPlayerUniqueID = new List<int>();

	public static CPUSubstitutions instance { get{ return m_instance; } }

	public void CPUSubstitutionManagement()
	{
		try
		{
			int benchOne = -1;
			int benchTwo = -1;
			
			// this test is done initially, when the roster sent to the server does not contain all players in the bench
			// it is done to avoid index linearity messes on the server
			if(BasketTeam.you.descriptor.players.Length < 11)
			{
				// The illness fallback can reach index 10, so fewer than 11 entries changes and
				// sends nothing.
				return;
			}
			
			for(int i = 0; i < 5; ++i)
			{
				// i have to check if all five players in the team failsafe
				switch (i) 
				{
				case 0: benchOne = 5; benchTwo = 6; break;
				case 1: benchOne = 6; benchTwo = 5; break;
				case 2: benchOne = 7; benchTwo = 6; break;
				case 3: benchOne = 8; benchTwo = 9; break;
				case 4: benchOne = 9; benchTwo = 8; break;
				}
				
				MyDebug.Log("Player: " + (BasketTeam.you.descriptor.players[i]) + " fatigue: " + BasketTeam.you.descriptor.players[i].fatige); 
				
				if(illPlayerUniqueID.Contains(BasketTeam.you.descriptor.players[i]. id))
				{
					// If both partners are at the foul limit the slot after the larger one is
					// used, so slot 3 falls back to 10 and slot 0 to 7.
					if(BasketTeam.you.descriptor.players[benchOne].faltas < Stats.numberFaultsPerPlayer)
					{ SwapPlayers(i, benchOne); }
					else if (BasketTeam.you.descriptor.players[benchTwo].faltas < Stats.numberFaultsPerPlayer)
					{ SwapPlayers(i, benchTwo); }
					else 
					{ SwapPlayers(i, Mathf.Max(benchOne, benchTwo) + 1); }
				}
				
				// foul outs have priority
				if(BasketTeam.you.descriptor.players[i].faltas >= Stats.numberFaultsPerPlayer &&  
				   BasketTeam.you.descriptor.players[benchOne].faltas < Stats.numberFaultsPerPlayer)
				{
					// These checks read slot i after any illness swap, so they test the player who
					// just came in.
					SwapPlayers(i, benchOne);
				}
				else if(BasketTeam.you.descriptor.players[i].faltas >= Stats.numberFaultsPerPlayer && 
				        BasketTeam.you.descriptor.players[benchTwo].faltas < Stats.numberFaultsPerPlayer)
				{
					SwapPlayers(i, benchTwo);
				}
				// fatigue
				else if(BasketTeam.you.descriptor.players[i].fatige > 5f)
				{
					// A starter above fatigue 5 is replaced only by a fresher bench player under
					// the foul limit and not ill.
					if (BasketTeam.you.descriptor.players[benchOne].fatige < BasketTeam.you.descriptor.players[i].fatige &&
					    BasketTeam.you.descriptor.players[benchOne].faltas < Stats.numberFaultsPerPlayer &&
					    !illPlayerUniqueID.Contains(BasketTeam.you.descriptor.players[benchOne].id))
					{ 
						SwapPlayers(i, benchOne); 
					}
					else if (BasketTeam.you.descriptor.players[benchTwo].fatige < BasketTeam.you.descriptor.players[i].fatige &&
					         BasketTeam.you.descriptor.players[benchTwo].faltas < Stats.numberFaultsPerPlayer &&
					         !illPlayerUniqueID.Contains(BasketTeam.you.descriptor.players[benchTwo].id))
					{ 
						SwapPlayers(i, benchTwo); 
					}
				}
			}
			
			int[] onCourtIDS = new int[]{BasketTeam.you.descriptor.players[0].id, 
				BasketTeam.you.descriptor.players[1].id, 
				BasketTeam.you.descriptor.players[2].id, 
				BasketTeam.you.descriptor.players[3].id, 
				BasketTeam.you.descriptor.players[4].id};

			CNetwork.getMessage<CMSGMNGEndTimeOut>().sendData (0, 
				onCourtIDS, new int[12] { -1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1 },
			                               new byte[12], true);
		}
		catch (System.Exception e) 
		{ Debug.LogError("ERROR " + e); }
	}

	/// <summary>
	/// Swaps the two array entries in place; neither player descriptor is altered.
	/// </summary>
	private void SwapPlayers(int idxOnCourt, int idxBench)
	{
		teamDescriptor.playerDescriptor tempPlayer = null;
		tempPlayer = BasketTeam.you.descriptor.players[idxOnCourt];
		
		BasketTeam.you.descriptor.players[idxOnCourt] = BasketTeam.you.descriptor.players[idxBench];
		BasketTeam.you.descriptor.players[idxBench] = tempPlayer;
	}
}

/*
 * Builds and queries a grid of rectangular regions over each half of a basketball court, plays
 * crowd and referee sounds, holds free-throw spots, and exposes the court, ball and baskets
 * through static accessors. Awake stores the instance, creates five audio sources and loads sound
 * clips and basket props from streamed asset bundles. Start then fills the region-center and
 * free-throw tables, so those lookups return zero vectors until Start has run. Region IDs from
 * getRegionID do not record the sign of x, so callers pair each ID with a side: 0 for the half
 * with x > 0, 1 for x < 0. Occupancy queries test positions in MatchManager.instance.players
 * against region rectangles, assuming ten players stored five per team by team id.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Awake overwrites the static m_this, so court returns whichever instance woke last.
/// </summary>
public class BasketCourt : MonoBehaviour {
	/// <summary>
	/// Parameterless hook that showTransition calls after the transition has finished and the
	/// volumes are restored.
	/// </summary>
	public delegate void callback();
	/// <summary>
	/// UpdateRegions counts down this many seconds before it rebuilds occupiedRegions.
	/// </summary>
	private const float UPDATE_REGIONS = 1.0f; //Frequency in seconds to update "aloneRegions"

	/// <summary>
	/// Half-extents of the playing area: getRegionID treats |x| &gt; 16.17 or |z| &gt; 8.888 as off
	/// court, and the region grid divides these lengths.
	/// </summary>
	public const float courtSizeX = 16.17f;
	public const float courtSizeZ = 8.888f;
	public const float extendedDelta = 2.2f;
	/// <summary>
	/// Each extended size is the court size plus extendedDelta: 16.17 + 2.2 = 18.37, and 8.888 +
	/// 2.2 = 11.088 for Z.
	/// </summary>
	public const float extendedCourtSizeX = 18.37f;
	public const float extendedCourtSizeZ = 11.088f;

	#region Regions: Private properties
	/// <summary>
	/// Static initializers run in declaration order, so these sizes must stay above the fields
	/// computed from them. Moving m_countRegions above m_amountRegX would read zero and build empty
	/// arrays.
	/// </summary>
	static private float m_maxX = BasketCourt.courtSizeX;
	static private float m_maxZ = BasketCourt.courtSizeZ;
	static private int m_amountRegX = 7;
	static private int m_amountRegZ = 4;
	/// <summary>
	/// The grid has 7 columns along x and 4 rows along z, doubled for the z &gt; 0 and z &lt;= 0
	/// halves, giving 56 IDs per court half. IDs 0..27 lie at z &gt; 0, and the same column and row
	/// at z &lt;= 0 is that ID plus 28.
	/// </summary>
	static private int m_countRegions = m_amountRegX * m_amountRegZ * 2;
	/// <summary>
	/// 16.17 / 14 is about 1.155, so each region spans about 2.31 along x. The z half-size is 8.888
	/// / 8 = 1.111, for a span of 2.222.
	/// </summary>
	static private float m_halfSizeRegX = m_maxX / (2 * m_amountRegX); //Half x size of the regions in x dir
	static private float m_halfSizeRegZ = m_maxZ / (2 * m_amountRegZ); //Half z size of the regions in z dir
	/// <summary>
	/// Holds the centers of the 56 regions on the half with x &gt; 0 (side 0). regions_right holds
	/// the same centers with x negated (side 1). Both arrays stay zero vectors until createRegions
	/// runs.
	/// </summary>
	static private Vector3[] m_regions_left = new Vector3[m_countRegions]; //Left region position list
	static private Vector3[] m_regions_right = new Vector3[m_countRegions]; //Right region position list
	#endregion

	#region Regions per player type: 
	/// <summary>
	/// Each list holds region IDs. Pairs that differ by 28 are the same column and row on the two z
	/// halves; for example, 24 and 52 are column 6, row 0: the column farthest from x = 0 and the
	/// row nearest z = 0.
	/// </summary>
	public static int[] lane = {24,52,20,48}; //left and right
	public static int[] two_pointer_mid = {16,44,21,49,25,53,17,45}; //left and right
	public static int[] two_pointer_long = {12,40,13,41,18,46,26,54,22,50}; //left and right
	public static int[] three_pointer_front = {8,36,9,37}; //left and right
	/// <summary>
	/// Covers columns 2 and 3, rows 0 and 1, on both z halves: 8, 9, 36, 37 and 12, 13, 40, 41.
	/// </summary>
	public static int[] pointguard_regions = {8,36,9,37,12,13,40,41};
	public static int[] pointguard_afterDribbling = {12,13,40,41};
	public static int[] three_pointer_lat = {55,27,23,51,14,42,19,47,15,43}; //left and right
	/// <summary>
	/// Includes -1, the ID getRegionID gives for an off-court position. It also holds columns 0 and
	/// 1 (IDs 0..7 and 28..35), the two columns nearest x = 0.
	/// </summary>
	public static int[] half_court = {-1,0,1,2,3,28,29,30,31,4,5,6,7,32,33,34,35}; //left and right
	public static int[] proximity_penetration = {52,24,48,20,53,49,45,44,16,17,21,25};
	#endregion

	/// <summary>
	/// Shared by all instances and rebuilt in place by checkAloneRegions. Readers see the sorted
	/// result of the last call.
	/// </summary>
	public static List<int>	aloneRegions = new List<int>();//Regions with no one inside or in the neighborhood.
	/// <summary>
	/// Rebuilt in place by both checkOcuppiedRegions and checkDangerousRegions, so it holds the
	/// result of whichever of the two ran last.
	/// </summary>
	public static List<int>	occupiedRegions = new List<int>();

	#region Regions: Public accessors
	/// <summary>
	/// These instance properties wrap the static grid values, so every instance reports the same
	/// numbers.
	/// </summary>
	public int amountRegX {
		get {
			return m_amountRegX;
		}
	}
	public int amountRegZ {
		get {
			return m_amountRegZ;
		}
	}
	/// <summary>
	/// 56 with the current 7 by 4 grid.
	/// </summary>
	public static int _numRegions {
		get {
			return m_countRegions;
		}
	}
	public float halfSizeRegX {
		get {
			return m_halfSizeRegX;
		}
	}
	public float halfSizeRegZ {
		get {
			return m_halfSizeRegZ;
		}
	}
	public static Vector3[] regions_left {
		get {
			return m_regions_left;
		}
	}
	public static Vector3[] regions_right {
		get {
			return m_regions_right;
		}
	}
	#endregion

	#region Regions: Public Methods
	/// <summary>
	/// Fills both center tables. The center of column i lies at x = (2i + 1) times the x half-size,
	/// reached by starting at minus one half-size and adding a full width per step; the z rows work
	/// the same way. For example, ID 9 (i = 2, j = 1) becomes (5.775, 0, 3.333) on side 0 and
	/// (-5.775, 0, 3.333) on side 1. ID 37 is the same with z = -3.333.
	/// </summary>
	public void createRegions () {
		// y stays 0 in every center because only x and z are ever written.
		Vector3 spos = Vector3.zero;
		Vector3 xpos = Vector3.zero;
		spos.x = -m_halfSizeRegX;
		for(int i = 0; i < m_amountRegX; i++) {
			spos.x += (m_maxX / m_amountRegX);
			// Side 1 mirrors side 0 across x = 0.
			xpos.x = -spos.x;
			
			spos.z = -m_halfSizeRegZ;
			// This value is overwritten at the first inner step, before anything is stored.
			xpos.z = m_halfSizeRegZ;;
			for(int j = 0; j < m_amountRegZ; j++) {	
				// The chained assignment gives the side 0 and side 1 centers the same positive z
				// for this row.
				xpos.z = (spos.z += (m_maxZ / m_amountRegZ));
				m_regions_right[i * m_amountRegZ + j] = xpos;
				m_regions_left[i * m_amountRegZ + j] = spos;
				
				//Now for the near side
				Vector3 xxpos = xpos;
				Vector3 spos2 = spos;
				// Copies of the z > 0 centers with z negated give the row's mirror on the z <= 0
				// half, stored 28 IDs further on. spos2.z has to be read before xxpos.z is
				// negated, because xxpos.z still holds the positive z at this point; swapping the
				// two lines would leave spos2 with positive z.
				spos2.z = -xxpos.z;
				xxpos.z = -spos.z;
				m_regions_right[i * m_amountRegZ + j +  m_amountRegX * m_amountRegZ] = xxpos;
				m_regions_left[i * m_amountRegZ + j + m_amountRegX * m_amountRegZ] = spos2;
			}
		}
	}
	
	/// <summary>
	/// Maps a world position to a region ID, ignoring which x half it is on. Column = floor(|x| /
	/// 2.31), row = floor(|z| / 2.222), and ID = row + 4 * column, plus 28 when z &lt;= 0. For
	/// example, (5, 0, 3) gives column 2, row 1, ID 9, and (-5, 0, -3) gives 9 + 28 = 37. Returns
	/// -1 for positions beyond the court half-sizes; y is ignored.
	/// </summary>
	public int getRegionID (Vector3 position) {
		if(Mathf.Abs(position.x) > courtSizeX || Mathf.Abs(position.z) > courtSizeZ) 
			return -1;
		int xpos = Mathf.FloorToInt(Mathf.Abs(position.x) / (2*halfSizeRegX)); //FloorToInt
		int zpos = Mathf.FloorToInt(Mathf.Abs(position.z) / (2*halfSizeRegZ)); //FloorToInt
		// The two branches read amountRegZ and m_amountRegZ, which hold the same value.
		int regionID = (position.z > 0) ? zpos + (xpos * amountRegZ) : zpos + (xpos * m_amountRegZ) + m_countRegions/2;
		return regionID;
	}
	
	/// <summary>
	/// _side 0 reads the x &gt; 0 table and any other value reads the x &lt; 0 table. _numReg must
	/// be 0..55, so callers have to filter out the -1 from getRegionID first.
	/// </summary>
	public Vector3 getRegionCenter (int _numReg, int _side) {
		if(_side == 0)
			return regions_left[_numReg];
		return regions_right[_numReg];
	}
	
	/// <summary>
	/// Adds a random offset of at most one half-size each way in x and z to the region's center and
	/// fixes y at 0.
	/// </summary>
	public Vector3 getRandomPointInsideRegion (int _numReg, int _side) {
		Vector3 direction = Vector3.zero;
		if(_side == 0) {
			direction = new Vector3(regions_left[_numReg].x + Utils.RandomRangeFloat(-halfSizeRegX, halfSizeRegX),0,regions_left[_numReg].z + Utils.RandomRangeFloat(-halfSizeRegZ, halfSizeRegZ));
		} else {
			direction = new Vector3(regions_right[_numReg].x + Utils.RandomRangeFloat(-halfSizeRegX, halfSizeRegX),0,regions_right[_numReg].z + Utils.RandomRangeFloat(-halfSizeRegZ, halfSizeRegZ));
		}
		return direction;
	}
	
	/// <summary>
	/// Steps one row along z within the same column. On side 1 it moves toward +z: from a z &lt;= 0
	/// row it climbs toward the midline (ID - 1), and from that half's row 0 it crosses to the z
	/// &gt; 0 row 0 (ID - 28). On the z &gt; 0 half it steps outward (ID + 1) and returns -1 at row
	/// 3. Side 0 mirrors this toward -z. For example, on side 1, ID 28 gives 0 and ID 3 gives -1;
	/// on side 0, ID 0 gives 28.
	/// </summary>
	public int getRightNeighbor (int _numReg, int _side) {
		if(_numReg < 0)
			return -1;
		if(_side == 1) {
			if(_numReg >= amountRegX*amountRegZ) {
				return  (((_numReg % amountRegZ) == 0) ? _numReg - (amountRegX*amountRegZ) : _numReg - 1);
			} else {
				return (((_numReg % amountRegZ) == amountRegZ - 1) ? -1 : _numReg + 1);
			}
		} else {
			if(_numReg < amountRegX*amountRegZ) {
				return   (((_numReg % amountRegZ) == 0) ? _numReg + (amountRegX*amountRegZ) : _numReg - 1);
			} else {
				return (((_numReg % amountRegZ) == amountRegZ - 1) ? -1 : _numReg + 1);
			}
		}
	}
	
	/// <summary>
	/// Mirror of getRightNeighbor: side 1 moves toward -z and side 0 toward +z, with the same
	/// crossing at row 0 and the same -1 at row 3. For example, on side 1, ID 0 gives 28; on side
	/// 0, ID 29 gives 28.
	/// </summary>
	public int getLeftNeighbor (int _numReg, int _side) {
		if(_numReg < 0)
			return -1;
		if(_side == 1) {
			if(_numReg < amountRegX*amountRegZ) {
				return (((_numReg % amountRegZ) == 0) ? _numReg + (amountRegX*amountRegZ) : _numReg - 1);
			} else {
				return (((_numReg % amountRegZ) == amountRegZ - 1) ? -1 : _numReg + 1);
			}
		} else {
			if(_numReg >= amountRegX*amountRegZ) {
				return   (((_numReg % amountRegZ) == 0) ? _numReg - (amountRegX*amountRegZ) : _numReg - 1);
			} else {
				return (((_numReg % amountRegZ) == amountRegZ - 1) ? -1 : _numReg + 1);
			}
		}
	}
	
	/// <summary>
	/// Moves one column away from x = 0 (ID + 4) on either z half, so no side is needed. Returns -1
	/// from the last column (IDs 24..27 and 52..55) and passes a -1 input through.
	/// </summary>
	public int getTopNeighbor (int _numReg) {
		if(_numReg < 0)
			return -1;
		if(_numReg >= (amountRegX-1)*amountRegZ && _numReg < amountRegX*amountRegZ)
			return -1;
		if(_numReg >= (2*amountRegX-1)*amountRegZ)
			return -1;
		return _numReg + amountRegZ;
	}
	
	/// <summary>
	/// Moves one column toward x = 0 (ID - 4). Returns -1 from column 0 (IDs 0..3 and 28..31), so
	/// no neighbor lies on the other x half.
	/// </summary>
	public int getBottomNeighbor (int _numReg) {
		if(_numReg < 0)
			return -1;
		if(_numReg >= amountRegX*amountRegZ && _numReg < (amountRegX+1)*amountRegZ)
			return -1;
		if(_numReg < amountRegZ)	
			return -1;
		return _numReg - amountRegZ;
	}
	
	/// <summary>
	/// The diagonal neighbors combine a z step with a column step; a -1 from the first step passes
	/// through getTopNeighbor or getBottomNeighbor unchanged.
	/// </summary>
	public int getTopLeftNeighbor (int _numReg, int _side) {
		return getTopNeighbor(getLeftNeighbor(_numReg, _side));
	}
	
	public int getTopRightNeighbor (int _numReg, int _side) {
		return getTopNeighbor(getRightNeighbor(_numReg, _side));
	}
	
	public int getBottomLeftNeighbor (int _numReg, int _side) {
		return getBottomNeighbor(getLeftNeighbor(_numReg, _side));
	}
	
	public int getBottomRightNeighbor (int _numReg, int _side) {
		return getBottomNeighbor(getRightNeighbor(_numReg, _side));
	}

	/// <summary>
	/// Tests every player against the open rectangle around the region's center, comparing only x
	/// and z. A player exactly on a border counts for neither region. Two-argument calls bind to
	/// this overload rather than the optional-parameter one below, because C# prefers the candidate
	/// that needs no default arguments.
	/// </summary>
	public bool isSomeoneInsideRegion (int _numReg, int _side) {
		Vector3 regionCenter = getRegionCenter(_numReg, _side);
		foreach (BasketPlayer player in MatchManager.instance.players) {
			if(Mathf.Abs(player.position.x - regionCenter.x) < halfSizeRegX) {
				if(Mathf.Abs(player.position.z - regionCenter.z) < halfSizeRegZ) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Uses the player's own region, on the half given by the sign of x, and scans the teammates at
	/// players[id*5 .. id*5+4], e.g. indices 5..9 for team id 1. An off-court player gets true, the
	/// same answer as a crowded region.
	/// </summary>
	public bool isAnyTeamMateInsideMyRegion (BasketPlayer _player) {
		int numReg = getRegionID(_player.position);
		if(numReg < 0)
			return true;
		Vector3 regionCenter = getRegionCenter(numReg, _player.position.x > 0 ? 0 : 1);
		for(int i = 0 + _player.team.id*5; i < 5 + _player.team.id*5; i++) {
			BasketPlayer otherPlayer = MatchManager.instance.players[i];
			if(_player != otherPlayer) {
				if(Mathf.Abs(otherPlayer.position.x - regionCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(otherPlayer.position.z - regionCenter.z) < halfSizeRegZ) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Same test over the other team's five slots, starting at (1 - id) * 5. The player's own team
	/// slots are not scanned, so no self check is needed.
	/// </summary>
	public bool isAnyOpponentInsideMyRegion (BasketPlayer _player) {
		int numReg = getRegionID(_player.position);
		if(numReg < 0)
			return true;
		Vector3 regionCenter = getRegionCenter(numReg, _player.position.x > 0 ? 0 : 1);
		for(int i = 0 + (1 - _player.team.id)*5; i < 5 + (1 - _player.team.id)*5; i++) {
			BasketPlayer otherPlayer = MatchManager.instance.players[i];
			if(Mathf.Abs(otherPlayer.position.x - regionCenter.x) < halfSizeRegX) {
				if(Mathf.Abs(otherPlayer.position.z - regionCenter.z) < halfSizeRegZ) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Variant that skips one given player; with _player null, no entry is skipped.
	/// </summary>
	public bool isSomeoneInsideRegion (int _numReg, int _side, BasketPlayer _player = null) {
		Vector3 regionCenter = getRegionCenter(_numReg, _side);
		foreach (BasketPlayer player in MatchManager.instance.players) {
			if(_player != player) {
				if(Mathf.Abs(player.position.x - regionCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(player.position.z - regionCenter.z) < halfSizeRegZ) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Checks the eight regions around the player's own region, but not the region itself, for any
	/// opponent, and stops at the first hit. The neighbor IDs do not depend on the loop variable,
	/// so they are the same on every pass. Neighbors keep the player's side because no neighbor
	/// step crosses x = 0. Off court returns true.
	/// </summary>
	public bool isAnyOpponentNearMyRegion (BasketPlayer _player) {
		int numReg = getRegionID(_player.position);
		if(numReg < 0)
			return true;
		// Side 0 when x > 0 and side 1 otherwise, so x = 0 counts as side 1.
		int side = _player.position.x > 0 ? 0 : 1;
		for(int i = 0 + (1 - _player.team.id)*5; i < 5 + (1 - _player.team.id)*5; i++) {
			BasketPlayer otherPlayer = MatchManager.instance.players[i];
			Vector3 neighborCenter;
			int right = getRightNeighbor(numReg, side);
			int left = getLeftNeighbor(numReg, side);
			int top = getTopNeighbor(numReg);
			int bottom = getBottomNeighbor(numReg);
			int tl = getTopLeftNeighbor(numReg, side);
			int bl = getBottomLeftNeighbor(numReg, side);
			int tr = getTopRightNeighbor(numReg, side);
			int br = getBottomRightNeighbor(numReg, side);
			if(right >= 0) {
				neighborCenter = getRegionCenter(right, side);
				if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
						return true;
					}
				}
			}
			if(left >= 0) {
				neighborCenter = getRegionCenter(left, side);
				if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
						return true;
					}
				}
			}
			if(top >= 0) {
				neighborCenter = getRegionCenter(top, side);
				if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
						return true;
					}
				}
			}
			if(bottom >= 0) {
				neighborCenter = getRegionCenter(bottom, side);
				if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
						return true;
					}
				}
			}
			if(tl >= 0) {
				neighborCenter = getRegionCenter(tl, side);
				if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
						return true;
					}
				}
			}
			if(tr >= 0) {
				neighborCenter = getRegionCenter(tr, side);
				if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
						return true;
					}
				}
			}
			if(bl >= 0) {
				neighborCenter = getRegionCenter(bl, side);
				if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
						return true;
					}
				}
			}
			if(br >= 0) {
				neighborCenter = getRegionCenter(br, side);
				if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Teammate version of the eight-neighbor test, skipping the player himself.
	/// </summary>
	public bool isAnyTeamMateNearMyRegion (BasketPlayer _player) {
		int numReg = getRegionID(_player.position);
		if(numReg < 0)
			return true;
		int side = _player.position.x > 0 ? 0 : 1;
		for(int i = 0 + _player.team.id*5; i < 5 + _player.team.id*5; i++) {
			BasketPlayer otherPlayer = MatchManager.instance.players[i];
			if(otherPlayer != _player) {
				Vector3 neighborCenter;
				int right = getRightNeighbor(numReg, side);
				int left = getLeftNeighbor(numReg, side);
				int top = getTopNeighbor(numReg);
				int bottom = getBottomNeighbor(numReg);
				int tl = getTopLeftNeighbor(numReg, side);
				int bl = getBottomLeftNeighbor(numReg, side);
				int tr = getTopRightNeighbor(numReg, side);
				int br = getBottomRightNeighbor(numReg, side);
				if(right >= 0) {
					neighborCenter = getRegionCenter(right, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							return true;
						}
					}
				}
				if(left >= 0) {
					neighborCenter = getRegionCenter(left, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							return true;
						}
					}
				}
				if(top >= 0) {
					neighborCenter = getRegionCenter(top, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							return true;
						}
					}
				}
				if(bottom >= 0) {
					neighborCenter = getRegionCenter(bottom, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							return true;
						}
					}
				}
				if(tl >= 0) {
					neighborCenter = getRegionCenter(tl, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							return true;
						}
					}
				}
				if(tr >= 0) {
					neighborCenter = getRegionCenter(tr, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							return true;
						}
					}
				}
				if(bl >= 0) {
					neighborCenter = getRegionCenter(bl, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							return true;
						}
					}
				}
				if(br >= 0) {
					neighborCenter = getRegionCenter(br, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Scans all ten slots of both teams, skipping the player, and returns true as soon as anyone
	/// stands in one of the eight neighbors.
	/// </summary>
	public bool isSomeoneNearMyRegion (BasketPlayer _player) {
		int numReg = getRegionID(_player.position);
		if(numReg < 0)
			return true;
		int side = _player.position.x > 0 ? 0 : 1;
		for(int i = 0; i < 10; i++) {
			BasketPlayer otherPlayer = MatchManager.instance.players[i];
			if(otherPlayer != _player) {
				Vector3 neighborCenter;
				int right = getRightNeighbor(numReg, side);
				int left = getLeftNeighbor(numReg, side);
				int top = getTopNeighbor(numReg);
				int bottom = getBottomNeighbor(numReg);
				int tl = getTopLeftNeighbor(numReg, side);
				int bl = getBottomLeftNeighbor(numReg, side);
				int tr = getTopRightNeighbor(numReg, side);
				int br = getBottomRightNeighbor(numReg, side);
				if(right >= 0) {
					neighborCenter = getRegionCenter(right, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							return true;
						}
					}
				}
				if(left >= 0) {
					neighborCenter = getRegionCenter(left, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							return true;
						}
					}
				}
				if(top >= 0) {
					neighborCenter = getRegionCenter(top, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							return true;
						}
					}
				}
				if(bottom >= 0) {
					neighborCenter = getRegionCenter(bottom, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							return true;
						}
					}
				}
				if(tl >= 0) {
					neighborCenter = getRegionCenter(tl, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							return true;
						}
					}
				}
				if(tr >= 0) {
					neighborCenter = getRegionCenter(tr, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							return true;
						}
					}
				}
				if(bl >= 0) {
					neighborCenter = getRegionCenter(bl, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							return true;
						}
					}
				}
				if(br >= 0) {
					neighborCenter = getRegionCenter(br, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Counts the opponents inside the player's own region. Off court gives 0 here, whereas the
	/// boolean checks give true.
	/// </summary>
	public int getAmmountofOpponentsInMyRegion(BasketPlayer _player) {
		int numReg = getRegionID(_player.position);
		if(numReg < 0)
			return 0;
		int cnt=0;
		Vector3 regionCenter = getRegionCenter(numReg, _player.position.x > 0 ? 0 : 1);
		for(int i = 0 + (1 - _player.team.id)*5; i < 5 +  (1 - _player.team.id)*5; i++) {
			BasketPlayer otherPlayer = MatchManager.instance.players[i];
			if(Mathf.Abs(otherPlayer.position.x - regionCenter.x) < halfSizeRegX) {
				if(Mathf.Abs(otherPlayer.position.z - regionCenter.z) < halfSizeRegZ) {
					cnt++;
				}
			}
		}
		return cnt;
	}
	
	/// <summary>
	/// Counts teammates in the same region, excluding the player, so the result is at most 4.
	/// </summary>
	public int getAmmountofTeamMatesInMyRegion(BasketPlayer _player) {
		int numReg = getRegionID(_player.position);
		if(numReg < 0)
			return 0;
		int cnt = 0;
		Vector3 regionCenter = getRegionCenter(numReg, _player.position.x > 0 ? 0 : 1);
		for(int i = 0 + _player.team.id*5; i < 5 +  _player.team.id*5; i++) {
			BasketPlayer otherPlayer = MatchManager.instance.players[i];
			if(otherPlayer != _player) {
				if(Mathf.Abs(otherPlayer.position.x - regionCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(otherPlayer.position.z - regionCenter.z) < halfSizeRegZ) {
						cnt++;
					}
				}
			}
		}
		return cnt;
	}
	
	/// <summary>
	/// Counts everyone in slots 0..9 except the player, so the result is at most 9.
	/// </summary>
	public int getAmmountofPlayersInMyRegion(BasketPlayer _player) {
		int numReg = getRegionID(_player.position);
		if(numReg < 0)
			return 0;
		int cnt = 0;
		Vector3 regionCenter = getRegionCenter(numReg, _player.position.x > 0 ? 0 : 1);
		for(int i = 0; i < 10; i++) {
			BasketPlayer otherPlayer = MatchManager.instance.players[i];
			if(otherPlayer != _player) {
				if(Mathf.Abs(otherPlayer.position.x - regionCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(otherPlayer.position.z - regionCenter.z) < halfSizeRegZ) {
						cnt++;
					}
				}
			}
		}
		return cnt;
	}
	
	/// <summary>
	/// Adds one for each pairing of another player with a neighbor rectangle that contains him,
	/// across the eight neighbors.
	/// </summary>
	public int getAmmountofPlayerNearMyRegion(BasketPlayer _player) {
		int numReg = getRegionID(_player.position);
		if(numReg < 0)
			return 0;
		int cnt = 0;
		int side = _player.position.x > 0 ? 0 : 1;
		for(int i = 0; i < 10; i++) {
			BasketPlayer otherPlayer = MatchManager.instance.players[i];
			if(otherPlayer != _player) {
				Vector3 neighborCenter;
				int right = getRightNeighbor(numReg, side);
				int left = getLeftNeighbor(numReg, side);
				int top = getTopNeighbor(numReg);
				int bottom = getBottomNeighbor(numReg);
				int tl = getTopLeftNeighbor(numReg, side);
				int bl = getBottomLeftNeighbor(numReg, side);
				int tr = getTopRightNeighbor(numReg, side);
				int br = getBottomRightNeighbor(numReg, side);
				if(right >= 0) {
					neighborCenter = getRegionCenter(right, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							cnt++;
						}
					}
				}
				if(left >= 0) {
					neighborCenter = getRegionCenter(left, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							cnt++;
						}
					}
				}
				if(top >= 0) {
					neighborCenter = getRegionCenter(top, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							cnt++;
						}
					}
				}
				if(bottom >= 0) {
					neighborCenter = getRegionCenter(bottom, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							cnt++;
						}
					}
				}
				if(tl >= 0) {
					neighborCenter = getRegionCenter(tl, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							cnt++;
						}
					}
				}
				if(tr >= 0) {
					neighborCenter = getRegionCenter(tr, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							cnt++;
						}
					}
				}
				if(bl >= 0) {
					neighborCenter = getRegionCenter(bl, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							cnt++;
						}
					}
				}
				if(br >= 0) {
					neighborCenter = getRegionCenter(br, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							cnt++;
						}
					}
				}
			}
		}
		return cnt;
	}
	
	/// <summary>
	/// Same counting as above, limited to the player's teammates.
	/// </summary>
	public int getAmmountofTeamMatesNearMyRegion(BasketPlayer _player) {
		int numReg = getRegionID(_player.position);
		if(numReg < 0)
			return 0;
		int cnt = 0;
		int side = _player.position.x > 0 ? 0 : 1;
		for(int i = 0 + _player.team.id*5; i < 5 +  _player.team.id*5; i++) {
			BasketPlayer otherPlayer = MatchManager.instance.players[i];
			if(otherPlayer != _player) {
				Vector3 neighborCenter;
				int right = getRightNeighbor(numReg, side);
				int left = getLeftNeighbor(numReg, side);
				int top = getTopNeighbor(numReg);
				int bottom = getBottomNeighbor(numReg);
				int tl = getTopLeftNeighbor(numReg, side);
				int bl = getBottomLeftNeighbor(numReg, side);
				int tr = getTopRightNeighbor(numReg, side);
				int br = getBottomRightNeighbor(numReg, side);
				if(right >= 0) {
					neighborCenter = getRegionCenter(right, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							cnt++;
						}
					}
				}
				if(left >= 0) {
					neighborCenter = getRegionCenter(left, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							cnt++;
						}
					}
				}
				if(top >= 0) {
					neighborCenter = getRegionCenter(top, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							cnt++;
						}
					}
				}
				if(bottom >= 0) {
					neighborCenter = getRegionCenter(bottom, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							cnt++;
						}
					}
				}
				if(tl >= 0) {
					neighborCenter = getRegionCenter(tl, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							cnt++;
						}
					}
				}
				if(tr >= 0) {
					neighborCenter = getRegionCenter(tr, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							cnt++;
						}
					}
				}
				if(bl >= 0) {
					neighborCenter = getRegionCenter(bl, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							cnt++;
						}
					}
				}
				if(br >= 0) {
					neighborCenter = getRegionCenter(br, side);
					if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
						if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
							cnt++;
						}
					}
				}
			}
		}
		return cnt;
	}
	
	/// <summary>
	/// Same counting as above, limited to the five opposing slots; off court gives 0.
	/// </summary>
	public int getAmmountofOpponentsNearMyRegion(BasketPlayer _player) {
		int numReg = getRegionID(_player.position);
		if(numReg < 0)
			return 0;
		int cnt = 0;
		int side = _player.position.x > 0 ? 0 : 1;
		for(int i = 0 + (1 - _player.team.id)*5; i < 5 + (1 - _player.team.id)*5; i++) {
			BasketPlayer otherPlayer = MatchManager.instance.players[i];
			Vector3 neighborCenter;
			int right = getRightNeighbor(numReg, side);
			int left = getLeftNeighbor(numReg, side);
			int top = getTopNeighbor(numReg);
			int bottom = getBottomNeighbor(numReg);
			int tl = getTopLeftNeighbor(numReg, side);
			int bl = getBottomLeftNeighbor(numReg, side);
			int tr = getTopRightNeighbor(numReg, side);
			int br = getBottomRightNeighbor(numReg, side);
			if(right >= 0) {
				neighborCenter = getRegionCenter(right, side);
				if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
						cnt++;
					}
				}
			}
			if(left >= 0) {
				neighborCenter = getRegionCenter(left, side);
				if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
						cnt++;
					}
				}
			}
			if(top >= 0) {
				neighborCenter = getRegionCenter(top, side);
				if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
						cnt++;
					}
				}
			}
			if(bottom >= 0) {
				neighborCenter = getRegionCenter(bottom, side);
				if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
						cnt++;
					}
				}
			}
			if(tl >= 0) {
				neighborCenter = getRegionCenter(tl, side);
				if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
						cnt++;
					}
				}
			}
			if(tr >= 0) {
				neighborCenter = getRegionCenter(tr, side);
				if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
						cnt++;
					}
				}
			}
			if(bl >= 0) {
				neighborCenter = getRegionCenter(bl, side);
				if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
						cnt++;
					}
				}
			}
			if(br >= 0) {
				neighborCenter = getRegionCenter(br, side);
				if(Mathf.Abs(otherPlayer.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(otherPlayer.position.z - neighborCenter.z) < halfSizeRegZ) {
						cnt++;
					}
				}
			}
		}
		return cnt;
	}
	
	/// <summary>
	/// Tests every player, with no exclusion, against the eight regions around _numReg on the given
	/// side; the region itself is not tested. A negative _numReg makes every neighbor -1, so the
	/// result is false.
	/// </summary>
	public bool isSomeoneInSecondLevelRegion(int _numReg, int _side) {
		foreach (BasketPlayer player in MatchManager.instance.players) {
			Vector3 neighborCenter;
			int right = getRightNeighbor(_numReg, _side);
			int left = getLeftNeighbor(_numReg, _side);
			int top = getTopNeighbor(_numReg);
			int bottom = getBottomNeighbor(_numReg);
			int tl = getTopLeftNeighbor(_numReg, _side);
			int bl = getBottomLeftNeighbor(_numReg, _side);
			int tr = getTopRightNeighbor(_numReg, _side);
			int br = getBottomRightNeighbor(_numReg, _side);
			if(right >= 0) {
				neighborCenter = getRegionCenter(right, _side);
				if(Mathf.Abs(player.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(player.position.z - neighborCenter.z) < halfSizeRegZ) {
						return true;
					}
				}
			}
			if(left >= 0) {
				neighborCenter = getRegionCenter(left, _side);
				if(Mathf.Abs(player.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(player.position.z - neighborCenter.z) < halfSizeRegZ) {
						return true;
					}
				}
			}
			if(top >= 0) {
				neighborCenter = getRegionCenter(top, _side);
				if(Mathf.Abs(player.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(player.position.z - neighborCenter.z) < halfSizeRegZ) {
						return true;
					}
				}
			}
			if(bottom >= 0) {
				neighborCenter = getRegionCenter(bottom, _side);
				if(Mathf.Abs(player.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(player.position.z - neighborCenter.z) < halfSizeRegZ) {
						return true;
					}
				}
			}
			if(tl >= 0) {
				neighborCenter = getRegionCenter(tl, _side);
				if(Mathf.Abs(player.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(player.position.z - neighborCenter.z) < halfSizeRegZ) {
						return true;
					}
				}
			}
			if(tr >= 0) {
				neighborCenter = getRegionCenter(tr, _side);
				if(Mathf.Abs(player.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(player.position.z - neighborCenter.z) < halfSizeRegZ) {
						return true;
					}
				}
			}
			if(bl >= 0) {
				neighborCenter = getRegionCenter(bl, _side);
				if(Mathf.Abs(player.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(player.position.z - neighborCenter.z) < halfSizeRegZ) {
						return true;
					}
				}
			}
			if(br >= 0) {
				neighborCenter = getRegionCenter(br, _side);
				if(Mathf.Abs(player.position.x - neighborCenter.x) < halfSizeRegX) {
					if(Mathf.Abs(player.position.z - neighborCenter.z) < halfSizeRegZ) {
						return true;
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// A region is alone when no one but _player is inside it and nobody at all is in its eight
	/// neighbors. _player still counts if he stands in a neighbor.
	/// </summary>
	public bool isThisRegionAlone (int _numReg, int _side, BasketPlayer _player = null) {
		return !isSomeoneInsideRegion(_numReg, _side, _player) && !isSomeoneInSecondLevelRegion(_numReg, _side);
	}
	
	
	/// <summary>
	/// Scans IDs 8..27 and 36..55, which are columns 2 to 6 on both z halves, leaving out the two
	/// columns nearest x = 0. IDs are added interleaved (8, 36, 9, 37, ...), so the list is sorted
	/// at the end. The checks use the null-player overload, so every player counts.
	/// </summary>
	public void checkAloneRegions (int _side) {
		aloneRegions.Clear();
		for (int i = 8; i < 28; i++) {
			if(isThisRegionAlone(i, _side))
				aloneRegions.Add(i);
			if(isThisRegionAlone(i + 28, _side))
				aloneRegions.Add(i + 28);
		}
		
		aloneRegions.Sort();
	}
	
	
	/// <summary>
	/// Collects the distinct region IDs of all on-court players and sorts them. IDs do not record
	/// the x half, so two players at mirrored spots on opposite halves produce a single entry.
	/// </summary>
	public void checkOcuppiedRegions (int _side) {
		occupiedRegions.Clear();
		foreach (BasketPlayer player in MatchManager.instance.players) {
			int numReg = getRegionID(player.position);
			if(numReg >= 0 && !occupiedRegions.Exists(item => item == numReg)) {
				occupiedRegions.Add(numReg);
			}
		}
		occupiedRegions.Sort();
	}
	
	
	/// <summary>
	/// Writes into occupiedRegions, the same list checkOcuppiedRegions fills. For each on-court
	/// player it adds the player's region and its eight neighbors, each ID only once. The same
	/// _side is used for every player's neighbors, and print logs a line on each call.
	/// </summary>
	public void checkDangerousRegions (int _side) {
		print ("BasketCourt.Regions::checkDangerousRegions ++++++++");
		occupiedRegions.Clear();
		foreach (BasketPlayer player in MatchManager.instance.players) {
			int numReg = getRegionID(player.position);
			if(numReg >= 0) {
				if(!occupiedRegions.Exists(item => item == numReg)) {
					occupiedRegions.Add(numReg);
				}
				int reg2;
				// A candidate is added only if it passes reg2 > 0 and is not yet listed; Exists
				// with a lambda scans the list linearly.
				reg2 = getTopNeighbor(numReg);
				if(reg2 > 0 && !occupiedRegions.Exists(item => item == reg2))
					occupiedRegions.Add(reg2);
				reg2 = getBottomNeighbor(numReg);
				if(reg2 > 0 && !occupiedRegions.Exists(item => item == reg2))
					occupiedRegions.Add(reg2);
				reg2 = getRightNeighbor(numReg, _side);
				if(reg2 > 0 && !occupiedRegions.Exists(item => item == reg2))
					occupiedRegions.Add(reg2);
				reg2 = getLeftNeighbor(numReg, _side);
				if(reg2 > 0 && !occupiedRegions.Exists(item => item == reg2))
					occupiedRegions.Add(reg2);
				reg2 = getTopLeftNeighbor(numReg, _side);
				if(reg2 > 0 && !occupiedRegions.Exists(item => item == reg2))
					occupiedRegions.Add(reg2);
				reg2 =getTopRightNeighbor(numReg, _side);
				if(reg2 > 0 && !occupiedRegions.Exists(item => item == reg2))
					occupiedRegions.Add(reg2);
				reg2 = getBottomLeftNeighbor(numReg, _side);
				if(reg2 > 0 && !occupiedRegions.Exists(item => item == reg2))
					occupiedRegions.Add(reg2);
				reg2 = getBottomRightNeighbor(numReg, _side);
				if(reg2 > 0 && !occupiedRegions.Exists(item => item == reg2))
					occupiedRegions.Add(reg2);
			}
		}
		occupiedRegions.Sort();
	}
	
	#endregion
	
	//Update every UPDATE_REGIONS seconds
	private float updateTime = UPDATE_REGIONS;
	/// <summary>
	/// Counts down by frame time. Once the timer is below zero and an attacking team is set, it
	/// rebuilds occupiedRegions for the side opposite that team's side. It then resets to the full
	/// period instead of carrying the overshoot, so each interval runs slightly past
	/// UPDATE_REGIONS.
	/// </summary>
	private void UpdateRegions () {
		updateTime -= Time.deltaTime;
		if(updateTime < 0) {
			if(MatchManager.instance.attackingTeam != null) {
				checkOcuppiedRegions(1 - MatchManager.instance.attackingTeam.side);
			}
			updateTime = UPDATE_REGIONS;
		}
	}

	#region Free throw:
	/// <summary>
	/// The shooter spots stay zero vectors until createFreeThrowPositions runs.
	/// </summary>
	static Vector3 m_free_throw_shooter_position_left;
	static Vector3 m_free_throw_shooter_position_right;
		
	/// <summary>
	/// These accessors expose the static arrays themselves, so a caller writing into an element
	/// changes the stored spot.
	/// </summary>
	public static Vector3[] free_throw_defense_position_left {
		get {
			return m_free_throw_defense_position_left;
		}
	}
	public static Vector3[] free_throw_defense_position_right {
		get {
			return m_free_throw_defense_position_right;
		}
	}
	
	
	public static Vector3[] free_throw_attack_position_left {
		get {
			return m_free_throw_attack_positions_left;
		}
	}
	public static Vector3[] free_throw_attack_position_right {
		get {
			return m_free_throw_attack_positions_right;
		}
	}
	
	public static Vector3 free_throw_shooter_position_left {
		get {
			return m_free_throw_shooter_position_left;
		}
	}
	
	public static Vector3 free_throw_shooter_position_right {
		get {
			return m_free_throw_shooter_position_right;
		}
	}
	/// <summary>
	/// The setters move no spot on their own; the spot arrays are rebuilt from these values only
	/// when createFreeThrowPositions runs again.
	/// </summary>
	public static float X_Shooter_free_throw {
		set {
			m_X_Shooter_free_throw = value;
		}
		get {
			return m_X_Shooter_free_throw;
		}
	}
	
	public static float X1_free_throw {
		set {
			m_X1_free_throw = value;
		}
		get {
			return m_X1_free_throw;
		}
	}
	
	public static float X2_free_throw {
		set {
			m_X2_free_throw = value;
		}
		get {
			return m_X2_free_throw;
		}
	}
	
	public static float X3_free_throw {
		set {
			m_X3_free_throw = value;
		}
		get {
			return m_X3_free_throw;
		}
	}
	
	public static float Z_free_throw {
		set {
			m_Z_free_throw = value;
		}
		get {
			return m_Z_free_throw;
		}
	}
	
	/// <summary>
	/// Three defender spots and two attacker spots per side, matched by index with
	/// getDefenseFreeThrowPosition and getAttackFreeThrowPosition.
	/// </summary>
	private static Vector3[] m_free_throw_defense_position_left = new Vector3[3];
	private static Vector3[] m_free_throw_defense_position_right = new Vector3[3];
	private static Vector3[] m_free_throw_attack_positions_left = new Vector3[2];
	private static Vector3[] m_free_throw_attack_positions_right = new Vector3[2];
	
	/// <summary>
	/// Distances along x from the center line, plus the z offset, used to lay out the spots.
	/// </summary>
	private static float m_X1_free_throw = 11.0f;
	private static float m_X2_free_throw = 12.750f;
	private static float m_X3_free_throw = 14.750f;
	private static float m_Z_free_throw = 3.450f;
	private static float m_X_Shooter_free_throw = 8.9f;
	
	/// <summary>
	/// Side 0 spots have positive x; side 1 has the same spots with x negated, matching the region
	/// side convention. With the defaults, side 0 gets the shooter at (8.9, 0, 0), defenders at
	/// (14.75, 0, 3.45), (14.75, 0, -3.45) and (11.0, 0, 3.45), and attackers at (12.75, 0, 3.45)
	/// and (12.75, 0, -3.45).
	/// </summary>
	public void createFreeThrowPositions () { 
		m_free_throw_shooter_position_left = new Vector3(X_Shooter_free_throw, 0, 0);
		m_free_throw_shooter_position_right = new Vector3(-X_Shooter_free_throw, 0, 0);
		
		m_free_throw_defense_position_left[0] = new Vector3(X3_free_throw, 0, Z_free_throw);
		m_free_throw_defense_position_left[1] = new Vector3(X3_free_throw, 0, -Z_free_throw);
		m_free_throw_defense_position_left[2] = new Vector3(X1_free_throw, 0, Z_free_throw);
		
		m_free_throw_defense_position_right[0] = new Vector3(-X3_free_throw, 0, Z_free_throw);
		m_free_throw_defense_position_right[1] = new Vector3(-X3_free_throw, 0, -Z_free_throw);
		m_free_throw_defense_position_right[2] = new Vector3(-X1_free_throw, 0, Z_free_throw);
		
		m_free_throw_attack_positions_left[0] = new Vector3(X2_free_throw, 0, Z_free_throw);
		m_free_throw_attack_positions_left[1] = new Vector3(X2_free_throw, 0, -Z_free_throw);
		
		m_free_throw_attack_positions_right[0] = new Vector3(-X2_free_throw, 0, Z_free_throw);
		m_free_throw_attack_positions_right[1] = new Vector3(-X2_free_throw, 0, -Z_free_throw);
	}
	
	/// <summary>
	/// _numPos must be 0..2. Side 0 reads the x &gt; 0 set and any other value reads the x &lt; 0
	/// set.
	/// </summary>
	public Vector3 getDefenseFreeThrowPosition(int _numPos, int _side) {
		if(_side == 0)
			return free_throw_defense_position_left[_numPos];
		return free_throw_defense_position_right[_numPos];
	}
	
	/// <summary>
	/// _numPos must be 0 or 1, with the same side rule as above.
	/// </summary>
	public Vector3 getAttackFreeThrowPosition(int _numPos, int _side) {
		if(_side == 0)
			return free_throw_attack_position_left[_numPos];
		return free_throw_attack_position_right[_numPos];
	}
	
	/// <summary>
	/// Side 0 gives (X_Shooter_free_throw, 0, 0) and side 1 its mirror, as of the last
	/// createFreeThrowPositions call.
	/// </summary>
	public Vector3 getFreeThrowShooterPos(int _side) {
		if(_side == 0)
			return free_throw_shooter_position_left;
		return free_throw_shooter_position_right;
	}
	
	#endregion
	
	/***************************************************/
	// SoundManager
	/***************************************************/
	private AudioSource[] m_audioSource = new AudioSource[5];
	/// <summary>
	/// Five miss clips that PlayFallo plays in rotation.
	/// </summary>
	private AudioClip[] m_fallos = new AudioClip[5];
	/// <summary>
	/// Clips addressed by fixed index: loadSounds fills slots by name, and the play methods pick
	/// them by the same numbers, e.g. 10 for the horn and 13 for the transition sound.
	/// </summary>
	private AudioClip[] m_effects = new AudioClip[16];
	
	/// <summary>
	/// Index of the next miss clip, cycling through 0..4.
	/// </summary>
	private int m_fallo = 0;
	/// <summary>
	/// Type of the active crowd event, or 0 when none. Only types 1 and 4 set it, and only endEvent
	/// for type 1 clears it.
	/// </summary>
	private int m_onEvent = 0;
	/// <summary>
	/// Real time, in seconds since startup, at which UpdateSounds fires the next timed crowd event.
	/// </summary>
	private float m_nextEvent;
	private bool m_useTimeEvents = false;
	
	/// <summary>
	/// Sets sources 0..3 to the SFX volume from Stats. lowVolumes ducks them to a quarter (0.8
	/// becomes 0.2), and showTransition brings them back through this method when it finishes.
	/// </summary>
	public void loudVolumes(){
		m_audioSource[0].volume = Stats.sfxVolumen;
		m_audioSource[1].volume = Stats.sfxVolumen;
		m_audioSource[2].volume = Stats.sfxVolumen;
		m_audioSource[3].volume = Stats.sfxVolumen;
	}
	
	public void lowVolumes(){
		m_audioSource[0].volume = Stats.sfxVolumen * 0.25f;
		m_audioSource[1].volume = Stats.sfxVolumen * 0.25f;
		m_audioSource[2].volume = Stats.sfxVolumen * 0.25f;
		m_audioSource[3].volume = Stats.sfxVolumen * 0.25f;
	}
	
	/// <summary>
	/// Plays the next miss clip on source 3, cutting off whatever that source was playing, and
	/// advances the rotation 0, 1, 2, 3, 4, 0.
	/// </summary>
	public void PlayFallo()
	{
		m_audioSource[3].clip = m_fallos[m_fallo];
		m_fallo = (m_fallo+1)%5;
		m_audioSource[3].Play();
	}
	
	/// <summary>
	/// Ends any running event first. Types 1 and 4 start a crowd animation and a clip on source 3
	/// and are tracked in m_onEvent. Type 2 plays one of two clips on source 1 without tracking,
	/// and type 3 plays a miss. Every type, even an unknown one, pushes the next timed event 10 to
	/// 20 seconds away.
	/// </summary>
	public void playEvent(int _type)
	{
		if(m_onEvent != 0)
		{
			endEvent(m_onEvent);
		}
		switch(_type)
		{
		case(1):
			m_onEvent = _type;
			transform.Find("Publico").animation.Play("exaltacion");
			m_audioSource[3].clip = m_effects[6];
			m_audioSource[3].Play();
			break;
		case(2):
			// Random.value lies in 0..1, so about three in four type 2 events use clip 8 and the
			// rest clip 12.
			if (Random.value < 0.75f)
				m_audioSource[1].clip = m_effects[8];
			else
				m_audioSource[1].clip = m_effects[12];
			m_audioSource[1].Play();
			break;
		case(3):
			PlayFallo();
			break;
		case(4):
			m_onEvent = _type;
			transform.Find("Publico").animation.Play("animando");
			m_audioSource[3].clip = m_effects[5];
			m_audioSource[3].Play();
			break;
		default: break;
		}		
		// 10~20 seconds
		m_nextEvent = Time.realtimeSinceStartup + 10 + Random.value*10;
	}
	
	/// <summary>
	/// Runs every frame from Update. A tracked event ends once source 3 falls silent, and a timed
	/// event fires once real time passes m_nextEvent, but only while useTimeEvents is on. Real time
	/// is used, so Time.timeScale does not stretch the schedule.
	/// </summary>
	private void UpdateSounds()
	{
		if (m_onEvent != 0 && !m_audioSource[3].isPlaying)
		{
			endEvent(m_onEvent);
		}
		if(useTimeEvents && (Time.realtimeSinceStartup > m_nextEvent))
		{
			timeEvent();
		}
	}
	
	/// <summary>
	/// Plays a type 2 event with chance 0.9. The 12 to 17 second delay set next replaces the 10 to
	/// 20 second delay that playEvent has just set.
	/// </summary>
	private void timeEvent()
	{
		if(Random.value < 0.9f)
			playEvent(2);
		// 12~17 seconds
		m_nextEvent = Time.realtimeSinceStartup + 12 + Random.value*5;
	}
	
	/// <summary>
	/// Only type 1 has an ending: it clears m_onEvent and returns the crowd to the 'animando'
	/// animation. For other types nothing changes and m_onEvent stays set.
	/// </summary>
	private void endEvent(int _type)
	{
		if(_type==1)
		{
			m_onEvent = 0;
			transform.Find("Publico").animation.Play("animando");
		}
	}
	
	/// <summary>
	/// Turns on timed crowd events and loops clip 1 on source 0.
	/// </summary>
	public void playEnvironment()
	{
		useTimeEvents = true;
		m_audioSource[0].clip = m_effects[1];
		m_audioSource[0].loop = true;
		m_audioSource[0].Play();
	}

	/// <summary>
	/// Turns timed events off and plays clip 15 once on source 0, which replaces the looping clip
	/// there.
	/// </summary>
	public void playChestBall()
	{
		useTimeEvents = false;
		m_audioSource[0].clip = m_effects[15];
		m_audioSource[0].loop = false;
		m_audioSource[0].Play();
	}
	
	/// <summary>
	/// Must run before any play or volume call, because it creates the five sources that every
	/// other sound method indexes. Each source gets a minDistance of 20 and a maxDistance of 40,
	/// and loudVolumes is called only after the sources exist. Clips come by name from the 'Sounds'
	/// bundle; a name that is not found leaves its slot null.
	/// </summary>
	private void loadSounds()
	{
		useTimeEvents = false;
		
		for(int i=0;i<5;++i)
		{
			m_audioSource[i] = gameObject.AddComponent<AudioSource>();
			m_audioSource[i].minDistance = 20;
			m_audioSource[i].maxDistance = 40;
		}
		
		loudVolumes();
		
		AssetBundle soundBundle = StreamingDaemon.getPackFile ("Sounds");
		
		m_effects[1] = soundBundle.Load("Ambiente") as AudioClip;
		m_effects[3] = soundBundle.Load("Abucheo1") as AudioClip;
		m_effects[4] = soundBundle.Load("Abucheo2") as AudioClip;
		m_effects[5] = soundBundle.Load("Aplauso1") as AudioClip;
		m_effects[6] = soundBundle.Load("Aplauso2") as AudioClip;
		m_effects[7] = soundBundle.Load("AplausoFin") as AudioClip;
		m_effects[8] = soundBundle.Load("Obacion1") as AudioClip;
		m_effects[9] = soundBundle.Load("ref_whistle") as AudioClip ;
		m_effects[10] = soundBundle.Load("horn") as AudioClip ;
		m_effects[11] = soundBundle.Load("buzzer") as AudioClip ;
		m_effects[12] = soundBundle.Load("Obacion2") as AudioClip ;
		m_effects[13] = soundBundle.Load("Cortinilla") as AudioClip ;
		m_effects[14] = soundBundle.Load("Beep") as AudioClip ;
		m_effects[15] = soundBundle.Load ("ChestBall02") as AudioClip ;
		
		m_fallos[0] = soundBundle.Load("Fallo1") as AudioClip;
		m_fallos[1] = soundBundle.Load("Fallo2") as AudioClip;
		m_fallos[2] = soundBundle.Load("Fallo3") as AudioClip;
		m_fallos[3] = soundBundle.Load("Fallo4") as AudioClip;
		m_fallos[4] = soundBundle.Load("Fallo5") as AudioClip;
	}
	
	/// <summary>
	/// Turning it on schedules the first timed event 10 to 20 seconds ahead. Turning it off only
	/// stops UpdateSounds from firing new ones.
	/// </summary>
	public bool useTimeEvents {
		get {
			return m_useTimeEvents;
		}
		set {
			m_useTimeEvents = value;
			if(value)
				m_nextEvent = Time.realtimeSinceStartup + 10 + Random.value*10;
		}
	}

	/// <summary>
	/// horn, buzzer, beep and silbato all use source 2, so each one cuts off the one before.
	/// </summary>
	public void horn(){
		m_audioSource[2].clip = m_effects[10];
		m_audioSource[2].Play();
	}

	public void buzzer(){
		m_audioSource[2].clip = m_effects[11];
		m_audioSource[2].Play();
	}
	
	public void beep(){
		m_audioSource[2].clip = m_effects[14];
		m_audioSource[2].Play();
	}
	
	public void silbato(){
		m_audioSource[2].clip = m_effects[9];
		m_audioSource[2].Play();
	}
	/***************************************************/
	
	
	
	
	#region Static accessors:
	static BasketCourt m_this;
	static BasketBall m_ball;
	static Basket m_leftBasket;
	static Basket m_rightBasket;
	/// <summary>
	/// Set in Awake, so it is null before any court has woken.
	/// </summary>
	public static BasketCourt court {
		get {
			return m_this;
		}
	}
	/// <summary>
	/// Nothing in this class assigns the ball; it holds whatever a caller last set.
	/// </summary>
	public static BasketBall ball {
		get{
			return m_ball;
		}
		set{
			m_ball = value;
		}
	}
	/// <summary>
	/// Both baskets are filled by loadProps during Awake.
	/// </summary>
	public static Basket leftBasket {
		get 
		{
			return m_leftBasket;
		}
	}
	public static Basket rightBasket {
		get 
		{
			return m_rightBasket;
		}
	}
	#endregion
	
	/// <summary>
	/// Stores the static instance, then creates the audio sources and clips and the two baskets,
	/// and renames the GameObject to 'BasketCourt'. Awake runs before Start, so the sounds are
	/// ready before the region tables are built.
	/// </summary>
	void Awake() {
		m_this = this;
		loadSounds();
		loadProps();
		name = "BasketCourt";
	}
	void Start () {
		// In multiplayer games, places two flat colored markers at the local team's attack basket:
		// a blue disc 4.5 across and a red 1 by 6 strip offset 0.75 along the negated team
		// direction. Their colliders are disabled so they take no part in physics.
		if(Stats.gameMode == Constants.GameMode.MULTIPLAYER_GAME) {	
			GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			go.collider.enabled = false;
			go.transform.position = BasketTeam.me.attackBasket.position2D;
			go.transform.localScale = new Vector3(4.50f, 0.1f, 4.50f);
			go.renderer.material = new Material(Shader.Find("Diffuse"));
			go.renderer.material.color = Color.blue;
			GameObject go2 = GameObject.CreatePrimitive(PrimitiveType.Cube);
			go2.collider.enabled = false;
			go2.transform.position = BasketTeam.me.attackBasket.position2D + new Vector3(0.75f, 0.0f, 0.0f) * -BasketTeam.me.direction;
			go2.transform.localScale = new Vector3(1.00f, 0.1f,6.00f);
			go2.renderer.material = new Material(Shader.Find("Diffuse"));
			go2.renderer.material.color = Color.red;
		}
		// The region and free-throw tables are filled here, not in Awake, so other objects' Awake
		// must not query them.
		createRegions();
		createFreeThrowPositions();
	}
	/// <summary>
	/// Drives the static TimeManager and ControlPlay every frame, then the crowd sound timing.
	/// </summary>
	void Update () {
		TimeManager.Updater();
		ControlPlay.Update();
		UpdateSounds();
	}
	
	/// <summary>
	/// Loads one basket prefab from the 'Props' bundle and spawns it twice, at the DummyBlue and
	/// DummyRed children, as the left and right baskets.
	/// </summary>
	public void loadProps () {		
		AssetBundle ab = StreamingDaemon.getPackFile ("Props");
		GameObject go = ab.Load("Canasta2", typeof(GameObject)) as GameObject;
		m_leftBasket = Basket.Create(go, transform.Find("DummyBlue"), "leftBasket");
		m_rightBasket = Basket.Create(go, transform.Find("DummyRed"), "rightBasket");
	}
	
	/// <summary>
	/// Destroys the team circles and both baskets immediately when the court goes away; each one is
	/// null-checked first, so absent ones are skipped.
	/// </summary>
	public void OnDestroy () {
		if(BasketTeam.me != null && BasketTeam.me.circle != null) {
			DestroyImmediate(BasketTeam.me.circle);
		}
		if(BasketTeam.you != null && BasketTeam.you.circle != null) {
			DestroyImmediate(BasketTeam.you.circle);
		}
		if(m_leftBasket != null) {
			DestroyImmediate(m_leftBasket.gameObject);
		}
		if(m_rightBasket != null) {
			DestroyImmediate(m_rightBasket.gameObject);
		}
	}
	
	/// <summary>
	/// Write-only. Shows or hides every mesh under the Dummy_Switch child of both the 'Publico' and
	/// 'Estadio' objects, skipping either one if missing. GetComponentsInChildren without arguments
	/// skips inactive objects, so their renderers keep their state.
	/// </summary>
	public bool switchObjects{
		set{
			Transform dummy = transform.Find("Publico/Dummy_Switch");
			if(dummy!=null)
			{
				MeshRenderer[] meshRenderers= dummy.GetComponentsInChildren<MeshRenderer>();
				foreach(MeshRenderer mesh in meshRenderers)
				{
					mesh.enabled = value;
				}
			}
			dummy = transform.Find("Estadio/Dummy_Switch");
			if(dummy!=null)
			{
				MeshRenderer[] meshRenderers= dummy.GetComponentsInChildren<MeshRenderer>();
				foreach(MeshRenderer mesh in meshRenderers)
				{
					mesh.enabled = value;
				}
			}
		}
	}
	
	/// <summary>
	/// Loads the bundle named 'Cortinilla' plus _cnt ('Cortinilla1' by default) and instantiates
	/// its main asset. Sources 0..3 are ducked to a quarter, except source 2, which goes back to
	/// full volume to play clip 13. Max2Camera.callback is then replaced with a hook that restores
	/// the volumes and calls _callback. If the bundle is not found, nothing happens and _callback
	/// is never called.
	/// </summary>
	public void showTransition(int _cnt = 1, callback _callback = null) {
		AssetBundle cortinillaBundle = StreamingDaemon.getPackFile ("Cortinilla" + _cnt);
		if(cortinillaBundle!=null)
		{
			Instantiate(cortinillaBundle.mainAsset);
			
			lowVolumes();
			m_audioSource[2].clip = m_effects[13];
			// This line must follow lowVolumes, which also lowered source 2.
			m_audioSource[2].volume = Stats.sfxVolumen;
			m_audioSource[2].Play();

			// The anonymous method captures _callback, so the caller's hook runs whenever
			// Max2Camera invokes this callback.
			Max2Camera.callback = delegate {
				loudVolumes();
				if(_callback != null)
					_callback();
			};
		}
	}
	
	/// <summary>
	/// Swaps the main texture of the child 'Estadio/' + _linesOrg for the texture named _newLines
	/// in the 'Stadium1' bundle; nothing changes if either one is missing.
	/// </summary>
	public void ChangeTextureLines (string _linesOrg, string _newLines) {
		Transform lines = transform.Find("Estadio/"+_linesOrg);
		if(lines != null) {
			Texture2D newTex = StreamingDaemon.getPackFile("Stadium1").Load(_newLines, typeof(Texture2D)) as Texture2D;
			if(newTex != null) {
				lines.renderer.material.mainTexture = newTex;
			}
		}
	}
	
	/// <summary>
	/// Tints the material of the named 'Estadio' child; a missing child is ignored.
	/// </summary>
	public void ChangeColorTextureLines (string _linesOrg, Color _color) {
		Transform lines = transform.Find("Estadio/"+_linesOrg);
		if(lines != null) {
			lines.renderer.material.color = _color;
		}
	}
	
	/// <summary>
	/// Replaces the main texture on every material of 'Estadio/#vinilos' whose name contains
	/// 'vinilo_central'. Matching with Contains instead of equality still works after Unity appends
	/// ' (Instance)' to per-renderer material copies.
	/// </summary>
	public void chageLogo (Texture _logo) {
		Transform lines = transform.Find("Estadio/#vinilos");
		if(lines != null) {
			Material[] mats = lines.renderer.materials;
			foreach(Material mat in mats) {
				if(mat.name.Contains("vinilo_central")) {
					mat.mainTexture = _logo;
				}
			}
		}
		
	}

	public void OnDrawGizmos() {

	}
}

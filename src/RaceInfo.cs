/*
 * Per-player scoring record: hull and crystal points are divided by the game type's divisors with
 * integer division, so 7 hull gives 3, 9 crystal gives 2, and with 1 reputation the total is 6.
 */
using UnityEngine;

public class RaceInfo
{
	public int	hullPts;
	public int	crystalPts;
	public int	repPts;
	public bool	winner;
	
	public int HullVicPts {
		get { return hullPts/RaceForTheThrone.hullVicPtDivisor; }
	}
	public int CrystalVicPts {
		get { return crystalPts/RaceForTheThrone.crystalVicPtDivisor; }
	}
	
	public int TotalVicPts {
		get { 
			Debug.Log("Player has "+HullVicPts+"/"+hullPts+" hull, "+CrystalVicPts+"/"+crystalPts+" crystal, and "+repPts);
			return HullVicPts + CrystalVicPts + repPts; 
		}
	}
}

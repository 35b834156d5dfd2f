/*
 * Shows a localised rank caption followed by the player's place.
 */
using UnityEngine;

public class PlayerRankView : MonoBehaviour {

	public UILabel m_rank;
	
	public void SetRank( int rank ){

		string rankStr = GlobalStrings.Instance.DictOfStrings["mp-lobby-rank"][0];
		string place = "-";
		
		// Zero or negative ranks show "-", so rank 12 reads ": #12" after the caption and rank 0
		// reads ": -".
		if( rank > 0 )
			place = "#" + rank;
		
		m_rank.text = rankStr + ": " + place;
	}
}

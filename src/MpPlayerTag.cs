/*
 * Write-only properties push a player's picture and name into the tag's texture and label.
 */
using UnityEngine;

public class MpPlayerTag : MonoBehaviour {

	public UITexture m_playerPicture;
	public UILabel m_playerName;
	
	public Texture2D PlayerPicture {
		set {
			m_playerPicture.mainTexture = value;
		}
	}
	
	public string PlayerName {
		set {
			m_playerName.text = value;
		}
	}
}

/*
 * Pushes a picture and a name into NGUI widgets through write-only setters and exposes the
 * tier-rating and rank sub-views, so the lobby view can call their setters directly.
 */
using UnityEngine;

public class MultiplayerPlayerView : MonoBehaviour
{
    public UITexture m_picture = null;
    public UILabel m_name = null;
    public TierRatingView m_tierRating = null;
    public PlayerRankView m_playerRank = null;

    public Texture2D Picture
    {
        set
        {
            this.m_picture.mainTexture = value;
        }
    }
    
    public string Name
    {
        set
        {
            this.m_name.text = value;
        }
    }

    public TierRatingView TierRating
    {
        get
        {
            return this.m_tierRating;
        }
    }
    
    public PlayerRankView PlayerRank
    {
        get
        {
            return this.m_playerRank;
        }
    }
}

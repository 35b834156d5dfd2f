/*
 * One leaderboard row: LazyInit finds the photo, labels, animal sprite and highlight, stretches
 * the row to its parent's width and puts it on the parent's layer, and SetPlayer then fills these
 * from a LeaderboardsPlayer.
 */
using UnityEngine;

public class LeaderboardsRow : MonoBehaviour
{
    public string PlayerId { get; private set; }

    /// <summary>
    /// Requires LazyInit to have run, since m_photo is assigned there.
    /// </summary>
    public Texture2D Photo 
    {
        set { m_photo.mainTexture = value; }
    }

    UITexture m_photo;
    UILabel m_placeLabel;
    UILabel m_nameLabel;
    UILabel m_scoreLabel;
    GameObject m_highlight;
    UISprite m_animal;

    bool m_wasInitted = false;

    public void SetPlayer(LeaderboardsPlayer player, bool highlighted = false)
    {
        LazyInit();

        PlayerId = player.PlayerId;

        // A null photo keeps whatever texture the row already shows; a late picture comes in
        // through Photo.
        if (player.Photo != null)
        {
            m_photo.mainTexture = player.Photo;
        }
        
        m_placeLabel.text = player.Place.ToString();
        m_nameLabel.text = player.Name.ToString();
        m_scoreLabel.text = player.Score.ToString();
        m_animal.spriteName = player.Animal;

        UISpriteData atlas_sprite = m_animal.GetAtlasSprite();
        // Keeps the sprite's aspect ratio at the widget's height; a 120 by 60 sprite at height 40
        // gets width 80.
        m_animal.width = (int)((float)atlas_sprite.width * (float)m_animal.height / atlas_sprite.height);

        if (highlighted)
        {
            m_highlight.SetActive(true);
        }
    }

    void Start()
    {
        LazyInit();
    }
    
    void SetAnchors()
    {
        UIWidget widget = GetComponent<UIWidget>();

        widget.leftAnchor.target = transform.parent;
        widget.rightAnchor.target = transform.parent;

        widget.UpdateAnchors();
    }

    /// <summary>
    /// Needs a parent transform, since the anchors and layer are taken from it.
    /// </summary>
    void LazyInit()
    {
        if (!m_wasInitted)
        {
            m_photo = transform.Find("LeftAlign/PhotoContainer/Photo").GetComponent<UITexture>();
            m_placeLabel = transform.Find("LeftAlign/Place").GetComponent<UILabel>();
            m_nameLabel = transform.Find("LeftAlign/Name").GetComponent<UILabel>();
            m_scoreLabel = transform.Find("RightAlign/Score").GetComponent<UILabel>();
            m_animal = transform.Find("RightAlign/Animal").GetComponent<UISprite>();
            m_highlight = transform.Find("Highlight").gameObject;
            m_highlight.SetActive(false);
            SetAnchors();
            NGUITools.SetLayer(gameObject, transform.parent.gameObject.layer);
            m_wasInitted = true;
        }
    }
}

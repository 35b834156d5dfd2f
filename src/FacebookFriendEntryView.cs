/*
 * Displays one selectable friend row: a name label, a picture that stays hidden behind a loading
 * sprite until a texture arrives, and a check sprite. A click from the attached ButtonBehavior
 * flips the checked state and then reports the new state, together with Tag, through Clicked.
 */
using UnityEngine;
using System;

public class FacebookFriendEntryView : MonoBehaviour {

    public UISprite m_checkSprite;
    public UISprite m_loadingSprite;
    public UITexture m_pictureTexture;
    public UILabel m_nameLabel;

    private ButtonBehavior m_buttonBehavior;
    private bool m_checked;

    private bool m_isLoading;

    public string Tag
    {
        get;
        set;
    }

    public string Name
    {
        get
        {
            return m_nameLabel.text;
        }
        set
        {
            m_nameLabel.text = value;
        }
    }

    /// <summary>
    /// Write-only. Setting a texture ends the loading display, and the null checks let a row that
    /// has no loading sprite or picture still accept the texture.
    /// </summary>
    public Texture Picture
    {
        set
        {
            if (m_loadingSprite != null)
                m_loadingSprite.gameObject.SetActive(false);

            if (m_pictureTexture != null)
            {
                m_pictureTexture.gameObject.SetActive(true);
                m_pictureTexture.mainTexture = value;
            }
        }
    }

    public bool IsLoading
    {
        get
        {
            return m_isLoading;
        }
        set
        {
            m_isLoading = value;

            if (m_isLoading)
            {
                m_loadingSprite.gameObject.SetActive(true);
                m_pictureTexture.gameObject.SetActive(false);
            }
            else
            {
                m_loadingSprite.gameObject.SetActive(false);
                m_pictureTexture.gameObject.SetActive(true);
            }
        }
    }

    public bool Checked
    {
        get
        {
            return m_checked;
        }
        set
        {
            m_checked = value;
            if (m_checked)
            {
                m_checkSprite.gameObject.SetActive(true);
            }
            else
            {
                m_checkSprite.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// This is a plain delegate field rather than an event, so assigning to it replaces any earlier
    /// handler.
    /// </summary>
    public EventHandler<FriendEntryClickedArgs> Clicked;

    #region Events

    /// <summary>
    /// FriendPicker passes this method to the picture cache as the completion callback.
    /// </summary>
    public void OnPictureLoaded(object sender, Texture picture)
    {
        Picture = picture;
    }

    void Start()
    {
        m_buttonBehavior = GetComponent<ButtonBehavior>();
        m_buttonBehavior.Clicked += OnEntryClicked;
    }

    private void OnEntryClicked(object sender)
    {
        // The state is toggled before Clicked is raised, so handlers receive the state after the
        // click.
        Checked = !Checked;

        if (Clicked != null)
            Clicked(this, new FriendEntryClickedArgs { Checked = Checked, Tag = Tag });
    }
    #endregion

    public struct FriendEntryClickedArgs
    {
        public string Tag;
        public bool Checked;
    }
}

/*
 * Shows the leaderboard popup: Open plays the scale and alpha tweens forward, shows a spinner,
 * subscribes to the model and asks it for players; the model's callback then either shows the
 * error label or builds one row per player, and picture events update matching rows. Close
 * unsubscribes, cancels the pending notification and plays the tweens in reverse, destroying the
 * rows and deactivating the popup when the scale tween ends.
 */
using System;
using UnityEngine;

public class LeaderboardsView : MonoBehaviour
{
    public LeaderboardsModel m_model;

    public Transform m_scrollView;
    public UIGrid m_leaderboardRows;
    public GameObject m_loadingSpinner;
    public GameObject m_rowPrefab;
    public GameObject m_headerPrefab;
    public GameObject m_errorLabel;

    public EventHandler LeaderboardsOpened;
    public EventHandler LeaderboardsClosed;

    TweenScale m_openTweenScale;
    TweenAlpha m_openTweenAlpha;

    bool m_wasInitted = false;

    public void HandlePlayersLoaded(object sender, LeaderboardsModel.PlayerData data)
    {
        HideSpinner();
        if (data == null)
        {
            ShowError();
        }
        else
        {
            CreateRows(data);
        }
    }

    public void HandlePlayerPictureLoaded(string playerId, Texture2D picture)
    {
        SetPicture(playerId, picture);
    }

    // ease in
    public void Open()
    {
        gameObject.SetActive(true);

        LazyInit();

        m_openTweenAlpha.enabled = true;
        m_openTweenScale.enabled = true;
        m_openTweenAlpha.PlayForward();
        m_openTweenScale.PlayForward();
        // Drops a close callback still pending from an earlier Close, so reopening mid-close does
        // not clear rows and deactivate the popup.
        m_openTweenScale.onFinished.Clear();

        // The spinner and subscriptions come before the request because a cached model answers
        // synchronously inside RequestLoadPlayers.
        ShowSpinner();

        m_model.OnPlayersLoaded += HandlePlayersLoaded;
        m_model.OnPlayerPictureLoaded += HandlePlayerPictureLoaded;
        m_model.RequestLoadPlayers();

        if (LeaderboardsOpened != null)
        {
            LeaderboardsOpened(this);
        }
    }

    // ease out
    public void Close()
    {
        HideError();

        m_model.OnPlayersLoaded -= HandlePlayersLoaded;
        m_model.OnPlayerPictureLoaded -= HandlePlayerPictureLoaded;
        m_model.CancelLoadPlayers();

        m_openTweenAlpha.enabled = true;
        m_openTweenScale.enabled = true;
        m_openTweenAlpha.PlayReverse();
        m_openTweenScale.PlayReverse();

        m_openTweenScale.SetOnFinished(() =>
            {
                ClearData();

                m_openTweenScale.onFinished.Clear();
                gameObject.SetActive(false);
            });

        if (LeaderboardsClosed != null)
        {
            LeaderboardsClosed(this);
        }
    }

    public void ClearData()
    {
        foreach (Transform child in m_leaderboardRows.GetChildList())
        {
            // Destroy only takes effect at the end of the frame, so the children are still present
            // for the rest of it.
            Destroy(child.gameObject);
        }
    }

    void SetPicture(string playerId, Texture2D picture)
    {
        // Inactive rows are included, so a row gets its picture even while hidden.
        LeaderboardsRow[] leaderboard_rows = m_leaderboardRows.transform.GetComponentsInChildren<LeaderboardsRow>(true);

        foreach (LeaderboardsRow row in leaderboard_rows)
        {
            if (row.PlayerId == playerId)
            {
                row.Photo = picture;
            }
        }
    }

    void Start()
    {
        LazyInit();
    }

    void LazyInit()
    {
        if (!m_wasInitted)
        {
            m_openTweenAlpha = GetComponent<TweenAlpha>();
            m_openTweenScale = GetComponent<TweenScale>();
            m_wasInitted = true;
        }
    }

    void ShowSpinner()
    {
        m_loadingSpinner.gameObject.SetActive(true);

        TweenAlpha tweenAlpha = m_loadingSpinner.GetComponent<TweenAlpha>();
        tweenAlpha.enabled = true;
        tweenAlpha.PlayReverse();

        TweenScale tweenScale = m_loadingSpinner.GetComponent<TweenScale>();
        // Clears the deactivate callback set by HideSpinner, so a spinner reshown mid-hide stays
        // active.
        tweenScale.onFinished.Clear();
        tweenScale.enabled = true;
        tweenScale.PlayReverse();
    }

    void HideSpinner()
    {
        TweenAlpha tweenAlpha = m_loadingSpinner.GetComponent<TweenAlpha>();
        tweenAlpha.enabled = true;
        tweenAlpha.PlayForward();

        TweenScale tweenScale = m_loadingSpinner.GetComponent<TweenScale>();

        tweenScale.SetOnFinished(() =>
        {
            m_loadingSpinner.SetActive(false);
        });
        
        tweenScale.enabled = true;
        tweenScale.PlayForward();
    }

    void CreateRows(LeaderboardsModel.PlayerData data)
    {
        bool isInTop = false;
        foreach (var player in data.TopPlayers)
        {
            // Reference comparison works because the model makes You the same object as the
            // matching top entry.
            if (player == data.You)
            {
                CreateRow(player, true);
                isInTop = true;
            }
            else
            {
                CreateRow(player);
            }
        }

        // A local player outside the top list gets a highlighted row appended after it.
        if (!isInTop)
        {
            CreateRow(data.You, true);
        }
    }

    void CreateRow(LeaderboardsPlayer player, bool highlighted = false)
    {
        GameObject newRow = NGUITools.AddChild(m_leaderboardRows.gameObject, m_rowPrefab);
        LeaderboardsRow lRow = newRow.GetComponent<LeaderboardsRow>();
        lRow.SetPlayer(player, highlighted);
        m_leaderboardRows.AddChild(newRow.transform);
    }

    void ShowError()
    {
        m_errorLabel.SetActive(true);
    }

    void HideError()
    {
        m_errorLabel.SetActive(false);
    }
    
    float GetRowsPercentage()
    {
        // Fraction of the rows scrolled past; 270 units of scroll over 10 rows of 90 gives 0.3,
        // clamped to the range 0 to 1.
        return Mathf.Clamp01(m_scrollView.localPosition.y / (LeaderboardsModel.ROW_HEIGHT * m_leaderboardRows.GetChildList().Count));
    }
}

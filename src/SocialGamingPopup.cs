/*
 * Menu popup offering achievements, leaderboards and an exit button. Awake subscribes the three
 * buttons, fills localized labels, and sets fixed icons and a fixed title; OnDestroy removes the
 * same three subscriptions. Achievement and leaderboard clicks only raise parameterless Action
 * events for listeners. Exit and back both close the popup PopupManager treats as top.
 */
using System;
using UnityEngine;

public class SocialGamingPopup : PopupBase
{
    public event Action AchievementsClicked;
    public event Action LeaderboardsClicked;

    public ButtonBehavior m_exitButton;
    public ButtonBehavior m_leaderboardsButton;
    public ButtonBehavior m_achievementsButton;

    public SandglassControl m_achievementsSandglass;
    public SandglassControl m_leaderboardsSandglass;

    public UILabel m_title;
    public UISprite m_leaderboardsButtonIcon;
    public UISprite m_achievementsButtonIcon;

    protected override void Awake()
    {
        base.Awake();
        RegisterEvents();
        // Runs before SetSocialGamingType, so any text it writes into m_title is then replaced by
        // the fixed title.
        GlobalStrings.Instance.FillLabels();
        SetSocialGamingType();
    }

    void OnDestroy()
    {
        UnregisterEvents();
    }

    public void ExitButtonClicked(object sender)
    {
        Close();
    }

    void SetSocialGamingType()
    {
        m_leaderboardsButtonIcon.spriteName = "guiIconLeaderboards";
        m_achievementsButtonIcon.spriteName = "guiIconAchievements";
        m_title.text = "GOOGLE PLAY";
        // Called after the sprite names change, so each icon is resized to its new sprite's native
        // size.
        m_leaderboardsButtonIcon.MakePixelPerfect();
        m_achievementsButtonIcon.MakePixelPerfect();
    }


    void Close()
    {
        // Closes whichever popup PopupManager treats as top, not this instance by reference.
        PopupManager.Instance.CloseTop();
    }

    void RegisterEvents()
    {
        m_exitButton.Clicked += ExitButtonClicked;
        m_achievementsButton.Clicked += AchievementsButtonClicked;
        m_leaderboardsButton.Clicked += LeaderboardsButtonClicked;
    }

    void UnregisterEvents()
    {
        m_exitButton.Clicked -= ExitButtonClicked;
        m_achievementsButton.Clicked -= AchievementsButtonClicked;
        m_leaderboardsButton.Clicked -= LeaderboardsButtonClicked;
    }

    void LeaderboardsButtonClicked(object sender)
    {
        if (LeaderboardsClicked != null)
        {
            LeaderboardsClicked();
        }
    }

    void AchievementsButtonClicked(object sender)
    {
        if (AchievementsClicked != null)
        {
            AchievementsClicked();
        }
    }

    protected override void HandleBackPressed(object sender)
    {
        Close();
    }
}

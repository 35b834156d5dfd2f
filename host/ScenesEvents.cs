// Scene builders for the map's other events: boss fights, the ladder tournament and daily races.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    static partial void RegisterEvents()
    {
        Register("Boss", BuildBoss);
        Register("ladder", BuildLadder);
        Register("Daily", BuildDaily);
    }

    private static void BuildBoss()
    {
        // BossModel starts first: its Start picks the lines that BossController.Start shows.
        Root<BossModel>();
        var boss = Root<BossController>();
        boss.m_bossAnims = Enumerable.Range(1, 5).Select(i => Part<Animation>(boss, "BossSlot" + i).transform).ToArray();
        boss.m_mainBossPortrait = Enumerable.Range(1, 3).Select(i => Part<UITexture>(boss, "Portrait" + i)).ToArray();
        boss.m_nextButton = Part<ButtonBehavior>(boss, "NextButton").gameObject;
    }

    private static void BuildLadder()
    {
        var ladder = Root<LadderController>(typeof(LadderModel), typeof(LadderView));
        var view = ladder.GetComponents<LadderView>().First();
        // The Go button is the start button; it and the versus tag show once the ladder has scrolled in.
        ladder.m_startButton = Part<ButtonBehavior>(view, "GoButton");
        view.m_goButton = ladder.m_startButton.gameObject;
        view.m_goButton.SetActive(false);
        view.m_vsWidget = new GameObject("VsWidget");
        view.m_vsWidget.transform.parent = view.transform;
        view.m_vsWidget.SetActive(false);
        // The last beaten opponent pops in with its tween once the ladder is in place.
        view.m_lastEnemy = Part<LadderEnemy>(view, "m_lastEnemy");
        view.m_lastEnemy.gameObject.AddComponent<TweenScale>().enabled = false;
        Root<UIRoot>();
        Root<AutoFadeOut>();
    }

    private static void BuildDaily()
    {
        // DailyView reads its day panels under "Panels": today's (or yesterday's) and one per coming reward day. The
        // panels start first (their Start hides the marks), then the view's Start marks today's race done.
        var panels = new GameObject("Panels");
        for (int i = 0; i < 5; i++)
        {
            Part<DailyPanelView>(panels.transform, "Day" + i);
        }
        var daily = Root<DailyController>(typeof(DailyModel), typeof(DailyView));
        panels.transform.parent = daily.transform;
    }
}

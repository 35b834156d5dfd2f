// Scene builders for multiplayer and the My Pets gallery.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    static partial void RegisterMultiplayer()
    {
        Register("MultiplayerLobby", BuildMultiplayerLobby);
        Register("MultiplayerSummary", () => Root<MultiplayerSummaryModel>(typeof(MultiplayerSummaryView)));
        Register("MyPets", BuildMyPets);
    }

    /// <summary>
    /// The lobby's leaderboard: its row prefab's animal icon has an atlas that knows every animal, with and without its
    /// attachment (a blank atlas has no sprites, and the row sizes the icon by its sprite).
    /// </summary>
    private static void BuildMultiplayerLobby()
    {
        var view = Root<MultiplayerLobbySceneController>(typeof(MultiplayerLobbyView)).GetComponent<MultiplayerLobbyView>();
        var row = Prefab<LeaderboardsRow>();
        row.transform.Find("RightAlign/Animal").GetComponent<UISprite>().atlas.spriteList = GlobalSettings.Instance.GetAnimals()
            .SelectMany(a => new[] { a.Type, a.Type + "v2" }).Select(n => new UISpriteData { name = n, width = 1, height = 1 }).ToList();
        view.m_leaderboards = Part<LeaderboardsView>(view, "m_leaderboards");
        view.m_leaderboards.m_rowPrefab = row.gameObject;
    }

    /// <summary>
    /// The gallery: three pages ("Grid0".."Grid2") of eight pet buttons ("Button0".."Button7") under the
    /// swipe controller of the animal list; the controller finds its swipe recognizer on its own object.
    /// </summary>
    private static void BuildMyPets()
    {
        var view = Root<MyPetsController>(typeof(MyPetsView), typeof(SwipeGestureRecognizer)).GetComponent<MyPetsView>();
        var list = view.m_listOfAnimalsView = Under<ListOfAnimalsView>(view.transform, "m_listOfAnimalsView");
        var swipe = Under<MyPetsSwipeController>(list.transform, "m_swipeController");
        list.m_swipeController = swipe;
        view.m_changeDisplayButton = Under<ButtonBehavior>(view.transform, "m_changeDisplayButton");
        Under<UILabel>(view.m_changeDisplayButton.transform, "Label");
        swipe.m_buttonGrids = Enumerable.Range(0, 3).Select(g =>
        {
            var grid = Under<MyPetsButtonGrid>(swipe.transform, "Grid" + g);
            grid.m_buttons = Enumerable.Range(0, 8).Select(b => Under<MyPetButton>(grid.transform, "Button" + b)).ToArray();
            return grid;
        }).ToArray();
    }

    private static T Under<T>(Transform parent, string name) where T : Component
    {
        GameObject go = HostRuntime.CreateSceneObject(name, typeof(T));
        go.transform.parent = parent;
        return go.GetComponent<T>();
    }
}

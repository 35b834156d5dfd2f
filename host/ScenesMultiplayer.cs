// Scene builders for multiplayer and the My Pets gallery.
using System;
using UnityEngine;

public static partial class Scenes
{
    static partial void RegisterMultiplayer()
    {
        Register("MultiplayerLobby", () => Root<MultiplayerLobbySceneController>(typeof(MultiplayerLobbyView), typeof(MultiplayerLobbyViewModel)));
        Register("MultiplayerSummary", () => Root<MultiplayerSummaryModel>(typeof(MultiplayerSummaryView)));
        Register("MyPets", () => Root<MyPetsController>(typeof(MyPetsView)));
    }
}

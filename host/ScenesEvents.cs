// Scene builders for the map's other events: boss fights, the ladder tournament and daily races.
using System;
using UnityEngine;

public static partial class Scenes
{
    static partial void RegisterEvents()
    {
        Register("Boss", () => Root<BossController>(typeof(BossModel)));
        Register("ladder", () => Root<LadderController>(typeof(LadderModel), typeof(LadderView)));
        Register("Daily", () => Root<DailyController>(typeof(DailyModel), typeof(DailyView)));
    }
}

// Scene builders for the title screen's own scenes.
using System;
using UnityEngine;

public static partial class Scenes
{
    static partial void RegisterTitle()
    {
        Register("Credits", () => Root<CreditsController>());
    }
}

// Scene builders for the cash shop.
using System;
using UnityEngine;

public static partial class Scenes
{
    static partial void RegisterShop()
    {
        Register("CashShop", () => Root<StoreViewController>());
    }
}

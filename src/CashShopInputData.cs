/*
 * Passes the source scene and main menu state to the cash shop through static properties.
 */
using UnityEngine;

public class CashShopInputData  
{
    public CashShopInputData () {}

    public static string SourceScene { get; set; }
    public static MainMenuState MainMenuState { get; set; }    
}

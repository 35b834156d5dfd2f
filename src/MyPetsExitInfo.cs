/// <summary>
/// Static exit state shared between the pets screen and main menu.
/// </summary>
public class MyPetsExitInfo
{
	public static string AnimalToBuy;
	public static MyPetsController.State DisplayState;
	public static bool GoToShop = false;
}

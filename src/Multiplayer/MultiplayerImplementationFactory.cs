namespace Multiplayer
{
	public class MultiplayerImplementationFactory
	{
		public static IMultiplayerImplementation Create()
		{
			// Always debug version right now.
			return new Multiplayer.UnityEditor.UnityEditorMultiplayerImplementation();
		}
	}
}

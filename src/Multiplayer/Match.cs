/*
 * Holds the two Player participants of one match as settable properties.
 */
namespace Multiplayer
{
	public class Match
	{
		public Player Player1 { get; set; }
		public Player Player2 { get; set; }
	}
}

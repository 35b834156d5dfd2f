/*
 * Holds one multiplayer participant's id, name, animal type, colour index and five level values;
 * the constructor starts the strings empty instead of null.
 */
namespace Multiplayer
{
		public class Player
		{
				public Player ()
				{
						PlayerId = string.Empty;
						PlayerName = string.Empty;
						AnimalType = string.Empty;
				}
				
				public string PlayerId { get; set; }
				public string PlayerName { get; set; }
				public string AnimalType { get; set; }
				public int ColorIndex { get; set; }
				public int MusclesLevel { get; set; }
				public int LungsLevel { get; set; }
				public int HeartLevel { get; set; }
				public int BellyLevel { get; set; }
				public int ButtocksLevel { get; set; }
		}
}

/*
 * Converts a match to bytes and back with BinaryWriter and BinaryReader. The layout is an int
 * version, then for each of the two players a presence flag followed by that player's fields.
 * Reading returns null for null or empty data or for an unknown version.
 */
using System.IO;

namespace Multiplayer
{
		public class Serializer
		{
				private const int DataFormatVersion = 1;
		
				public static byte[] Serialize (Match match)
				{
						if (match == null) {
								return null;
						}
			
						MemoryStream mem = new MemoryStream ();
						BinaryWriter writer = new BinaryWriter (mem);

						writer.Write (DataFormatVersion);

						if (match.Player1 != null) {
								writer.Write (true);
								// BinaryWriter.Write(byte[]) adds no length prefix, so the
								// player's bytes sit inline and DeserializePlayer can read them
								// straight from the match stream.
								writer.Write (Serialize (match.Player1));
						} else {
								writer.Write (false);
						}

						if (match.Player2 != null) {
								writer.Write (true);
								writer.Write (Serialize (match.Player2));
						} else {
								writer.Write (false);
						}

						mem.Flush ();
						return mem.ToArray ();
				}
		
				public static Match DeserializeMatch (byte[] data)
				{
						if (data == null || data.Length == 0) {
								return null;
						}
			
						MemoryStream mem = new MemoryStream (data);
						BinaryReader reader = new BinaryReader (mem);

						// ReadInt32 throws when fewer than four bytes remain, so a truncated
						// buffer raises an exception instead of returning null.
						int version = reader.ReadInt32 ();
						if (version != DataFormatVersion) {
								return null; // we don't understand
						}
			
						Match result = new Match ();
			
						bool p1Exists = reader.ReadBoolean ();
			
						if (p1Exists) {
								result.Player1 = DeserializePlayer (reader);
						}
            
						bool p2Exists = reader.ReadBoolean ();
			
						if (p2Exists) {
								result.Player2 = DeserializePlayer (reader);
						}
			
						return result;
				}
		
				private static byte[] Serialize (Player player)
				{
						if (player == null) {
								return null;
						}
			
						MemoryStream mem = new MemoryStream ();
						BinaryWriter writer = new BinaryWriter (mem);
			
						// Strings get a length prefix, and a null string throws here; Player's
						// constructor starts them empty.
						writer.Write (player.PlayerId);
						writer.Write (player.PlayerName);
						writer.Write (player.AnimalType);
						writer.Write (player.ColorIndex);
						writer.Write (player.MusclesLevel);
						writer.Write (player.LungsLevel);
						writer.Write (player.HeartLevel);
						writer.Write (player.BellyLevel);
						writer.Write (player.ButtocksLevel);
			
						mem.Flush ();
						return mem.ToArray ();
				}
		
				/// <summary>
				/// Reads the fields in the exact order Serialize(Player) writes them; changing
				/// either order without raising DataFormatVersion makes older data misread.
				/// </summary>
				public static Player DeserializePlayer (BinaryReader reader)
				{
						return new Player () {
								PlayerId = reader.ReadString (),
								PlayerName = reader.ReadString (),
								AnimalType = reader.ReadString (),
								ColorIndex = reader.ReadInt32 (),
								MusclesLevel = reader.ReadInt32 (),
								LungsLevel = reader.ReadInt32 (),
								HeartLevel = reader.ReadInt32 (),
								BellyLevel = reader.ReadInt32 (),
							ButtocksLevel = reader.ReadInt32 ()
						};
				}
		}

}

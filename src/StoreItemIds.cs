/*
 * Six in-app product ID strings, three soft and three hard; GetAllIds builds a new array of all
 * six on each call, soft ones first.
 */
using UnityEngine;

public class StoreItemIds
{
	public static readonly string Soft1Id = "com.norsano.creatureracer_coinspacktwo";
	public static readonly string Soft2Id = "com.norsano.creatureracer_coinspackone";
	public static readonly string Soft3Id = "com.norsano.creatureracer_coinspackzero";
	public static readonly string Hard1Id = "com.norsano.creatureracer_coinspackfive";
	public static readonly string Hard2Id = "com.norsano.creatureracer_coinspackfour";
	public static readonly string Hard3Id = "com.norsano.creatureracer_coinspackthree";

	public static string[] GetAllIds()
	{
		return new string[] { Soft1Id, Soft2Id , Soft3Id , Hard1Id , Hard2Id , Hard3Id };
	}
}

/*
 * Supplies display names from a fixed list of twenty entries, either picked at random or chosen by
 * a wrapping index.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomUserName
{
	static readonly List<string> names = new List<string>{
		{ "Georgina Ritzman" },
		{ "Marcia Lisle" },
		{ "Jenae Maheu" },
		{ "Kaylee Mauck" },
		{ "Allie Tweedie" },
		{ "Tonda Kopp" },
		{ "Charlotte Dendy" },
		{ "Rachelle Begay" },
		{ "Setsuko Greenan" },
		{ "Reagan Cagley" },
		{ "Kali Barrett" },
		{ "Jacque Duggins" },
		{ "Darrin Sauers" },
		{ "Trey Gemmill" },
		{ "Rashad Amorim" },
		{ "Gina Alfrey" },
		{ "Donny Baity" },
		{ "Jana Alverez" },
		{ "Lang Knick" },
		{ "Willis Gaeta" }
	};

	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so the result is always a valid
	/// index.
	/// </summary>
	public static string GetRandom()
	{
		return names[Random.Range(0, names.Count)];
	}

	/// <summary>
	/// The index wraps by modulo, so 23 gives entry 3. A negative index keeps a negative remainder
	/// in C#, and the list lookup then throws.
	/// </summary>
	public static string Get(int index)
	{
		return names[index % names.Count];
	}
}

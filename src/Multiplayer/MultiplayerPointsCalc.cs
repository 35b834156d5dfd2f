/*
 * Computes the coins, points and experience for a finished multiplayer match. A chance value in
 * -1..1 is built from the rank and rating differences. Coins are interpolated between the easy and
 * hard rewards of the active animal's tier "regullar" event, and points shrink as the chance
 * grows. A loss keeps a tenth of the coins, gives no experience and gives negative points.
 */
using UnityEngine;

namespace Multiplayer
{
	public class MultiplayerPointsCalc
	{
		public class Reward
		{
			public int Coins { get; set; }
			public int Points { get; set; }
			public int Exp { get; set; }
		}		
		
		public static Reward CalcPoints(bool playerWon, int playerRank, int playerRating, int opponentRank, int opponentRating)
		{
			int rewardEasy, rewardMedium, rewardHard;
			GetRunForCashRewards(out rewardEasy, out rewardMedium, out rewardHard);
			
			Reward reward = new Reward();
			float playerChance = GetLocalPlayerChances(playerRank, playerRating, opponentRank, opponentRating);
			// A chance of 1 gives the easy reward, -1 the hard reward and 0 the midpoint, e.g.
			// easy 100 and hard 300 at chance 0 gives 200.
			reward.Coins = (int)Mathf.Lerp(rewardEasy, rewardHard, 1f - (playerChance + 1f) / 2f);
			reward.Exp = 2;
			// A chance of 1 gives 10 points, 0 gives 110 and -1 gives 210.
			reward.Points = (int)(110f - playerChance * 100f);
			
			if(!playerWon)
			{
				reward.Coins = (int)(reward.Coins * 0.1f);
				reward.Exp = 0;
				// For a loss, a chance of 0.5 gives -(int)160 / 2 = -80, while -1 gives -10 / 2 =
				// -5, so the favoured player loses more.
				reward.Points = -(int)(110f - (-playerChance) * 100f) / 2;
			}
			
			Debug.Log(string.Format("playerChances = {0}, coins = {1}, exp = {2}, points = {3}", playerChance, reward.Coins, reward.Exp, reward.Points));
			return reward;
		}
		
		private static float GetLocalPlayerChances(int playerRank, int playerRating, int opponentRank, int opponentRating)
		{
			// A rank number lower than the opponent's raises the chance. Rank difference is capped
			// at ±1000 and rating difference at ±50, and they are weighted 0.2 and 0.8. E.g. rank
			// 100 against 600 with equal ratings gives 0.5 * 0.2 = 0.1.
			float rankFactor = -Mathf.Clamp(playerRank - opponentRank, -1000, 1000) / 1000f;
			float ratingFactor = Mathf.Clamp(playerRating - opponentRating, -50, 50) / 50f;
			Debug.Log(string.Format("rankDiff = {0}, ratingDiff = {1}", rankFactor, ratingFactor));
			return Mathf.Clamp(rankFactor * 0.2f + ratingFactor * 0.8f, -1f, 1f);
		}
		
		private static void GetRunForCashRewards(out int rewardEasy, out int rewardMedium, out int rewardHard)
		{
			rewardEasy = 0;
			rewardMedium = 0;
			rewardHard = 0;
			
			Animal animal = global::Player.Instance.ActiveAnimal;
			// All three rewards stay 0 when there is no active animal, no tier list, or TierIndex
			// is above the tier count.
			if(animal == null || GlobalSettings.Instance.Tiers == null || GlobalSettings.Instance.Tiers.Count < animal.TierIndex)
			{
				return;
			}
			
			// TierIndex is read as 1-based; a TierIndex of 0 also maps to the first tier.
			GlobalSettingsData.Tier tier = GlobalSettings.Instance.Tiers[Mathf.Max(animal.TierIndex - 1, 0)];
			if (tier == null)
			{
				return;
			}
			GlobalSettingsData.Event runForCashEvent = tier.GetEventByType("regullar");
			if(runForCashEvent == null)
			{
				return;
			}
			
			if(runForCashEvent.Opponents == null || runForCashEvent.Opponents.Count == 0)
			{
				return;
			}

			// Picks the opponents at the start, one third and two thirds of the list. With 7
			// opponents these are indexes 0, 2 and 4; with fewer than 3, all three are index 0.
			rewardEasy = (int)runForCashEvent.Opponents[(runForCashEvent.Opponents.Count / 3) * 0].Reward;
			rewardMedium = (int)runForCashEvent.Opponents[(runForCashEvent.Opponents.Count / 3) * 1].Reward;
			rewardHard = (int)runForCashEvent.Opponents[(runForCashEvent.Opponents.Count / 3) * 2].Reward;
		}
	}
}

/*
 * Records a boss race tutorial substep alongside a fixed Step value read from TUTORIAL_STEP.
 */
using UnityEngine;

namespace AnalyticsEvents
{
	public class BossRaceTutorial : BaseAnalyticsEvent
	{
		public BossRaceTutorial (string substep)
		{
			AddParam ("Step", TUTORIAL_STEP);
			AddParam ("Substep", substep);
		}

		public static string TUTORIAL_FIRED = "Boss race tutorial fired";
		public static string TUTORIAL_FINISHED = "Boss race tutorial finished";

		/// <summary>
		/// Static but not readonly or const, so reassigning it changes the Step of every later
		/// event.
		/// </summary>
		private static string TUTORIAL_STEP = "Boss race";

		public override string Category {
			get {
				return "BossTutorial";
			}
		}
	}
}

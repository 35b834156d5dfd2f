/*
 * Defines the abstract shape of the game's global settings: the starting economy, reward boxes,
 * animals with their engine stats, upgrades and attachments, tiers of events with opponents and
 * obstacles, and grouped slow‑motion, obstacle, pet, race‑start and multiplayer values. Subclasses
 * supply the storage behind every abstract property, and the few concrete methods only read or
 * scale that data. GetBaseStatValue and Upgrade.GetTotalUpgradeValue turn an EnginePropertyType
 * into a base value and an upgrade delta. Tier.GetEventByType and Event.GetParamValue do linear
 * lookups by string. EngineParams.Nerf scales stats in place, and Opponent.GetDifficultyVersus
 * hands both sides' engine data to the top‑level Animal type.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every nested settings type is an abstract member of this class. The grouped settings objects
/// starting at SlowMoSettings expose only a getter, so callers can change their contents but cannot
/// swap the instance through this type.
/// </summary>
public abstract class GlobalSettingsData
{
	public abstract int Version { get; set; }
	public abstract float InitialMoney { get; set; }
    public abstract float InitialDiamonds { get; set; }
    public abstract int InitialEnergy { get; set; }
    public abstract float EnergyRestoreCooldown { get; set; }
    public abstract int EnergyUnitCost { get; set; }
    public abstract float PerfectStartMultiplier { get; set; }
    public abstract float PerfectGearMultiplier { get; set; }
    public abstract float GoodGearMultiplier { get; set; }

    public abstract List<RewardBoxReward> RewardBoxRewards { get; set; }

    public abstract Color[] DefaultFartColor { get; set; }

    public abstract float RewardBoxTimeToThink { get; set; }
    public abstract float RewardBoxShowRate { get; set; }
    public abstract List<RewardPart> RewardAnimalParts { get; set; }
    public abstract List<RewardPart> RewardAttachmentParts { get; set; }
    public abstract List<Animal> Animals { get; set; }

	public abstract List<Tier> Tiers { get; set; }
    public abstract List<PlayerLevel> PlayerLevels { get; set; }

    public abstract SlowMoData SlowMoSettings { get; }
    public abstract ObstacleData ObstacleSettings { get; }
    public abstract PetData PetSettings { get; }
    public abstract StartRaceParametersData StartRaceParameters { get; }
    public abstract MultiplayerData Multiplayer { get; }

    /// <summary>
    /// Tags what a RewardBoxReward grants, and RewardBoxReward.Value gives the amount.
    /// </summary>
    public enum RewardType
    {
		Coins,
        Premium,
        Energy,
        AnimalPart,
        AttachmentPart
    }

    /// <summary>
    /// Marks whether a ColorChannel belongs to the low or the high detail list of a ColorOption.
    /// </summary>
    public enum DetailsType
    {
        Low,
        High
    }

    public abstract class Animal
    {
		public abstract string Type { get; set; }
		public abstract string Name { get; set; }
		public abstract int TierIndex { get; set; }
        public abstract float Price { get; set; }
		public abstract float Diamonds { get; set; }
		public abstract float DeliveryWaitingTime { get; set; }
		public abstract float DeliveryDiamonds { get; set; }
        public abstract bool HasFartColor { get; }
		public abstract Color[] FartColor { get; set; }

        public abstract List<ColorOption> ColorOptions { get; set; }

        public abstract EngineParams EngineParams { get; }
        public abstract List<Upgrade> Upgrades { get; set; }
        public abstract List<Attachment> Attachments { get; set; }

        /// <summary>
        /// Maps each listed EnginePropertyType to the matching EngineParams field, read fresh on
        /// each call. For example, Gearbox returns EngineParams.Gearbox and NerfFactor returns
        /// EngineParams.NerfFactor. Listed types need a non-null EngineParams, but the default
        /// branch never touches it.
        /// </summary>
        public float GetBaseStatValue(EnginePropertyType enginePropertyType)
        {
            switch (enginePropertyType)
            {
                case EnginePropertyType.Acc:
                    return EngineParams.AccParam;
                case EnginePropertyType.Speed:
                    return EngineParams.SpeedParam;
                case EnginePropertyType.StartSpeed:
                    return EngineParams.StartSpeed;
                case EnginePropertyType.Gearbox:
                    return EngineParams.Gearbox;
                case EnginePropertyType.BoostTime:
                    return EngineParams.BoostTime;
                case EnginePropertyType.BoostAccBonus:
                    return EngineParams.BoostAccBonus;
                case EnginePropertyType.BoostSpeedBonus:
                    return EngineParams.BoostSpeedBonus;
                case EnginePropertyType.NerfFactor:
                    return EngineParams.NerfFactor;
                // Enum values without a case yield 0 instead of throwing, so a new property
                // contributes nothing until a case is added here.
                default:
                    return 0;
            }
        }
    }

    public abstract class SlowMoData
    {
        public abstract SlowMoBonuses Bonuses { get; set; }
        public abstract SlowMoScores Scores { get; set; }
    }

    /// <summary>
    /// Slowdown, boost slowdown and height each come as a bad, good and perfect triple. The hint
    /// values are a distance scale and three upper bounds.
    /// </summary>
    public abstract class ObstacleData
    {
        public abstract float SlowdownBad { get; set; }
        public abstract float SlowdownGood { get; set; }
        public abstract float SlowdownPerfect { get; set; }
        public abstract float BoostSlowdownBad { get; set; }
        public abstract float BoostSlowdownGood { get; set; }
        public abstract float BoostSlowdownPerfect { get; set; }
        public abstract float HeightBad { get; set; }
        public abstract float HeightGood { get; set; }
        public abstract float HeightPerfect { get; set; }
        public abstract float HintDistanceScale { get; set; }
        public abstract float Hint1UpperBound { get; set; }
        public abstract float Hint2UpperBound { get; set; }
        public abstract float Hint3UpperBound { get; set; }
    }

    public abstract class PetData
    {
        public abstract int MinimumCoinsDrop { get; set; }
        public abstract int MaximumCoinsDrop { get; set; }
        public abstract float PettingWaitTime { get; set; }
        public abstract float CoinTimeout { get; set; }
        public abstract float MoneyPerCoin { get; set; }
    }

    public abstract class RewardBoxReward
    {
        public abstract RewardType Type { get; set; }
        public abstract float Value { get; set; }
        /// <summary>
        /// The property name is kept as spelled. No code here normalises these weights across
        /// RewardBoxRewards, so any summing or scaling happens where the list is consumed.
        /// </summary>
        public abstract float Probabillity { get; set; }
    }

    public abstract class RewardPart
    {
        public abstract string id { get; set; }
    }

    public abstract class Upgrade
    {
		public abstract string Type { get; set; }
		public abstract string Name { get; set; }
		public abstract List<UpgradeLevel> UpgradeLevels { get; set; }

        // Gets total delta of given stat value if the animal whose this upgrade is got level of `level` upgrade.
        public float GetTotalUpgradeValue(EnginePropertyType enginePropertyType, int level)
        {
            // The level is a zero-based index into UpgradeLevels, not a match on
            // UpgradeLevel.Level. A negative level passes this check and fails in the List indexer
            // with ArgumentOutOfRangeException instead.
            if (level >= UpgradeLevels.Count)
                throw new System.Exception("Out of bounds");

            // Only the changes of the single entry at that index are summed, and lower levels are
            // not accumulated. For example, if entry 1 holds Speed +2, Speed +3 and Acc +1, asking
            // for Speed at level 1 returns 5, and asking for Gearbox returns 0.
            float totalValue = 0;
            foreach (var upgradeChange in UpgradeLevels[level].UpgradeChanges)
            {
                if (upgradeChange.Type == enginePropertyType)
                    totalValue += upgradeChange.Value;
            }

            return totalValue;
        }
    }

    public abstract class PlayerLevel
    {
        public abstract int Level { get; set; }
        public abstract int ExperienceTreshold { get; set; }
        public abstract int HardCashReward { get; set; }
    }

    public abstract class UpgradeLevel
    {
        public abstract int Level { get; set; }
        public abstract float Price { get; set; }
        public abstract float Diamonds { get; set; }
		public abstract float WaitingTime { get; set; }
        public abstract float DeliveryDiamonds { get; set; }
        public abstract List<UpgradeChange> UpgradeChanges { get; set; }
    }

    public abstract class UpgradeChange
    {
        public abstract EnginePropertyType Type { get; set; }
		public abstract float Value { get; set; }
	}
	
	public abstract class ColorChannel
	{
		public abstract Color Value { get; set; }
		public abstract DetailsType DetailsType { get; set; }
	}

    public abstract class ColorOption
    {
        public abstract Color PreviewColor { get; set; }
        public abstract List<ColorChannel> ColorChannelsLowDetails { get; set; }
        public abstract List<ColorChannel> ColorChannelsHighDetails { get; set; }
    }

    public abstract class SlowMoScores
    {
        public abstract float LastJump { get; set;}
        public abstract float RegularJump { get; set;}
        public abstract float OvertakenOpponent { get; set;}
    }

    public abstract class SlowMoBonuses
    {
        public abstract float PlayerToOpponentDistance { get; set;}
        public abstract float PlayerSpeed { get; set;}
        public abstract float PlayerUsingBoost { get; set;}
    }

    public abstract class Attachment
    {
        public abstract string Name { get; set; }
        public abstract string FriendlyName { get; set; }
        public abstract int SoftPrice { get; set; }
        public abstract int DiamondPrice { get; set; }
        public abstract int Bonus { get; set; }
    }

    public abstract class Tier
    {
        public abstract string Name { get; set; }
        public abstract string Type { get; set; }
        public abstract int Level { get; set; }
		public abstract TrackType TrackType { get; set; }
		public abstract List<Event> Events { get; set; }

        /// <summary>
        /// Scans Events in list order with case-sensitive string equality. On duplicate types the
        /// first one wins, and it returns null when nothing matches, so callers must check for
        /// null.
        /// </summary>
        public Event GetEventByType(string eventType)
        {
            foreach (var e in Events)
            {
                if (e.Type == eventType)
                    return e;
            }
            return null;
        }
    }


	/// <summary>
	/// Type is a plain int, and HeightScale is kept per obstacle alongside its Location on the
	/// track.
	/// </summary>
	public abstract class Obstacle
	{
		public abstract float Location { get; set; }
		public abstract int Type { get; set; }
		public abstract float HeightScale { get; set; }
	}

    public abstract class Event
    {
        public abstract string Type { get; set; }
        public abstract string Name { get; set; }
        public abstract string Description { get; set; }
        public abstract List<Param> Params { get; set; }
        public abstract List<Opponent> Opponents { get; set; }
        public abstract List<Obstacle> Obstacles { get; set; }
        /// <summary>
        /// Getter only, like EngineParams and Ai on Opponent, so the object is supplied by the
        /// subclass.
        /// </summary>
        public abstract DailySettings DailySettings { get; }
        
        /// <summary>
        /// Returns the Value of the first Param whose Type equals name exactly, or null if none
        /// does. Values stay strings, and any parsing is left to the caller.
        /// </summary>
        public string GetParamValue(string name)
        {
            foreach(var p in Params)
            {
                if (p.Type == name)
                    return p.Value;
            }
            return null;
        }
    }

    public abstract class Param
    {
        public abstract string Type { get; set; }
        public abstract string Value { get; set; }
    }

    public abstract class Opponent
    {
        public abstract float Reward { get; set; }
        public abstract float Experience { get; set; }
        public abstract float ExperienceDefeat { get; set; }
        public abstract int EnergyCost { get; set; }
        public abstract string AnimalType { get; set; }
        public abstract string AnimalName { get; set; }
		public abstract bool RandomAnimalType { get; set; }
		public abstract int ColorOptionIndex { get; set; }
		public abstract bool RandomColorOptionIndex { get; set; }
        public abstract EngineParams EngineParams { get; }
        public abstract Ai Ai { get; }

        /// <summary>
        /// The player's animal here is the top-level Animal type, not the nested settings class,
        /// hence the global:: prefix. The player's EngineParameters go first and this opponent's
        /// second. Only entries 0 and 1 of Ai.GearProbability are passed, so that array needs at
        /// least two elements or the indexer throws IndexOutOfRangeException.
        /// </summary>
        public Difficulty GetDifficultyVersus(global::Animal animal)
        {
            var difficulty = global::Animal.CalculateDifficulty(
                new EngineParameters(animal),
                new EngineParameters(this),
                this.Ai.GearProbability[0],
                this.Ai.GearProbability[1]);
            return difficulty;
        }
    }

    public abstract class DailySettings
    {
        /// <summary>
        /// The attribute is marked as an error, so any code that reads or writes RacesPerDay fails
        /// to compile. The member remains part of the abstract shape.
        /// </summary>
        [System.Obsolete("RacesPerDay is now ignored since we can play until finished", true)]
        public abstract int RacesPerDay { get; set; }
        public abstract int CooldownMinutes { get; set; }
        public abstract int Energy { get; set; }
        public abstract float Experience { get; set; }
        public abstract float ExperienceDefeat { get; set; }
        /// <summary>
        /// A per-daily-event counterpart to MultiplayerData.JumpProbability. The code here puts no
        /// length or range on it.
        /// </summary>
        public abstract float[] OpponentJumpProbability { get; set; }
        public abstract float OpponentEngineMultiplier { get; set; }
        public abstract List<DailyReward> DailyRewards { get; set; }
    }

    public abstract class DailyReward
    {
        public abstract int Soft { get; set; }
        public abstract int Hard { get; set; }
    }

    public abstract class EngineParams
    {
        public abstract float NerfFactor { get; set; }
        public abstract float AccParam { get; set; }
        public abstract float SpeedParam { get; set; }
        public abstract float StartSpeed { get; set; }
        public abstract float Gearbox { get; set; }
        public abstract float BoostTime { get; set; }
        public abstract float BoostAccBonus { get; set; }
        public abstract float BoostSpeedBonus { get; set; }

        /// <summary>
        /// Scales the stats in place by a factor clamped to 0..1, leaving AccParam, Gearbox and
        /// NerfFactor unchanged. With amount 0.8 and SpeedParam 10, SpeedParam becomes 8. Values
        /// above 1 clamp to 1 and change nothing, while negatives clamp to 0 and zero the five
        /// fields. Calls compound: two calls with 0.8 leave 0.64 of the original.
        /// </summary>
        public void Nerf(float amount)
        {
            amount = Mathf.Clamp(amount, 0.0f, 1.0f);

            SpeedParam *= amount;
            StartSpeed *= amount;
            BoostTime *= amount;
            BoostAccBonus *= amount;
            BoostSpeedBonus *= amount;
        }
    }

    public abstract class Ai
    {
        /// <summary>
        /// GetDifficultyVersus reads indices 0 and 1 of this array as the two gear probabilities it
        /// passes on.
        /// </summary>
        public abstract float[] GearProbability { get; set; }
    }

    /// <summary>
    /// Each bonus holds a FailMin/FailMax pair, a start and end speed, a distance and a
    /// notification string. StartRaceParametersData keeps them as an ordered list.
    /// </summary>
    public abstract class StartRaceBonus
    {
        public abstract float FailMin { get; set; }
        public abstract float FailMax { get; set; }
        public abstract float StartSpeed { get; set; }
        public abstract float EndSpeed { get; set; }
        public abstract float Distance { get; set; }
        public abstract string Notification { get; set; }
    }

    public abstract class StartRaceParametersData
    {
        public abstract List<StartRaceBonus> StartRaceBonuses { get; set; }
    }

    /// <summary>
    /// Multiplayer uses its own energy cost, jump probabilities and experience for a win and a
    /// defeat. Here experience is an int, while Opponent and DailySettings use floats.
    /// </summary>
    public abstract class MultiplayerData
    {
        public abstract int EnergyCost { get; set; }
        public abstract float[] JumpProbability { get; set; }
        public abstract int Experience { get; set; }
        public abstract int ExperienceDefeat { get; set; }
    }
}

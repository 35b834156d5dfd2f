/*
 * Reads the current ladder tier event, the race inputs and the player's active animal, and turns
 * them into plain Enemy and PlayerAnimalData records for the ladder screen. Opponents before the
 * RacesCompleted count are treated as beaten and the rest as waiting. Each enemy's ladder number
 * counts down from the opponent count, so the last opponent in the list is number 1, the final.
 */
using System.Collections.Generic;
using UnityEngine;

public class LadderModel : MonoBehaviour
{
    public LadderModel.Enemy[] AllWaitingEnemies()
    {
        // Assumes the tier event is a LadderTierEvent and that RacesCompleted does not exceed the
        // opponent count; the array is empty once every opponent has been raced.
        List<GlobalSettingsData.Opponent> opponents = (RaceInputData.m_tierEvent as LadderTierEvent).Opponents;
        int opponents_destroyed = RaceInputData.m_tierEvent.RacesCompleted;
        Enemy[] enemies = new Enemy[opponents.Count - opponents_destroyed];

        for (int i = opponents_destroyed; i < opponents.Count; ++i)
        {
            // Example: 8 opponents with 3 completed gives 5 enemies; i = 3 gets ladder number 5
            // and i = 7 gets 1.
            enemies[i - opponents_destroyed] = this.OpponentAnimalTypeToEnemy(opponents.Count - i, opponents[i]);
        }

        return enemies;
    }

    public LadderModel.Enemy LastDestroyedEnemy()
    {
        List<GlobalSettingsData.Opponent> opponents = (RaceInputData.m_tierEvent as LadderTierEvent).Opponents;
        int opponents_destroyed = RaceInputData.m_tierEvent.RacesCompleted;

        if (opponents_destroyed != 0) //If there were any destroyed
        {
            int last_destroyed_index = opponents_destroyed - 1;

            // Uses the same count-minus-index rule, so with 8 opponents and 3 completed, index 2
            // becomes ladder number 6, one above the current opponent's 5.
            return this.OpponentAnimalTypeToEnemy(opponents.Count - last_destroyed_index, opponents[last_destroyed_index]);
        }
        else
        {
            return null;
        }
    }

    public LadderModel.PlayerAnimalData PlayerAnimal()
    {
        Animal animal = Player.Instance.ActiveAnimal;
        // TierIndex is shifted down by one, the same offset OpponentAnimalTypeToEnemy applies.
        return new LadderModel.PlayerAnimalData("Player", GameUtils.GetAnimalTypeWithAttachement(animal), animal.ColorOption.ColorOptionIndex, animal.TierIndex - 1);
    }

    public string RaceLevel()
    {
        return TrackTypeMethods.ToSceneName(RaceInputData.m_trackType);
    }

    public bool IsFirstRace()
    {
        return RaceInputData.m_tierEvent.RacesCompleted == 0;
    }

    public void GetDifficulty(out int index, out string name)
    {
        index = (int)RaceInputData.m_opponentDifficulty;
        // The localised name is the first string stored under the key built from the difficulty
        // number.
        name = GlobalStrings.Instance.DictOfStrings["map-diff-" + index.ToString()][0];
    }

    LadderModel.Enemy OpponentAnimalTypeToEnemy(int ladder_index, GlobalSettingsData.Opponent opponent)
    {
        string attachment;
        string animal_type_string;

        GameUtils.SeparateAnimalTypeFromAttachement(opponent.AnimalType, out animal_type_string, out attachment);

        // The tier is looked up from the animal type with the attachment part split off.
        int tier_index = GlobalSettings.Instance.FindAnimal(animal_type_string).TierIndex;

        // TierIndex 1, 2 and 3 map to Desert, Jungle and Ice.
        LadderModel.Enemy.RaceTier tier = (LadderModel.Enemy.RaceTier)(tier_index - 1);

        return new LadderModel.Enemy(
            ladder_index,
            opponent.AnimalName,
            opponent.AnimalType,
            opponent.ColorOptionIndex,
            (int)opponent.Reward,
            tier);
    }

    public class Enemy
    {
        public int NoInLadder;
        public string AnimalName;
        public string AnimalType;
        public int ColorIndex;
        public int Prize;
        public LadderModel.Enemy.RaceTier Tier;

        public Enemy(int no_in_ladder, string animal_name, string animal_type, int color_index, int prize, RaceTier tier)
        {
            NoInLadder = no_in_ladder;
            AnimalName = animal_name;
            AnimalType = animal_type;
            ColorIndex = color_index;
            Prize = prize;
            Tier = tier;
        }

        public enum RaceTier
        {
            Desert,
            Jungle,
            Ice
        }
    }

    public class PlayerAnimalData
    {
        public string AnimalName;
        public string AnimalType;
        public int ColorIndex;
        public int TierIndex;

        public PlayerAnimalData(string animal_name, string animal_type, int color_index, int tier_index)
        {
            AnimalName = animal_name;
            AnimalType = animal_type;
            ColorIndex = color_index;

            TierIndex = tier_index;
        }
    }
}

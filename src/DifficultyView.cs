/*
 * A DifficultyWidget set from a Difficulty: Difficulty.Medium shows index 2 with the "map-diff-2"
 * string, as LadderModel.GetDifficulty names it.
 */
using UnityEngine;

public class DifficultyView : DifficultyWidget
{
    public void SetDifficulty(Difficulty difficulty)
    {
        int index = (int)difficulty;
        SetDifficulty(index, GlobalStrings.Instance.DictOfStrings["map-diff-" + index.ToString()][0]);
    }
}

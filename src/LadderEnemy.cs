/*
 * Fills one ladder opponent card with a name label, a place number and an animal widget whose
 * stage comes from the ladder position or, further down the ladder, from the opponent's tier.
 * Child lookups run lazily so SetEnemy works on a freshly instantiated prefab before its own Start
 * has run.
 */
using UnityEngine;

public class LadderEnemy : MonoBehaviour
{
    UILabel m_prizeLabel;
    UILabel m_placeLabel;
    LadderAnimalWidget m_animalWidget;

    bool m_wasInitted = false;

    public void SetEnemy(LadderModel.Enemy enemy, bool current = false)
    {
        // Needed because LadderView calls this right after Instantiate, before Start runs.
        LazyInit();

        m_prizeLabel.text = enemy.AnimalName.ToUpper();
        if (current)
        {
            m_animalWidget.Big(true);
        }

        // Positions 1 to 3 map to named final stages; any other position reuses the tier's numeric
        // value as the stage.
        LadderAnimalWidget.LadderStage stage = LadderAnimalWidget.LadderStage.Unimportant;
        switch (enemy.NoInLadder)
        {
            case 1:
                stage = LadderAnimalWidget.LadderStage.Finals;
                break;
            case 2:
                stage = LadderAnimalWidget.LadderStage.HalfFinals;
                break;
            case 3:
                stage = LadderAnimalWidget.LadderStage.Quaters;
                break;
            default:
                stage = (LadderAnimalWidget.LadderStage)enemy.Tier;
                break;
        }        

        m_placeLabel.text = enemy.NoInLadder.ToString();
        
        m_animalWidget
            .AnimalName(enemy.AnimalType, enemy.ColorIndex)
            .Stage(stage)
            .Build();
    }

    void Start()
    {
        LazyInit();
    }

    void LazyInit()
    {
        if (!m_wasInitted)
        {
            Transform animal_widget_transform = transform.Find("LadderAnimalWidget");
            if (animal_widget_transform == null)
            {
                // The small card prefab uses this other child name for its widget.
                animal_widget_transform = transform.Find("LadderAnimalWidgetSmall");
            }
            m_animalWidget = animal_widget_transform.GetComponent<LadderAnimalWidget>();

            m_prizeLabel = transform.Find("PrizeLabel").GetComponent<UILabel>();
            m_wasInitted = true;
            m_placeLabel = transform.Find("NumberWidget/Label").GetComponent<UILabel>();
        }
    }
}

/*
 * Shows the player's own portrait on the ladder screen; child references are found in Awake, so
 * SetAnimal must run after Awake, as it does from LadderView.Start.
 */
using UnityEngine;

public class LadderPlayer : MonoBehaviour
{
    UILabel m_animalLabel;
    LadderAnimalWidget m_animal;

    void Awake()
    {
        m_animalLabel = transform.Find("AnimalLabel").GetComponent<UILabel>();
        m_animal = transform.Find("LadderAnimalWidget").GetComponent<LadderAnimalWidget>();
    }

    public void SetAnimal(LadderModel.PlayerAnimalData animal)
    {
        m_animalLabel.text = animal.AnimalName;
        
        m_animal
            .Big(true)
            .IsPlayerPortrait(true)
            .Stage((LadderAnimalWidget.LadderStage)animal.TierIndex)
            .AnimalName(animal.AnimalType, animal.ColorIndex)
            .Build();
    }
}

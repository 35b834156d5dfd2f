/*
 * Grants an animal when reward progress completes: the completed part count picks the reward
 * entry, and the new animal gets a "v1" attachment both active and available.
 */
using UnityEngine;

public class AnimalPartProgress : RewardPartProgress
{
    public AnimalPartProgress(float progress, int count) : base(progress, count) { }

    protected override void ApplyReward()
    {
        // A count past the end of the reward list grants nothing.
        if (m_count >= GlobalSettings.Instance.RewardAnimalParts.Count)
        {
            return;
        }

        Animal animal = Animal.CreateNew(GlobalSettings.Instance.RewardAnimalParts[m_count].id);
        animal.ActiveAttachment = new Attachment(animal.AnimalType, "v1");
        animal.AvailableAttachments.Add(new Attachment(animal.AnimalType, "v1"));

        // An animal type the player already owns is not replaced.
        if (!Player.Instance.HasAnimal(animal.AnimalType))
        {
            Player.Instance.AddAnimal(animal);
        }
    }
}

/*
 * Grants a "v2" attachment when reward progress completes, picking the animal type by the
 * completed part count; nothing is granted if the count is past the list or the player lacks that
 * animal.
 */
using UnityEngine;

public class AttachmentPartProgress : RewardPartProgress
{
    public AttachmentPartProgress(float progress, int count) : base(progress, count) { }

    protected override void ApplyReward()
    {
        if (m_count >= GlobalSettings.Instance.RewardAttachmentParts.Count)
        {
            return;
        }

        string type = GlobalSettings.Instance.RewardAttachmentParts[m_count].id;
        
        if (Player.Instance.HasAnimal(type))
        {
            Animal animal = Player.Instance.GetAnimal(type);
            animal.AvailableAttachments.Add(new Attachment(type, "v2"));
        }        
    }
}

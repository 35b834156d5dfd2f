/*
 * Shows one animal's overall rating and attachment count, reading the player's owned animal and
 * the global settings entry for the same type.
 */
using UnityEngine;

public class ChooseAnimalView : MonoBehaviour
{
		public UILabel  m_overallSkillLabel;
		public UILabel  m_attachmentsLabel;
		
		public StatPercentage m_speed;
		public StatPercentage m_acceleration;
		public StatPercentage m_gasPressure;
		public StatPercentage m_gasVolume;
		
		public void DisplayStats (string animalType)
		{
				Animal a = Player.Instance.GetAnimal (animalType);
				GlobalSettingsData.Animal a_data = GlobalSettings.Instance.FindAnimal (animalType);
				
				m_overallSkillLabel.text = a.OverallRating.ToString ();
				// Both counts leave out one entry, so an animal with 3 of 5 attachments shows
				// "2/4".
				m_attachmentsLabel.text = ((a.AvailableAttachments.Count - 1) + "/" + (a_data.Attachments.Count - 1));
		}
}

/*
 * One pet slot in the pet list. SetData fills the animal button and labels either for an owned
 * animal, with attachment counts and rating, or for a locked one with question marks; the other
 * setters toggle the locked, new and delivery overlays. While a delivery is pending, a coroutine
 * updates the progress bar every frame. Once the animal is delivered, the coroutine hides the bar
 * and shows the new badge. The coroutine is started and stopped by name, and also stopped when the
 * object is disabled.
 */
using System;
using System.Collections;
using UnityEngine;

public class MyPetButton : MonoBehaviour
{
    public AnimalButton m_animalButton;
    public UILabel m_attachmentLabel;
    public UISprite m_attachmentIcon;
    public UILabel m_overallSkillLabel;
    public UISprite m_unavailableIcon;
    public UILabel m_unavailableLabel;
    public UISprite m_newIcon;
    public DeliveryProgress m_deliveryProgress;
    
    private string m_animalName;

    /// <summary>
    /// ButtonBehavior on the animal button; ListOfAnimalsView subscribes to its Clicked event.
    /// </summary>
    public ButtonBehavior Button
    {
        get { return m_animalButton.GetComponent<ButtonBehavior>(); }
    }

    public void SetData(
        string animalType,
        int attachmentsCount,
        int attachmentsTotal,
        int overallSkill)
    {
        // The tier comes from the owned animal, so animalType must be one the player has; the
        // locked overload reads it from global settings.
        int tierIndex = Player.Instance.GetAnimal(animalType).TierIndex;
        m_animalButton.Initialize(animalType, GlobalSettings.Instance.GetAnimalName(animalType), tierIndex, false);
        m_attachmentLabel.text = string.Format("{0}/{1}", attachmentsCount, attachmentsTotal);
        m_overallSkillLabel.text = overallSkill.ToString();

        // A full set such as 4/4 switches to the gold look, and 2/4 restores the plain one.
        this.MakeAttachmentGold(attachmentsCount == attachmentsTotal);
        
        // The delivery coroutine looks the animal up by this stored name.
        m_animalName = animalType;
    }

    public void SetData(
        string animalType)
    {
        int tierIndex = GlobalSettings.Instance.FindAnimal(animalType).TierIndex;
        m_animalButton.Initialize(animalType, GlobalSettings.Instance.GetAnimalName(animalType), tierIndex, false);
        m_attachmentLabel.text = "?";
        m_overallSkillLabel.text = "?";

        m_animalName = animalType;
    }

    /// <summary>
    /// A locked slot shows the locked icon and label and hides the animal icon, tier icon and tier
    /// label; false reverses each of these.
    /// </summary>
    public void SetUnavailable(bool value)
    {
        m_unavailableIcon.gameObject.SetActive(value);
        m_unavailableLabel.gameObject.SetActive(value);
        m_animalButton.m_icon.gameObject.SetActive(!value);
        m_animalButton.m_tierIcon.gameObject.SetActive(!value);
        m_animalButton.m_tierLabel.gameObject.SetActive(!value);
    }

    public void SetNew(bool value)
    {
        m_newIcon.gameObject.SetActive(value);
    }

    public void SetWaitingForDelivery(bool value)
    {
        if (value)
        {
            m_deliveryProgress.gameObject.SetActive(true);
            // Started by name so it can be stopped by name; StopCoroutine with a name stops every
            // running copy.
            StartCoroutine("UpdateDeliveryProgress");
        }
        else
        {
            m_deliveryProgress.gameObject.SetActive(false);
            this.StopCoroutine("UpdateDeliveryProgress");
        }
    }

    /// <summary>
    /// Progress is the elapsed ticks since TimeStamp over the span up to DeliveryTime, e.g. a
    /// ten-minute span with four minutes passed gives 0.4. The loop ends only once IsDelivered
    /// becomes true.
    /// </summary>
    private IEnumerator UpdateDeliveryProgress()
    {
        Animal animal = Player.Instance.GetAnimal(m_animalName);
        while (!animal.IsDelivered)
        {
            long now = DateTime.Now.Ticks;
            float progress = (float)(now - animal.TimeStamp) / (animal.DeliveryTime - animal.TimeStamp);
            m_deliveryProgress.SetProgress(progress);
            yield return null;
        }

        this.SetWaitingForDelivery(false);
        this.SetNew(true);
    }

    /// <summary>
    /// The gold look uses the gold sprite and a light-yellow to darker-gold gradient on the label;
    /// the plain look turns the gradient off.
    /// </summary>
    private void MakeAttachmentGold(bool value)
    {
        if (value)
        {
            m_attachmentIcon.spriteName = "MyPets_skinGold";
            m_attachmentLabel.gradientTop = new Color(1f, 1f, 0.627f);
            m_attachmentLabel.gradientBottom = new Color(0.918f, 0.749f, 0.067f);
            m_attachmentLabel.applyGradient = true;
        }
        else
        {
            m_attachmentIcon.spriteName = "MyPets_skin";
            m_attachmentLabel.applyGradient = false;
        }
    }

    /// <summary>
    /// Disabling the button, e.g. when ListOfAnimalsView hides a spare slot, stops the delivery
    /// coroutine; SetWaitingForDelivery(true) must run again to restart it.
    /// </summary>
    void OnDisable()
    {
        this.StopCoroutine("UpdateDeliveryProgress");
    }
}

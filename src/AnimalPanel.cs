/*
 * Shows an animal's name, tier and overall rating on a panel, tints the background by tier and
 * picks a tier tag sprite. Awake builds the tier colour table and blanks the labels. Either
 * SetAnimal overload can then fill the panel: one takes a live Animal, and the other takes
 * settings data and builds a fresh Animal only to read its rating.
 */
using System;
using UnityEngine;

public class AnimalPanel : MonoBehaviour
{
    /// <summary>
    /// Holds one background colour per tier, indexed by tier minus one, so only tiers 1 to 3 have
    /// an entry.
    /// </summary>
    private Color[] m_colors;

    public UILabel m_animalName;

    public UILabel m_animalTier;

    public UILabel m_animalLevel;

    public UISprite m_background;

    public UISprite m_tierIcon;

    public Transform m_animalTierContainer;

    public ParticleSystem m_upgradeParticles;

    private void Awake()
    {
        this.SetColors();
        this.m_animalName.text = string.Empty;
        this.m_animalTier.text = string.Empty;
        this.m_animalLevel.text = string.Empty;
    }

    private void SetColors()
    {
        this.m_colors = new Color[3];
        this.m_colors[0] = new Color(0.84f, 0.29f, 0f);
        this.m_colors[1] = new Color(0.23f, 0.82f, 0f);
        this.m_colors[2] = new Color(0f, 0.46f, 1f);
    }

    /// <summary>
    /// Plays the container's default animation; SetAnimal calls this only when upgradeRating is
    /// true.
    /// </summary>
    public void UpgradeOverallRating()
    {
        this.m_animalTierContainer.animation.Play();
    }

    public void SetAnimal(Animal value, bool upgradeRating = false)
    {
        this.m_animalName.text = value.AnimalName.ToUpper();
        // Tier 2 displays as "T2" and selects the sprite "tier_tag_2" below.
        this.m_animalTier.text = string.Format("T{0}", value.TierIndex);
        this.m_animalLevel.text = value.OverallRating.ToString();
        // Tier 1 reads m_colors[0]; a tier outside 1 to 3 would index past the three-entry array
        // and throw.
        this.m_background.color = this.m_colors[value.TierIndex - 1];
        this.m_tierIcon.spriteName = "tier_tag_" + value.TierIndex.ToString();
        if (upgradeRating)
        {
            this.UpgradeOverallRating();
        }
    }

    public void SetAnimal(GlobalSettingsData.Animal value)
    {
        // The rating shown comes from a newly created animal of this type rather than from the
        // settings entry.
        Animal animal = Animal.CreateNew(value.Type);
        this.m_animalName.text = value.Name.ToUpper();
        this.m_animalTier.text = string.Format("T{0}", value.TierIndex);
        this.m_animalLevel.text = animal.OverallRating.ToString();
        this.m_background.color = this.m_colors[value.TierIndex - 1];
        this.m_tierIcon.spriteName = "tier_tag_" + value.TierIndex.ToString();
    }
}

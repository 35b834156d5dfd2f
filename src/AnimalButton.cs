/*
 * Sets up a button that stands for one animal. Initialize records the type that AnimalType
 * returns, then fills the inherited label, a tier number label, the animal icon and a tier icon,
 * and moves the button onto the GUI layer.
 */
using System;

public class AnimalButton : BaseButton
{
    public UISprite m_icon;

    public UISprite m_tierIcon;

    public UILabel m_tierLabel;

    private string m_animalType;

    public string AnimalType
    {
        get
        {
            return this.m_animalType;
        }
    }

    public void Initialize(string animalType, string animalName, int animalTier, bool labelOnly = false)
    {
        this.m_animalType = animalType;
        this.m_label.text = animalName.ToUpper();
        this.m_tierLabel.text = animalTier.ToString();
        // With labelOnly set, the icon is set up for the "default" type instead of the animal's
        // own type, while the name and tier still show.
        if (!labelOnly)
        {
            AnimalFactory.Instance.SetupAnimalIcon(this.m_icon, animalType, false);
        }
        else
        {
            AnimalFactory.Instance.SetupAnimalIcon(this.m_icon, "default", false);
        }
        // Each sprite is resized to match its image only after its sprite has been changed.
        this.m_icon.MakePixelPerfect();
        // Tier 2 selects the sprite named icon_tier2.
        this.m_tierIcon.spriteName = "icon_tier" + animalTier.ToString();
        this.m_tierIcon.MakePixelPerfect();
        base.gameObject.layer = UnityEngine.LayerMask.NameToLayer("GUI");
    }
}

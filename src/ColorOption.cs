/*
 * Stores an animal type and a color option index and resolves colors from GlobalSettings on every
 * access, without caching, so changing ColorOptionIndex immediately changes the colors returned.
 */
using UnityEngine;
public class ColorOption
{
    private string m_animalType;
    private int m_colorOptionIndex;

    public ColorOption(string animalType, int colorOptionIndex)
    {
        m_animalType = animalType;
        m_colorOptionIndex = colorOptionIndex;
    }

    public int ColorOptionIndex
    {
        get
        {
            return m_colorOptionIndex;
        }
        // No range check here; the index is passed as-is to the GlobalSettings lookups.
        set
        {
            m_colorOptionIndex = value;
        }
    }

    public Color PreviewColor
    {
        get
        {
            GlobalSettingsData.ColorOption colorOption = GlobalSettings.Instance.GetColorOption(
                m_animalType, m_colorOptionIndex);

            return colorOption.PreviewColor;
        }
    }

    public int GetChannelsCount(GlobalSettingsData.DetailsType details)
    {
        return GlobalSettings.Instance.GetChannelsCount(m_animalType, m_colorOptionIndex, details);
    }

    public Color GetChannelColor(GlobalSettingsData.DetailsType details, int channelIndex)
    {
        return GlobalSettings.Instance.GetColorOptionChannel(m_animalType, m_colorOptionIndex, details, channelIndex);
    }
}

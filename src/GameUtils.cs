using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  Game Utils aggregates static methods used in game. Add to this class all methods that you think will be usefull for all context
///  (not an extension methods on a class) and are specific to game or its systems.
/// </summary>
public class GameUtils
{
    private static readonly string[] AnimalNames = new[] {"bird", "boar", "bunny", "cow", "croko", "dog", "dragon", "elephant", "giraffe", "gorilla", "hippo", "lizard", "panda", "raccoon", "reindeer", "rhino", "squirrel", "tiger", "turtle", "unicorn", "wolf"};

    public static string EuroSymbol { get { return "€"; } }

    public static string FormatCurrency(float price, string currencySymbol)
    {
        string p = price.ToString("0.00");
        if (currencySymbol == "$")
        {
            return string.Format("{0}{1}", currencySymbol, p);
        }
        else
        {
            return string.Format("{0}{1}", p, currencySymbol);
        }
    }

    public static GlobalSettingsData.Animal GetRandomAnimal()
    {
        IList<GlobalSettingsData.Animal> animals = GlobalSettings.Instance.GetAnimals();
        return animals[Random.Range(0,animals.Count)];
    }

    public static int GetRandomColoOptionIndex(GlobalSettingsData.Animal animal)
    {
        return Random.Range(0, animal.ColorOptions.Count);
    }

    public static string GetBossNameByTierIndex(int tierIndex)
    {
        return GlobalStrings.Instance.DictOfStrings["character-boss-" + (tierIndex + 1).ToString()][0];
    }

    public static void SetTransformToDefault(Transform t)
    {
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;
        t.localRotation = Quaternion.identity;       
    }

    public static T FindComponent<T>(string name) where T : Component
    {
        GameObject go = GameObject.Find(name);
        if (go == null)
            return null;
        return go.GetComponent<T>();
    }

    public static bool HasAnimalTypeAttachement(string animalType)
    {
        return !string.IsNullOrEmpty(animalType)
               && animalType.Length >= 2
                    && animalType[animalType.Length-2] == 'v'
               && animalType[animalType.Length-1] == '2';
    }

    public static void SeparateAnimalTypeFromAttachement(string animalType, out string animalTypeBase, out string animalTypeAttachement)
    {
        if (HasAnimalTypeAttachement(animalType))
        {
            animalTypeBase = animalType.Substring(0, animalType.Length-2);
            animalTypeAttachement = animalType.Substring(animalType.Length - 2, 2);
        }
        else
        {
            animalTypeBase = animalType;
            animalTypeAttachement = string.Empty;
        }
    }


    /// <summary>
    /// Gets the cheapest affordable upgrade for given animal for given amount of money.
    /// </summary>
    /// <returns>The cheapest affordable upgrade for given animal for given amount of money.</returns>
    /// <param name="animal">Animal.</param>
    /// <param name="softMoney">Soft money.</param>
    public static string GetAffordableUpgrade(Animal animal, float softMoney)
    {
	        if (animal == null || animal.Upgrades == null)
	        {
	                return null;
	        }

	        Upgrade cheapestNextLevel = null;
	        foreach (Upgrade upgrade in animal.Upgrades)
	        {
	                if (upgrade.IsUpgrading
	                    || upgrade.IsMaxLevel)
	                {
	                        continue;
	                }

	                Upgrade nextLevel = upgrade.GetNextLevel();

					if (nextLevel == null)
					{
						continue;
					}

	                if (nextLevel.Price <= softMoney)
	                {
	                        if (cheapestNextLevel == null
	                            || cheapestNextLevel.Price > nextLevel.Price)
	                        {
	                                cheapestNextLevel = nextLevel;
	                        }
	                }
	        }
	        if (cheapestNextLevel != null)
	        {
	                return cheapestNextLevel.UpgradeType;
	        }

	        return null;
	}

    public static List<GlobalSettingsData.Obstacle> GetDefaultObstaclesLocation(TrackType trackType)
    {
        List<GlobalSettingsData.Obstacle> obstalces = new List<GlobalSettingsData.Obstacle>();

        if (GlobalSettings.Instance == null
            || GlobalSettings.Instance.Tiers == null
            || GlobalSettings.Instance.Tiers.Count < 3)
        {
            Debug.LogError("GetDefaultObstaclesLocation(): Wrong number of tiers");

            return obstalces;
        }
        GlobalSettingsData.Tier tier = null;

        switch(trackType)
        {
            case TrackType.Desert:
                tier = GlobalSettings.Instance.Tiers[0];
                break;
            case TrackType.Jungle:
                tier = GlobalSettings.Instance.Tiers[1];
                break;
            case TrackType.Ice:
                tier = GlobalSettings.Instance.Tiers[2];
                break;
            default:
                return obstalces;
        }

        GlobalSettingsData.Event regularEvent = tier.GetEventByType("regullar");
        if (regularEvent == null)
        {
            return obstalces; 
        }

        return regularEvent.Obstacles;

    }


    public static string GetAnimalTypeWithAttachement(Animal animal)
    {
        string animalType = animal.AnimalType;


        if(animal.ActiveAttachment != null)
        {
                if(animal.ActiveAttachment.AttachmentName == "v1")
                        animalType = animal.AnimalType;//those varition are regular animal bodies (not capsules)
                else
                        animalType = animal.AnimalType + animal.ActiveAttachment.AttachmentName;
        }

        return animalType;

    }

    public static string GetBaseAnimalType(string animalType)
    {
        string attachment;
        string animalBase;
        SeparateAnimalTypeFromAttachement(animalType, out animalBase, out attachment);

        return animalBase;
    }

    public static int GetAnimalTier(string animalType)
    {
        GlobalSettingsData.Animal animal = GlobalSettings.Instance.FindAnimal(animalType);

        if (animal == null)
            return 0;

        return animal.TierIndex;
    }


    /// <summary>
    /// Encodes animal type and color option to a single number. For saving option on multiplayer basis.
    /// </summary>
    /// <returns>Encoded value.</returns>
    /// <param name="animalType">Animal type.</param>
    /// <param name="colorOption">Color option.</param>
    public static ulong EncodeAnimalToNumber(string animalType, int colorOption)
    {
        int animalTypeTag = 6; //each animal types is represented by 6 bits tag, because currently we have 20/21 types that is muched than 5 bits and less than 7
        int attachmentsTag = 4; //we have only two "modes" for animals: default and attachment, so just one bit reserver for future additions (4 bits)
        int colorOptionTag = 6; //currently maximum number of color *itions is 10 in animals that have much more they split they textures or material usage, so 5bits should be enough

        string animalTypeBase;
        string animalTypeAttachement;
        SeparateAnimalTypeFromAttachement(animalType, out animalTypeBase, out animalTypeAttachement);
        int animalTypeIndex = 0;
        int atchIndex = 0;
        for (animalTypeIndex  = 0; animalTypeIndex < AnimalNames.Length; ++animalTypeIndex)
        {
            if (AnimalNames[animalTypeIndex] == animalTypeBase)
            {
                break;
            }
        }
        if (animalTypeIndex == AnimalNames.Length)
        {
            animalTypeIndex = 0;
        }
        else
        {
            animalTypeIndex += 1;
        }

        if (!string.IsNullOrEmpty(animalTypeAttachement))
        {
            atchIndex = 1;
        }

        ulong code = 0;


        code <<= colorOptionTag;
        code |= (uint)colorOption;
        code <<= attachmentsTag;
        code |= (uint)atchIndex;
        code <<= animalTypeTag;

        code |= (uint)animalTypeIndex;
        return code;
    }


    /// <summary>
    /// Decodes value encoded using EncodeAnimalToNumber.
    /// </summary>
    /// <returns>The animal and color from number.</returns>
    /// <param name="code">Code.</param>
    /// <param name="animalType">Animal type.</param>
    /// <param name="colorOption">Color option.</param>
    public static void DecodeAnimalFromNumber(ulong code, out string animalType, out int colorOption)
    {
        int animalTypeTag = 6; //each animal types is represented by 6 bits tag, because currently we have 20/21 types that is muched than 5 bits and less than 7
        int attachmentsTag = 4; //we have only two "modes" for animals: default and attachment, so just one bit reserver for future additions (4 bits)
        int colorOptionTag = 6; //currently maximum number of color *itions is 10 in animals that have much more they split they textures or material usage, so 5bits should be enough
        ulong animalTypeMask= (ulong)(Mathf.Pow(2,animalTypeTag) - 1);
        ulong attachmentMask = (ulong)(Mathf.Pow(2, attachmentsTag) - 1);
        ulong colorMask = (ulong)(Mathf.Pow(2, colorOptionTag) - 1);
        int animalTypeIndex = 0;
        int attachementIndex = 0;
        

        animalTypeIndex = (int)(code & animalTypeMask);
        code >>= animalTypeTag;
        attachementIndex = (int)(code & attachmentMask);
        code >>= attachmentsTag;
        colorOption = (int)(code & colorMask);
        code >>= colorOptionTag;

        if (animalTypeIndex != 0)
        {
            animalType = AnimalNames[animalTypeIndex - 1];
        }
        else
        {
            animalType = string.Empty;
            colorOption = 0;
        }

        if(attachementIndex > 0 && !string.IsNullOrEmpty(animalType))
        {
            animalType = animalType + "v" + (attachementIndex + 1);
        }

    }
}

/*
 * Base popup that shows a character portrait beside a title and text. Awake finds the widgets by
 * child path, builds the character table from localised strings and shows the agent by default.
 * The SetPortrait overloads chain downward. A Characters value picks a table entry, and that
 * entry's name becomes the path "Characters/<name>". The path then loads the texture, tints the
 * glow and re-anchors it. SetText upper-cases the title.
 */
using UnityEngine;
using System.Collections.Generic;

public class PortraitPopup : PopupBase
{
    public enum Characters
    {
        agent,
        meatDealer
    }

    //portrait
    protected UILabel m_portraitName;
    protected UILabel m_portraitDescription;
    protected UITexture m_portraitTexture;

    //text
    protected UILabel m_title;
    protected UILabel m_text;
    public UITexture m_characterGlow;

    protected Characters m_defaultCharacter = Characters.agent;

    //should be protected I know  the types are specific but they are sub enums and I want the readability
    protected Dictionary<Characters, string[]> m_charactersPortaitInfo;

    protected override void Awake()
    {
        base.Awake();

        // FindChild returns null for a missing path, so a prefab without these children fails here
        // with a null reference.
        var interfaceTransform = transform.FindChild("Interface");
        m_title = interfaceTransform.FindChild("Title").GetComponent<UILabel>();
        m_text = interfaceTransform.FindChild("Text").GetComponent<UILabel>();

        var portraitTransform = transform.FindChild("Portrait");

        m_portraitTexture = portraitTransform.FindChild("Texture").GetComponent<UITexture>();
        m_portraitName = portraitTransform.FindChild("Name/Label").GetComponent<UILabel>();
        m_portraitDescription = portraitTransform.FindChild("Description/Label").GetComponent<UILabel>();

        InitCharInfoDictionary();
        SetPortrait(m_defaultCharacter);
    }

    protected void SetGlowAnchors()
    {
        //since we are laying this over bosses, i want to translate its anchor, just now the camera's root to layer
        if (m_characterGlow == null)
            return;

        // Starts at the glow's parent and climbs until it finds a transform with a Camera; with no
        // such ancestor the anchor stays unchanged.
        Transform currRoot = m_characterGlow.transform.parent;
        Transform cameraRoot = null;
        while (currRoot != null)
        {
            Camera cam = currRoot.GetComponent<Camera>();
            if (cam != null)
            {
                cameraRoot = currRoot;
                break;
            }

            currRoot = currRoot.parent;
        }

        if (cameraRoot != null)
            m_characterGlow.SetAnchor(cameraRoot);
    }

    protected void InitCharInfoDictionary()
    {
        // Each array holds the texture file name, display name and description at indexes 0, 1 and
        // 2, the order SetPortrait(Characters) reads them. A missing string key throws
        // KeyNotFoundException.
        m_charactersPortaitInfo = new Dictionary<Characters, string[]>() {
            { Characters.agent,      new string[] { "assistant", GlobalStrings.Instance.DictOfStrings["character-agent"][0],      GlobalStrings.Instance.DictOfStrings["character-agent"][1] } },
			{ Characters.meatDealer, new string[] { "dealer"   , GlobalStrings.Instance.DictOfStrings["character-meatDealer"][0], GlobalStrings.Instance.DictOfStrings["character-meatDealer"][1] } }
		};
    }

    private void SetGlowColor(string texturePath)
    {
        if (m_characterGlow == null)
            return;

        //our texture anlpth - > color dictionary, set the color otherwise .... yeah. (might as well define this in the character data.
        var texPath2Col = new Dictionary<string, Color>()
		{
			{ "Characters/assistant", new Color(0.23921569f, 0.827451f, 0f)				},
			{ "Characters/dealer"   , new Color(0.18431373f, 0.6313726f, 0.6862745f)		},
            { "Bosses/boss1"        , new Color(0.25490198f, 0.40392157f, 0.043137256f)    },
            { "Bosses/boss2"        , new Color(0.1882353f, 0.34509805f, 0.59607846f)    },
            { "Bosses/boss3"        , new Color(0.73333335f, 0.015686275f, 0.11764706f)    }
		};

        // A path not in the table leaves the glow's current color.
        if (!texPath2Col.ContainsKey(texturePath))
            return;

        var color = texPath2Col[texturePath];
        m_characterGlow.color = color;
    }

    public void SetPortrait(string charName, string charFriendlyName, string charDescription)
    {
        SetPortrait("Characters/" + charName);
        m_portraitName.text = charFriendlyName;
        m_portraitDescription.text = charDescription;
    }

    public void SetPortrait(string texturePath)
    {
        // Resources.Load returns null for an unknown path, which leaves the portrait without a
        // texture.
        m_portraitTexture.mainTexture = Resources.Load<Texture2D>(texturePath);
        m_portraitTexture.MakePixelPerfect();
        SetGlowColor(texturePath);
        SetGlowAnchors();
    }

    public void SetPortrait(Characters character)
    {
        // An enum value without a table entry throws KeyNotFoundException.
        var charData = m_charactersPortaitInfo[character];
        SetPortrait(charData[0], charData[1] , charData[2]);

    }

    public void SetText(string title, string description)
    {
        m_title.text = title.ToUpper();
        m_text.text = description;
    }
}

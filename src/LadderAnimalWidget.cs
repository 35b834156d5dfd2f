/*
 * Builds one ladder portrait. The chained setters store the animal name, colour index, size, stage
 * and whether it is the player. A single Build call turns these into either a 3D animal model or a
 * flipped sprite, plus a border and background chosen by stage. Awake looks up the child sprites,
 * so it must run before Build, and a second Build throws.
 */
using UnityEngine;

public class LadderAnimalWidget : MonoBehaviour
{

    #region Statics
    const string FINALS_BORDER = "CR_ladderFrame3gold";
    const string HALFFINALS_BORDER = "CR_ladderFrame3silver";
    const string QUATERS_BORDER = "CR_ladderFrame3bronze";
    const string UNIMPORTANT_BORDER = "cr_border";
    const string FINALS_BG = "CR_ladderBG3";
    const string QUATERS_BG = "CR_ladderBG4";
    const string HALFQUATERS_BG = "CR_ladderBG5";
    const string DESERT_BG = "CR_ladderBG2";
    const string JUNGLE_BG = "CR_ladderBG1";
    const string ICE_BG = "CR_ladderBG6";
    #endregion

    #region Public values
    /// <summary>
    /// The explicit values put Unimportant below the environment stages, with Quaters, HalfFinals
    /// and Finals following at 3, 4 and 5.
    /// </summary>
    public enum LadderStage
    {
        Unimportant = -1,
        Desert = 0,
        Jungle,
        Ice,
        Quaters,
        HalfFinals,
        Finals = 5
    }
    #endregion

    #region Public accessors

    /// <summary>
    /// Each setter returns this so calls can be chained before Build. The colour index is used only
    /// for the big 3D model's texture.
    /// </summary>
    public LadderAnimalWidget AnimalName(string name, int colorIndex)
    {
        m_animalName = name;
        m_colorIndex = colorIndex;
        return this;
    }

    public LadderAnimalWidget Big(bool value)
    {
        m_isBig = value;
        return this;
    }

    public LadderAnimalWidget Stage(LadderStage stage)
    {
        m_stage = stage;
        return this;
    }

    public LadderAnimalWidget IsPlayerPortrait(bool is_player)
    {
        m_isPlayer = is_player;
        return this;
    }
    #endregion

    #region Public API

    /// <summary>
    /// Zbudowanie widgetu. Użyte dopiero po użyciu setterów. Nie jest już używane przez GUI strukturalizer - 
    /// można tego używać w kodzie, jest zbędne.
    /// </summary>
    public void Build()
    {
        if (m_alreadyBuilt)
        {
            throw new System.Exception("The portrait has already been built!");
        }

        // A big portrait hides the sprite and uses a model from AnimalFactory instead. The
        // opponent's scale has a negative x, which mirrors the model, while the player's scale is
        // positive and uses its own offset.
        if (m_isBig)
        {
            var scale = new Vector3(-280f, 280f, 280f);
            var position = new Vector3(20f, -85f, 0f);
            if (m_isPlayer)
            {
                scale = new Vector3(300f, 300f, 300f);
                position = new Vector3(-20f, -95f, 0f);
            }

            m_animalView = AnimalFactory.Instance.Create(m_animalName, true);
            m_animalView.SetTexture(AnimalFactory.Instance.GetAnimalTexture(m_animalName, m_colorIndex));
            m_animalView.transform.parent = this.transform;
            m_animalView.transform.localRotation = Quaternion.AngleAxis(180f, new Vector3(0f, 1f, 0f));
            m_animalView.transform.localScale = scale;
            m_animalView.transform.localPosition = position;
            m_animalRender.gameObject.SetActive(false);
        }
        else
        {
            // A small portrait needs a sprite whose name equals the animal name, for example the
            // default "bird".
            m_animalRender.spriteName = m_animalName;
            m_animalRender.flip = UIBasicSprite.Flip.Horizontally;
        }

        // Quaters takes the bronze border with the BG5 background and HalfFinals the silver border
        // with BG4, while the three environment stages get the plain border.
        switch (m_stage)
        {
            case LadderStage.Quaters:
                m_border.spriteName = QUATERS_BORDER;
                m_animalBG.spriteName = HALFQUATERS_BG;
                break;

            case LadderStage.HalfFinals:
                m_border.spriteName = HALFFINALS_BORDER;
                m_animalBG.spriteName = QUATERS_BG;
                break;

            case LadderStage.Finals:
                m_border.spriteName = FINALS_BORDER;
                m_animalBG.spriteName = FINALS_BG;
                break;

            case LadderStage.Desert:
                m_animalBG.spriteName = DESERT_BG;
                m_border.spriteName = UNIMPORTANT_BORDER;
                break;

            case LadderStage.Jungle:
                m_animalBG.spriteName = JUNGLE_BG;
                m_border.spriteName = UNIMPORTANT_BORDER;
                break;

            case LadderStage.Ice:
                m_animalBG.spriteName = ICE_BG;
                m_border.spriteName = UNIMPORTANT_BORDER;
                break;

            // Unimportant sets only the border, so the background stays whatever the prefab's BG
            // sprite shows.
            default:
                m_border.spriteName = UNIMPORTANT_BORDER;
                break;
        }
        m_alreadyBuilt = true;
    }
    #endregion

    #region Private stuff
    private UISprite m_border;
    private UISprite m_animalBG;
    private UISprite m_animalRender;
    private GameObject m_modelSpawnPoint;
    private AnimalViewLite m_animalView;
    private string m_animalName = "bird";
    private int m_colorIndex;
    private bool m_isBig = false;
    private bool m_isPlayer = false;
    private LadderStage m_stage = LadderStage.Unimportant;
    private bool m_alreadyBuilt = false;
    #endregion

    // Use this for initialization
    void Awake()
    {
        // The children Border, BG, AnimalRender and AnimalModelSpawnPoint must exist directly
        // under this object, otherwise FindChild returns null and the following call throws.
        m_border = transform.FindChild("Border").GetComponent<UISprite>();
        m_animalBG = transform.FindChild("BG").GetComponent<UISprite>();
        m_animalRender = transform.FindChild("AnimalRender").GetComponent<UISprite>();
        m_modelSpawnPoint = transform.FindChild("AnimalModelSpawnPoint").gameObject;
    }

    void Start()
    {

    }

}

/*
 * Drives a fading ribbon trail in one of two looks, regular or rainbow. Show turns on the chosen
 * ribbons, tints the regular ones, enlarges their mesh bounds once and starts a fade up. Hide
 * starts a fade down. FadeCoroutine moves m_fade, Update clamps it and writes it to the active
 * ribbons' shader, and a finished fade-out switches the regular ribbons off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoostRibbonEffect : MonoBehaviour
{
    /// <summary>
    /// The coroutine can push this past 0 or 1 within a frame; Update clamps it before use.
    /// </summary>
    public float m_fade;

    float m_lastFade;

    public MeshRenderer[] m_ribbons;
    public MeshRenderer[] m_rainbowRibbons;

    int m_fadeUniformId;
    EffectType m_type;

    Dictionary<EffectType, MeshRenderer[]> m_boostRibbons;

    public Color[] FartColor { get; set; }

    /// <summary>
    /// This is static, so the shared mesh is enlarged once for all instances, not once per object.
    /// </summary>
    static bool m_boundsResized = false;

    void Awake()
    {
        m_fadeUniformId = Shader.PropertyToID("_Progress");
        m_boostRibbons = new Dictionary<EffectType, MeshRenderer[]>
        {
            { EffectType.Rainbow, m_rainbowRibbons },
            { EffectType.Regular, m_ribbons }
        };
    }

    void Update()
    {
        // Materials are written only when the fade changes, and only for the ribbons of the
        // current type.
        if (m_fade != m_lastFade)
        {
            m_fade = Mathf.Clamp01(m_fade);
            m_lastFade = m_fade;
            foreach (MeshRenderer ribbon in m_boostRibbons[m_type])
                ribbon.material.SetFloat(m_fadeUniformId, m_fade);
        }

        if (Input.GetKeyDown(KeyCode.S))
            Show(EffectType.Rainbow);

        if (Input.GetKeyDown(KeyCode.D))
            Show(EffectType.Regular);

        if (Input.GetKeyDown(KeyCode.H))
            Hide();
    }

    void LazyBoundsUpdate()
    {
        // resize bounds to make it visible at all times
        if (!m_boundsResized)
        {
            Mesh mesh = m_ribbons[0].gameObject.GetComponent<MeshFilter>().sharedMesh;
            // The bounds grow twentyfold around the same center. Because this is the shared mesh,
            // every renderer using it is affected.
            mesh.bounds = new Bounds(mesh.bounds.center, mesh.bounds.size * 20);
            m_boundsResized = true;
        }
    }

    public void Show(EffectType type)
    {
        // set active only the ribbons that are used for the effect type
        if (type != m_type)
        {
            foreach (MeshRenderer ribbon in m_boostRibbons[m_type])
                ribbon.material.SetFloat(m_fadeUniformId, 0.0f);
            m_lastFade = -1.0f;
        }
        m_type = type;
        int i = 0;
        foreach (MeshRenderer ribbon in m_boostRibbons[m_type])
        {
            ribbon.gameObject.SetActive(true);
            // override the default colors with generated fart colors
            if (m_type != EffectType.Rainbow && FartColor != null)
            {
                // One colour is used per regular ribbon, so FartColor needs at least as many
                // entries as m_ribbons.
                ribbon.material.SetColor("_Color", FartColor[i]);
                ++i;
            }
        }

        LazyBoundsUpdate();

        // Stopping by name first leaves only one fade running, so a new fade cancels the opposite
        // one.
        StopCoroutine("FadeCoroutine");
        StartCoroutine("FadeCoroutine", 1.0f);
    }

    public void Hide()
    {
        StopCoroutine("FadeCoroutine");
        StartCoroutine("FadeCoroutine", -1.0f);
    }

    IEnumerator FadeCoroutine(object directionRaw) // hack - iOS fails to accept multiple args
    {
        float direction = (float)directionRaw;
        while (!((direction == 1.0f && m_fade >= 1.0f) || (direction == -1.0f && m_fade <= 0.0f)))
        {
            // At 4 units per second, a full fade takes 0.25 s. For example, 0.95 plus 0.02×4 gives
            // 1.03, which ends the loop, and Update then clamps it to 1.
            m_fade += Time.deltaTime * direction * 4;
            yield return null;
        }

        if (direction == -1.0f)
            OnHideFinished();
    }

    protected void OnHideFinished()
    {
        // disable the regular ribbons
        foreach (MeshRenderer ribbon in m_ribbons)
            ribbon.gameObject.SetActive(false);
    }

    public enum EffectType
    {
        Regular,
        Rainbow
    };
}

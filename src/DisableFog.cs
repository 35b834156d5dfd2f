/*
 * Switches global fog off while this camera renders, then restores whatever setting was there
 * before.
 */
using UnityEngine;

public class DisableFog : MonoBehaviour
{
    bool m_fogState;

    void OnPreRender()
    {
        m_fogState = RenderSettings.fog;
        RenderSettings.fog = false;
    }

    void OnPostRender()
    {
        RenderSettings.fog = m_fogState;
    }
}

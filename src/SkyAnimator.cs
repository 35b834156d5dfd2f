/*
 * Scrolls the renderer's main texture sideways at a rate of one offset unit per 80 seconds.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class SkyAnimator : MonoBehaviour
{
    private float m_offset = 0.0f;
    private float m_oneCycleTime = 80.0f;
    private float m_timeElapsed = 0;

    void Update()
    {
        m_timeElapsed += Time.deltaTime;
        if (m_timeElapsed > m_oneCycleTime)
        {
            // The first pass runs offset 0 to 1; after that time jumps to -80, so each later cycle
            // sweeps -1 to 1 over 160 s.
            m_timeElapsed = -m_oneCycleTime;
        }

        m_offset = GetOffset(m_timeElapsed);
        renderer.material.SetTextureOffset("_MainTex", new Vector2(m_offset, 0));
    }

    private float GetOffset(float time)
    {
        return 1f / m_oneCycleTime * time;
    }
}

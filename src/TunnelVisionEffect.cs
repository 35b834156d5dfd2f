/*
 * Drives a tunnel vision shader. Power maps a 0–1 value to speed and intensity, and both are
 * pushed to the UITexture material every frame.
 */
using UnityEngine;

public class TunnelVisionEffect : MonoBehaviour 
{
    private Material m_material;
    public float m_speed;
    public float m_intensity;
    
    private int m_speedId;
    private int m_intensityId;
    
    public float Power 
    {
        set
        {
            // Out-of-range input is clamped. For example, Power 0.5 gives speed 25 and intensity
            // 0.3.
            m_speed = 50f * Mathf.Clamp01(value);
            m_intensity = 0.6f * Mathf.Clamp01(value);
        }
    }
    
    private void Start()
    {
        m_material = GetComponent<UITexture>().material;

        m_speedId = Shader.PropertyToID("_Speed");
        m_intensityId = Shader.PropertyToID("_Intensity");

        Power = 0f;
    }
    
    private void Update()
    {
        m_material.SetFloat(m_speedId, m_speed);
        m_material.SetFloat(m_intensityId, m_intensity);
    }
}

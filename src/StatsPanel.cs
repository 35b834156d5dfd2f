/*
 * Feeds four stat strips (power, acceleration, gearbox and grip), either from explicit min/max
 * pairs or from engine display parameters.
 */
using UnityEngine;

public class StatsPanel : MonoBehaviour
{
    public AnimalStatPanel m_powerStripPanel;
    public AnimalStatPanel m_accelerationStripPanel;
    public AnimalStatPanel m_gearboxStripPanel;
    public AnimalStatPanel m_gripStripPanel;

    public void Initialize(
        float powerMin, float powerMax,
        float accMin, float accMax,
        float gearMin, float gearMax,
        float gripMin, float gripMax,
        float boostMin, float boostMax)
    {
        m_powerStripPanel.Initialize(powerMin, powerMax);
        m_accelerationStripPanel.Initialize(accMin, accMax);
        m_gearboxStripPanel.Initialize(gearMin, gearMax);
        m_gripStripPanel.Initialize(gripMin, gripMax);
    }

    public void Initialize(GarageView.EngineDisplayParams displayParams)
    {
        // Power uses speed with a fixed 2f, and the gearbox strip sums the boost velocity and
        // boost time ranges; for example, velocity 1..4 plus time 2..5 gives 3..9. Acceleration
        // and grip go through the single-argument overload.
        m_powerStripPanel.Initialize(displayParams.speed, 2f);
        m_accelerationStripPanel.Initialize(displayParams.acceleration);
        m_gearboxStripPanel.Initialize(displayParams.boostVelocity.min + displayParams.boostTime.min, displayParams.boostVelocity.max + displayParams.boostTime.max);
        m_gripStripPanel.Initialize(displayParams.boostAcceleration);
    }
}

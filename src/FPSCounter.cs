/*
 * Shows the frame rate and used heap memory on a UILabel on the same object, refreshing
 * m_updatesPerSecond times a second.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
    public int m_updatesPerSecond = 2;

    private UILabel m_fpsLabel;
    private int m_framesCount;
    private float m_time;
    
    // Use this for initialization
    void Start()
    {
        m_fpsLabel = GetComponent<UILabel>();
    }
    
    // Update is called once per frame
    void Update()
    {
        m_framesCount++;
        m_time += Time.deltaTime;

        string fpsString = string.Empty;
        string memoryString = string.Empty;

        if (m_time >= 1.0f / m_updatesPerSecond)
        {
            // Averages frames over the window that just ended, e.g. 30 frames in 0.5 s gives 60
            // FPS, then resets both counters.
            fpsString = ((int)(m_framesCount / m_time)).ToString() + " FPS";
            m_framesCount = 0;
            m_time = 0;

            uint totalMemoryUsed = Profiler.usedHeapSize;

            // separate into MB and KB
            uint mb = totalMemoryUsed / ( 1024 * 1024 );
            // Keeps only the part under one MB for the KB count, so 3.5 MB shows as "3MB 512KB".
            totalMemoryUsed = totalMemoryUsed % ( 1024 * 1024 );
            uint kb = totalMemoryUsed / 1024;
            
            memoryString = mb.ToString() + "MB   " +  kb + "KB   ";
        }
        

        // Only a refresh sets fpsString, so between refreshes the label keeps its last text.
        if (fpsString != string.Empty)
        {
            m_fpsLabel.text = fpsString + "   Memory:   " + memoryString;
        }
    }
}

/*
 * On Start, sets the UIRoot's manualHeight from the screen height. Exact heights of 640, 768 and
 * 1536 map to 640, 768 and 768, and every other height falls back to key 0, which gives 640.
 */
using UnityEngine;
using System.Collections.Generic;


public class UIScaleController : MonoBehaviour {

    /// <summary>
    /// Computed once, when the class is first initialized, so later resolution changes do not
    /// update it.
    /// </summary>
    public static readonly bool isRetina = Screen.height > 960;

    private Dictionary<int, int> m_resolutions = new Dictionary<int, int>{
        {640, 640},
        {768, 768},
        {1536, 768},
        {0, 640}
    };

	void Start ()
    {
        SetManualHeight();
	}

    private void ScaleByDPI()
    {
        int scale = isRetina ? 2 : 1;
        Debug.Log(string.Format("Screen height is {1}, scaling assets by {0}", scale, Screen.height));

        transform.localScale = new Vector3(scale, scale, scale);
    }

    private void SetManualHeight()
    {
        int resBracket;
        if(m_resolutions.ContainsKey(Screen.height))
        {
            resBracket = Screen.height;
        }
        else
        {
            // For example, a height of 1080 is not a key, so bracket 0 is used and manualHeight
            // becomes 640.
            resBracket = 0;
        }

        Debug.Log(string.Format("Screen height is {0}, setting manual height to {1}", Screen.height, m_resolutions[resBracket]));

        GetComponent<UIRoot>().manualHeight = m_resolutions[resBracket];
    }
}

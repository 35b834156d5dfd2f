using UnityEngine;

/// <summary>
/// Służy do blokowania inputu. Obiekt najwyżej w hierarchii musi mieć nazwę InputBlocker. Będzie używana jedna
/// instancja statycznych coolliderów (patrz metoda LevelWasLoaded). On to robi cały czas.
/// </summary>
public class InputBlocker : MonoBehaviour
{
    private static Collider m_inputBlockerCollider;
    private static bool m_isBlocked = false;

    public static void BlockInput(bool block)
    {
        m_isBlocked = block;
        Apply();
    }

    private void OnLevelWasLoaded(int level)
    {
        m_inputBlockerCollider = null;
        Apply();
    }

    private static void Apply()
    {
        if (m_inputBlockerCollider == null)
        {
            m_inputBlockerCollider = FindInputBlocker();
        }

        if (m_inputBlockerCollider != null)
        {
            m_inputBlockerCollider.enabled = m_isBlocked;
        }
    }

    private static Collider FindInputBlocker()
    {
        var inputBlockerGameObject = GameObject.Find("InputBlocker");

        if (inputBlockerGameObject == null)
        {
            return null;
        }

        var collider = inputBlockerGameObject.GetComponent<BoxCollider>();

        if (collider == null)
        {
            return null;
        }

        return collider;
    }
}

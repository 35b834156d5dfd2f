using UnityEngine;

/// <summary>
/// Elementy GUI, które wpadają w te placeholdery będą znajdować dokładnie w konkretnych miejscach na ekranie.
/// </summary>
public class GuiPlaceholder : MonoBehaviour 
{
    public string m_id;

    private void Awake()
    {
        var widget = GetComponent<UIWidget>();
        widget.SetAnchor(transform.parent);
    }
}

/*
 * The circle drawn on the map under an event pin. m_mesh is the circle itself (hidden for locked
 * pins); SetSelected shows the highlight of the selected pin.
 */
using UnityEngine;

public class MapPinCircle : MonoBehaviour
{
    public MeshRenderer m_mesh;
    public GameObject m_selectedMark;

    public void SetSelected(bool selected)
    {
        m_selectedMark.SetActive(selected);
    }
}

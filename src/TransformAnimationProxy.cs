/*
 * Copies this object's animated transform and an active flag onto a target every frame, in edit
 * mode too. Once the target is detached, copying stops and it keeps its last state.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class TransformAnimationProxy : MonoBehaviour 
{
    public Transform m_target;
    public bool m_isTargetActive;

    private void Update()
    {
        if (m_target != null)
        {
            m_target.position = transform.position;
            m_target.rotation = transform.rotation;
            m_target.localScale = transform.localScale;

            m_target.gameObject.SetActive(m_isTargetActive);
        }
    }

    private void AnimationEvent_DetachTarget()
    {
        m_target = null;
    }
}

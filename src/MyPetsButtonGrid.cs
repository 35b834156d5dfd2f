/*
 * Holds one page's pet buttons, gives index access to them, and plays the page's slide animations
 * by direction. A centring helper and a handler that destroys the whole grid object complete it.
 */
using UnityEngine;

public class MyPetsButtonGrid : MonoBehaviour
{
    public enum AnimationDirection
    {
        LeftToCenter,
        RightToCenter,
        CenterToLeft,
        CenterToRight
    }

    public MyPetButton[] m_buttons;

    /// <summary>
    /// index must be 0..ButtonCount-1, or the array access throws.
    /// </summary>
    public MyPetButton GetButton(int index)
    {
        return m_buttons[index];
    }
    
    public int ButtonCount
    {
        get
        {
            return m_buttons.Length;
        }
    }
    
    
    /// <summary>
    /// Each direction plays the clip of the matching name on this object's Animation component.
    /// </summary>
    public void PlayAnimation(AnimationDirection direction)
    {
        switch (direction)
        {
            case AnimationDirection.CenterToLeft:
                this.animation.Play("ButtonsCenterToLeft");
                break;
            case AnimationDirection.CenterToRight:
                this.animation.Play("ButtonsCenterToRight");
                break;
            case AnimationDirection.LeftToCenter:
                this.animation.Play("ButtonsLeftToCenter");
                break;
            case AnimationDirection.RightToCenter:
                this.animation.Play("ButtonsRightToCenter");
                break;
        }
    }
    
    /// <summary>
    /// Places the grid at x -300, the same offset MyPetsSwipeController.SetNewButtons uses.
    /// </summary>
    public void Centralize()
    {
        this.transform.localPosition = new Vector3(-300, 0, 0);
    }
    
    private void OnAnimationOutFinished()
    {
        Destroy(this.gameObject);
    }
}

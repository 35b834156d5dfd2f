/*
 * An on/off button: a click flips Enabled before Clicked is raised, so handlers read the new state.
 * The on/off display is OnOffButton's.
 */
using UnityEngine;

public class ToggleButtonView : OnOffButton
{
    public bool Enabled
    {
        get { return IsOn; }
        set { IsOn = value; }
    }

    public override void OnClick()
    {
        if (IsClickable)
        {
            ToggleOnOff();
        }
        base.OnClick();
    }
}

/*
 * A BaseButton that also holds a settable upgrade-type string.
 */
using UnityEngine;

public class UpgradeButton : BaseButton
{
    public string UpgradeType { get; set; }
}

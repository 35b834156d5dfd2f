/*
 * Base for box-opening strategies: a subclass calls FinishOpening, which disables the lid's
 * physics and raises ContinueAnimating with the name of the clip BoxController should play next.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class BoxOpenStrategy : MonoBehaviour {
    public event EventHandler<string> ContinueAnimating;

    public BoxLidPhysics boxLid;
    public UILabel mechanicInfo;

    public abstract void NotifyAdWatched();
    protected abstract IEnumerator ManualOpenCoroutine();

    protected void FinishOpening(string nextAnimation) {
        boxLid.enabled = false;

        if (ContinueAnimating != null) {
            ContinueAnimating(this, nextAnimation);
        }
    }
}

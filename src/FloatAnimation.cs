/*
 * Animates a boxed float toward a target over time. Each call returns a handle whose KeepRunning
 * flag is checked every frame and which is marked not running when the animation ends.
 */
using System;
using System.Collections;
using BellaTro;
using UnityEngine;

public class FloatAnimation : MonoBehaviour
{
    public ICoroutine AnimateWithDuration(BoxedFloat valueToChange, float desiredValue, float duration, EventHandler Finished = null)
    {
        BellaTro.Coroutine coroutine = new BellaTro.Coroutine();
        base.StartCoroutine(this.AnimationCoroutine(valueToChange, desiredValue, duration, Finished, coroutine));
        return coroutine;
    }

    public ICoroutine AnimateWithSpeed(BoxedFloat valueToChange, float desiredValue, float speed, EventHandler Finished = null)
    {
        // Duration is distance divided by speed: going from 2 to 8 at speed 3 takes 2 s. The
        // distance uses the value at call time.
        return this.AnimateWithDuration(valueToChange, desiredValue, Mathf.Abs(desiredValue - valueToChange.Value) / speed, Finished);
    }

    private IEnumerator AnimationCoroutine(BoxedFloat valueToChange, float desiredValue, float duration, EventHandler Finished, BellaTro.Coroutine coroutine)
    {
        // Waiting one frame means the start value is read a frame after the call.
        yield return null;
        float fromValue = valueToChange.Value;
        float toValue = desiredValue;
        float time = 0f;
        // Stops when time reaches the duration or when the handle's KeepRunning turns false.
        // Either way, the handle is marked not running and Finished fires. With a duration of 0
        // the body never runs, and the value is left as it was.
        while (coroutine.KeepRunning && time < duration)
        {
            time += Time.deltaTime;
            if (time > duration)
            {
                time = duration;
            }
            valueToChange.Value = Mathf.Lerp(fromValue, toValue, time / duration);
            yield return null;
        }
        coroutine.SetNotRunning();
        if (Finished != null)
        {
            Finished(this);
        }
        yield break;
    }
}

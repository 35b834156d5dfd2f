/*
 * Base class for pan gesture listeners; its three virtual callbacks do nothing unless overridden.
 */
using UnityEngine;

public class IGestureHandler
{
    public virtual void PanGestureStarted(Vector3 position){}
    public virtual void PanGestureChanged(Vector3 position, float changeValue){}
    public virtual void PanGestureEnded(){}
}

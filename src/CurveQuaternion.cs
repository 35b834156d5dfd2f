using UnityEngine;
/*
 * Quaternions can be hard to think about if you're not a mathematician.  
 * These CurveVector3 and CurveQuaternion are intended for time-dependent 
 * interpolation (curves).
 */

public class CurveQuaternion {
    private CurveVector3 m_axisCurve = new CurveVector3();
    private AnimationCurve m_angleCurve = new AnimationCurve();

    public void AddKey(float time, Quaternion quat) {
        float angle;
        Vector3 axis;
        quat.ToAngleAxis(out angle, out axis);
        m_axisCurve.AddKey(time, axis);
        m_angleCurve.AddKey(new Keyframe(time, angle, 0.0f, 0.0f));
    }

    public Quaternion Evaluate(float time) {
        Vector3 axis =m_axisCurve.Evaluate(time);
        axis.Normalize();
        float angle =m_angleCurve.Evaluate(time);
        return Quaternion.AngleAxis(angle, axis);
    }
}

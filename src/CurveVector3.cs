/*
 * Stores a Vector3 curve as three independent AnimationCurves, one per component, addressed
 * through Vector3's index 0 to 2. AddKey adds a key at the same time to all three curves, and
 * Evaluate samples each curve at one time and rebuilds the vector.
 */
using UnityEngine;
/*
 * This is just a convenience wrapper for three independent animation 
 * curves, together with interpolated lookups.
 */

public class CurveVector3 {
    private AnimationCurve[] m_coordinateCurve ={
                                                    new AnimationCurve(),
                                                    new AnimationCurve(),
                                                    new AnimationCurve()
                                                };

    public void AddKey(float time, Vector3 vector) {
        for (int dim = 0; dim < 3; ++dim) {
            // Zero in and out tangents give each key a flat slope in every component.
            m_coordinateCurve[dim].AddKey(new Keyframe(time,
                                                        vector[dim],
                                                        0.0f,
                                                        0.0f));
        }
    }

    public Vector3 Evaluate(float time) {
        Vector3 vector;
        vector = new Vector3();
        for (int dim = 0; dim < 3; ++dim) {
            vector[dim] = m_coordinateCurve[dim].Evaluate(time);
        }
        return vector;
    }
}

/*
 * Spawns a boar view and moves it again and again along a quadratic Bezier curve built from the
 * first three point transforms, laid on the ground plane. Start creates the animal, builds the
 * curve and starts MoveCoroutine, which waits a random interval and then steps along the curve
 * once per frame. Update checks for a tap on any of the animal's colliders. A tap stops the
 * movement coroutine by name and starts FartAwayCoroutine, and nothing puts the animal back on the
 * curve afterwards.
 */
using UnityEngine;
using System;
using System.Collections;

public class MapAnimalManager : MonoBehaviour
{
	public GameObject m_animalModel;
    public AnimalView m_animal;
    public Transform[] m_bezierPointTransforms;
    /// <summary>
    /// Maps progress t from 0 to 1 to an x/z ground position, and is built once in Start.
    /// </summary>
    private Func<float, Vector2> m_bezierCurve;
    private float m_interval;
    private float m_bezierProgress;
    /// <summary>
    /// Curve progress per second, so one pass takes about 5 seconds at 0.2.
    /// </summary>
    private float m_velocity = 0.2f;
    private float m_minInterval = 1;
    private float m_maxInterval = 2;

    void Start()
    {
        CreateAnimal();
        Vector2[] bezierPoints = new Vector2[3];
        for (int x=0; x<3; x++)
        {
            // Only world x and z are kept here; the height is fixed at 0.3 when the animal is
            // placed.
            bezierPoints[x] = new Vector2(m_bezierPointTransforms[x].position.x, m_bezierPointTransforms[x].position.z);    
        }
        m_bezierCurve = BezierCurve(bezierPoints[0], bezierPoints[1], bezierPoints[2]);
        m_animal.Initialize("boar", m_animalModel);
        m_animal.Animal = Animal.CreateNew("boar");
        m_animal.PlayAnimation(AnimalViewLite.AnimalAnimationType.Run, false);
        // Started by name so HandleAnimalTapped can stop it with StopCoroutine(string).
        StartCoroutine("MoveCoroutine");
    }

    void Update()
    {
        if (IsAnimalTapped())
        {
            HandleAnimalTapped();
        }
    }

    private void CreateAnimal()
    {
        m_animal = AnimalFactory.Instance.Create("boar");
    }
    
    private IEnumerator MoveCoroutine()
    {
        while (true)
        {
            // Float Range, so the wait falls between 1 and 2 seconds.
            m_interval = UnityEngine.Random.Range(m_minInterval, m_maxInterval);
            yield return new WaitForSeconds(m_interval);
            m_bezierProgress = 0;
            while (m_bezierProgress < 1)
            {
                var bezierPosition = m_bezierCurve(m_bezierProgress);
                var nextPosition = new Vector3(bezierPosition.x, 0.3f, bezierPosition.y);
                // Rotation comes before the move so LookAt turns the animal from its old position
                // toward the new point.
                UpdateRotation(nextPosition);
                UpdatePosition(nextPosition);
                UpdateBezierProgress();
                yield return null;
            }
        }
    }

    private IEnumerator FartAwayCoroutine()
    {
        m_animal.PlayAnimation(AnimalViewLite.AnimalAnimationType.RunSuperFast, false);
        m_animal.SetFarting(true);
        m_animal.PlaySound(AnimalView.AnimalSoundType.Interaction, false);
        float fartTime = 0.0f;
        // Runs forward at 6 units per second for 5 seconds, about 30 units, along the heading left
        // by the last LookAt.
        while (fartTime < 5)
        {
            m_animal.transform.Translate(Vector3.forward * 6 * Time.deltaTime);
            fartTime += Time.deltaTime;
            yield return null;
        }
    }

    private Func<float, Vector2> BezierCurve(Vector2 A, Vector2 B, Vector2 C)
    {
        // The middle coefficient carries the 2 of the quadratic Bezier (1-t)²A + 2(1-t)tB + t²C,
        // so at t = 0.5 the lambda gives 0.25A + 0.5B + 0.25C.
        Vector3 xFactors = new Vector3(A.x, 2 * B.x, C.x);
        Vector3 yFactors = new Vector3(A.y, 2 * B.y, C.y);
        return (t) => new Vector2(xFactors.x * (1 - t) * (1 - t) + xFactors.y * (1 - t) * t + xFactors.z * t * t, yFactors.x * (1 - t) * (1 - t) + yFactors.y * (1 - t) * t + yFactors.z * t * t);
    }

    private void UpdateRotation(Vector3 nextPosition)
    {
        m_animal.transform.LookAt(nextPosition);
    }

    private void UpdatePosition(Vector3 nextPosition)
    {
        m_animal.transform.position = nextPosition;
    }

    private void UpdateBezierProgress()
    {
        m_bezierProgress += m_velocity * Time.deltaTime;
    }

    private void UpdateInterval()
    {
        m_bezierProgress += Time.deltaTime;
        if (m_bezierProgress > 1 + m_interval)
            m_bezierProgress = 0;
    }

    private bool IsAnimalTapped()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                // Only the first raycast hit is checked, and it counts as a tap when it matches
                // any collider in the animal's hierarchy.
                foreach (var animalCollider in m_animal.GetComponentsInChildren<Collider>())
                {
                    if (animalCollider == hit.collider)
                        return true;
                }
            }
        }   
        return false;
    }

    private void HandleAnimalTapped()
    {
        StopCoroutine("MoveCoroutine");
        StartCoroutine("FartAwayCoroutine");
    }

    private void DrawCurve()
    {
        var step = 0.05f;
        var pos = 0f;
        while (pos < 1)
        {
            var cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
            var bezierPosition = m_bezierCurve(pos);
            cube.transform.localPosition = Vector3.one* 0.1f;
            cube.transform.position = new Vector3(bezierPosition.x, 0.3f, bezierPosition.y);
            pos += step;
        }
    }
}

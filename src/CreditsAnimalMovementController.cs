/*
 * Moves the credits animal: AnimalEnter walks it from m_startPoint to m_stagePoint and then raises
 * AnimalEntered; StartRunningAnimal runs it on to m_exitPoint and then raises RunCompleted once.
 */
using UnityEngine;

public class CreditsAnimalMovementController : MonoBehaviour
{
    public event EventHandler AnimalEntered;
    public event EventHandler RunCompleted;

    public Transform m_startPoint;
    public Transform m_stagePoint;
    public Transform m_exitPoint;
    public float m_enterSeconds = 3.0f;
    public float m_runSeconds = 1.0f;

    private enum MoveState
    {
        None,
        Entering,
        Running
    }

    /// <summary>
    /// None means Update does nothing. StartMove sets the state, and Update sets it back to None on
    /// arrival, so each move raises its event only once.
    /// </summary>
    private MoveState m_state = MoveState.None;
    private AnimalView m_animal;
    private Vector3 m_from;
    private Vector3 m_to;
    private float m_seconds;
    private float m_time;

    public void AnimalEnter(AnimalView animal)
    {
        // StartRunningAnimal uses the animal stored here, so AnimalEnter must be called first.
        m_animal = animal;
        m_animal.PlayAnimation(AnimalViewLite.AnimalAnimationType.Run);
        StartMove(MoveState.Entering, m_startPoint.position, m_stagePoint.position, m_enterSeconds);
    }

    public void StartRunningAnimal()
    {
        m_animal.PlayAnimation(AnimalViewLite.AnimalAnimationType.RunSuperFast);
        // The run starts from wherever the animal stands. A call during the entry cuts it short,
        // and AnimalEntered is then never raised.
        StartMove(MoveState.Running, m_animal.transform.position, m_exitPoint.position, m_runSeconds);
    }

    private void StartMove(MoveState state, Vector3 from, Vector3 to, float seconds)
    {
        m_state = state;
        m_from = from;
        m_to = to;
        m_seconds = seconds;
        m_time = 0f;
        m_animal.transform.position = from;
        m_animal.transform.rotation = Quaternion.LookRotation(to - from);
    }

    private void Update()
    {
        if (m_state == MoveState.None)
        {
            return;
        }

        m_time += Time.deltaTime;
        // With m_enterSeconds 3, after 1.5 s t is 0.5 and the animal is halfway. The clamp puts
        // the last frame exactly on the target.
        float t = Mathf.Clamp01(m_time / m_seconds);
        m_animal.transform.position = Vector3.Lerp(m_from, m_to, t);
        if (t < 1f)
        {
            return;
        }

        // The state is cleared before the events are raised, so a handler may call
        // StartRunningAnimal and its new move is not overwritten.
        MoveState finished = m_state;
        m_state = MoveState.None;
        if (finished == MoveState.Entering)
        {
            m_animal.PlayAnimation(AnimalViewLite.AnimalAnimationType.Idle);
            if (AnimalEntered != null)
            {
                AnimalEntered(this);
            }
        }
        else if (RunCompleted != null)
        {
            RunCompleted(this);
        }
    }
}

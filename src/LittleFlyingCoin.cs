/*
 * Flies a coin along a randomly bent curve to a target and credits its value when the coin goes
 * away. SetValue records the currency and amount. SetTarget activates the coin and restarts the
 * GoToTarget coroutine from the current position. At the end of the curve the coin destroys
 * itself, and its OnDestroy plays a sound and adds the value to the player's displayed money or
 * diamonds.
 */
using UnityEngine;
using System.Collections;

public class LittleFlyingCoin : MonoBehaviour
{
    private Vector3 m_startPosition;
    private Vector3 m_targetPosition;
    private float m_speed = 0;
    private float m_acceleration = 3.5f;
    private floatToVector2 m_bezierCurve;
    private delegate Vector2 floatToVector2( float t );
    private CoinSpawner.CoinType m_type;
    private int m_value;
    private bool m_localSimulation;

    public void SetValue( CoinSpawner.CoinType type, int value )
    {
        m_type = type;
        m_value = value;
    }

    public void SetTarget( Vector3 value, bool localSimulation = false )
    {
        gameObject.SetActive( true );
        // Stopping the coroutine by name first lets a retarget replace a flight in progress.
        // m_speed is not reset, so the new flight keeps any speed already gained.
        StopCoroutine( "GoToTarget" );
        m_localSimulation = localSimulation;
        m_startPosition = m_localSimulation ? transform.localPosition : transform.position;
        m_targetPosition = value;
        m_bezierCurve = BezierCurve( m_startPosition, GetRandomPoint( m_startPosition, m_targetPosition ), m_targetPosition );

        StartCoroutine( "GoToTarget" );
    }

    void OnDestroy()
    {
        AudioManager.Sounds.Coin.Play();
        if ( m_type == CoinSpawner.CoinType.Cash ) Player.Instance.DisplayedMoney += m_value;
        else Player.Instance.DisplayedDiamonds += m_value;
    }

    IEnumerator GoToTarget()
    {
        float bezierPosition = 0f;
        float warmUp = 0.2f;

        while ( warmUp > 0 )
        {
            warmUp -= Time.deltaTime;
            yield return null;
        }

        // After a pause of about 0.2 s, the curve parameter accelerates at 3.5 per second squared.
        // From rest it reaches 1 after roughly sqrt(2 / 3.5) ≈ 0.76 s. It is clamped to 1 so the
        // last step lands exactly on the target.
        while ( bezierPosition < 1f )
        {
            m_speed += this.m_acceleration * Time.deltaTime;

            bezierPosition += this.m_speed * Time.deltaTime;
            if ( bezierPosition > 1 )
            {
                bezierPosition = 1;
            }

            Vector2 newPosition = m_bezierCurve( bezierPosition );

            if ( m_localSimulation )
            {
                // Only x and y follow the curve; z stays at the starting value.
                transform.localPosition = new Vector3( newPosition.x, newPosition.y, m_startPosition.z );
            }
            else
            {
                transform.position = new Vector3( newPosition.x, newPosition.y, m_startPosition.z );
            }

            

            yield return null;

        }
        Destroy( gameObject );
        yield return null;
    }

    public static Vector2 GetRandomPoint( Vector2 A, Vector2 B )
    {
        PrintVector( A, "start" );
        PrintVector( B, "end" );

        // The control point lies at 0.4 of the start-to-end distance from the start, at a random
        // angle between -90 and 180 degrees. For A=(0,0), B=(10,0) and an angle of 90, it is
        // (0,4).
        float distance = .4f * ( new Vector2( A.x - B.x, A.y - B.y ).magnitude );
        float angle = Random.Range( -90f, 180f );
        Vector2 result = new Vector2( distance * Mathf.Cos( Mathf.Deg2Rad * angle ), distance * Mathf.Sin( Mathf.Deg2Rad * angle ) ) + A;
        PrintVector( result, "randomPoint" );
        return result;
    }

    static void PrintVector( Vector2 vector, string vectorName )
    {
    }


    /// <summary>
    /// This is a quadratic Bezier, (1-t)²A + 2(1-t)tB + t²C, with the factor 2 folded into the
    /// middle weights. At t=0.5 it gives 0.25A + 0.5B + 0.25C.
    /// </summary>
    floatToVector2 BezierCurve( Vector2 A, Vector2 B, Vector2 C )
    {
        Vector3 xFactors = new Vector3( A.x, 2 * B.x, C.x );
        Vector3 yFactors = new Vector3( A.y, 2 * B.y, C.y );
        return t => new Vector2(
            xFactors.x * ( 1 - t ) * ( 1 - t ) + xFactors.y * ( 1 - t ) * t + xFactors.z * t * t,
            yFactors.x * ( 1 - t ) * ( 1 - t ) + yFactors.y * ( 1 - t ) * t + yFactors.z * t * t
            );
    }

    float NormalizedXPosition( float x )
    {
        return Mathf.Abs( x / ( m_startPosition.x - m_targetPosition.x ) );
    }

    float NormalizedXPositionToAlpha( float x )
    {

        return 1;
    }
}

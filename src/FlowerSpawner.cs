/*
 * Spawns small flowers at random intervals and at random points sized to a camera's view, after
 * first simulating m_prewarmSeconds of spawning at Start. Each flower is taken from a recycle
 * queue when one is waiting; otherwise it is instantiated and subscribed once to
 * ReachedDestination, whose handler puts it back in the queue. Positions start from a z drawn
 * outside an excluded band, with x and y derived from the camera's distance and field of view at
 * that z.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlowerSpawner : MonoBehaviour
{
    public struct MinMax
    {
        public float min;

        public float max;

        public MinMax(float minValue, float maxValue)
        {
            this.min = minValue;
            this.max = maxValue;
        }

        public float GetRandom()
        {
            return Random.Range(this.min, this.max);
        }
    }

    public static MinMax m_zCoordRange = new MinMax(-1.85f, 1.7f);

    /// <summary>
    /// The band of z values that GetZCoord never returns.
    /// </summary>
    public static MinMax m_excludedZRange = new MinMax(-0.24f, 0.34f);

    public LittleFlyingFlower m_flowerPrefab;

    public Camera m_activeCamera;

    public float m_prewarmSeconds;

    private float m_flowerScale = 0.01f;

    private float m_timeElapsed;

    /// <summary>
    /// Time until the next spawn. A value of 0 means none has been drawn yet, and UpdateTime then
    /// draws one between 1 and 2.1 s.
    /// </summary>
    private float m_timeToSpawn;

    private MinMax m_timeToSpawnRange = new MinMax(1f, 2.1f);

    private MinMax m_yCoordRange = new MinMax(0.1f, 0.25f);

    private Queue<LittleFlyingFlower> m_recycledFlowers;

    private void Start()
    {
        this.m_recycledFlowers = new Queue<LittleFlyingFlower>();
        this.Prewarm();
    }

    private void Update()
    {
        this.UpdateTime();
        if (this.ShouldSpawnFlower())
        {
            this.SpawnFlower(false);
            this.ResetTime();
        }
    }

    /// <summary>
    /// Example: with 3 prewarm seconds and draws of 1.5 and 1.2, two flowers spawn (2.7 s). A next
    /// draw of 1.8 would overshoot, so m_timeElapsed becomes 0.3 and the 1.8 interval is kept,
    /// making the first live spawn 1.5 s later.
    /// </summary>
    private void Prewarm()
    {
        float prewarmedSeconds = 0f;
        while (prewarmedSeconds < this.m_prewarmSeconds)
        {
            this.m_timeToSpawn = this.m_timeToSpawnRange.GetRandom();
            if (prewarmedSeconds + this.m_timeToSpawn < this.m_prewarmSeconds)
            {
                prewarmedSeconds += this.m_timeToSpawn;
                this.SpawnFlower(true);
            }
            else
            {
                this.m_timeElapsed = this.m_prewarmSeconds - prewarmedSeconds;
                break;
            }
        }
    }

    private bool ShouldSpawnFlower()
    {
        return this.m_timeElapsed >= this.m_timeToSpawn;
    }

    private void UpdateTime()
    {
        if (this.m_timeToSpawn == 0f)
        {
            this.m_timeToSpawn = this.m_timeToSpawnRange.GetRandom();
        }
        this.m_timeElapsed += Time.deltaTime;
    }

    private void ResetTime()
    {
        this.m_timeToSpawn = 0f;
        this.m_timeElapsed = 0f;
    }

    private void SpawnFlower(bool prewarm = false)
    {
        float rotation = Random.Range(-Mathf.PI, Mathf.PI);
        LittleFlyingFlower littleFlyingFlower;
        if (this.m_recycledFlowers.Count > 0)
        {
            littleFlyingFlower = this.m_recycledFlowers.Dequeue();
        }
        else
        {
            littleFlyingFlower = (Object.Instantiate(this.m_flowerPrefab) as LittleFlyingFlower);
            // Subscribed only on creation; recycled flowers keep this one subscription.
            littleFlyingFlower.ReachedDestination += new EventHandler(this.HandleFlowerReachedDestination);
        }
        littleFlyingFlower.transform.position = this.GetCoords();
        littleFlyingFlower.transform.localScale = this.m_flowerScale * Vector3.one;
        // The second argument is the mirrored x plus 0.1, so a flower spawned at x = -2 receives
        // 2.1.
        littleFlyingFlower.Initialize(rotation, -littleFlyingFlower.transform.position.x + 0.1f, prewarm);
    }

    private void HandleFlowerReachedDestination(object sender)
    {
        LittleFlyingFlower item = (LittleFlyingFlower)sender;
        this.m_recycledFlowers.Enqueue(item);
    }

    private Vector3 GetCoords()
    {
        float zCoord = this.GetZCoord();
        // x is the negated view extent, so flowers start on the negative x side.
        return new Vector3(-this.GetCoordByFov(zCoord), this.GetYCoord(zCoord), zCoord);
    }

    private float GetZCoord()
    {
        // Draws from the full range shortened by the band's width, then shifts values above the
        // band's lower edge up by that width. The width is 0.58, so z is drawn from -1.85 to 1.12:
        // 0.0 becomes 0.58, -0.5 stays as it is, and (-0.24, 0.34] is never returned.
        float excludedLength = FlowerSpawner.m_excludedZRange.max - FlowerSpawner.m_excludedZRange.min;
        float max = FlowerSpawner.m_zCoordRange.max - excludedLength;
        float z = Random.Range(FlowerSpawner.m_zCoordRange.min, max);
        return (z <= FlowerSpawner.m_excludedZRange.min) ? z : (z + excludedLength);
    }

    private float GetYCoord(float zCoord)
    {
        // The upper bound is the view extent at that z minus 0.2.
        return Random.Range(this.m_yCoordRange.min, this.GetCoordByFov(zCoord) - 0.2f);
    }

    /// <summary>
    /// Multiplies the camera's z distance by the tangent of its full field of view. For a camera at
    /// z = 10 with a 60 degree field of view, z = 0 gives 10 × 1.732 ≈ 17.3.
    /// </summary>
    public float GetCoordByFov(float zCoord)
    {
        float distance = this.m_activeCamera.transform.position.z - zCoord;
        return distance * Mathf.Tan(this.m_activeCamera.fieldOfView * Mathf.Deg2Rad);
    }
}

/*
 * A coin dropped in the petting zoo: it spins, and with AutoCollect it is collected after
 * m_collectSeconds. The money was already credited when the coins were dropped, so collecting
 * only adds MoneyPerCoin to the displayed amount (as LittleFlyingCoin does) and removes the coin.
 */
using UnityEngine;

public class CoinRotate : MonoBehaviour
{
    public float m_degreesPerSecond = 180f;
    public float m_collectSeconds = 1.5f;

    private bool m_autoCollect;
    private int m_moneyPerCoin;
    private float m_age;

    public bool AutoCollect
    {
        set { m_autoCollect = value; }
    }

    public int MoneyPerCoin
    {
        set { m_moneyPerCoin = value; }
    }

    private void Update()
    {
        transform.Rotate(Vector3.up, Time.deltaTime * m_degreesPerSecond);

        if (m_autoCollect)
        {
            m_age += Time.deltaTime;
            if (m_age >= m_collectSeconds)
            {
                m_autoCollect = false;
                Collect();
            }
        }
    }

    private void Collect()
    {
        AudioManager.Sounds.Coin.Play();
        Player.Instance.DisplayedMoney += m_moneyPerCoin;
        Destroy(gameObject);
    }
}

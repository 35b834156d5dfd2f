/*
 * Serializable record pairing a store item ID with a coin count and a premium count, both zero by
 * default.
 */
using System;

[Serializable]
public class StoreItemType
{
	public string m_itemId;
	public int m_coinsCount = 0;
	public int m_premiumCount = 0;
}

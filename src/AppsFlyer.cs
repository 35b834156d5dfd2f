/*
 * Reports each store purchase to AppsFlyer through the PSDK service. A currency symbol is
 * converted to its code when CurrencyTools knows it, and the result is upper-cased.
 */
using UnityEngine;
using TabTale.Plugins.PSDK;
using TabTale;

public class AppsFlyer : MonoBehaviour
{
	private void Awake()
	{
		// Survives scene loads, so the subscription made in Start stays active.
		DontDestroyOnLoad(this);
	}

	void Start()
	{
		// No subscription is made if StoreManager does not exist yet when Start runs.
		if (StoreManager.Instance != null)
			StoreManager.Instance.ItemPurchased += HandleItemPurchased;
	}

	private void ReportPurchase(string price, string currency)
	{
		IPsdkAppsFlyer iPsdkAppsFlyer = PsdkSingleton<PSDKMgr>.Instance.GetAppsFlyerService();
		
		if (iPsdkAppsFlyer == null)
		{
			Debug.LogError("IPsdkAppsFlyer is null");
			return;
		}

		string currencyCode;
		if (CurrencyTools.CurrencySymbolToCode(currency, out currencyCode))
		{
			currency = currencyCode;
		}

		currency = currency.ToUpper();

		Debug.Log(string.Format("[AppsFlyer] Reporting purchase: price={0}, currency={1}", price, currency));

		iPsdkAppsFlyer.ReportPurchase(price, currency);

	}

	void HandleItemPurchased(object sender, StoreItem data)
	{
		ReportPurchase(data.Price.ToString(), data.Currency);
	}
}

/*
 * Routes each game event to one GameAnalytics call chosen by its runtime type. Business events
 * become Google Play purchase events, resource events become currency flows, and progression
 * events report level status. Any other event becomes a design event. For such plain events, each
 * parameter is sent as its own design event, with a measured value when the parameter text parses
 * as a float.
 */
using UnityEngine;
using GameAnalyticsSDK;
using System.Collections.Generic;

public class GameAnalyticsProvider : IAnalytics
{
    private const string	ITEM_TYPE_GOLD		                = "Gold";
    private const string	ITEM_TYPE_GEMS  	                = "Gems";
    private const string    CART_TYPE                           = "CashShop";

    //============================= Methods =============================

    public GameAnalyticsProvider()
    {

    }

    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

    public override void SetUserData(string deviceName, string deviceModel, string deviceType)
    {

    }

    public override void TrackEvent(BaseAnalyticsEvent analyticsEvent)
    {
        // Events with no category are dropped before any type check, so business, resource and
        // progression events also need a category.
        if (string.IsNullOrEmpty(analyticsEvent.Category))
        {
            //invalid event category
            return;
        }

        // The first type that matches handles the event and returns, so each event reaches only
        // one GameAnalytics call.
        BaseBusinessEvent businessEvent = analyticsEvent as BaseBusinessEvent;
        if (businessEvent != null)
        {
            DoBusinessEvent(businessEvent);
            return;
        }

        AnalyticsEvent.ResourceEvent resourceEvent = analyticsEvent as AnalyticsEvent.ResourceEvent;
        if (resourceEvent != null)
        {
            DoResourceEvent(resourceEvent);
            return;
        }

        AnalyticsEvent.BaseProgressionEvent progEvent = analyticsEvent as AnalyticsEvent.BaseProgressionEvent;
        if (progEvent != null)
        {
            DoProgressionEvent(progEvent);
            return;
        }

        if(analyticsEvent.Parameters == null || analyticsEvent.Parameters.Count == 0)
        {
            GameAnalytics.NewDesignEvent(analyticsEvent.Category);
        }
        else
        {
            // Each parameter sends its own design event, so a category with two parameters
            // produces two events.
            foreach (KeyValuePair<string, string> item in analyticsEvent.Parameters)
            {
                string eventHierarchy = null;
                float? value = null;
                ProcessEvent(analyticsEvent.Category, item.Key, item.Value, out eventHierarchy, out value);

                if (value.HasValue)
                {
                    GameAnalytics.NewDesignEvent(eventHierarchy, value.Value);
                }
                else
                {
                    GameAnalytics.NewDesignEvent(eventHierarchy);
                }
            }
        }
    }

    private void DoBusinessEvent(BaseBusinessEvent businessEvent)
    {
        Debug.Log("GA Tracking BUSINESS event " + businessEvent.Category + " " + businessEvent.Currency + " " + businessEvent.Price);
        string itemType;
        // Any positive gem amount labels the purchase as gems, while zero or less falls back to
        // gold.
        if (businessEvent.GemsAmount > 0)
            itemType = ITEM_TYPE_GEMS;
        else
            itemType = ITEM_TYPE_GOLD;

        // Without a receipt nothing is sent, since the Google Play call needs the receipt's
        // purchase data and signature.
        if (businessEvent.PurchaseReceipt == null)
        {
            Debug.LogWarning("businessEvent.PurchaseReceipt is null");
            return;
        }
        // Price is sent in hundredths and cut toward zero by the int cast, so a price of 1.5
        // becomes 150.
        GameAnalytics.NewBusinessEventGooglePlay(businessEvent.Currency, (int)(businessEvent.Price * 100), itemType, businessEvent.Category, CART_TYPE, businessEvent.PurchaseReceipt.GPPurchaseData, businessEvent.PurchaseReceipt.GPSignature);

    }

    private void DoResourceEvent(AnalyticsEvent.ResourceEvent resourceEvent)
    {
        Debug.Log("GA Tracking RESOURCE event " + resourceEvent.flowType.ToString() + " " + resourceEvent.currency.ToString());
        GameAnalytics.NewResourceEvent(resourceEvent.flowType, resourceEvent.currency, resourceEvent.amount, resourceEvent.itemType, resourceEvent.itemId);
    }

    private void DoProgressionEvent(AnalyticsEvent.BaseProgressionEvent progEvent)
    {
        Debug.Log("GA Tracking PROGRESSION event " + progEvent.progressionStatus.ToString() + " " + progEvent.bossName + " " + progEvent.bossAnimal);
        GameAnalytics.NewProgressionEvent(progEvent.progressionStatus, progEvent.bossName, progEvent.bossAnimal );
    }



    private void ProcessEvent(string category, string parameterName, string parameterValue, out string eventHierarchy, out float? value)
    {
        // An empty value is replaced so the hierarchy never ends in an empty segment. A null value
        // is not replaced and leaves that segment empty.
        if(parameterValue == string.Empty)
        {
            parameterValue = "NoValue";
        }

        value = null;
        float valueTemp;
        // TryParse uses the current culture, so whether text like "1,5" counts as a number depends
        // on the device locale.
        if (float.TryParse(parameterValue, out valueTemp))
        {
            value = valueTemp;
        }

        // A numeric value is left out of the hierarchy and sent as the event value instead. For
        // example, category Shop with coins=25 gives Shop:coins with value 25, while color=red
        // gives Shop:color:red with no value.
        if (!value.HasValue)
        {
            eventHierarchy = string.Format("{0}:{1}:{2}", category, parameterName, parameterValue);
        }
        else
        {
            eventHierarchy = string.Format("{0}:{1}", category, parameterName);
        }
    }
}

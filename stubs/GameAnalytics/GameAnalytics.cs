// Stand-in for the GameAnalytics SDK (no analytics service here); GARate, GA_ContinuationManager, GA_Design
// and GA_Error are the game's own copies in src/GameAnalyticsSDK/. Every event is one log line.
using System;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GA_Resource
    {
        public enum GAResourceFlowType { GAResourceFlowTypeSource = 1, GAResourceFlowTypeSink = 2 }
    }

    public static class GA_Progression
    {
        public enum GAProgressionStatus { GAProgressionStatusStart = 1, GAProgressionStatusComplete = 2, GAProgressionStatusFail = 3 }
    }

    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName)
        {
            // Only logs the event, whereas the SDK sends design events to the GameAnalytics
            // service.
            GA_Wrapper.AddDesignEvent(eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            GA_Wrapper.AddDesignEvent(eventName, eventValue);
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            // Receipt and signature are dropped here, while the SDK sends them with the business
            // event.
            Debug.Log("[GameAnalytics] business " + itemType + ":" + itemId + " " + amount + " " + currency + " cart " + cartType);
        }

        public static void NewResourceEvent(GA_Resource.GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Debug.Log("[GameAnalytics] resource " + flowType + " " + amount + " " + currency + " " + itemType + ":" + itemId);
        }

        public static void NewProgressionEvent(GA_Progression.GAProgressionStatus status, string progression01, string progression02)
        {
            Debug.Log("[GameAnalytics] progression " + status + " " + progression01 + ":" + progression02);
        }
    }

    public static class GA_Wrapper
    {
        public static void AddDesignEvent(string eventName)
        {
            Debug.Log("[GameAnalytics] design " + eventName);
        }

        public static void AddDesignEvent(string eventName, float value)
        {
            Debug.Log("[GameAnalytics] design " + eventName + " = " + value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        // The severity is the game's own GA_Error.GAErrorSeverity (src/GameAnalyticsSDK), which this assembly cannot name.
        public static void AddErrorEvent(Enum severity, string message)
        {
            Debug.Log("[GameAnalytics] error " + severity + ": " + message);
        }
    }
}

/*
 * Reports error events to GameAnalytics by passing the severity and message unchanged through a
 * private helper to the wrapper.
 */
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GA_Error
    {
        /// <summary>
        /// Different types of errors that can be reported
        /// </summary>
        public enum GAErrorSeverity {GAErrorSeverityDebug = 1, GAErrorSeverityInfo , GAErrorSeverityWarning , GAErrorSeverityError , GAErrorSeverityCritical};
        
        /// <summary>
        /// Tracks the occurance of an error
        /// </summary>
        /// <param name="severity">Severity of the error</param>
        /// <param name="message">Custom message to go along with the error</param>
        public static void NewEvent(GAErrorSeverity severity, string message)
        {
            CreateNewEvent(severity, message);
        }
        
        private static void CreateNewEvent(GAErrorSeverity severity, string message)
        {
            GA_Wrapper.AddErrorEvent(severity, message);
        }
    }
}

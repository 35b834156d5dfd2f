/*
 * Reports design events to GameAnalytics: both public overloads pass to one private helper, which
 * calls the wrapper with or without a value depending on whether a value was given.
 */
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GA_Design
    {
        /// <summary>
        /// Tracks the occurance of a design event
        /// </summary>
        /// <param name="eventName">Event name to track</param>
        /// <param name="eventValue">Value to associate with the event</param>
        /// <example>GA_Design.NewEvent ("foo", 123f);</example>
        public static void NewEvent(string eventName, float eventValue)
        {   
            CreateNewEvent(eventName, eventValue);
        }
        
        /// <summary>
        /// Tracks the occurance of a design event
        /// </summary>
        /// <param name="eventName">Event name to track</param>
        /// <example>GA_Design.NewEvent ("foo")</example>
        public static void NewEvent(string eventName)
        {   
            // Passing null instead of a default number keeps events without a value apart from
            // events whose value is zero.
            CreateNewEvent(eventName, null);
        }
        
        private static void CreateNewEvent(string eventName, float? eventValue)
        {
            // For example, NewEvent("foo", 0f) sends a value of 0, while NewEvent("foo") sends no
            // value.
            if(eventValue.HasValue)
            {
                GA_Wrapper.AddDesignEvent(eventName, eventValue.Value);
            }
            else
            {
                GA_Wrapper.AddDesignEvent(eventName);
            }
        }
    }
}

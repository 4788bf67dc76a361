// Stand-in for the GameAnalytics SDK (not its code): each event is recorded in GA_Wrapper.Events (as
// "Kind:field:field...") and logged; nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        /// <summary>
        /// The SDK's enum also has Source; this stub has only Sink.
        /// </summary>
        Sink
    }

    /// <summary>
    /// The SDK's enum also has Start.
    /// </summary>
    public enum GAProgressionStatus
    {
        Complete,
        Fail
    }
}

namespace GameAnalyticsSDK.Wrapper
{
    public static class GA_Wrapper
    {
        /// <summary>Stand-in only: every event so far, e.g. "Design:purchase-failed".</summary>
        public static readonly List<string> Events = new List<string>();

        public static void AddResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Record("Resource", flowType, currency, amount, itemType, itemId);
        }

        public static void AddBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Record("Business", currency, amount, itemType, itemId, cartType);
        }

        public static void AddDesignEvent(string eventName)
        {
            Record("Design", eventName);
        }

        public static void AddProgressionEvent(GAProgressionStatus status, string progression01, string progression02, string progression03)
        {
            Record("Progression", status, progression01, progression02, progression03);
        }

        static void Record(params object[] fields)
        {
            string e = string.Join(":", fields);
            Events.Add(e);
            Debug.Log("GameAnalytics " + e);
        }
    }
}

// Stand-in for the GameAnalytics SDK's design events (namespace GameAnalyticsSDK), written from
// the game's FenveFen.AnalyticsManager, its only caller. Nothing is sent anywhere: each event is
// recorded in GameAnalytics.RecordedDesignEvents (tests read it) and printed with
// Console.WriteLine. The record is cleared on Engine.Resetting.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static partial class GameAnalytics
    {
        /// <summary>Stand-in only: the id of every design event sent, oldest first.</summary>
        public static readonly List<string> RecordedDesignEvents = NewDesignRecord();

        static List<string> NewDesignRecord()
        {
            var record = new List<string>();
            Engine.Resetting += () => record.Clear();
            return record;
        }

        public static void NewDesignEvent(string eventName)
        {
            RecordedDesignEvents.Add(eventName);
            Console.WriteLine("[GameAnalytics] Design " + eventName);
        }
    }
}

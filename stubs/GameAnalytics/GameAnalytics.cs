// Stand-in for the GameAnalytics SDK (namespace GameAnalyticsSDK), so the game's scripts build
// and run without it. Written from how the game's scripts call it; only the members they use.
// Nothing is sent anywhere: each progression event is recorded in GameAnalytics.RecordedEvents
// (tests read it) and printed with Console.WriteLine. The record is cleared on Engine.Resetting.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    /// <summary>The progression statuses the game's scripts send.</summary>
    public enum GAProgressionStatus
    {
        Start,
        Complete,
        Fail,
        Restart,
        Buy,
        Use,
    }

    /// <summary>Stand-in only: one recorded progression event.</summary>
    public sealed class GAProgressionEvent
    {
        public GAProgressionEvent(GAProgressionStatus status, string progression01, string progression02, string progression03, int? score)
        {
            Status = status;
            Progression01 = progression01;
            Progression02 = progression02;
            Progression03 = progression03;
            Score = score;
        }

        public GAProgressionStatus Status { get; }
        public string Progression01 { get; }
        /// <summary>Null when not sent.</summary>
        public string Progression02 { get; }
        /// <summary>Null when not sent.</summary>
        public string Progression03 { get; }
        /// <summary>Null when not sent.</summary>
        public int? Score { get; }

        /// <summary>The progression parts sent, joined with ':' (e.g. "Level_3:Runner:CollectedMonets").</summary>
        public string Progression =>
            Progression01 + (Progression02 != null ? ":" + Progression02 : "") + (Progression03 != null ? ":" + Progression03 : "");

        public override string ToString() => Status + " " + Progression + (Score.HasValue ? " score=" + Score.Value : "");
    }

    public static partial class GameAnalytics
    {
        /// <summary>Stand-in only: every progression event sent, oldest first.</summary>
        public static readonly List<GAProgressionEvent> RecordedEvents = new List<GAProgressionEvent>();

        static GameAnalytics()
        {
            Engine.Resetting += () => RecordedEvents.Clear();
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01) =>
            Record(new GAProgressionEvent(progressionStatus, progression01, null, null, null));

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score) =>
            Record(new GAProgressionEvent(progressionStatus, progression01, null, null, score));

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score) =>
            Record(new GAProgressionEvent(progressionStatus, progression01, progression02, null, score));

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score) =>
            Record(new GAProgressionEvent(progressionStatus, progression01, progression02, progression03, score));

        private static void Record(GAProgressionEvent e)
        {
            RecordedEvents.Add(e);
            Console.WriteLine("[GameAnalytics] Progression " + e);
        }
    }
}

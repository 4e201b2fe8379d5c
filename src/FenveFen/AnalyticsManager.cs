using GameAnalyticsSDK;
using UnityEngine;

namespace FenveFen
{
	/// <summary>
	/// The game's named analytics events.
	/// </summary>
	public enum AnalyticsEvents
	{
		ProgressReport,
	}

	/// <summary>
	/// Sends a named event with its message to the analytics service, as a design event
	/// "&lt;event&gt;:&lt;message&gt;", e.g. "ProgressReport:E_02.L_07_R_start".
	/// </summary>
	public static class AnalyticsManager
	{
		public static void LogEvent(AnalyticsEvents analyticsEvent, string message)
		{
			GameAnalytics.NewDesignEvent(analyticsEvent.ToString() + ":" + message);
		}
	}
}

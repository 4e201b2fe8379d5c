/*
 * Sends GameAnalytics progression events for levels and the shop. The overloads that take a
 * dictionary send one event per entry: the key's name becomes a hierarchy part and the value is
 * sent as the event score. An empty dictionary sends nothing.
 */
using GameAnalyticsSDK;
using System.Collections.Generic;
using UnityEngine;

public static class GameEventsManager
{
    /// <summary>
    /// LogMessage writes only while this is true.
    /// </summary>
    private static bool debug = false;

    private static void LogMessage(string message, bool error = false)
    {
        if (debug)
        {
            if(error)
                Debug.LogError("GameEventsManager: " + message);
            else Debug.Log("GameEventsManager: " + message);
        }
    }

    public enum AnalyticsParams
    {
        Effort,
        Time,
        Energy,
        CharactersCount,
        CoinsCollected,
        BoostersCollected,
        EnemiesDestroyed,
        PortalHits,
        DeathCount,
        ItemType,
        ItemSkinType,
    }

    public static void LevelEvent(int level_number, GAProgressionStatus status, LevelType level_type, Dictionary<AnalyticsParams, int> args)
    {
        foreach (var a in args)
        {
            // Example: level 5, Runner and CoinsCollected 12 send "Level_5", "Runner" and
            // "CoinsCollected" with score 12.
            GameAnalytics.NewProgressionEvent(status, "Level_" + level_number, level_type.ToString(), a.Key.ToString(), a.Value);
        }
    }

    public static void LevelEvent(int sharp, int journalGrade, string level_number, GAProgressionStatus status, Dictionary<AnalyticsParams, int> args)
    {
        foreach (var a in args)
        {
            // Example: sharp 1, grade 2 and level "3" give "1.E_02.L_3". The fixed "0" means grade
            // 12 gives "E_012".
            GameAnalytics.NewProgressionEvent(status, sharp + ".E_0" + journalGrade + ".L_" + level_number, a.Key.ToString(), a.Value);
        }
    }

    public static void OpenShop(GAProgressionStatus status)
    {
        GameAnalytics.NewProgressionEvent(status, "Shop");
    }

    public static void ShopEvent(GAProgressionStatus status, Dictionary<AnalyticsParams, int> args)
    {
        foreach (var a in args)
        {
            // Each entry becomes its own event, with the key name as the only hierarchy part.
            GameAnalytics.NewProgressionEvent(status, a.Key.ToString(), a.Value);
        }
    }	
	
    public static void ShopEvent(GAProgressionStatus status, string item)
    {
        GameAnalytics.NewProgressionEvent(status, item);
    }
    public enum LevelType
    {
        Runner,
        Booss,
        Shop
    }
}

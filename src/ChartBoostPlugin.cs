/*
 * Offers one set of calls for caching and showing ads in three forms. The default class has
 * do-nothing stubs for platforms without the plugin. The iOS class binds to native functions
 * linked into the player. The Android component only holds credentials in serialized fields.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Lanroro;
using UnityEngine;

public class ChartBoostPluginAndroid : MonoBehaviour
{
    public string key;
    public string secret;
}

public class ChartBoostPluginDefault : MonoBehaviour
{
    public static void SetupChartBoost(string target, object config)
    {
    }

    public static void ChartBoostCacheMoreGames()
    {
    }

    public static void ChartBoostCacheInterstitial()
    {
    }

    /// <summary>
    /// Always reports that no interstitial is cached, so a caller that checks first never shows
    /// one.
    /// </summary>
    public static bool ChartBoostHasCachedInterstitial()
    {
        return false;
    }

    public static void ChartBoostShowInterstitial()
    {
    }

    public static void ChartBoostShowMoreGames()
    {
    }
}

public class ChartBoostPluginIOS : MonoBehaviour
{
    /// <summary>
    /// "__Internal" binds to a native symbol that is statically linked into the iOS player, so
    /// these calls resolve only in an iOS build.
    /// </summary>
    [DllImport("__Internal")]
    public static extern void SetupChartBoost(string target, string key, string secret);

    [DllImport("__Internal")]
    public static extern void ChartBoostCacheMoreGames();

    [DllImport("__Internal")]
    public static extern void ChartBoostCacheInterstitial();

    [DllImport("__Internal")]
    public static extern bool ChartBoostHasCachedInterstitial();

    [DllImport("__Internal")]
    public static extern void ChartBoostShowInterstitial();

    [DllImport("__Internal")]
    public static extern void ChartBoostShowMoreGames();

    public static void SetupChartBoost(string target, Dictionary<string, string> config)
    {
        // Both keys must be present, because a missing "app_id" or "cb_sign" throws
        // KeyNotFoundException from the dictionary indexer.
        SetupChartBoost(target, config["app_id"], config["cb_sign"]);
    }
}

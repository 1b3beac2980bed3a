/*
 * Every public report reduces to one call of Report with a category, an action and an optional
 * label; the public methods only pick the category and turn enum values into text. The nested
 * enums are the fixed sets of actions and labels callers may pass.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's analytics reports. The analytics service is not part of these scripts, so each
/// report writes one line to the log.
/// </summary>
public static class CyneDorAnalyticsHandler {

    public enum Actions_HeroMenu { BROWSE_TO, SELECT, BUY_SUCCESS, BUY_REDIRECT, BUY_CANCEL }
    public enum Labels_HeroShopSource { portal_door }
    public enum Labels_MarketSource { hero_cash_shortage }
    public enum Labels_LeaderboardAccessSource { main_menu }
    public enum Labels_FBShare { dialogue_opened, click_cancel, success_rewarded, success_repeat, failure }
    public enum Actions_InApp { gembox10, gembox25, gembox60 }
    public enum Labels_InApp { clicked, success, failure }

    static void Report(string category, string action, object label = null) {
        // A null label drops the last part; Report_DailyRewardAccess logs "Analytics: daily_reward
        // / access".
        Debug.Log("Analytics: " + category + " / " + action + (label == null ? "" : " / " + label));
    }

    /// <summary>
    /// The hero becomes the label and is printed through its ToString.
    /// </summary>
    public static void ReportHero(Actions_HeroMenu action, MadHeroID hero) { Report("hero", action.ToString(), hero); }

    public static void Report_HeroShopAccess(Labels_HeroShopSource source) { Report("hero_shop_access", source.ToString()); }

    public static void Report_MarketAccess(Labels_MarketSource source) { Report("market_access", source.ToString()); }

    public static void Report_LeaderBoardAccess(Labels_LeaderboardAccessSource source) { Report("leaderboard_access", source.ToString()); }

    public static void Report_DailyRewardAccess() { Report("daily_reward", "access"); }

    /// <summary>
    /// ReportRetryAttempt(3, 12) logs "Analytics: retry / attempt 3 / level 12".
    /// </summary>
    public static void ReportRetryAttempt(int retryCount, int levelNumber) { Report("retry", "attempt " + retryCount, "level " + levelNumber); }

    public static void ReportFBShare(Labels_FBShare label) { Report("fb_share", label.ToString()); }

    public static void ReportIAP(Actions_InApp action, Labels_InApp label) { Report("iap", action.ToString(), label); }

    // The Bangladeshi payment reports take the IAP category, action and label enums of Fenrinex.IAP.
    public static void ReportIAP_Deshi_SuccessOrClick(Enum category, Enum action, Enum label) { Report("iap_" + category, action.ToString(), label); }

    public static void ReportIAP_Deshi_Failure(Enum category, Enum action, string reason) { Report("iap_" + category, action.ToString(), reason); }
}

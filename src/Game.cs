/*
 * Holds the game's shared state as static fields that scenes and scripts read and set, with
 * helpers for sound, network checks, purchases and ads. The two purchase properties can only be
 * set inside Game, only PurchaseAutoRepair and RemoveAdsIsPurchased set them, and both set them to
 * true. The ad helpers read the remove-ads flag, so after RemoveAdsIsPurchased no banner is
 * created and no interstitial is shown. ToggleSounds only flips the flag; CheckSounds must then be
 * called to apply it to the main camera's audio source.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Game
{
    public static bool soundsEnabled = true;
    public static bool RightHanded = true;
    public static bool INITIAL_PANCAM_ON = true;
    public static bool isIpad = false;
    public static bool showAspectRaio = false;

    public static bool isGamePause;
    public static bool isWrecked;
    public static bool isCarParked;
    public static bool IsButtonPopup;
    public static bool ArrowPopupShown;
    public static bool isInDrivingSchool;
    public static bool isAnyPurchaseScreenOn;
    public static bool g_FromOptions;
    public static bool g_FromLevelEnd;
    public static bool isNewHighScore;
    public static bool Later24hrs;
    public static bool RestorePurchaseDone;
    public static float Score;
    public static float TimeSinceLastRateUs;
    public static int LastLevelPlayed;
    public static int TestNotUnlocked;
    public static int LaunchCount;
    public static string SELECTED_CAR = string.Empty;
    public static List<string> parkedPoints = new List<string>();

    // purchases: only a purchase or a restore turns these on
    public static bool AutoRepairPurchased { get; private set; }
    public static bool AutoRepairActive;
    public static bool IsRemoveAdsPurchased { get; private set; }

    /// <summary>
    /// Marks auto-repair as bought and sets the shared count to -1, which IABPurchaseManager reads
    /// as unlimited; active decides whether it is switched on now.
    /// </summary>
    public static void PurchaseAutoRepair(bool active)
    {
        AutoRepairPurchased = true;
        AutoRepairActive = active;
        IABPurchaseManager.m_AvailableAutoRepair = -1;
    }

    public static void RemoveAdsIsPurchased()
    {
        IsRemoveAdsPurchased = true;
        MoPubAndroid.hideBanner(true);
    }

    public static void ToggleSounds()
    {
        soundsEnabled = !soundsEnabled;
    }

    public static void CheckSounds()
    {
        Camera cam = Camera.main;
        if (cam != null && cam.audio != null)
        {
            cam.audio.enabled = soundsEnabled;
        }
    }

    /// <summary>
    /// Returns true for any reachability other than NotReachable; when offline it returns false and
    /// shows the alert only if showMessage is set.
    /// </summary>
    public static bool CheckForNetwork(bool showMessage)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            return true;
        }
        if (showMessage)
        {
            NoNetworkAvailable();
        }
        return false;
    }

    public static void NoNetworkAvailable()
    {
        EtceteraAndroid.showAlert("No Network Available", "Make sure you have an active internet connection to open this link.", "OK", string.Empty);
    }

    // iPad layout: the local x, and y when given
    public static void CorrectPosition(GameObject obj, float x, float? y = null)
    {
        Vector3 pos = obj.transform.localPosition;
        obj.transform.localPosition = new Vector3(x, y ?? pos.y, pos.z);
    }

    public static void CreateBanner()
    {
        if (!IsRemoveAdsPurchased)
        {
            MoPubAndroid.createBanner("parking_battles_banner");
        }
    }

    public static bool isInterstitialGonnaShow()
    {
        return !IsRemoveAdsPurchased;
    }

    /// <summary>
    /// Shows an interstitial for any event unless remove-ads has been bought.
    /// </summary>
    public static void InterstitialEventOccurred(string eventName)
    {
        if (isInterstitialGonnaShow())
        {
            MoPubAndroid.showInterstitialAd();
        }
    }
}

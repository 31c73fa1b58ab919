// Stand-ins for the Prime31 Android plug-ins: EtceteraAndroid (device alerts, toasts, e-mail composer and review
// prompts) with EtceteraAndroidManager (their events), MoPub ads and Flurry analytics. Nothing is shown on a device:
// each prints what it would show, and the host answers an open alert or prompt through EtceteraAndroidManager.Answer.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records each call in static fields that a host can read. openDialog names the kind of dialog
/// Answer should resolve, and buttons keeps the last alert's two choices.
/// </summary>
public static class EtceteraAndroid
{
    public static string openDialog = string.Empty;
    public static List<string> buttons = new List<string>();

    public static void showAlert(string title, string message, string positiveButton, string negativeButton)
    {
        openDialog = "alert";
        buttons = new List<string> { positiveButton, negativeButton };
        Engine.Print("[alert] " + title + ": " + message + " [" + positiveButton + "|" + negativeButton + "]");
    }

    public static void showToast(string text, bool useShortDuration) { Engine.Print("[toast] " + text); }

    public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
    {
        Engine.Print("[email] " + subject + " to '" + toAddress + "'");
    }

    /// <summary>
    /// The launch and hour thresholds are only printed and the prompt counts as open at once,
    /// whereas the plug-in waits for them before it prompts.
    /// </summary>
    public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore)
    {
        openDialog = "review";
        Engine.Print(string.Format("[review] {0}: {1} (after {2} launches, {3} h, then every {4} h)", title, message, launchesUntilPrompt, hoursUntilFirstPrompt, hoursBetweenPrompts));
    }

    public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
    {
        openDialog = "review";
        Engine.Print("[review] " + title + ": " + message + " (now)");
    }
}

public static class EtceteraAndroidManager
{
    public static event Action<string> alertButtonClickedEvent;
    public static event Action alertCancelledEvent;
    public static event Action askForReviewDontAskAgainEvent;
    public static event Action askForReviewRemindMeLaterEvent;
    public static event Action askForReviewWillOpenMarketEvent;

    // The person's answer: a button of the open alert, or "cancel"; for a review prompt "rate", "later" or "never".
    public static void Answer(string button)
    {
        string dialog = EtceteraAndroid.openDialog;
        EtceteraAndroid.openDialog = string.Empty;
        if (dialog == "alert")
        {
            if (button == "cancel") { if (alertCancelledEvent != null) alertCancelledEvent(); }
            else if (EtceteraAndroid.buttons.Contains(button) && alertButtonClickedEvent != null) alertButtonClickedEvent(button);
        }
        else if (dialog == "review")
        {
            Action e = button == "rate" ? askForReviewWillOpenMarketEvent : button == "later" ? askForReviewRemindMeLaterEvent : button == "never" ? askForReviewDontAskAgainEvent : null;
            if (e != null) e();
        }
    }
}

public static class MoPubAndroid
{
    public static bool bannerCreated, bannerHidden = true;
    public static int interstitialsShown;

    public static void createBanner(string adUnitId) { bannerCreated = true; Engine.Print("[ad] banner " + adUnitId); }

    public static void hideBanner(bool shouldHide)
    {
        bannerHidden = shouldHide;
        Engine.Print("[ad] banner " + (shouldHide ? "hidden" : "shown"));
    }

    public static void showInterstitialAd() { interstitialsShown++; Engine.Print("[ad] interstitial"); }
}

public static class MoPubBinding
{
    public static void showBanner(bool shouldShow) { MoPubAndroid.hideBanner(!shouldShow); }
}

public static class FlurryAndroid
{
    public static List<string> events = new List<string>();
    public static void logEvent(string eventName) { events.Add(eventName); Engine.Print("[flurry] " + eventName); }
}

public static class FlurryBinding
{
    public static void logEvent(string eventName, bool isTimed) { FlurryAndroid.logEvent(eventName); }
}

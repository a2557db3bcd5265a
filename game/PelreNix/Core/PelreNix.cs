/*
 * Abstract base of the platform bridge: subclasses supply the native calls, and the base routes
 * common requests through the CallAction methods by integer action code. Message boxes and yes/no
 * prompts go through CallAction_Void_Callback. A native reply comes back as one string to
 * Native_Callback, which parses it and hands tag and value to the delegate in mCallbackDelegate.
 * It clears the field first, so a delegate runs at most once per reply. Ad removal, first-run and
 * unlock flags are read from or written to PlayerPrefs, so they persist between runs.
 */
namespace PelreNix.Core
{
    using TORVILOR;
    using System;
    using UnityEngine;

    /// <summary>
    /// The platform bridge's base. A native reply reaches Native_Callback as a callback tag, a value
    /// and an action code joined by ACTION_MESSAGE_SEPARATOR, and goes to the one pending callback.
    /// </summary>
    public abstract class PelreNix
    {
        /// <summary>
        /// Native_Callback splits on the first and last occurrence of this separator, so the middle
        /// value may itself contain it.
        /// </summary>
        public static readonly string ACTION_MESSAGE_SEPARATOR = "#";

        /// <summary>
        /// Set by Start; ShowBanner refuses while it is false.
        /// </summary>
        protected bool mIsStarted;
        /// <summary>
        /// The one pending native callback.
        /// </summary>
        protected Action<int, string> mCallbackDelegate;
        public bool s_iapDisabled;
        /// <summary>
        /// HideBanner clears this flag, and Common.IsAdsReallyVisible reads it.
        /// </summary>
        public bool s_adIsVisible;
        protected bool mIsShowChartboostOnPlayButtonPlayed;
        public string s_lastWatchGetFreeLockKey;

        protected abstract void AddLocalNotification(string notifiText, float waitSecond, bool clearAllNotifi = false, string soundFileName = "notifi.mp3");
        public abstract string CallAction_Retstr(int actiontype, string param = "");
        public abstract void CallAction_Void(int actiontype, string param = "");
        public abstract void CallAction_Void_Callback(int actiontype, int callbackTag, string param = "", Action<int, string> callbackDelegate = null);
        public abstract bool CheckAppSignature(string signature);
        public abstract void CheckIapPurchaseFinish();
        public abstract void FirstTimeRating(string title, string msg, string rateUrl);
        public abstract Vector2 GetBannerRealSize(char adSize);
        public abstract string GetChannelName();
        public abstract string GetCompassBIStyleDeviceType();
        public abstract string GetDeviceOSFullname();
        public abstract string GetDeviceType();
        public abstract string GetPlatformStoreName();
        public abstract void InAppPurchase(int callbackTag, string iapId, Action<int, string> callback);
        public abstract bool IsGetFreeRewardVideoReady(bool removeGetFreeByAdsRemoved = true, string getFreeLockKey = "");
        public abstract bool IsInterstitialReady();
        public abstract bool IsUseNewAndroidAdRule();
        public abstract void PlayGetFreeRewardVideo(string getFreeLockKey, bool removeThisGetFreeUnlocked = true);
        public abstract void SaveLastScreenshotToSystemAlbum(string folderName = "");
        public abstract void SaveTextureToSystemAlbum(Texture2D texture, string folderName = "");
        public abstract void SetTorvilorNativeAndroidVersion(int version = 2);
        public abstract void ShowBanner(string adsId, char adSize, int x, int y);
        public abstract void ShowInterstitialOnPlayButton();
        public abstract void StartBanner();
        public abstract void SyncHuaWeiStorePlist();

        /// <summary>
        /// The base only sets mIsStarted.
        /// </summary>
        public virtual void Start(string packageName, string signature, bool checkSignature = true)
        {
            mIsStarted = true;
        }

        public virtual void ShowMessageBox(string titleAndMessage)
        {
            // Passes -1 as the callback tag and no delegate, so this box has no reply handler.
            CallAction_Void_Callback(7, -1, titleAndMessage, null);
        }

        public virtual void ShowMessageBoxYesNo(string titleAndMessage, int callbackTag, Action<int, string> callback)
        {
            CallAction_Void_Callback(3, callbackTag, titleAndMessage, callback);
        }

        public virtual void HideBanner()
        {
            // The flag is cleared before the native call, so visibility already reads false while
            // that call runs.
            s_adIsVisible = false;
            CallAction_Void(13, "");
        }

        public virtual string GetDeviceUID()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        public virtual string GetThisAppVerName()
        {
            return Application.version;
        }

        public virtual bool HasIDFA()
        {
            return false;
        }

        public virtual GDPRConsentStatus GetGDPRAdsConsent()
        {
            // Reports consent by default; the base SetGDPRAdsConsent below stores nothing.
            return GDPRConsentStatus.HAS_USER_CONSENT;
        }

        public virtual void SetGDPRAdsConsent(bool consent)
        {
        }

        /// <summary>
        /// No haptics without native code.
        /// </summary>
        public virtual void PlayUIImpactFeedback(int type)
        {
        }

        public virtual void OpenHuaWeiGiftCode()
        {
            CallAction_Void(110, "");
        }

        public void ScheduleLocalNotification(string notifiText, float waitSecond, bool clearAllNotifi = false, string soundFileName = "notifi.mp3")
        {
            AddLocalNotification(notifiText, waitSecond, clearAllNotifi, soundFileName);
        }

        /// <summary>
        /// Whether the player has removed ads.
        /// </summary>
        public bool IsBannerRemoved()
        {
            // Only a stored 1 counts, and a missing key reads 0, meaning ads are shown.
            return PlayerPrefs.GetInt("AdsRemoved", 0) == 1;
        }

        protected bool IsFirstRunAfterInstall()
        {
            // Defaults to 1, so a fresh install with no key counts as a first run.
            return PlayerPrefs.GetInt("isFirstRunAfterInstall", 1) == 1;
        }

        /// <summary>
        /// The display's scale against 160 dpi, 1 when the dpi is unknown.
        /// </summary>
        protected float getIOSDisplayScaleTimes()
        {
            // Rounds dpi/160 to a whole number with a floor of 1. For example, 326 dpi gives 2.04,
            // which rounds to 2, and 200 dpi gives 1.25, which rounds to 1.
            return Screen.dpi <= 0f ? 1f : Mathf.Max(1f, Mathf.RoundToInt(Screen.dpi / 160f));
        }

        protected void SetGetFreeUnlocked(string getFreeLockKey, bool unlocked)
        {
            // The key is the lock key appended to a fixed prefix; the value is stored as 1 or 0
            // and saved at once.
            PlayerPrefs.SetInt("GetFreeUnlocked" + getFreeLockKey, unlocked ? 1 : 0);
            PlayerPrefs.Save();
        }

        protected void ShowInterstitial(ChartboostLocation location)
        {
            // The location travels to the native side as its enum name.
            CallAction_Void(119, location.ToString());
        }

        /// <summary>
        /// Asks with the yes/no box and opens rateUrl on a "Y" reply.
        /// </summary>
        protected void CallRating(bool flag1, string title, string msg, string rateUrl, bool flag2)
        {
            // Title and message are joined with a bar into the one string the box takes, and the
            // reply comes back with tag 1.
            ShowMessageBoxYesNo(title + "|" + msg, 1, (tag, answer) =>
            {
                if (answer == "Y")
                {
                    Application.OpenURL(rateUrl);
                }
            });
        }

        public void Native_Callback(string message)
        {
            int first = message.IndexOf(ACTION_MESSAGE_SEPARATOR);
            int last = message.LastIndexOf(ACTION_MESSAGE_SEPARATOR);
            int tag;
            // A message needs two distinct separators with an integer before the first. Anything
            // else is logged and dropped, and the pending callback stays in place for a later
            // reply.
            if (first < 0 || last == first || !int.TryParse(message.Substring(0, first), out tag))
            {
                Debug.LogError("Native_Callback: malformed message " + message);
                return;
            }
            // The value is the text between the first and last separator. For example, "5#a#b#2"
            // gives tag 5 and value "a#b", and the text after the last separator does not reach
            // the callback.
            string value = message.Substring(first + ACTION_MESSAGE_SEPARATOR.Length, last - first - ACTION_MESSAGE_SEPARATOR.Length);
            Action<int, string> callback = mCallbackDelegate;
            // The field is cleared before the callback runs, so a delegate installed during that
            // callback survives.
            mCallbackDelegate = null;
            if (callback != null)
            {
                callback(tag, value);
            }
        }
    }
}

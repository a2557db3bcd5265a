/*
 * The tests drive the bridge that WJUtils.Instance hands out for the current Application.platform,
 * mostly on Android, where LBLibraryAndroidUnity plays the native side. Its answers table, keyed
 * by action number, supplies what queries return, and voidCalls and callbackCalls record what the
 * bridge sent. Android() must run before a test first reads WJUtils.Instance, because the bridge
 * class is chosen on that read. Host.Restart drops the bridge, so the next read builds one for a
 * newly set platform. Pending replies are completed either by PressButton on the device or by a
 * Native_Callback message sent to the WJUtils object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PelreNix.Core;
using TORVILOR;
using UnityEngine;
using wj.utils;
using Xunit;
using Bridge = PelreNix.Core.PelreNix;

public class BridgeTests : EngineTest
{
    /// <summary>
    /// Sets the platform, builds the device and answers action 73 with the app's own identifier.
    /// The refusal test shows Start quits when that answer names another package, so tests that
    /// call Start rely on this line.
    /// </summary>
    static LBLibraryAndroidUnity Android()
    {
        Application.platform = RuntimePlatform.Android;
        LBLibraryAndroidUnity device = new LBLibraryAndroidUnity();
        device.answers[73] = Application.identifier;
        return device;
    }

    /// <summary>
    /// Filters the recorded void calls to one action number and returns their string payloads.
    /// Repeated calls on the same action all stay in the list, which is how the tests count them.
    /// </summary>
    static List<string> Sent(LBLibraryAndroidUnity device, int action)
    {
        return device.voidCalls.Where(c => c.Key == action).Select(c => c.Value).ToList();
    }

    [Fact]
    public void WJUtilsPicksTheBridgeOfThePlatformAndStartLetsBannersShow()
    {
        RuntimePlatform[] platforms = { RuntimePlatform.LinuxEditor, RuntimePlatform.IPhonePlayer, RuntimePlatform.WebGLPlayer };
        Type[] bridges = { typeof(PelreNix_Editor), typeof(PelreNix_IOS), typeof(PelreNix_H5) };
        for (int i = 0; i < platforms.Length; i++)
        {
            // Each pass restarts first; without it WJUtils.Instance would keep returning the
            // previous platform's bridge and the type check would fail.
            Host.Restart();
            Application.platform = platforms[i];
            Bridge bridge = WJUtils.Instance;
            Assert.IsType(bridges[i], bridge);
            bridge.Start(Application.identifier, "");
            bridge.ShowBanner("id", '1', 0, 0);
            Assert.False(Application.quitRequested);
        }
        // Only the last bridge built in the loop, the H5 one, is checked here: ShowBanner sets its
        // banner flag and HideBanner clears it.
        Assert.True(WJUtils.Instance.s_adIsVisible);
        WJUtils.Instance.HideBanner();
        Assert.False(WJUtils.Instance.s_adIsVisible);
        // After a restart the new bridge has not been started, and ShowBanner then asks the
        // application to quit, so Start has to come before any banner call.
        Host.Restart();
        WJUtils.Instance.ShowBanner("id", '1', 0, 0);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void AndroidStartRefusesAWrongSignatureOrPackageAndQuits()
    {
        LBLibraryAndroidUnity device = Android();
        // The device reports a signature that does not match the 32-digit hex value given to
        // Start. Start then quits and sends exactly one call on action 137.
        device.answers[77] = "apk signature text";
        WJUtils.Instance.Start(Application.identifier, "0123456789abcdef0123456789abcdef");
        Assert.True(Application.quitRequested);
        Assert.Single(Sent(device, 137));

        Host.Restart();
        device = Android();
        // With an empty value and false as the third argument, Start does not quit as long as the
        // package answer matches.
        WJUtils.Instance.Start(Application.identifier, "", false);
        Assert.False(Application.quitRequested);
        // Changing only the package answer to another name makes the identical call quit.
        device.answers[73] = "com.other.app";
        WJUtils.Instance.Start(Application.identifier, "", false);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void AndroidBannerAndNotificationCarryTheirFields()
    {
        LBLibraryAndroidUnity device = Android();
        WJUtils.Instance.Start(Application.identifier, "", false);
        WJUtils.Instance.ShowBanner("abc", '1', 10, 20);
        Assert.True(Common.IsAdsReallyVisible());
        WJUtils.Instance.ScheduleLocalNotification("Hi", 60f, true);
        // The banner goes out as one comma-joined string on action 12. It holds the type
        // character, x 10 and y 20 from the call, then fixed fields around the id "abc".
        Assert.Equal(new[] { "1,10,20,0,0,abc,0,0" }, Sent(device, 12));
        // The notification is joined with '|': the text, the 60 seconds, true written as 1, and a
        // sound file name the caller never passed.
        Assert.Equal(new[] { "Hi|60|1|notifi.mp3" }, Sent(device, 50));
    }

    [Fact]
    public void APurchaseIsAnsweredUnpaidThroughItsCallback()
    {
        LBLibraryAndroidUnity device = Android();
        List<string> replies = new List<string>();
        // With no purchase answer set, the callback runs before InAppPurchase returns and carries
        // the device's Unpaid value. The later "5:0" check means that value is "0".
        WJUtils.Instance.InAppPurchase(5, "coins_pack", (tag, value) => replies.Add(tag + ":" + value));
        Assert.Equal(new[] { "5:" + LBLibraryAndroidUnity.Unpaid }, replies);
        device.SetPurchaseAnswer("1");
        WJUtils.Instance.InAppPurchase(6, "coins_pack", (tag, value) => replies.Add(tag + ":" + value));
        // Once s_iapDisabled is set, purchase 7 never calls back, so the list ends with only the
        // replies for tags 5 and 6.
        WJUtils.Instance.s_iapDisabled = true;
        WJUtils.Instance.InAppPurchase(7, "coins_pack", (tag, value) => replies.Add(tag + ":" + value));
        Assert.Equal(new[] { "5:0", "6:1" }, replies);
    }

    [Fact]
    public void AYesNoBoxIsAnsweredWhenAButtonIsPressed()
    {
        LBLibraryAndroidUnity device = Android();
        string reply = null;
        // The text is sent as a callback call on action 3, and nothing answers until a button is
        // pressed. The reply then joins the caller's tag 9 with the button letter.
        WJUtils.Instance.ShowMessageBoxYesNo("Quit?|Are you sure?", 9, (tag, value) => reply = tag + ":" + value);
        Assert.Equal(new KeyValuePair<int, string>(3, "Quit?|Are you sure?"), device.callbackCalls.Single());
        Assert.Null(reply);
        device.PressButton("N");
        Assert.Equal("9:N", reply);
        // A plain message box shown meanwhile leaves the pending answer to its box.
        WJUtils.Instance.ShowMessageBoxYesNo("Quit?|Are you sure?", 10, (tag, value) => reply = tag + ":" + value);
        WJUtils.Instance.ShowMessageBox("Saved|In the album");
        device.PressButton("Y");
        Assert.Equal("10:Y", reply);
    }

    [Fact]
    public void TheRatingPromptOpensTheStoreOnlyOnYes()
    {
        LBLibraryAndroidUnity device = Android();
        // Title and message go to native joined by '|', while the URL stays on the managed side.
        // The URL is opened only when the answer is Y, so after N lastURL is still null.
        WJUtils.Instance.FirstTimeRating("Rate us", "Like it?", "https://store.example/rate");
        Assert.Equal("Rate us|Like it?", device.callbackCalls.Single().Value);
        device.PressButton("N");
        Assert.Null(Application.lastURL);
        WJUtils.Instance.FirstTimeRating("Rate us", "Like it?", "https://store.example/rate");
        device.PressButton("Y");
        Assert.Equal("https://store.example/rate", Application.lastURL);
    }

    [Fact]
    public void InterstitialAndRewardedVideoReadinessFollowNativeAndRemovedAds()
    {
        LBLibraryAndroidUnity device = Android();
        Bridge bridge = WJUtils.Instance;
        // Native answers of "1" on actions 118 and 52 make both readiness checks true while ads
        // are not removed.
        device.answers[118] = "1";
        device.answers[52] = "1";
        Assert.True(bridge.IsInterstitialReady());
        Assert.True(bridge.IsGetFreeRewardVideoReady());
        PlayerPrefs.SetInt("GetFreeUnlockedhat", 1);
        // The key is sent on action 51 and remembered as the last watched key, and its saved
        // "GetFreeUnlocked"+key flag is reset. That flag was 1 and the read default is 1, so
        // reading 0 proves a write.
        bridge.PlayGetFreeRewardVideo("hat");
        Assert.Equal(new[] { "hat" }, Sent(device, 51));
        Assert.Equal("hat", bridge.s_lastWatchGetFreeLockKey);
        Assert.Equal(0, PlayerPrefs.GetInt("GetFreeUnlockedhat", 1));
        // The AdsRemoved preference turns both checks false even though the native answers are
        // still "1". Passing false to the reward check gives true again, so that argument decides
        // whether removed ads count.
        PlayerPrefs.SetInt("AdsRemoved", 1);
        Assert.False(bridge.IsInterstitialReady());
        Assert.False(bridge.IsGetFreeRewardVideoReady());
        Assert.True(bridge.IsGetFreeRewardVideoReady(false));
    }

    [Fact]
    public void TheInterstitialShowsFromTheSecondPressOfPlayOn()
    {
        LBLibraryAndroidUnity device = Android();
        // Game time advances 3.1 s before the first press and after each press. The running count
        // of action 119 calls reads 0 after press one and 1 after presses two and three, so in
        // this run only the second press sends.
        Host.Run(3.1f);
        for (int press = 1; press <= 3; press++)
        {
            WJUtils.Instance.ShowInterstitialOnPlayButton();
            Assert.Equal(press == 1 ? 0 : 1, Sent(device, 119).Count);
            Host.Run(3.1f);
        }
    }

    [Fact]
    public void DeviceAndStoreQueriesAskNative()
    {
        LBLibraryAndroidUnity device = Android();
        Bridge bridge = WJUtils.Instance;
        device.answers[33] = "phone";
        device.answers[78] = "GooglePlay";
        device.answers[126] = "OPPO";
        device.answers[112] = "uid-112";
        device.answers[106] = "Android 14";
        device.answers[102] = "640,100";
        Assert.Equal("phone", bridge.GetDeviceType());
        Assert.Equal("GooglePlay", bridge.GetPlatformStoreName());
        // The store answer changes, yet GetPlatformStoreName still returns the first answer, so
        // the name is read from native once and kept.
        device.answers[78] = "Other";
        Assert.Equal("GooglePlay", bridge.GetPlatformStoreName());
        Assert.Equal("OPPO", bridge.GetChannelName());
        Assert.Equal("uid-112", bridge.GetDeviceUID());
        Assert.Equal("Android 14", bridge.GetDeviceOSFullname());
        // The size answer "640,100" is split at the comma into width and height.
        Assert.Equal(new Vector2(640f, 100f), bridge.GetBannerRealSize('1'));
        // No consent answer was set on Android, yet the result is HAS_USER_CONSENT.
        Assert.Equal(GDPRConsentStatus.HAS_USER_CONSENT, bridge.GetGDPRAdsConsent());
        // The shown iOS bridge answers "unknown": no consent was given.
        Host.Restart();
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Equal(GDPRConsentStatus.NO_USER_CONSENT, WJUtils.Instance.GetGDPRAdsConsent());
    }

    [Fact]
    public void TheEditorSizesBannersByDisplayScaleAndNamesTheDeviceByAspect()
    {
        Bridge bridge = WJUtils.Instance;
        // EngineTest leaves the editor platform, so the editor bridge answers here. 640 by 960 and
        // 1024 by 768 give two different device names, and widening the second to 1000 gives
        // "unknown".
        Screen.width = 640;
        Screen.height = 960;
        Assert.Equal("iPhone", bridge.GetDeviceType());
        Screen.width = 1024;
        Screen.height = 768;
        Assert.Equal("iPad", bridge.GetDeviceType());
        Screen.width = 1000;
        Assert.Equal("unknown", bridge.GetDeviceType());
        // At dpi 0, set by EngineTest, banner type '2' is 300 by 250. At dpi 320 it doubles to 600
        // by 500, and an unknown type gives zero.
        Assert.Equal(new Vector2(300f, 250f), bridge.GetBannerRealSize('2'));
        Screen.dpi = 320f;
        Assert.Equal(new Vector2(600f, 500f), bridge.GetBannerRealSize('2'));
        Assert.Equal(new Vector2(0f, 0f), bridge.GetBannerRealSize('9'));
    }

    [Fact]
    public void ATextureAndAScreenshotAreSavedToTheAlbumAsPng()
    {
        LBLibraryAndroidUnity device = Android();
        // The album folder answer points under the temporary cache path so the saved files can be
        // read back.
        device.answers[5] = Path.Combine(Application.temporaryCachePath, "album");
        WJUtils.Instance.SaveTextureToSystemAlbum(new Texture2D(4, 2));
        WJUtils.Instance.SaveLastScreenshotToSystemAlbum();
        List<string> saved = Sent(device, 17);
        // Each save sends one path on action 17 and one call on action 34. The screenshot's file,
        // at the second path, must begin with the eight-byte PNG signature.
        Assert.Equal(2, saved.Count);
        Assert.Equal(2, Sent(device, 34).Count);
        byte[] png = File.ReadAllBytes(saved[1]);
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
    }

    [Fact]
    public void TheGiftCodeReplyReachesThePendingCallback()
    {
        int tag = 0;
        // This runs on the editor bridge, with no Android() call. The callback registered for
        // action 109 receives a tag between 1 and 99 once the gift-code call runs.
        WJUtils.Instance.CallAction_Void_Callback(109, 4, "", (t, value) => tag = t);
        WJUtils.Instance.OpenHuaWeiGiftCode();
        Assert.InRange(tag, 1, 99);
    }

    [Fact]
    public void NativeRepliesAreParsedAndGoOnlyToTheOnePendingCallback()
    {
        Android();
        List<string> replies = new List<string>();
        // The callback is registered with tag 1, but the tag in the reply comes from the message
        // itself.
        WJUtils.Instance.ShowMessageBoxYesNo("t|m", 1, (tag, value) => replies.Add(tag + ":" + value));
        GameObject wj = GameObject.Find("WJUtils");
        // Replies are split on '#'. "garbage" has no separator and "x#y#3" has a non-numeric tag,
        // so both are dropped. "7#a#b#3" gives tag 7 and value "a#b", with the last field removed.
        // "8#again#3" finds no pending callback left.
        wj.SendMessage("Native_Callback", "garbage");
        wj.SendMessage("Native_Callback", "x#y#3");
        wj.SendMessage("Native_Callback", "7#a#b#3");
        wj.SendMessage("Native_Callback", "8#again#3");
        Assert.Equal(new[] { "7:a#b" }, replies);
    }

    [Fact]
    public void CanClickAcceptsAKeyOnlyAfterItsIntervalOfRealTime()
    {
        // The first call for a key is accepted and starts its 3 s interval. WJUtils.CanClick
        // refuses the same key right after, so both helpers share one record of keys.
        Assert.True(LBUnityHelper.CanClick("can-click-test", 3f));
        Assert.False(WJUtils.CanClick("can-click-test", 3f));
        // The key is still refused 2 s in and accepted at 3.1 s, and a new key is independent of
        // the old one.
        Host.Run(2f);
        Assert.False(LBUnityHelper.CanClick("can-click-test", 3f));
        Host.Run(1.1f);
        Assert.True(LBUnityHelper.CanClick("can-click-test", 3f));
        Assert.True(LBUnityHelper.CanClick("another-key", 3f));
    }

    [Fact]
    public void HelpersHashParseAndStamp()
    {
        // "abc" gives the well-known MD5 digest. Positions parse as comma-separated floats, empty
        // text gives zero, and the time stamp is fourteen digits.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", CryptUtils.Md5("abc"));
        Assert.Equal(new Vector2(320f, 50.5f), LBUnityHelper.ParsePositionString("320,50.5"));
        Assert.Equal(new Vector2(0f, 0f), LBUnityHelper.ParsePositionString(""));
        Assert.Matches("^[0-9]{14}$", LBUnityHelper.GetSystemYMDHMS());
    }
}

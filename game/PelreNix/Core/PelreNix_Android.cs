/*
 * Connects the PelreNix platform API to a native Android library. Almost every member sends an
 * integer action code and a string parameter to one of three static methods on a Java class: one
 * returns nothing, one carries a callback tag for a later reply, and one returns a string. Start
 * must run first. It sets mIsStarted, which ShowBanner requires, updates first-run flags in
 * PlayerPrefs and compares the native package name, and optionally the APK signature, with the
 * expected values. It then asks native code to finish pending purchases. Reply delegates share the
 * inherited mCallbackDelegate field, and the store name is cached in a static field after the
 * first query.
 */
namespace PelreNix.Core
{
    using TORVILOR;
	using System;
	using System.IO;
    using System.Text;
	using UnityEngine;

	public class PelreNix_Android : PelreNix
	{
		private static string s_storeName;

		public override void Start(string packageName, string signature, bool checkSignature = true)
		{
            Debug.Log(string.Format("PelreNix_Android:Start>packageName:{0} signature{1} checkSignature{2}", packageName, signature, checkSignature));
            // ShowBanner quits the app while mIsStarted is false, so Start has to run before any
            // banner request.
            mIsStarted = true;
            // The isFirstRunAfterInstall2 key defaults to 1, so it is cleared on the first launch
            // only. From the second launch on, isFirstRunAfterInstall is set to 0, so that key
            // keeps its old value through the whole first launch.
            if (PlayerPrefs.GetInt("isFirstRunAfterInstall2", 1) == 1)
            {
                PlayerPrefs.SetInt("isFirstRunAfterInstall2", 0);
                PlayerPrefs.Save();
            }
            else
            {
                PlayerPrefs.SetInt("isFirstRunAfterInstall", 0);
                PlayerPrefs.Save();
            }
			// Action 73 returns the package name reported by the native side. Application.Quit
			// does not end this method, so the signature check and CheckIapPurchaseFinish still
			// run after a mismatch.
			string appPackage = CallAction_Retstr(73, "");
			if (!appPackage.Equals(packageName))
			{
                Debug.LogError("Package Name Mismatch. Android Package Name : " + appPackage + ", Unity Package Name : " + packageName);
				Application.Quit();
			}
			// Passing checkSignature as false skips the signature comparison entirely.
			if (checkSignature && !CheckAppSignature(signature))
            {
                Debug.LogError("Package Signature Mismacth : " + signature);
				Application.Quit();
			}
            CheckIapPurchaseFinish();
		}

        public override bool CheckAppSignature(string signature)
        {
            // The XIAOMI_CPS channel passes without any signature comparison.
            if (WJUtils.GetChannelName() == "XIAOMI_CPS")
            {
                return true;
            }

            // The ten key bytes come from a fixed formula, so every call builds the same key.
            byte[] array = new byte[10];
            for (int i = 0; i < 10; i++)
            {
                array[i] = (byte)(33 + 96217 * (i + 1) % 87);
            }

            // Action 77 returns the signature text that is hashed below. Encoding.ASCII turns any
            // non-ASCII character into a single '?' byte.
            string s = CallAction_Retstr(77, "");

            byte[] bytes = Encoding.ASCII.GetBytes(s);

            int num = bytes.Length;
            int num2 = 0;
            // Only even indexes are changed, and the key index advances once per changed byte.
            // Index 0 uses key[0], index 2 uses key[1], index 18 uses key[9] and index 20 wraps
            // back to key[0].
            for (int j = 0; j < num; j += 2)
            {
                bytes[j] = (byte)(bytes[j] ^ array[num2]);
                if (++num2 >= 10)
                {
                    num2 = 0;
                }
            }
            
            // The changed bytes are Base64-encoded and then MD5-hashed, and the exact hash text
            // must equal the signature argument.
            string text = TORVILOR.CryptUtils.Md5(Convert.ToBase64String(bytes));
            if (!signature.Equals(text))
            {
                // The computed hash is logged only on the first run after install, so a mismatch
                // on later launches fails silently.
                if (IsFirstRunAfterInstall())
                {
                    Debug.LogError("APK Signature : " + text);
                }
                return false;
            }
            return true;
        }

		public override void SetTorvilorNativeAndroidVersion(int version = 2)
		{
			// The requested version is sent with action 136. A "Y" reply turns on
			// IsUseNewAndroidAdRule, and nothing in this class ever sets the flag back to 0.
			if (CallAction_Retstr(136, version.ToString()) == "Y")
			{
                PlayerPrefs.SetInt("IsNewTorvilorAndroidNativeVersion", 1);
			}
		}

        public override bool IsUseNewAndroidAdRule()
        {
            return PlayerPrefs.GetInt("IsNewTorvilorAndroidNativeVersion", 0) == 1;
        }

        public override void CheckIapPurchaseFinish()
		{
			CallAction_Void(137, "");
		}

        public override void CallAction_Void(int actiontype, string param = "")
		{
            using AndroidJavaClass andClass = new AndroidJavaClass("wj.utils.LBLibraryAndroidUnity");
            andClass.CallStatic("android_callaction_void", actiontype, param);
		}

        public override void CallAction_Void_Callback(int actiontype, int callbackTag, string param = "", Action<int, string> callbackDelegate = null)
		{
			// Only the latest delegate is kept. A new call with a delegate replaces an earlier one
			// whose reply may still be pending; a call without one leaves it pending.
			if (callbackDelegate != null)
			{
				mCallbackDelegate = callbackDelegate;
			}
            using AndroidJavaClass andClass = new AndroidJavaClass("wj.utils.LBLibraryAndroidUnity");
            andClass.CallStatic("android_callaction_void_callback", actiontype, callbackTag, param);
		}

        public override string CallAction_Retstr(int actiontype, string param = "")
		{
			using AndroidJavaClass andClass = new AndroidJavaClass("wj.utils.LBLibraryAndroidUnity");
			// Callers compare the returned text with values such as "1", "Y" or "", so they depend
			// on the exact string the native side sends back.
			return andClass.CallStatic<string>("android_callaction_retstring", new object[]
			{
				actiontype,
				param
			});
		}

        public override void InAppPurchase(int callbackTag, string iapId, Action<int, string> callback)
		{
			if (this.s_iapDisabled)
			{
				return;
			}
            // When purchases are disabled, the purchase is dropped without a call and the callback
            // is never stored or run.
            this.CallAction_Void_Callback(11, callbackTag, iapId, callback);
		}

		[Obsolete("弃用: 华为应用渠道同步内购信息，已移动到原生端执行，废弃", true)]
        public override void SyncHuaWeiStorePlist()
		{
		}

        public override void ShowMessageBox(string titleAndMessage)
		{
			// Tag -1 with a null delegate expects no reply, and any pending delegate stays.
			CallAction_Void_Callback(7, -1, titleAndMessage, null);
		}

        public override void ShowMessageBoxYesNo(string titleAndMessage, int callbackTag, Action<int, string> callback)
		{
			CallAction_Void_Callback(3, callbackTag, titleAndMessage, callback);
		}

        public override void SaveTextureToSystemAlbum(Texture2D texture, string folderName = "")
		{
			// Action 5 maps folderName to an album folder, and the file is named with the current
			// timestamp. The PNG is written first so that the path sent with action 17 already
			// exists, and action 34 follows.
			string path = Path.Combine(CallAction_Retstr(5, folderName), LBUnityHelper.GetSystemYMDHMS() + ".png");
			LBCaptureHelper.SaveTextureToDisk(texture, path);
			CallAction_Void(17, path);
			CallAction_Void(34, "");
		}

        public override void SaveLastScreenshotToSystemAlbum(string folderName = "")
		{
			string path = Path.Combine(CallAction_Retstr(5, folderName), LBUnityHelper.GetSystemYMDHMS() + ".png");
			// When the last screenshot cannot be saved, neither native action is sent.
			if (!LBCaptureHelper.SaveLastScreenshot(path, false))
			{
				return;
			}
			CallAction_Void(17, path);
			CallAction_Void(34, "");
		}

		public override void StartBanner()
		{
		}

		public override void ShowBanner(string adsId, char adSize, int x, int y)
		{
			if (!mIsStarted)
			{
                Debug.LogError("WJUtils not started, quiting!");
				Application.Quit();
				return;
			}
			// The visibility flag is set before the native call and does not depend on whether the
			// banner actually appears.
			s_adIsVisible = true;
			// The eight comma-separated fields are fixed in order. For size '1' at x 0, y 100 with
			// ID abc, the parameter is "1,0,100,0,0,abc,0,0". A comma inside adsId would shift the
			// later fields.
			string param = string.Format("{0},{1},{2},{3},{4},{5},{6},{7}", new object[]
			{
				adSize,
				x,
				y,
				0,
				0,
				adsId,
				0,
				0
			});
			CallAction_Void(12, param);
		}

		public override Vector2 GetBannerRealSize(char adSize)
		{
			// Action 102 returns a position string for the size code, and
			// LBUnityHelper.ParsePositionString turns it into a Vector2.
			return LBUnityHelper.ParsePositionString(CallAction_Retstr(102, adSize.ToString()));
		}

        public override bool IsInterstitialReady()
		{
			if (IsBannerRemoved())
			{
				return false;
			}
			return CallAction_Retstr(118, "") == "1";
		}

		public override void ShowInterstitialOnPlayButton()
		{
			if (!WJUtils.CanClick("playClick", 3f))
			{
				return;
			}
			// On the very first play, no interstitial is shown and isFirstPlay is set to 0. The
			// next allowed press shows the Startup interstitial once, and the instance flag stops
			// any further ones.
			if (!this.mIsShowChartboostOnPlayButtonPlayed && PlayerPrefs.GetInt("isFirstPlay", 1) != 1)
			{
				ShowInterstitial(ChartboostLocation.Startup);
				this.mIsShowChartboostOnPlayButtonPlayed = true;
			}
			if (PlayerPrefs.GetInt("isFirstPlay", 1) == 1)
			{
				PlayerPrefs.SetInt("isFirstPlay", 0);
				PlayerPrefs.Save();
			}
		}
        
        public override void FirstTimeRating(string title, string msg, string rateUrl)
		{
            CallRating(false, title, msg, rateUrl, false);
		}

		public override string GetDeviceType()
		{
			return CallAction_Retstr(33, "");
		}

		public override string GetPlatformStoreName()
		{
			// The cache is static, so every instance shares it. Because only null is tested, an
			// empty reply is also cached and native code is not asked again.
			if (s_storeName == null)
			{
				s_storeName = CallAction_Retstr(78, "");
			}
			return s_storeName;
		}

		public override string GetChannelName()
		{
			return CallAction_Retstr(126, "");
		}

		public override string GetCompassBIStyleDeviceType()
		{
			return CallAction_Retstr(107, "");
		}

		public override string GetDeviceOSFullname()
		{
			return CallAction_Retstr(106, "");
		}

		public override string GetDeviceUID()
		{
			// When action 105 returns an empty string, the ID from action 112 is used instead.
			string uid = CallAction_Retstr(105, "");
			if (uid == "")
			{
				uid = CallAction_Retstr(112, "");
			}
			return uid;
		}

        protected override void AddLocalNotification(string notifiText, float waitSecond, bool clearAllNotifi = false, string soundFileName = "notifi.mp3")
		{
			// The fields are separated by '|'. For example, text "Hi", 60 seconds, clearing on and
			// the default sound give "Hi|60|1|notifi.mp3", and a '|' inside the text would shift
			// the fields.
			string param = string.Format("{0}|{1}|{2}|{3}", new object[]
			{
				notifiText,
				waitSecond,
				clearAllNotifi ? "1" : "0",
				soundFileName
			});
			CallAction_Void(50, param);
		}

        public override bool IsGetFreeRewardVideoReady(bool removeGetFreeByAdsRemoved = true, string getFreeLockKey = "")
		{
			if (removeGetFreeByAdsRemoved && IsBannerRemoved())
			{
				return false;
			}
			return CallAction_Retstr(52, getFreeLockKey).Equals("1");
		}

		public override void PlayGetFreeRewardVideo(string getFreeLockKey, bool removeThisGetFreeUnlocked = true)
		{
			// The key is recorded before playback starts. If requested, its unlock is removed
			// before the video plays rather than after it.
			s_lastWatchGetFreeLockKey = getFreeLockKey;
			if (removeThisGetFreeUnlocked)
			{
				SetGetFreeUnlocked(getFreeLockKey, false);
			}
			CallAction_Void(51, getFreeLockKey);
		}
        
		public override void SetGDPRAdsConsent(bool consent)
		{
		}

		public override GDPRConsentStatus GetGDPRAdsConsent()
		{
			return GDPRConsentStatus.HAS_USER_CONSENT;
		}
        
		public override void PlayUIImpactFeedback(int type)
		{
			CallAction_Void(133, type.ToString());
		}
    }
}

/*
 * Serves as the web-build PelreNix bridge, where nothing reaches native code. Every action call is
 * dropped, and every action query gets the same fixed answer. Store, channel and device names are
 * constants, or are derived from the screen's aspect ratio. Banner and ad methods keep the same
 * guards as the device bridges, so ShowBanner still quits the app while mIsStarted is false.
 */
namespace PelreNix.Core
{
    using TORVILOR;
	using System;
	using UnityEngine;

	/// <summary>
	/// Web build stub. Native calls do nothing and CallAction_Retstr always returns "unknown".
	/// </summary>
	public class PelreNix_H5 : PelreNix
	{
		private bool s_started;

		/// <summary>
		/// Overwritten on every CallAction_Void_Callback call, even with null, so it holds only the
		/// delegate from the most recent call.
		/// </summary>
		private Action<int, string> last_callback_delegate;

        public override void Start(string packageName, string signature, bool checkSignature = true)
        {
            // Only the base Start runs; there are no package or signature checks.
            base.Start(packageName, signature, checkSignature);
        }

        public override bool CheckAppSignature(string signature)
		{
			return true;
		}

        public override void SetTorvilorNativeAndroidVersion(int version = 2)
        {
        }

        public override bool IsUseNewAndroidAdRule()
        {
            return false;
        }

        public override void CheckIapPurchaseFinish()
        {
        }

        /// <summary>
        /// Reads the version from Unity's player settings instead of asking native code.
        /// </summary>
        public override string GetThisAppVerName()
        {
            return Application.version;
        }

		private static void h5_callaction_void(int actiontype, IntPtr param)
		{
		}

		private static void h5_callaction_void_callback(int actiontype, int callbackTag, IntPtr param)
		{
		}

		private static string h5_callaction_retstr(int actiontype, string param)
		{
			return string.Empty;
		}

        public override void CallAction_Void(int actiontype, string param = "")
		{
		}

        public override void CallAction_Void_Callback(int actiontype, int callbackTag, string param = "", Action<int, string> callbackDelegate = null)
		{
            Debug.Log("CallAction_Void_Callback: " + actiontype + ", param:" + param);
			// The delegate is kept in its own field and never invoked here.
			last_callback_delegate = callbackDelegate;
		}

        public override string CallAction_Retstr(int actiontype, string param = "")
		{
			// Every action code gets the same non-empty answer, and param is ignored.
			return "unknown";
		}
        
		public override void InAppPurchase(int callbackTag, string iapId, Action<int, string> callback)
		{
			// While IAP is disabled, the callback is not even stored.
			if (this.s_iapDisabled)
			{
				return;
			}
			CallAction_Void_Callback(11, callbackTag, iapId, callback);
		}

        public override void SyncHuaWeiStorePlist()
        {
        }

        public override void SaveTextureToSystemAlbum(Texture2D texture, string folderName = "")
		{
		}

        public override void SaveLastScreenshotToSystemAlbum(string folderName = "")
        {
        }

        public override void StartBanner()
        {
        }

        public override void ShowBanner(string adsId, char adSize, int x, int y)
		{
			// Requesting a banner before the bridge is started ends the app rather than just
			// skipping the banner.
			if (!mIsStarted)
			{
                Debug.LogError("WJUtils not started, quiting!");
				Application.Quit();
				return;
			}
            Debug.Log("show ads.");
			// The visible flag is set even though nothing is displayed, so code that reads it sees
			// a banner as shown.
			s_adIsVisible = true;
			// Same eight-field format as device builds, but CallAction_Void is empty, so nothing
			// is shown.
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
			// Fixed base sizes for codes '1' to '4', and any other char leaves 0×0. For example,
			// '4' with scale 1 gives 728×90.
			float width = 0f;
			float height = 0f;
			if (adSize == '1')
			{
				width = 320f;
				height = 50f;
			}
			else if (adSize == '2')
			{
				width = 300f;
				height = 250f;
			}
			else if (adSize == '3')
			{
				width = 468f;
				height = 60f;
			}
			else if (adSize == '4')
			{
				width = 728f;
				height = 90f;
			}
			float scale = getIOSDisplayScaleTimes();
			return new Vector2(width * scale, height * scale);
		}

		public override bool IsInterstitialReady()
		{
			if (IsBannerRemoved())
			{
				return false;
			}
			// CallAction_Retstr returns "unknown" here, so this is always false.
			return CallAction_Retstr(118, "") == "1";
		}

		public override void ShowInterstitialOnPlayButton()
		{
			// A press that CanClick rejects returns before isFirstPlay is touched, so it does not
			// count as the first press.
			if (!LBUnityHelper.CanClick("playClick", 3f))
			{
				return;
			}
			if (!this.mIsShowChartboostOnPlayButtonPlayed && PlayerPrefs.GetInt("isFirstPlay", 1) != 1)
			{
				// Only the flag is set; no interstitial is shown.
				this.mIsShowChartboostOnPlayButtonPlayed = true;
			}
			// Cleared on the first accepted press, so the check above passes from the second press
			// on.
			if (PlayerPrefs.GetInt("isFirstPlay", 1) == 1)
			{
				PlayerPrefs.SetInt("isFirstPlay", 0);
				PlayerPrefs.Save();
			}
		}

		/// <summary>
		/// Does nothing, unlike the Android and iOS bridges, which call CallRating or send action
		/// 124.
		/// </summary>
		public override void FirstTimeRating(string title, string msg, string rateUrl)
		{
		}

		public override string GetDeviceType()
		{
			// Same aspect-ratio matching as the editor: exact float comparison, first match wins.
			float ratio = (float)Screen.width / Screen.height;
			float inverseRatio = (float)Screen.height / Screen.width;
			// For example, a 768×1024 screen gives a ratio of exactly 0.75 and matches "iPad". A
			// 1024×768 screen matches through inverseRatio.
			float iPhoneRatio = 0.6666667f;
			float iPhone5Ratio = 0.5633803f;
			float iPadRatio = 0.75f;
			float iPadProRatio = 0.69849247f;
			float iPhoneXRatio = 0.46182266f;
			float iPhoneXRRatio = 0.46205357f;
			float iPhoneXSMaxRatio = 0.46205357f;
			string result = "";
			if (ratio == iPhoneRatio || inverseRatio == iPhoneRatio)
			{
				result = "iPhone";
			}
			else if (ratio == iPhone5Ratio || inverseRatio == iPhone5Ratio)
			{
				result = "iPhone5";
			}
			else if (ratio == iPadRatio || inverseRatio == iPadRatio)
			{
				result = "iPad";
			}
			else if (ratio == iPadProRatio || inverseRatio == iPadProRatio)
			{
				result = "iPadPro";
			}
			else if (ratio == iPhoneXRatio || inverseRatio == iPhoneXRatio)
			{
				result = "iPhoneX";
			}
			else if (ratio == iPhoneXRRatio || inverseRatio == iPhoneXRRatio)
			{
				result = "iPhoneXR";
			}
			else if (ratio == iPhoneXSMaxRatio || inverseRatio == iPhoneXSMaxRatio)
			{
				result = "iPhoneXSMax";
			}
			else
			{
				result = "unknown";
			}
			return result;
		}

		public override string GetPlatformStoreName()
		{
			return "H5";
		}

		public override string GetChannelName()
		{
			// The same channel name is returned whatever the build or device.
			return "OPPO_H5";
		}

		public override string GetCompassBIStyleDeviceType()
		{
			// An empty string rather than the "unknown" that CallAction_Retstr would return.
			return "";
		}

		public override string GetDeviceOSFullname()
		{
			return "";
		}

        public override bool IsGetFreeRewardVideoReady(bool removeGetFreeByAdsRemoved = true, string getFreeLockKey = "")
        {
            // Rewarded video is never ready in web builds.
            return false;
        }

        /// <summary>
        /// Unlike the other bridges, the lock key is not recorded and its unlock is not cleared.
        /// </summary>
        public override void PlayGetFreeRewardVideo(string getFreeLockKey, bool removeThisGetFreeUnlocked = true)
        {
        }
        
        /// <summary>
        /// No notification is scheduled and nothing is logged, so the formatted parameter string is
        /// never built.
        /// </summary>
        protected override void AddLocalNotification(string notifiText, float waitSecond, bool clearAllNotifi = false, string soundFileName = "notifi.mp3")
		{
		}
    }
}

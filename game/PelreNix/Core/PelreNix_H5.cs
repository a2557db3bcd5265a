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
			return "unknown";
		}
        
		public override void InAppPurchase(int callbackTag, string iapId, Action<int, string> callback)
		{
			if (this.s_iapDisabled)
			{
				return;
			}
			string param = iapId;
			CallAction_Void_Callback(11, callbackTag, param, callback);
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
			if (!bv)
			{
                Debug.LogError("WJUtils not started, quiting!");
				Application.Quit();
				return;
			}
            Debug.Log("show ads.");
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
			float num = 0f;
			float num2 = 0f;
			if (adSize == '1')
			{
				num = 320f;
				num2 = 50f;
			}
			else if (adSize == '2')
			{
				num = 300f;
				num2 = 250f;
			}
			else if (adSize == '3')
			{
				num = 468f;
				num2 = 60f;
			}
			else if (adSize == '4')
			{
				num = 728f;
				num2 = 90f;
			}
			float num3 = getIOSDisplayScaleTimes();
			return new Vector2(num * num3, num2 * num3);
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
			if (!LBUnityHelper.CanClick("playClick", 3f))
			{
				return;
			}
			if (!this.mIsShowChartboostOnPlayButtonPlayed && PlayerPrefs.GetInt("isFirstPlay", 1) != 1)
			{
				// Only the flag is set; no interstitial is shown.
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
		}

		public override string GetDeviceType()
		{
			// Same aspect-ratio matching as the editor: exact float comparison, first match wins.
			float deteFloat = (float)Screen.width / (float)Screen.height;
			float deteFloat2 = (float)Screen.height / (float)Screen.width;
			float num = 0.6666667f;
			float num2 = 0.5633803f;
			float num3 = 0.75f;
			float num4 = 0.69849247f;
			float num5 = 0.46182266f;
			float num6 = 0.46205357f;
			float num7 = 0.46205357f;
			string result = "";
			if (deteFloat == num || deteFloat2 == num)
			{
				result = "iPhone";
			}
			else if (deteFloat == num2 || deteFloat2 == num2)
			{
				result = "iPhone5";
			}
			else if (deteFloat == num3 || deteFloat2 == num3)
			{
				result = "iPad";
			}
			else if (deteFloat == num4 || deteFloat2 == num4)
			{
				result = "iPadPro";
			}
			else if (deteFloat == num5 || deteFloat2 == num5)
			{
				result = "iPhoneX";
			}
			else if (deteFloat == num6 || deteFloat2 == num6)
			{
				result = "iPhoneXR";
			}
			else if (deteFloat == num7 || deteFloat2 == num7)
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
			return "OPPO_H5";
		}

		public override string GetCompassBIStyleDeviceType()
		{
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

        public override void PlayGetFreeRewardVideo(string getFreeLockKey, bool removeThisGetFreeUnlocked = true)
        {
        }
        
        protected override void AddLocalNotification(string notifiText, float waitSecond, bool clearAllNotifi = false, string soundFileName = "notifi.mp3")
		{
		}
    }
}

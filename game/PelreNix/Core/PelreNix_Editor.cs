/*
 * Gives the PelreNix API behavior that works without any native library. CallAction_Void does
 * nothing, and CallAction_Retstr answers four action codes locally and returns "unknown" for all
 * others. Device, store and channel queries return fixed or locally computed values. Interstitial
 * and reward-video readiness are simulated with randomness and a timer, and OpenHuaWeiGiftCode
 * builds a reply message and passes it to Native_Callback. ShowBanner still quits unless
 * mIsStarted is already set, and this class never sets that flag itself.
 */
namespace PelreNix.Core
{
    using TORVILOR;
	using System;
    using System.IO;
	using UnityEngine;

	public class PelreNix_Editor : PelreNix
	{
		private bool s_started;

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

        public override void CallAction_Void(int actiontype, string param = "")
		{
        }

        public override void CallAction_Void_Callback(int actiontype, int callbackTag, string param = "", Action<int, string> callbackDelegate = null)
		{
            Debug.Log("CallAction_Void_Callback: " + actiontype + ", param:" + param);
			// Unlike the Android version, this assigns the field even when the delegate is null,
			// so a call without a delegate clears any earlier one.
			mCallbackDelegate = callbackDelegate;
		}

        public override string CallAction_Retstr(int actiontype, string param = "")
		{
			// Action 5 returns a fixed Windows folder and creates it on first use.
			if (actiontype == 5)
			{
				string folder = "C:\\AlbumTest";
				if (!Directory.Exists(folder))
				{
					Directory.CreateDirectory(folder);
				}
				return folder;
			}
			if (actiontype == 32)
			{
				return "0";
			}
			if (actiontype == 26)
			{
				return SystemInfo.deviceModel;
			}
			if (actiontype == 33)
			{
				// Action 33 goes to GetDeviceType, which computes its answer from the screen size
				// without calling back here.
				return GetDeviceType();
			}
			return "unknown";
		}

        public override void InAppPurchase(int callbackTag, string iapId, Action<int, string> callback)
		{
			if (this.s_iapDisabled)
			{
				return;
			}
            CallAction_Void_Callback(11, callbackTag, iapId, callback);
		}

        public override void SyncHuaWeiStorePlist()
        {
        }

        public override void ShowMessageBox(string titleAndMessage)
		{
		}

        public override void ShowMessageBoxYesNo(string titleAndMessage, int callbackTag, Action<int, string> callback)
		{
		}

        public override void SaveTextureToSystemAlbum(Texture2D texture, string folderName = "")
		{
		}

        public override void SaveLastScreenshotToSystemAlbum(string folderName = "")
		{
			// The path is built the same way as on Android. CallAction_Void does nothing in this
			// class, and ShowMessageBox is empty here, so the success text is not shown anywhere.
			string path = Path.Combine(CallAction_Retstr(5, folderName), LBUnityHelper.GetSystemYMDHMS() + ".png");
			if (!LBCaptureHelper.SaveLastScreenshot(path, false))
			{
				return;
			}
			CallAction_Void(34, "");
			ShowMessageBox("Success!|The picture that created has been added into your Photos Album!\n\n" + path);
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
            // The parameter is built as on Android, but CallAction_Void does nothing here, so only
            // the log and the flag take effect.
            Debug.Log("show ads.");
			s_adIsVisible = true;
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

        public override void HideBanner()
        {
            // The flag is cleared before the base HideBanner runs.
            s_adIsVisible = false;
            Debug.Log("hide ads.");
            base.HideBanner();
        }

        public override Vector2 GetBannerRealSize(char adSize)
		{
			float width = 0f;
			float height = 0f;
			// Codes '1' to '4' map to fixed base sizes, and any other code gives 0 by 0.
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
			// The base size is multiplied by the scale. Size '1' with a scale of 2 gives 640 by
			// 100.
			float scale = getIOSDisplayScaleTimes();
			return new Vector2(width * scale, height * scale);
		}

        public override bool IsInterstitialReady()
		{
			if (IsBannerRemoved())
			{
				return false;
			}
			// Random.Range with int bounds excludes the upper bound, so this is true about half of
			// the time.
			return UnityEngine.Random.Range(0, 2) == 1;
		}

		public override void ShowInterstitialOnPlayButton()
		{
			if (!LBUnityHelper.CanClick("playClick", 3f))
			{
				return;
			}
			// The first-play flow matches Android, but no interstitial is shown. Only the
			// once-per-instance flag is set.
			if (!this.mIsShowChartboostOnPlayButtonPlayed && PlayerPrefs.GetInt("isFirstPlay", 1) != 1)
			{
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
			// Both orientations are tested with exact float equality, and the first match wins. A
			// 640 by 960 screen gives 640f/960f, which equals 0.6666667f, so it returns "iPhone".
			// Any size not in the table returns "unknown".
			float ratio = (float)Screen.width / Screen.height;
			float inverseRatio = (float)Screen.height / Screen.width;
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
			return "Editor";
		}

		public override string GetChannelName()
		{
			return "TOUTIAO";
		}

		public override string GetCompassBIStyleDeviceType()
		{
			return "Editor";
		}

		public override string GetDeviceOSFullname()
		{
			return "Editor";
		}

        protected override void AddLocalNotification(string notifiText, float waitSecond, bool clearAllNotifi = false, string soundFileName = "notifi.mp3")
		{
			string text = string.Format("{0}|{1}|{2}|{3}", new object[]
			{
				notifiText,
				waitSecond,
				clearAllNotifi ? "1" : "0",
				soundFileName
			});
            Debug.Log("AddLocalNotification:" + text);
		}

        public override bool IsGetFreeRewardVideoReady(bool removeGetFreeByAdsRemoved = true, string getFreeLockKey = "")
		{
			if (removeGetFreeByAdsRemoved && IsBannerRemoved())
			{
				return false;
			}
			// The value flips only when more than 5 seconds have passed since the last flip. The
			// timer starts at 0, so calls in the first 5 seconds of runtime return false. A call
			// at 6 seconds returns true, and it stays true until a call after 11 seconds flips it
			// back.
			bool canFlip = Time.realtimeSinceStartup - this.s_testGetFreeLastTime > 5f;
			if (canFlip && !this.s_testGetFreeIsReady)
			{
				this.s_testGetFreeIsReady = true;
				this.s_testGetFreeLastTime = Time.realtimeSinceStartup;
			}
			else if (canFlip && this.s_testGetFreeIsReady)
			{
				this.s_testGetFreeIsReady = false;
				this.s_testGetFreeLastTime = Time.realtimeSinceStartup;
			}
			return this.s_testGetFreeIsReady;
		}

        public override void PlayGetFreeRewardVideo(string getFreeLockKey, bool removeThisGetFreeUnlocked = true)
		{
			s_lastWatchGetFreeLockKey = getFreeLockKey;
			if (removeThisGetFreeUnlocked)
			{
				SetGetFreeUnlocked(getFreeLockKey, false);
			}
		}

		/// <summary>
		/// This field holds the simulated readiness state that IsGetFreeRewardVideoReady returns.
		/// </summary>
		private bool s_testGetFreeIsReady;

		/// <summary>
		/// This is the realtimeSinceStartup value at the last simulated flip.
		/// </summary>
		private float s_testGetFreeLastTime;

		public override void OpenHuaWeiGiftCode()
		{
            // The reply is a random number from 1 to 99, the first separator entry twice, and then
            // 109, passed to Native_Callback as if the native side had sent it.
            Native_Callback(string.Concat(new object[]
			{
				UnityEngine.Random.Range(1, 100),
				ACTION_MESSAGE_SEPARATOR[0],
				ACTION_MESSAGE_SEPARATOR[0],
				109
            }));
		}
    }
}

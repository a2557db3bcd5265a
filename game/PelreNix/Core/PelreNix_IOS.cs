/*
 * Implements the PelreNix API for iOS. Native actions go through CallAction_Void and
 * CallAction_Retstr, but their bodies here send nothing, and CallAction_Retstr returns "unknown"
 * for every code. As a result, queries that compare the reply with "1" or "11" give their negative
 * result, and device queries pass "unknown" through. Start defers to the base class, and signature
 * checks always pass. Store and channel names are fixed, and banner sizes come from a local table
 * scaled by the display factor.
 */
namespace PelreNix.Core
{
	using TORVILOR;
	using System;
	using System.IO;
	using System.Text;
	using UnityEngine;

	public class PelreNix_IOS : PelreNix
	{
		public override void Start(string packageName, string signature, bool checkSignature = true)
        {
            // All start-up work is left to the base class. This class only adds the always-true
            // CheckAppSignature.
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
			// This uses the same action code 137 as the Android version, but CallAction_Void sends
			// nothing here.
			CallAction_Void(137, "");
		}

		public override string GetThisAppVerName()
		{
			// The version comes from Unity's Application.version rather than from a native query.
			return Application.version;
		}

		private static void ios_callaction_void(int actiontype, IntPtr param)
		{
		}

		private static void ios_callaction_void_callback(int actiontype, int callbackTag, IntPtr param)
		{
		}

		private static IntPtr ios_callaction_retstr(int actiontype, IntPtr param)
		{
			return IntPtr.Zero;
		}
        
		public override void CallAction_Void(int actiontype, string param = "")
		{
		}
        
		public override void CallAction_Void_Callback(int actiontype, int callbackTag, string param = "", Action<int, string> callbackDelegate = null)
		{
			// Only the latest delegate is kept, and a call without one leaves it pending; it is never
			// invoked here.
			if (callbackDelegate != null)
			{
				mCallbackDelegate = callbackDelegate;
			}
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
			CallAction_Void_Callback(11, callbackTag, iapId, callback);
		}

		public override void SyncHuaWeiStorePlist()
		{
		}

		public override void ShowMessageBox(string titleAndMessage)
        {
            CallAction_Void_Callback(7, -1, titleAndMessage, null);
        }

		public override void ShowMessageBoxYesNo(string titleAndMessage, int callbackTag, Action<int, string> callback)
		{
			CallAction_Void_Callback(3, callbackTag, titleAndMessage, callback);
		}

		public override void SaveTextureToSystemAlbum(Texture2D texture, string folderName = "")
		{
			// The texture is saved to a temporary path, and that path is passed with action 34.
			// Unlike Android, no album folder or action 17 is used.
			CallAction_Void(34, LBCaptureHelper.SaveTextureToTemporaryFolderPath(texture));
		}

		public override void SaveLastScreenshotToSystemAlbum(string folderName = "")
		{
			// A null or empty path means the screenshot was not saved, so no action is sent.
			string path = LBCaptureHelper.SaveLastScreenshot(false);
			if (string.IsNullOrEmpty(path))
			{
				return;
			}
			CallAction_Void(34, path);
		}

		public override void StartBanner()
		{
			// Unlike the other platforms, StartBanner here sends action 7010.
			CallAction_Void(7010, "");
		}
        
		public override void ShowBanner(string adsId, char adSize, int x, int y)
		{
			if (!mIsStarted)
			{
                Debug.LogError("WJUtils not started, quiting!");
				Application.Quit();
				return;
			}
			// Unlike the Android and editor versions, this does not set s_adIsVisible.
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
			float width = 0f;
			float height = 0f;
			// Codes '1' to '4' use the same size table as the editor, and any other code gives 0
			// by 0 before scaling.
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
			// Because CallAction_Retstr returns "unknown", this comparison is false here.
			return CallAction_Retstr(118, "") == "1";
		}

		public override void ShowInterstitialOnPlayButton()
		{
			if (!WJUtils.CanClick("playClick", 3f))
			{
				return;
			}
			if (!this.mIsShowChartboostOnPlayButtonPlayed && PlayerPrefs.GetInt("isFirstPlay", 1) != 1)
			{
				// The interstitial is skipped on the first play and then shown once per instance,
				// the same as on Android.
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
			// The three values are joined with commas, so a comma inside the title or message
			// would shift the fields read after it.
			StringBuilder stringBuilder = new StringBuilder(title);
            stringBuilder.Append(",").Append(msg).Append(",").Append(rateUrl);
			CallAction_Void(124, stringBuilder.ToString());
		}

		public override string GetDeviceType()
		{
			return CallAction_Retstr(33, "");
        }
        
		public override string GetPlatformStoreName()
		{
			return "iOS";
		}

		public override string GetChannelName()
		{
			return "APP_STORE";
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
			// CallAction_Retstr never returns an empty string here, so the fallback to action 112
			// is not taken and the result is "unknown".
			string uid = CallAction_Retstr(105, "");
			if (uid == "")
			{
				uid = CallAction_Retstr(112, "");
			}
			return uid;
		}

        public override bool HasIDFA()
		{
			// Any non-empty reply counts as having the ID, so "unknown" makes this true.
			return CallAction_Retstr(105, "") != "";
		}

		protected override void AddLocalNotification(string notifiText, float waitSecond, bool clearAllNotifi = false, string soundFileName = "notifi.mp3")
		{
			// The sound name is kept only if the file exists in the folder above
			// Application.dataPath, and otherwise it is sent as an empty string.
			soundFileName = (System.IO.File.Exists(Application.dataPath + "/../" + soundFileName) ? soundFileName : "");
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
			s_lastWatchGetFreeLockKey = getFreeLockKey;
			if (removeThisGetFreeUnlocked)
			{
				SetGetFreeUnlocked(getFreeLockKey, false);
			}
			CallAction_Void(51, getFreeLockKey);
		}

		public override void SetGDPRAdsConsent(bool consent)
		{
			// Consent is sent as "1" or "0" with action 132.
			CallAction_Void(132, consent ? "1" : "0");
		}

		public override GDPRConsentStatus GetGDPRAdsConsent()
		{
			string answer = CallAction_Retstr(138, "");
			// "00" or "01" means not initialized and "11" means consent. Anything else, including
			// "10" and "unknown", counts as no consent.
			if (answer.Equals("00") || answer.Equals("01"))
			{
				return GDPRConsentStatus.SDK_NOT_INITIALIZED;
			}
			if (!answer.Equals("11"))
			{
				return GDPRConsentStatus.NO_USER_CONSENT;
			}
			return GDPRConsentStatus.HAS_USER_CONSENT;
		}

		public override void PlayUIImpactFeedback(int type)
		{
			// The feedback type is sent as its decimal text with action 133.
			CallAction_Void(133, type.ToString());
		}
	}
}

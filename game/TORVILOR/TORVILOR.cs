namespace TORVILOR
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using PelreNix.Core;
    using UnityEngine;

    public enum ChartboostLocation
    {
        Startup
    }

    public enum GDPRConsentStatus
    {
        SDK_NOT_INITIALIZED,
        NO_USER_CONSENT,
        HAS_USER_CONSENT
    }

    public static class CryptUtils
    {
        /// <summary>
        /// The lowercase hex MD5 of the string's UTF-8 bytes.
        /// </summary>
        public static string Md5(string input)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in MD5.HashData(Encoding.UTF8.GetBytes(input)))
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    public static class LBUnityHelper
    {
        private static Dictionary<string, float> lastClicks = new Dictionary<string, float>();

        /// <summary>
        /// True, and remembered, when the key's last accepted click is at least interval real
        /// seconds ago.
        /// </summary>
        public static bool CanClick(string key, float interval)
        {
            float last;
            if (lastClicks.TryGetValue(key, out last) && Time.realtimeSinceStartup - last < interval)
            {
                return false;
            }
            lastClicks[key] = Time.realtimeSinceStartup;
            return true;
        }

        public static string GetSystemYMDHMS()
        {
            return DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        /// <summary>
        /// "w,h" to a Vector2; a part that is not a number counts as 0.
        /// </summary>
        public static Vector2 ParsePositionString(string s)
        {
            string[] parts = s.Split(',');
            float w;
            float h;
            float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out w);
            float.TryParse(parts.Length > 1 ? parts[1] : "", NumberStyles.Float, CultureInfo.InvariantCulture, out h);
            return new Vector2(w, h);
        }
    }

    public static class LBCaptureHelper
    {
        public static void SaveTextureToDisk(Texture2D texture, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllBytes(path, texture.EncodeToPNG());
        }

        public static string SaveTextureToTemporaryFolderPath(Texture2D texture)
        {
            string path = Path.Combine(Application.temporaryCachePath, LBUnityHelper.GetSystemYMDHMS() + ".png");
            SaveTextureToDisk(texture, path);
            return path;
        }

        /// <summary>
        /// Writes the screen as a PNG to path; false when it could not be written.
        /// </summary>
        public static bool SaveLastScreenshot(string path, bool flag)
        {
            try
            {
                SaveTextureToDisk(ScreenCapture.CaptureScreenshotAsTexture(), path);
                return true;
            }
            catch (IOException e)
            {
                Debug.LogError("SaveLastScreenshot: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes the screen as a PNG under the temporary folder; its path, or null when not written.
        /// </summary>
        public static string SaveLastScreenshot(bool flag)
        {
            string path = Path.Combine(Application.temporaryCachePath, LBUnityHelper.GetSystemYMDHMS() + ".png");
            return SaveLastScreenshot(path, flag) ? path : null;
        }
    }

    /// <summary>
    /// The SDK's entry: holds the bridge for Application.platform, made on first use on a
    /// GameObject named "WJUtils", and receives native replies sent to that object.
    /// </summary>
    public class WJUtils : MonoBehaviour
    {
        private static WJUtils s_self;
        private static PelreNix s_instance;

        public static PelreNix Instance
        {
            get
            {
                if (s_self == null)
                {
                    switch (Application.platform)
                    {
                        case RuntimePlatform.Android:
                            s_instance = new PelreNix_Android();
                            break;
                        case RuntimePlatform.IPhonePlayer:
                            s_instance = new PelreNix_IOS();
                            break;
                        case RuntimePlatform.WebGLPlayer:
                            s_instance = new PelreNix_H5();
                            break;
                        default:
                            s_instance = new PelreNix_Editor();
                            break;
                    }
                    s_self = new GameObject("WJUtils").AddComponent<WJUtils>();
                }
                return s_instance;
            }
        }

        public static string GetChannelName()
        {
            return Instance.GetChannelName();
        }

        public static bool CanClick(string key, float interval)
        {
            return LBUnityHelper.CanClick(key, interval);
        }

        void Native_Callback(string message)
        {
            Instance.Native_Callback(message);
        }
    }
}

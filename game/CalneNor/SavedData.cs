using UnityEngine;

namespace CalneNor
{
    /// <summary>
    /// The game's saved values, over PlayerPrefs. Every set is saved at once, so a restart finds it.
    /// </summary>
    public static class SavedData
    {
        public static int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }

        public static string GetString(string key)
        {
            return PlayerPrefs.GetString(key, "");
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }
    }
}

namespace CalneNor.Common
{
}

namespace CalneNor.UI
{
}

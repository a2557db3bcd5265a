using TORVILOR;
using UnityEngine;

/// <summary>
/// Ad queries for the game, all answered by the platform bridge.
/// </summary>
public static class Common
{
    /// <summary>
    /// The standard banner's ('1') real size in pixels.
    /// </summary>
    public static Vector2 GetAdsRealSize()
    {
        return WJUtils.Instance.GetBannerRealSize('1');
    }

    public static bool IsAdsRemoved()
    {
        return WJUtils.Instance.IsBannerRemoved();
    }

    public static bool IsAdsReallyVisible()
    {
        return WJUtils.Instance.s_adIsVisible;
    }
}

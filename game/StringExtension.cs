/*
 * Returns text with its first character lower-cased culture-invariantly, "Coins" becoming "coins";
 * text must be non-empty.
 */
using UnityEngine;

public static class StringExtension
{
    public static string FirstLetterLowercase(this string text)
    {
        return char.ToLowerInvariant(text[0]) + text.Substring(1);
    }
}

using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Enums
{
    static System.Random rng = new System.Random();

    /// <summary>
    /// Fisher-Yates shuffle in place: each pass swaps position n with a random index in 0..n, so
    /// every order is equally likely. Lists of 0 or 1 items stay unchanged.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    #region 금지어 관련
    static string banWordsPatten = string.Empty;

    /// <summary>
    /// Joins newline-separated words into one regex alternation, e.g. "a\nb" becomes "a|b"; each
    /// word is escaped, so it matches only itself.
    /// </summary>
    public static void LoadBanWords(string value)
    {
        string[] temp = value.Split('\n');
        for (int i = 0; i < temp.Length; i++)
        {
            banWordsPatten += Regex.Escape(temp[i].Trim()) + "|";
        }

        // Drops the trailing "|" so the pattern doesn't end in an empty alternative.
        banWordsPatten = banWordsPatten.Remove(banWordsPatten.Length - 1);
    }

    public static string BanText(string value)
    {
        return Regex.Replace(value, banWordsPatten, string.Empty);
    }
    #endregion
}

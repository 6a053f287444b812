/*
 * Static helpers for game scripts: moving an object to the end of its parent's children, writing
 * to the Unity log, and, in Convert, formatting chip amounts with Vietnamese separators, swapping
 * the word IP for the current currency name, and parsing dates.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

public class Utility
{
    /// <summary>
    /// Đưa object lên trên cùng
    /// </summary>
    public static void ChangeFrontInObject(GameObject obj)
    {
        // In Unity UI, the last sibling is drawn over the others under the same parent.
        obj.transform.SetAsLastSibling();
    }

    public static void ShowDebugLog(object message)
    {
        Debug.Log(message);
    }

    public static void ShowErrorLog(object message)
    {
        Debug.LogError(message);
    }

    public class Convert
    {
        /// <summary>
        /// Vietnamese formatting groups thousands with a dot and marks decimals with a comma.
        /// </summary>
        private static readonly CultureInfo vi = CultureInfo.GetCultureInfo("vi-VN");

        /// <summary>
        /// 10000 => "10.000"
        /// </summary>
        public static string Chip(double money)
        {
            return money.ToString("#,0", vi);
        }

        /// <summary>
        /// 10000 => "10K", 1500000 => "1,5M"
        /// </summary>
        public static string ChipToK(double money)
        {
            // The thresholds test the absolute value, so -1500000 gives "-1,5M".
            if (Math.Abs(money) >= 1000000)
            {
                return (money / 1000000).ToString("0.##", vi) + "M";
            }
            if (Math.Abs(money) >= 1000)
            {
                // At most two decimals are kept, so 999999 / 1000 = 999.999 rounds and prints
                // "1000K".
                return (money / 1000).ToString("0.##", vi) + "K";
            }
            return money.ToString("0.##", vi);
        }

        /// <summary>
        /// Đổi tên tiền IP trong câu sang tên tiền hiện tại
        /// </summary>
        public static string ChangeTextToCurrentMoney(string text)
        {
            // Word boundaries leave IP alone inside longer words such as VIP.
            return Regex.Replace(text, @"\bIP\b", Singleton<GameManager>.Instance.sys_info.currentNameIP);
        }

        public static DateTime StringToTime(string time, string culture)
        {
            // Throws if the culture name is unknown or the text does not parse as a date.
            return DateTime.Parse(time, CultureInfo.GetCultureInfo(culture));
        }
    }
}

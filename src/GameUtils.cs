/*
 * Small shared helpers: delayed callbacks run as coroutines on the AY_BaseGameApp instance,
 * calendar-day and time-to-midnight calculations in local time, and a base-32 codec over a fixed
 * 32-character alphabet for puzzle codes. The encoder and decoder rely on the same alphabet, so a
 * value encoded by one decodes back through the other.
 */
#region using directives

using System;
using System.Collections;

using UnityEngine;

using RalbeVex.Public;

#endregion

/// <summary>
/// Game utils.
/// </summary>
public class GameUtils
{

    #region public static methods

    public static void WaitForFramesDo(int frameCount = 1, Action fuc = null)
    {
        // The coroutine runs on the AY_BaseGameApp instance, so the callback fires only while that
        // object keeps running coroutines.
        AY_BaseGameApp.GetInstance().StartCoroutine(ToWaitForFramesDo(frameCount, fuc));
    }

    public static void WaitForSecondsDo(float seconds = 1.0f, Action fuc = null)
    {
        AY_BaseGameApp.GetInstance().StartCoroutine(ToWaitForSecondsDo(seconds, fuc));
    }

    private static IEnumerator ToWaitForSecondsDo(float seconds, Action fuc)
    {
        yield return new WaitForSeconds(seconds);
        if (fuc != null)
        {
            fuc();
        }
    }

    private static IEnumerator ToWaitForFramesDo(int frameCount, Action fuc)
    {
        // A frameCount of 2 yields two frames before the callback. A count of 0 or less yields
        // nothing, so the callback runs inside StartCoroutine before WaitForFramesDo returns.
        while (frameCount-- > 0)
        {
            yield return null;
        }
        if (fuc != null)
        {
            fuc();
        }
    }

    public static int DateDiff(DateTime dateStart, DateTime dateEnd)

    {
        // Formatting with ToShortDateString and parsing back drops the time of day, using the
        // current culture's format both ways. For example, 23:00 on one day to 01:00 on the next
        // counts as 1 day.
        var date1 = Convert.ToDateTime(dateStart.ToShortDateString());// 去掉日期中的时间部分

        DateTime date2 = Convert.ToDateTime(dateEnd.ToShortDateString());

        int iDays = date2.Subtract(date1).Days;// 计算天数

        return iDays;
    }

    public static float DailySurplusTime()
    {
        DateTime dt0 = DateTime.Now;
        DateTime dt1 = dt0.Date;
        DateTime dt2 = dt1.AddDays(1);

        // Seconds left until the next local midnight: at 18:00 this returns 21600.
        return (float)(dt2 - dt0).TotalSeconds;
    }

    #region Code明码转换为数值

    /// <summary>
    /// Holds 32 distinct characters, and each character's index is its digit value.
    /// </summary>
    private const string createPuzzleBase32Code = "6B4ALXQ8CJYSNPTEUD73GMK9F5RWHZIV";

    //10进制转32进制
    public static string Base10To32(int n)
    {
        //n除以32 余数为a1  n=n/32
        //n除以32 余数为a2  n=n/32
        //...n除以32 余数为an  n=n/32
        //当n=0 结束...最后余数则为32进制 An An-1 ... a1
        if (n <= 0)
        {
            // Zero and negative inputs both encode to the single character at index 0.
            return createPuzzleBase32Code[0].ToString();
        }
        string result = string.Empty;
        int resnum = 0;
        while (n > 0)
        {
            resnum = n % 32;
            // Digits come out least significant first, so each one is prepended. For example, 33 =
            // 1*32 + 1 gives the index-1 character twice.
            result = createPuzzleBase32Code[resnum] + result;
            n = n / 32;
        }
        return result;
    }

    //32进制转10进制
    public static int Base32To10(string n)
    {
        int result = 0;
        // Walks from the rightmost character with place values j = 1, 32, 1024 and so on, so two
        // index-1 characters decode back to 33. A seventh character can push the sum past int
        // range, where it wraps under default unchecked arithmetic.
        for (int i = n.Length - 1, j = 1; i >= 0; i--, j *= 32)
        {
            int num = createPuzzleBase32Code.IndexOf(n[i]); //求出An使他变成整数形式
            // An index-0 character adds nothing. A character outside the alphabet, including any
            // lower-case letter, returns -1, and an empty string returns 0.
            if (num > 0)
            {
                result += num * j; //每次*32
            }
            else if ( num < 0 )
            {
                return -1;
            }
        }
        return result;
    }

    #endregion
    
    #endregion
}

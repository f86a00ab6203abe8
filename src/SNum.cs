/*
 * Stores an integer as decimal text and does arithmetic and comparisons by parsing that text with
 * int.Parse on every call. Each arithmetic operator returns a new SNum holding the re-formatted
 * result, so operands are never modified. The right-hand side can be another SNum, an int, a
 * numeric string or a float. Float results are truncated toward zero. Only the SNum-to-SNum
 * equality checks for null before parsing.
 */
using SYVORIX.UIFrame;
/// <summary>
/// 新算数类
/// </summary>
public class SNum
{
    /// <summary>
    /// Holds the value as text and is null after the parameterless constructor. GetInt and every
    /// operator parse it, so it must hold an int-formatted string by then.
    /// </summary>
    public string num;

    public SNum()
    {
    }

    public SNum(string num)
    {
        this.num = num;
    }
    public SNum(int num)
    {
        this.num = num.ToString();
    }

    /// 获取数值
    public string GetValue()
    {
        return num;
    }

    /// <summary>
    /// Copies num2's string reference, so num2 must not be null. Because strings are immutable,
    /// later reassigning num2.num does not change this instance.
    /// </summary>
    public void SetValue(SNum num2)
    {
        num = num2.num;
    }

    /// <summary>
    /// int.Parse throws on null, non-numeric or out-of-range text, and every comparison below goes
    /// through here.
    /// </summary>
    public int GetInt()
    {
        return int.Parse(num);
    }

    /// 重写运算符，实现转换
    public static SNum operator +(SNum num1, SNum num2)
    {
        return new SNum((int.Parse(num1.num) + int.Parse(num2.num)).ToString());
    }

    public static SNum operator +(SNum num1, int num2)
    {
        return new SNum((int.Parse(num1.num) + (num2)).ToString());
    }

    public static SNum operator +(SNum num1, string  num2)
    {
        return new SNum((int.Parse(num1.num) + int.Parse(num2)).ToString());
    }

    public static SNum operator -(SNum num1, SNum num2)
    {
        return new SNum((int.Parse(num1.num) - int.Parse(num2.num)).ToString());
    }

    public static SNum operator -(SNum num1, string num2)
    {
        return new SNum((int.Parse(num1.num) - int.Parse(num2)).ToString());
    }

    public static SNum operator -(SNum num1, int num2)
    {
        return new SNum((int.Parse(num1.num) - (num2)).ToString());
    }

    public static SNum operator *(SNum num1, int num2)
    {
        return new SNum((int.Parse(num1.num) * (num2)).ToString());
    }

    public static SNum operator *(SNum num1, float num2)
    {
        // Multiplies in float and then truncates: "7" * 1.5f gives 10.5, which is stored as "10".
        return new SNum(((int)(int.Parse(num1.num) * (num2))).ToString());
    }

    public static SNum operator /(SNum num1, int num2)
    {
        // Integer division truncates toward zero: "7" / 2 gives "3" and "-7" / 2 gives "-3". A
        // zero divisor throws.
        return new SNum((int.Parse(num1.num) / (num2)).ToString());
    }

    public static SNum operator /(SNum num1, float num2)
    {
        return new SNum(((int)(int.Parse(num1.num) / (num2))).ToString());
    }

    public static bool operator >=(SNum num1, SNum num2)
    {
        return num1.GetInt() >= num2.GetInt();
    }

    public static bool operator >=(SNum num1, int num2)
    {
        return num1.GetInt() >= num2;
    }

    public static bool operator <=(SNum num1, SNum num2)
    {
        return num1.GetInt() <= num2.GetInt();
    }

    public static bool operator <=(SNum num1, int num2)
    {
        return num1.GetInt() <= num2;
    }

    public static bool operator ==(SNum num1, SNum num2)
    {
        // The casts to object compare references, so this operator does not call itself. Two nulls
        // are equal and one null is unequal. Otherwise the parsed values are compared, so "05"
        // equals "5".
        if ((object)num1 == null || (object)num2 == null)
            return (object)num1 == (object)num2;
        return num1.GetInt() == num2.GetInt();
    }

    public static bool operator ==(SNum num1, int num2)
    {
        // Unlike the SNum overload, this one dereferences num1 without a null check.
        return num1.GetInt() == num2;
    }

    public static bool operator !=(SNum num1, SNum num2)
    {
        // Routes through the SNum equality above, so it inherits that null handling.
        return !(num1 == num2);
    }

    public static bool operator !=(SNum num1, int num2)
    {
        return num1.GetInt() != num2;
    }

    public static bool operator >(SNum num1, SNum num2)
    {
        return num1.GetInt() > num2.GetInt();
    }

    public static bool operator >(SNum num1, int num2)
    {
        return num1.GetInt() > num2;
    }

    public static bool operator <(SNum num1, SNum num2)
    {
        return num1.GetInt() < num2.GetInt();
    }

    public static bool operator <(SNum num1, int num2)
    {
        return num1.GetInt() < num2;
    }
}

/*
 * A mutable integer pair used as a grid coordinate. The operators return new instances, and ==
 * compares X and Y, with two nulls equal and a null never equal to a non-null. The one property
 * builds a fresh (1,1) on every read, so changing one instance affects no other.
 */
using System;

[Serializable]
public class IntVector2
{
    public int X;
    public int Y;

    public IntVector2(int x, int y)
    {
        X = x;
        Y = y;
    }

    public static IntVector2 one
    {
        get { return new IntVector2(1, 1); }
    }

    public static IntVector2 operator +(IntVector2 a, IntVector2 b)
    {
        return new IntVector2(a.X + b.X, a.Y + b.Y);
    }

    public static IntVector2 operator -(IntVector2 a, IntVector2 b)
    {
        return new IntVector2(a.X - b.X, a.Y - b.Y);
    }

    public static bool operator ==(IntVector2 a, IntVector2 b)
    {
        if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
        {
            return ReferenceEquals(a, b);
        }
        return a.X == b.X && a.Y == b.Y;
    }

    public static bool operator !=(IntVector2 a, IntVector2 b)
    {
        return !(a == b);
    }

    public override string ToString()
    {
        return string.Format("({0},{1})", X, Y);
    }
}

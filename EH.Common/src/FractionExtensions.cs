/*
 * Reduces int and long fractions to lowest terms using Euclid's greatest common divisor, and moves
 * any minus sign onto the numerator.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub;

public static class FractionExtensions
{
    /// <summary>
    /// Works on absolute values and swaps so that m is the larger one. Example GCD(12, -18): m=18,
    /// n=12, then m=12, n=6, then m=6, n=0, giving 6. GCD(0, 5) gives 5.
    /// </summary>
    static int GCD(int mm, int nn)
    {
        int m, n, r;
        m = Math.Abs(mm);
        n = Math.Abs(nn);
        if (m < n)
        {
            r = m;
            m = n;
            n = r;
        }
        while (n != 0)
        {
            r = m;
            m = n;
            n = r % n;
        }
        return m;
    }
    static long GCD(long mm, long nn)
    {
        long m, n, r;
        m = Math.Abs(mm);
        n = Math.Abs(nn);
        if (m < n)
        {
            r = m;
            m = n;
            n = r;
        }
        while (n != 0)
        {
            r = m;
            m = n;
            n = r % n;
        }
        return m;
    }
    public static Fraction Reduce(this Fraction fr)
    {
        var g = GCD(fr.numerator, fr.denominator);
        Fraction result = new()
        {
            numerator = fr.numerator / g,
            denominator = fr.denominator / g
        };
        // Example 6/-8: g=2 gives 3/-4, and the sign flip gives -3/4. Likewise 0/5 becomes 0/1.
        if (result.denominator < 0)
        {
            result.numerator = -result.numerator;
            result.denominator = -result.denominator;
        }
        return result;
    }
    public static LongFraction Reduce(this LongFraction fr)
    {
        var g = GCD(fr.numerator, fr.denominator);
        LongFraction result = new()
        {
            numerator = fr.numerator / g,
            denominator = fr.denominator / g
        };
        if (result.denominator < 0L)
        {
            result.numerator = -result.numerator;
            result.denominator = -result.denominator;
        }
        return result;
    }
}

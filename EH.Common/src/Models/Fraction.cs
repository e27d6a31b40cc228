/*
 * Holds exact ratios as a numerator and denominator pair, in a signed int form and an unsigned
 * uint form, each able to compare field by field and copy itself.
 */
namespace CYLAREX.EDIUS.Hub.Models;

public class Fraction : IDeepEquatable<Fraction>, IDeepCloneable<Fraction>
{
    public Fraction() { }

    public Fraction(int numerator, int denominator)
    {
        this.numerator = numerator;
        this.denominator = denominator;
    }

    public int numerator { get; set; }
    public int denominator { get; set; }

    /// <summary>
    /// Compares the stored fields without reducing them, so 1/2 and 2/4 are unequal.
    /// </summary>
    public bool DeepEquals(Fraction? v)
    {
        return numerator == v.numerator && denominator == v.denominator;
    }

    public Fraction DeepClone()
    {
        return new(numerator, denominator);
    }
}

public class UFraction : IDeepEquatable<UFraction>, IDeepCloneable<UFraction>
{
    public UFraction() { }

    public UFraction(uint numerator, uint denominator)
    {
        this.numerator = numerator;
        this.denominator = denominator;
    }
    public uint numerator { get; set; }
    public uint denominator { get; set; }

    /// <summary>
    /// Same field-by-field rule as Fraction: 30000/1001 equals only 30000/1001.
    /// </summary>
    public bool DeepEquals(UFraction? v)
    {
        return numerator == v.numerator && denominator == v.denominator;
    }

    public UFraction DeepClone()
    {
        return new(numerator, denominator);
    }
}

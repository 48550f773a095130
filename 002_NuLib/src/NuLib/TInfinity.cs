/*
 * Represents a value that may be +∞, -∞ or a finite fraction, and extends arithmetic, comparison,
 * powers and elementary functions to cover the infinite cases. The inf field picks the kind. The
 * num and den fields hold the fraction only when inf is val, and stay null for the two infinities
 * built from an InfType. Most operations settle the infinite cases first by limit rules and return
 * a TNumber. Finite values are handed to TDrob or to a TNumber wrapper. Combinations with no
 * defined limit throw SSException with Error.InfinityError. The static multiZero flag is shared by
 * every instance and decides whether an infinity times zero throws or gives 0.
 */
using System;
using System.Text;
using torronex;

namespace NuLib
{
    public class TInfinity
    {
        /// <summary>
        /// Numerator of the finite value. It is read only on paths where inf is val, because the
        /// infinity constructor leaves it null.
        /// </summary>
        public TDouble num;
        /// <summary>
        /// Denominator of the finite value, paired with num. The sign tests in Multiply and Divide
        /// look at num alone.
        /// </summary>
        public TDouble den;
        /// <summary>
        /// Kind of value: inf for +∞, _inf for -∞, and val for a finite fraction held in num/den.
        /// </summary>
        public InfType inf;
        /// <summary>
        /// Process-wide switch read by Multiply. When false, ±∞ times a zero num falls through to
        /// InfinityError; when true, that product returns 0.
        /// </summary>
        public static bool multiZero = false;

        /// <summary>
        /// Leaves num and den null. The finite paths read both, so this constructor fits the two
        /// infinite kinds.
        /// </summary>
        public TInfinity(InfType inf)
        {
            this.num = null;
            this.den = null;
            this.inf = inf;
        }

        /// <summary>
        /// Stores a double as the fraction D/1. For example, 2.5 becomes num 2.5 and den 1.
        /// </summary>
        public TInfinity(double D)
        {
            num = (TDouble)D;
            den = new TDouble(1.0);
            inf = InfType.val;
        }

        /// <summary>
        /// Chains to the double constructor with the TDouble's D, so the result is again value/1.
        /// </summary>
        public TInfinity(TDouble value)
            : this(value.D)
        {

        }

        /// <summary>
        /// Takes the fraction's numerator and denominator as given, with no reduction step here.
        /// </summary>
        public TInfinity(TDrob D)
        {
            num = D.num;
            den = D.den;
            inf = InfType.val;
        }

        /// <summary>
        /// Copies the kind and the two references. The num and den objects are shared with the
        /// source, not duplicated.
        /// </summary>
        public TInfinity(TInfinity D)
        {
            num = D.num;
            den = D.den;
            inf = D.inf;
        }

        /// <summary>
        /// Equals and GetHashCode keep object's reference-based behavior. Value comparison is done
        /// by the == operator further down.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// value must wrap a TDouble, TDrob or TInfinity, which the implicit TNumber conversion
        /// turns into the exponent; any other payload reaches the final throw. For a +∞ base, a +∞
        /// exponent gives +∞, -∞ gives 0, a positive finite exponent gives +∞ and a negative one
        /// gives 0. A zero exponent has no branch, so ∞^0 throws.
        /// </summary>
        public TNumber Power(TNumber value)
        {
            if (value.obj is TInfinity || value.obj is TDouble || value.obj is TDrob)
            {
                TInfinity exponent = (TInfinity)value;
                if (inf == InfType.inf)
                {
                    if (exponent.inf == InfType.inf)
                    {
                        return new TNumber(InfType.inf);
                    }
                    if (exponent.inf == InfType._inf)
                    {
                        return new TNumber((TDouble)0.0);
                    }
                    if (exponent.inf == InfType.val)
                    {
                        if (exponent.num.D > 0)
                        {
                            return new TNumber(InfType.inf);
                        }
                        if (exponent.num.D < 0)
                        {
                            return new TNumber(new TDouble(0.0));
                        }
                    }
                }
                else if (inf == InfType._inf)
                {
                    if (exponent.inf == InfType.inf)
                    {
                        return new TNumber(InfType.inf);
                    }
                    if (exponent.inf == InfType._inf)
                    {
                        return new TNumber((TDouble)0.0);
                    }
                    if (exponent.inf == InfType.val)
                    {
                        // (-∞)^0 is taken as 1 here, while the +∞ base has no zero case and
                        // throws.
                        if (exponent.num.D == 0)
                        {
                            return (TNumber)1;
                        }
                        // An even whole exponent gives +∞, any other positive one -∞.
                        if (exponent.num.D > 0)
                        {
                            // Example: exponent 4/1 gives 4 % 2 == 0 and so +∞, while 3/1 gives 1
                            // and so -∞. A negative exponent skips this test and returns 0 on the
                            // next line.
                            return new TNumber((exponent.num.D / exponent.den.D) % 2 == 0 ? InfType.inf : InfType._inf);
                        }
                        return new TNumber((TDouble)0.0);
                    }
                }
                else if (inf == InfType.val)
                {
                    if (exponent.inf == InfType.inf)
                    {
                        // A base x with |x| < 1 gives 0 and x > 1 gives +∞. 1^∞ is indeterminate
                        // and bases of -1 or below have no limit: both fall through to the
                        // InfinityError throw.
                        if (Math.Abs(num.D) < Math.Abs(den.D))
                        {
                            return new TNumber((TDouble)0.0);
                        }
                        // Example: for 3/2 the magnitude test above fails, then 1.5 > 1 gives +∞.
                        // For -3/1 neither test holds, so the call throws.
                        if (num.D / den.D > 1)
                        {
                            return new TNumber(InfType.inf);
                        }
                    }
                    else if (exponent.inf == InfType._inf)
                    {
                        // 0 and bases between 0 and 1 give +∞, and |x| > 1 gives 0. 1, -1 and
                        // bases between -1 and 0 have no limit and fall through to the throw.
                        if (num.D == 0 || (num.D / den.D > 0 && num.D / den.D < 1))
                        {
                            return new TNumber(InfType.inf);
                        }
                        // Example: 3/1 and -3/1 both have |num| > |den| and give 0. A base of 1/2
                        // has already returned +∞ above.
                        if (Math.Abs(num.D) > Math.Abs(den.D))
                        {
                            return new TNumber((TDouble)0);
                        }
                    }
                    else if (exponent.inf == InfType.val)
                    {
                        // A finite base with a finite exponent is done by TNumber's Power on a
                        // TDrob pair, so the result type is whatever that returns.
                        return new TNumber(new TDrob(num, den)).Power(new TDrob(exponent.num, exponent.den));
                    }
                }
            }
            throw new SSException(Error.InfinityError);
        }

        #region Matrix Functions

        /// <summary>
        /// The infinities give -1 or +1. A finite value is wrapped in a TNumber whose own Sign does
        /// the work. The other functions in this class use the same wrap-and-delegate step for
        /// finite values.
        /// </summary>
        public TNumber Sign()
        {
            if (inf == InfType._inf)
            {
                return (TNumber)new TDouble(-1.0);
            }
            if (inf == InfType.inf)
            {
                return (TNumber)new TDouble(1.0);
            }
            TNumber result = new TNumber(this);
            return result.Sign();
        }

        /// <summary>
        /// -∞ has no factorial limit and throws, while +∞ stays +∞.
        /// </summary>
        public TNumber Factorial()
        {
            if (inf == InfType._inf)
            {
                throw new SSException(Error.InfinityError);
            }
            else if (inf == InfType.inf)
            {
                return (TNumber)InfType.inf;
            }
            TNumber result = new TNumber(this);
            return result.Factorial();
        }

        #endregion

        #region Trig Functions

        /// <summary>
        /// Sine oscillates without a limit at either infinity, so both infinities throw. Cos, Tan
        /// and Cot below follow the same rule.
        /// </summary>
        public TNumber Sin()
        {
            if (inf == InfType.inf || inf == InfType._inf)
            {
                throw new SSException(Error.InfinityError);
            }
            TNumber result = new TNumber(this);
            return result.Sin();
        }

        public TNumber Cos()
        {
            if (inf == InfType.inf || inf == InfType._inf)
            {
                throw new SSException(Error.InfinityError);
            }
            TNumber result = new TNumber(this);
            return result.Cos();
        }

        public TNumber Tan()
        {
            if (inf == InfType.inf || inf == InfType._inf)
            {
                throw new SSException(Error.InfinityError);
            }
            TNumber result = new TNumber(this);
            return result.Tan();
        }

        public TNumber Cot()
        {
            if (inf == InfType.inf || inf == InfType._inf)
            {
                throw new SSException(Error.InfinityError);
            }
            TNumber result = new TNumber(this);
            return result.Cot();
        }

        /// <summary>
        /// Hyperbolic sine keeps the sign of the infinity.
        /// </summary>
        public TNumber SinH()
        {
            if (inf == InfType._inf)
            {
                return (TNumber)InfType._inf;
            }
            else if (inf == InfType.inf)
            {
                return (TNumber)InfType.inf;
            }
            TNumber result = new TNumber(this);
            return result.SinH();
        }

        /// <summary>
        /// Hyperbolic cosine is even, so both infinities give +∞.
        /// </summary>
        public TNumber CosH()
        {
            if (inf == InfType._inf)
            {
                return (TNumber)InfType.inf;
            }
            else if (inf == InfType.inf)
            {
                return (TNumber)InfType.inf;
            }
            TNumber result = new TNumber(this);
            return result.CosH();
        }

        /// <summary>
        /// Hyperbolic tangent tends to -1 at -∞ and to +1 at +∞.
        /// </summary>
        public TNumber TanH()
        {
            if (inf == InfType._inf)
            {
                return (TNumber)new TDouble(-1.0);
            }
            else if (inf == InfType.inf)
            {
                return (TNumber)new TDouble(1.0);
            }
            TNumber result = new TNumber(this);
            return result.TanH();
        }

        /// <summary>
        /// Hyperbolic cotangent has the same limits as TanH at the ends: -1 at -∞ and +1 at +∞.
        /// </summary>
        public TNumber CotH()
        {
            if (inf == InfType._inf)
            {
                return (TNumber)new TDouble(-1.0);
            }
            else if (inf == InfType.inf)
            {
                return (TNumber)new TDouble(1.0);
            }
            TNumber result = new TNumber(this);
            return result.CotH();
        }

        /// <summary>
        /// Arctangent tends to -π/2 at -∞ and to π/2 at +∞.
        /// </summary>
        public TNumber ATan()
        {
            if (inf == InfType._inf)
            {
                return (TNumber)new TDouble(-Math.PI / 2);
            }
            else if (inf == InfType.inf)
            {
                return (TNumber)new TDouble(Math.PI / 2);
            }
            TNumber result = new TNumber(this);
            return result.ATan();
        }

        /// <summary>
        /// Uses the (0, π) range for arccotangent, so -∞ maps to π and +∞ maps to 0.
        /// </summary>
        public TNumber ACot()
        {
            if (inf == InfType._inf)
            {
                return (TNumber)new TDouble(Math.PI);
            }
            else if (inf == InfType.inf)
            {
                return (TNumber)new TDouble(0);
            }
            TNumber result = new TNumber(this);
            return result.ACot();
        }

        #endregion

        #region Logarifm Functions

        /// <summary>
        /// ln(-∞) follows ln(-x) = ln x + iπ, which gives a complex value with real part +∞ and
        /// imaginary part π. ln(+∞) stays +∞.
        /// </summary>
        public TNumber Ln()
        {
            if (inf == InfType._inf)
            {
                return (TNumber)new TComplex(new TInfinity(InfType.inf), new TInfinity(Math.PI));
            }
            if (inf == InfType.inf)
            {
                return (TNumber)InfType.inf;
            }
            TNumber result = new TNumber(this);
            return result.Ln();
        }

        /// <summary>
        /// Change of base: ln of this divided by ln of Base. The division is a TNumber division, so
        /// an infinite or complex Ln on either side passes through TNumber's rules.
        /// </summary>
        public TNumber Log(TInfinity Base)
        {
            return this.Ln()/Base.Ln();
        }

        #endregion

        #region TInfinity->Double

        public double ToDouble(bool control)
        {
            TDrob res = new TDrob(num, den);
            return res.ToDouble(control);
        }

        /// <summary>
        /// Only finite values convert. Either infinity throws OutDiaposonException rather than
        /// mapping to double infinity.
        /// </summary>
        public double ToDouble()
        {
            if (inf == InfType.val)
            {
                TDrob res = new TDrob(num, den);
                return res.ToDouble();
            }
            throw new SSException(Error.OutDiaposonException);
        }

        #endregion

        #region TInfinity->EquImage

        /// <summary>
        /// Builds the equation image by parsing the ToString text, so the infinities appear as the
        /// ∞ symbols.
        /// </summary>
        public EquImage[] ToEI()
        {
            return new String2ArrayOfEquImage().Convert(ToString());
        }

        #endregion

        /// <summary>
        /// Finite values print through TDrob; infinities print as ∞ or -∞.
        /// </summary>
        public override string ToString()
        {
            if (inf == InfType._inf)
            {
                return "-∞";
            }
            else if (inf == InfType.inf)
            {
                return "∞";
            }
            return new TDrob(num, den).ToString(); ;
        }

        #region Implicit Converter
        /// <summary>
        /// These conversions let doubles, TDouble and TDrob be used wherever a TInfinity operand is
        /// expected, as in the operators below.
        /// </summary>
        public static implicit operator TInfinity(double value)
        {
            return new TInfinity(value);
        }

        public static implicit operator TInfinity(TDouble value)
        {
            return new TInfinity(value);
        }

        public static implicit operator TInfinity(TDrob value)
        {
            return new TInfinity(value);
        }

        /// <summary>
        /// Unwraps a TNumber that holds a TDouble, TDrob or TInfinity; any other payload throws
        /// UnknownDataType. Power depends on this conversion to read its exponent.
        /// </summary>
        public static implicit operator TInfinity(TNumber value)
        {
            if (value.obj is TDouble)
            {
                return (TInfinity)(TDouble)value.obj;
            }
            if (value.obj is TDrob)
            {
                return (TInfinity)(TDrob)value.obj;
            }
            if (value.obj is TInfinity)
            {
                return (TInfinity)value.obj;
            }
            throw new SSException(Error.UnknownDataType);
        }

        #endregion
        #region Arithmetic Functions

        /// <summary>
        /// ∞ + (-∞) and -∞ + ∞ have empty branches and fall through to the throw. Any other sum
        /// that involves an infinity returns that infinity. Two finite values are added as TDrob.
        /// </summary>
        static TNumber Add(TInfinity c1, TInfinity c2)
        {
            if (c1.inf == InfType.inf)
            {
                if (c2.inf == InfType.inf)
                {
                    return new TNumber(InfType.inf);
                }
                else if (c2.inf == InfType._inf)
                {
                }
                else if (c2.inf == InfType.val)
                {
                    return new TNumber(InfType.inf);
                }
            }
            else if (c1.inf == InfType._inf)
            {
                if (c2.inf == InfType.inf)
                {
                }
                else if (c2.inf == InfType._inf)
                {
                    return new TNumber(InfType._inf);
                }
                else if (c2.inf == InfType.val)
                {
                    return new TNumber(InfType._inf);
                }
            }
            else if (c1.inf == InfType.val)
            {
                if (c2.inf == InfType.inf)
                {
                    return new TNumber(InfType.inf);
                }
                else if (c2.inf == InfType._inf)
                {
                    return new TNumber(InfType._inf);
                }
                else if (c2.inf == InfType.val)
                {
                    return new TDrob(c1.num, c1.den) + new TDrob(c2.num, c2.den);
                }
            }
            throw new SSException(Error.InfinityError);
        }

        /// <summary>
        /// ∞ - ∞ and -∞ - (-∞) fall through to the throw. A finite value minus ∞ gives -∞, and a
        /// finite value minus -∞ gives +∞.
        /// </summary>
        static TNumber Subtract(TInfinity c1, TInfinity c2)
        {
            if (c1.inf == InfType.inf)
            {
                if (c2.inf == InfType.inf)
                {
                }
                else if (c2.inf == InfType._inf)
                {
                    return new TNumber(InfType.inf);
                }
                else if (c2.inf == InfType.val)
                {
                    return new TNumber(InfType.inf);
                }
            }
            else if (c1.inf == InfType._inf)
            {
                if (c2.inf == InfType.inf)
                {
                    return new TNumber(InfType._inf);
                }
                else if (c2.inf == InfType._inf)
                {
                }
                else if (c2.inf == InfType.val)
                {
                    return new TNumber(InfType._inf);
                }
            }
            else if (c1.inf == InfType.val)
            {
                if (c2.inf == InfType.inf)
                {
                    return new TNumber(InfType._inf);
                }
                else if (c2.inf == InfType._inf)
                {
                    return new TNumber(InfType.inf);
                }
                else if (c2.inf == InfType.val)
                {
                    return new TDrob(c1.num, c1.den) - new TDrob(c2.num, c2.den);
                }
            }
            throw new SSException(Error.InfinityError);
        }

        /// <summary>
        /// The sign of a product with an infinity follows the sign of the other factor's num.
        /// Example: ∞ times -2/1 gives -∞, and -∞ times -∞ gives +∞. A zero num returns 0 only when
        /// multiZero is set, and otherwise ends in the throw.
        /// </summary>
        static TNumber Multiply(TInfinity c1, TInfinity c2)
        {
            if (c1.inf == InfType.inf)
            {
                if (c2.inf == InfType.inf)
                {
                    return new TNumber(InfType.inf);
                }
                else if (c2.inf == InfType._inf)
                {
                    return new TNumber(InfType._inf);
                }
                else if (c2.inf == InfType.val)
                {
                    if (c2.num.D > 0)
                    {
                        return new TNumber(InfType.inf);
                    }
                    else if (c2.num.D < 0)
                    {
                        return new TNumber(InfType._inf);
                    }
                    else if (multiZero)
                    {
                        return (TNumber)0;
                    }
                }
            }
            else if (c1.inf == InfType._inf)
            {
                if (c2.inf == InfType.inf)
                {
                    return new TNumber(InfType._inf);
                }
                else if (c2.inf == InfType._inf)
                {
                    return new TNumber(InfType.inf);
                }
                else if (c2.inf == InfType.val)
                {
                    if (c2.num.D > 0)
                    {
                        return new TNumber(InfType._inf);
                    }
                    else if (c2.num.D < 0)
                    {
                        return new TNumber(InfType.inf);
                    }
                    else if (multiZero)
                    {
                        return (TNumber)0;
                    }
                }
            }
            else if (c1.inf == InfType.val)
            {
                if (c2.inf == InfType.inf)
                {
                    if (c1.num.D > 0)
                    {
                        return new TNumber(InfType.inf);
                    }
                    else if (c1.num.D < 0)
                    {
                        return new TNumber(InfType._inf);
                    }
                    else if (multiZero)
                    {
                        return (TNumber)0;
                    }
                }
                else if (c2.inf == InfType._inf)
                {
                    if (c1.num.D > 0)
                    {
                        return new TNumber(InfType._inf);
                    }
                    else if (c1.num.D < 0)
                    {
                        return new TNumber(InfType.inf);
                    }
                    else if (multiZero)
                    {
                        return (TNumber)0;
                    }
                }
                else if (c2.inf == InfType.val)
                {
                    return new TDrob(c1.num, c1.den) * new TDrob(c2.num, c2.den);
                }
            }
            throw new SSException(Error.InfinityError);
        }

        /// <summary>
        /// Two infinities divided by each other throw. An infinity over a finite value keeps its
        /// sign when num ≥ 0, zero included, and flips it when num &lt; 0. A finite value over
        /// either infinity gives 0.
        /// </summary>
        static TNumber Divide(TInfinity c1, TInfinity c2)
        {
            if (c1.inf == InfType.inf)
            {
                if (c2.inf == InfType.inf)
                {
                }
                else if (c2.inf == InfType._inf)
                {
                }
                else if (c2.inf == InfType.val)
                {
                    if (c2.num.D >= 0)
                    {
                        return new TNumber(InfType.inf);
                    }
                    if (c2.num.D < 0)
                    {
                        return new TNumber(InfType._inf);
                    }
                }
            }
            else if (c1.inf == InfType._inf)
            {
                if (c2.inf == InfType.inf)
                {
                }
                else if (c2.inf == InfType._inf)
                {
                }
                else if (c2.inf == InfType.val)
                {
                    if (c2.num.D >= 0)
                    {
                        return new TNumber(InfType._inf);
                    }
                    if (c2.num.D < 0)
                    {
                        return new TNumber(InfType.inf);
                    }
                }
            }
            else if (c1.inf == InfType.val)
            {
                if (c2.inf == InfType.inf)
                {
                    return new TNumber((TDouble)0.0);
                }
                else if (c2.inf == InfType._inf)
                {
                    return new TNumber((TDouble)0.0);
                }
                else if (c2.inf == InfType.val)
                {
                    return new TDrob(c1.num, c1.den) / new TDrob(c2.num, c2.den);
                }
            }
            throw new SSException(Error.InfinityError);
        }

        #endregion

        #region Compare Functions

        /// <summary>
        /// -∞ is greater than nothing. +∞ is greater than everything except +∞. Finite pairs
        /// compare as TDrob.
        /// </summary>
        static bool Greater(TInfinity c1, TInfinity c2)
        {
            if (c1.inf == InfType.inf)
            {
                if (c2.inf == InfType.inf)
                {
                    return false;
                }
                else if (c2.inf == InfType._inf)
                {
                    return true;
                }
                else if (c2.inf == InfType.val)
                {
                    return true;
                }
            }
            else if (c1.inf == InfType._inf)
            {
                return false;
            }
            else if (c1.inf == InfType.val)
            {
                if (c2.inf == InfType.inf)
                {
                    return false;
                }
                else if (c2.inf == InfType._inf)
                {
                    return true;
                }
                else if (c2.inf == InfType.val)
                {
                    return new TDrob(c1.num, c1.den) > new TDrob(c2.num, c2.den); ;
                }
            }
            throw new SSException(Error.InfinityError);
        }

        /// <summary>
        /// Mirror of Greater: +∞ is less than nothing, -∞ is less than everything except -∞, and
        /// finite pairs compare as TDrob.
        /// </summary>
        static bool Less(TInfinity c1, TInfinity c2)
        {
            if (c1.inf == InfType.inf)
            {
                return false;
            }
            else if (c1.inf == InfType._inf)
            {
                if (c2.inf == InfType.inf)
                {
                    return true;
                }
                else if (c2.inf == InfType._inf)
                {
                    return false;
                }
                else if (c2.inf == InfType.val)
                {
                    return true;
                }
            }
            else if (c1.inf == InfType.val)
            {
                if (c2.inf == InfType.inf)
                {
                    return true;
                }
                else if (c2.inf == InfType._inf)
                {
                    return false;
                }
                else if (c2.inf == InfType.val)
                {
                    return new TDrob(c1.num, c1.den) < new TDrob(c2.num, c2.den);
                }
            }
            throw new SSException(Error.InfinityError);
        }

        /// <summary>
        /// The kinds must match, and for finite values num and den too, compared with TDouble's ==.
        /// Two infinities of the same kind are equal.
        /// </summary>
        static bool IsEqual(TInfinity c1, TInfinity c2)
        {
            if (c1.inf == c2.inf && (c1.inf != InfType.val || (c1.num == c2.num && c1.den == c2.den)))
            {
                return true;
            }
            return false;
        }

        static bool IsNotEqual(TInfinity c1, TInfinity c2)
        {
            return !IsEqual(c1, c2);
        }

        #endregion

        #region Operators

        /// <summary>
        /// Each operator routes to its static helper, so the case tables above apply unchanged to
        /// +, -, *, /, the comparisons and equality.
        /// </summary>
        public static TNumber operator +(TInfinity c1, TInfinity c2)
        {
            return Add(c1, c2);
        }

        public static TNumber operator -(TInfinity c1, TInfinity c2)
        {
            return Subtract(c1, c2);
        }

        public static TNumber operator *(TInfinity c1, TInfinity c2)
        {
            return Multiply(c1, c2);
        }

        public static TNumber operator /(TInfinity c1, TInfinity c2)
        {
            return Divide(c1, c2);
        }

        public static bool operator >(TInfinity c1, TInfinity c2)
        {
            return Greater(c1, c2);
        }

        public static bool operator <(TInfinity c1, TInfinity c2)
        {
            return Less(c1, c2);
        }

        public static bool operator ==(TInfinity c1, TInfinity c2)
        {
            return IsEqual(c1, c2);
        }

        public static bool operator !=(TInfinity c1, TInfinity c2)
        {
            return IsNotEqual(c1, c2);
        }

        #endregion
    }
}

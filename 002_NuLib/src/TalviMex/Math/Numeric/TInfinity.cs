/*
 * Represents an extended real number that is either a finite fraction or positive or negative
 * infinity, together with units, and defines its arithmetic, comparisons and elementary functions.
 * Arithmetic entry points (Com, Sub, Mul, Div, Pow) convert the other operand to TInfinity where
 * it is a real number and pass it to the static operators. For wider types they promote to
 * TComplex, TMatrix or TSystem instead. Each operator first branches on the two InfType tags,
 * handles the limit cases directly, and hands finite pairs to TFraction arithmetic. Cases with no
 * defined limit throw EvaluationException with INDEFINITE_RESULT. The static multiZero flag is
 * shared by every instance and changes how zero times infinity is treated.
 */
using System;
using TalviMex.Manager;
using TalviMex.Math.Symbolic;

namespace TalviMex.Math.Numeric
{
	/// <summary>
	/// Tags the kind of value: _inf is negative infinity, val is a finite number held in num/den,
	/// and inf is positive infinity, as ToString's output shows.
	/// </summary>
	public enum InfType
	{
		_inf=0,
		val=1,
		inf=2
	};

	
	public class TInfinity : BaseEntry
	{
		/// <summary>
		/// Numerator and denominator of the finite value; the InfType constructor leaves them null,
		/// so code reads them only after checking that inf is val.
		/// </summary>
		public TDouble num,den;
		public InfType inf;
		/// <summary>
		/// When true, zero times either infinity yields 0.0 instead of throwing INDEFINITE_RESULT;
		/// being static, setting it affects every evaluation in the process.
		/// </summary>
		public static bool multiZero = false;


		public TInfinity( InfType inf ) { this.num=null; this.den=null; this.inf=inf; }
		public TInfinity(double D) : this(new TFraction(D))	{	}
		/// <summary>
		/// Copies the fraction's numerator and denominator, while the units are wrapped in a new
		/// MItem built from the source units.
		/// </summary>
		public TInfinity(TFraction D) { this.num=D.num; this.den=D.den; this.inf=InfType.val; this.Units = new MItem(D.Units); }
		public TInfinity(TInfinity D) { this.num=D.num; this.den=D.den; this.inf=D.inf; this.Units=new MItem(D.Units); }

		public static implicit operator TInfinity( double value )
		{ return new TInfinity(value); }
		public static implicit operator TInfinity( TDouble value )
		{ return new TInfinity((TFraction)value); }
		public static implicit operator TInfinity( TFraction value )
		{ return new TInfinity(value); }
		/// <summary>
		/// Unwraps the number's inner object; only TDouble, TFraction and TInfinity are accepted,
		/// and any other kind such as a complex value throws WRONG_ARGUMENT.
		/// </summary>
		public static implicit operator TInfinity( TNumber value )
		{ if (value.obj is TDouble) return (TInfinity)((TDouble)value.obj);
		  if (value.obj is TFraction) return (TInfinity)((TFraction)value.obj);
		  if (value.obj is TInfinity) return (TInfinity)value.obj;
			throw new EvaluationException(Error.WRONG_ARGUMENT); }

		/// <summary>
		/// Com is served by the + operator here; for operand types it cannot convert, it calls
		/// value.Com(this), so the other type performs the addition with the operands swapped.
		/// </summary>
		public override BaseEntry Com(BaseEntry value)
		{ if (value is TDouble) return (this+(TInfinity)(TDouble)value).obj;
          else if (value is TFraction) return (this+(TInfinity)(TFraction)value).obj;
          else if (value is TInfinity) return (this+(TInfinity)value).obj;
          else return value.Com(this); }
		/// <summary>
		/// Real operands use TInfinity subtraction; complex, matrix and system operands promote
		/// this value to that wider type before subtracting; anything else falls to the base
		/// implementation.
		/// </summary>
		public override BaseEntry Sub(BaseEntry value)
		{ if (value is TDouble) return (this-(TInfinity)(TDouble)value).obj;
           else if (value is TFraction) return (this-(TInfinity)(TFraction)value).obj;
           else if (value is TInfinity) return (this-(TInfinity)value).obj;
		   else if (value is TComplex) return ((TComplex)this-(TComplex)value).obj;
        else if (value is TMatrix) return ((TComplex)this-(TMatrix)value).obj;
        else if (value is TSystem) return ((TSystem)this-(TSystem)value).obj;
        else return base.Sub(value); }
		public override BaseEntry Mul(BaseEntry value)
		{ if (value is TDouble) return (this*(TInfinity)(TDouble)value).obj;
           else if (value is TFraction) return (this*(TInfinity)(TFraction)value).obj;
           else if (value is TInfinity) return (this*(TInfinity)value).obj;
		   else if (value is TComplex) return ((TComplex)this*(TComplex)value).obj;
        else if (value is TMatrix) return ((TComplex)this*(TMatrix)value).obj;
        else if (value is TSystem) return ((TSystem)this*(TSystem)value).obj;
        else return base.Mul(value); }
		public override BaseEntry Div(BaseEntry value)
		{ if (value is TDouble) return (this/(TInfinity)(TDouble)value).obj;
           else if (value is TFraction) return (this/(TInfinity)(TFraction)value).obj;
           else if (value is TInfinity) return (this/(TInfinity)value).obj;
		   else if (value is TComplex) return ((TComplex)this/(TComplex)value).obj;
        else if (value is TMatrix) return ((TComplex)this/(TMatrix)value).obj;
        else if (value is TSystem) return ((TSystem)this/(TSystem)value).obj;
        else return base.Div(value); }
        public override BaseEntry Pow(BaseEntry value)
        {
            // Each real exponent is cast through BaseEntry to TNumber so it can reach Power, which
            // unwraps it back into a TInfinity.
            if (value is TDouble) return Power((TNumber)(BaseEntry)(TInfinity)(TDouble)value).obj;
            else if (value is TFraction) return Power((TNumber)(BaseEntry)(TInfinity)(TFraction)value).obj;
            else if (value is TInfinity) return Power((TNumber)(BaseEntry)(TInfinity)value).obj;
            else if (value is TComplex) return ((TComplex)this).Power((TNumber)(BaseEntry)(TComplex)value).obj;
            else if (value is TMatrix) return ((TMatrix)this).Power((TNumber)(BaseEntry)(TMatrix)value).obj;
            else if (value is TSystem) return ((TSystem)this).Power((TSystem)value).obj;
            else return base.Pow(value);
        }

		/// <summary>
		/// Addition requires equal units and keeps c1's units. Opposite infinities (+inf plus -inf)
		/// throw, an infinity absorbs any finite value, and two finite values are added as
		/// fractions.
		/// </summary>
		static public TNumber operator+(TInfinity c1, TInfinity c2)
		{ if (!c1.Units.MathEqual(c2.Units)) throw new EvaluationException(Error.INCOMPATIBLE_UNITS);
			TNumber c = null;
            if (c1.inf == InfType.inf)
            {
                if (c2.inf == InfType.inf) c = new TInfinity(InfType.inf);
				else if (c2.inf == InfType._inf) throw new EvaluationException(Error.INDEFINITE_RESULT);
                else if (c2.inf == InfType.val) c = new TInfinity(InfType.inf);
            }
			else if (c1.inf == InfType._inf)
            {
                if (c2.inf == InfType.inf) throw new EvaluationException(Error.INDEFINITE_RESULT);
				else if (c2.inf == InfType._inf) c = new TInfinity(InfType._inf);
                else if (c2.inf == InfType.val) c = new TInfinity(InfType._inf);
            }
			else if (c1.inf == InfType.val)
            {
                if (c2.inf == InfType.inf) c = new TInfinity(InfType.inf);
				else if (c2.inf == InfType._inf) c = new TInfinity(InfType._inf);
                else if (c2.inf == InfType.val) c = (TNumber)new TFraction(c1.num, c1.den).Com(new TFraction(c2.num, c2.den));
            }

			// Units are reapplied after the branch, because the fraction result and the new
			// infinity objects carry no units of their own.
			c.obj.Units = new MItem(c1.Units); return c; }
		/// <summary>
		/// Subtraction also requires matching units. inf minus inf and -inf minus -inf throw, a
		/// finite value minus +inf gives -inf, and a finite value minus -inf gives +inf.
		/// </summary>
		static public TNumber operator-(TInfinity c1, TInfinity c2)
		{ if (!c1.Units.MathEqual(c2.Units)) throw new EvaluationException(Error.INCOMPATIBLE_UNITS);
			TNumber c = null;
            if (c1.inf == InfType.inf)
            {
                if (c2.inf == InfType.inf) throw new EvaluationException(Error.INDEFINITE_RESULT);
                else if (c2.inf == InfType._inf) c = new TNumber(InfType.inf);
                else if (c2.inf == InfType.val) c = new TNumber(InfType.inf);
            }
			else if (c1.inf == InfType._inf)
            {
                if (c2.inf == InfType.inf) c = new TNumber(InfType._inf);
                else if (c2.inf == InfType._inf) throw new EvaluationException(Error.INDEFINITE_RESULT);
                else if (c2.inf == InfType.val) c = new TNumber(InfType._inf);
            }
			else if (c1.inf == InfType.val)
            {
                if (c2.inf == InfType.inf) c = new TNumber(InfType._inf);
                else if (c2.inf == InfType._inf) c = new TNumber(InfType.inf);
                else if (c2.inf == InfType.val) c = (TNumber)new TFraction(c1.num, c1.den).Sub(new TFraction(c2.num, c2.den));
            }
			c.obj.Units = new MItem(c1.Units); return c; }

		/// <summary>
		/// Signs multiply like ordinary numbers; for example, -inf times a finite -3 gives +inf.
		/// Zero times an infinity depends on multiZero. Unit compatibility is not required, and the
		/// result carries the product of both units.
		/// </summary>
		static public TNumber operator*(TInfinity c1, TInfinity c2)
		{ TNumber c = null;
			if (c1.inf == InfType.inf)
			{   // c1 = +inf
				if (c2.inf == InfType.inf) c = new TNumber(InfType.inf);
				else if (c2.inf == InfType._inf) c = new TNumber(InfType._inf);
                else if (c2.inf == InfType.val)
				{	if (c2.num.D == 0)
                        if (multiZero) c = 0.0;
                        else throw new EvaluationException(Error.INDEFINITE_RESULT); 
                    else
                        c = new TNumber((c2.num.D > 0) ? InfType.inf : InfType._inf);
				}
			}
			else if (c1.inf == InfType._inf)
			{
				if (c2.inf == InfType.inf) c = new TNumber(InfType._inf);
                else if (c2.inf == InfType._inf) c = new TNumber(InfType.inf);
                else if (c2.inf == InfType.val)
				{	if (c2.num.D == 0)
                        if (multiZero) c = 0.0;
                        else throw new EvaluationException(Error.INDEFINITE_RESULT); 
                    else
                        c = new TNumber((c2.num.D > 0) ? InfType._inf : InfType.inf);
				}
			}
			else if (c1.inf == InfType.val)
			{
				if (c2.inf == InfType.inf)
				{	if (c1.num.D == 0)
                        if (multiZero) c = 0.0;
                        else throw new EvaluationException(Error.INDEFINITE_RESULT); 
                    else
                        c = new TNumber((c1.num.D > 0) ? InfType.inf : InfType._inf);
				}
                else if (c2.inf == InfType._inf)
				{	if (c1.num.D == 0)
                        if (multiZero) c = 0.0;
                        else throw new EvaluationException(Error.INDEFINITE_RESULT); 
                    else
                        c = new TNumber((c1.num.D > 0) ? InfType._inf : InfType.inf);
				}
                else if (c2.inf == InfType.val)
				{	c = (TNumber)new TFraction(c1.num, c1.den).Mul( new TFraction(c2.num, c2.den));}
			}
			c.obj.Units = c1.Units * c2.Units; return c; }
		/// <summary>
		/// Any infinity divided by any infinity throws. An infinity divided by a finite value keeps
		/// its sign when the divisor's numerator is zero or positive, so +inf/0 gives +inf and
		/// +inf/-2 gives -inf. A finite value divided by either infinity gives 0.
		/// </summary>
		static public TNumber operator/(TInfinity c1, TInfinity c2)
		{ TNumber c = null;
			if (c1.inf == InfType.inf)
			{   // c1 = +inf
				    if (c2.inf == InfType.inf) throw new EvaluationException(Error.INDEFINITE_RESULT);
                    else if (c2.inf == InfType._inf) throw new EvaluationException(Error.INDEFINITE_RESULT);
                    else if (c2.inf == InfType.val) 
                        c = new TNumber((c2.num.D >= 0) ? InfType.inf : InfType._inf);
			}
			else if (c1.inf == InfType._inf)
			{
                    if (c2.inf == InfType.inf) throw new EvaluationException(Error.INDEFINITE_RESULT);
                    else if (c2.inf == InfType._inf) throw new EvaluationException(Error.INDEFINITE_RESULT);
                    else if (c2.inf == InfType.val) 
                        c = new TNumber((c2.num.D >= 0) ? InfType._inf : InfType.inf);
			}
			else if (c1.inf == InfType.val)
			{
                if (c2.inf == InfType.inf) c = new TNumber((TFraction)0.0);
                else if (c2.inf == InfType._inf) c = new TNumber((TFraction)0.0);
                else if (c2.inf == InfType.val) c = (TNumber)new TFraction(c1.num, c1.den).Div(new TFraction(c2.num, c2.den));
			}
				// Resulting units are c1's units divided by c2's, which are applied even when the
				// value is an infinity or zero.
				c.obj.Units = c1.Units / c2.Units; return c; }

		/// <summary>
		/// Strict ordering on the extended line: -inf is never greater than anything, and +inf is
		/// greater than everything except +inf. Finite pairs are compared as fractions.
		/// </summary>
		static public bool operator>( TInfinity c1, TInfinity c2 )
		{ if (!c1.Units.MathEqual(c2.Units)) throw new EvaluationException(Error.INCOMPATIBLE_UNITS);
			if (c1.inf == InfType.inf)
			{
				if (c2.inf == InfType.inf) return false;
                else if (c2.inf == InfType._inf) return true;
                else if (c2.inf == InfType.val) return true;
			}
			else if (c1.inf == InfType._inf) return false;
			else if (c1.inf == InfType.val)
			{
				if (c2.inf == InfType.inf) return false;
                else if (c2.inf == InfType._inf) return true;
                else if (c2.inf == InfType.val) return new TFraction(c1.num, c1.den) > new TFraction(c2.num, c2.den);
			}
			// Reached only when a tag holds a value outside the three named InfType members.
			throw new EvaluationException(Error.INDEFINITE_RESULT); }
		/// <summary>
		/// Mirror of operator&gt;: +inf is never less than anything, and -inf is less than
		/// everything but itself.
		/// </summary>
		static public bool operator<( TInfinity c1, TInfinity c2 )
		{ if (!c1.Units.MathEqual(c2.Units)) throw new EvaluationException(Error.INCOMPATIBLE_UNITS);
			if (c1.inf == InfType.inf) return false;
			else if (c1.inf == InfType._inf)
			{
				if (c2.inf == InfType.inf) return true;
                else if (c2.inf == InfType._inf) return false;
                else if (c2.inf == InfType.val) return true;
			}
			else if (c1.inf == InfType.val)
			{
				if (c2.inf == InfType.inf) return true;
                else if (c2.inf == InfType._inf) return false;
                else if (c2.inf == InfType.val) return new TFraction(c1.num, c1.den) < new TFraction(c2.num, c2.den);
			}
			throw new EvaluationException(Error.INDEFINITE_RESULT); }
		/// <summary>
		/// Two null references are equal and one null is not. Otherwise num, den, inf and Units
		/// must all compare equal with ==.
		/// </summary>
		static public bool operator==( TInfinity c1, TInfinity c2 )
		{	if (((object)c1 == null) || ((object)c2 == null))
		        return (((object)c1 == null) && ((object)c2 == null));
			return (c1.num==c2.num && c1.den==c2.den && c1.inf==c2.inf && c1.Units==c2.Units); }
		static public bool operator!=( TInfinity c1, TInfinity c2 )
		{	return !(c1==c2); }
		/// <summary>
		/// Equals and GetHashCode defer to BaseEntry and do not use the == operator defined above.
		/// </summary>
		public override bool Equals(object obj)
		{
			return base.Equals (obj);
		}
		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		/// <summary>
		/// Raises this value to a real exponent, which may be a TInfinity, TDouble or TFraction,
		/// taking limits when either side is infinite. Any other exponent type throws
		/// WRONG_ARGUMENT.
		/// </summary>
		public TNumber Power( TNumber value )
		{ if ((value.obj is TInfinity) || (value.obj is TDouble) || (value.obj is TFraction))
			{	TInfinity d=(TInfinity)value;
				TNumber c=null;
				// For a +inf base, a positive exponent gives +inf and a negative one gives 0,
				// while inf^0 has no value and throws.
				if (inf == InfType.inf) 
				{ 	if (d.inf == InfType.inf) c = new TNumber(InfType.inf);
					else if (d.inf == InfType._inf) c = new TNumber((TFraction)0.0);
					else if (d.inf == InfType.val)
					{	if (d.num.D > 0)
							c = new TNumber(InfType.inf);
						else if (d.num.D < 0)
							c = new TNumber((TFraction)0.0);
						else 
							throw new EvaluationException(Error.INDEFINITE_RESULT);
					}
				}
				else if (inf == InfType._inf)
				{	if (d.inf == InfType.inf) c = new TNumber(InfType.inf);
					else if (d.inf == InfType._inf) c = new TNumber((TFraction)0.0);
					else if (d.inf == InfType.val)
					{	if (d.num.D == 0)
							c = 1.0;
						else if (d.num.D > 0)
							c = new TNumber((d.num.D / d.den.D) % 2 == 0 ? InfType.inf : InfType._inf);
						else
							c = new TNumber((TFraction)0.0);
					}
				}
				else if (inf == InfType.val)
				{	// A base x with |x| < 1 tends to 0 under +inf and x > 1 to +inf, and the other way
					// round under -inf. 1, -1, and bases of -1 or below (under +inf) or between -1
					// and 0 (under -inf) have no limit.
					if (d.inf == InfType.inf)
					{	if (System.Math.Abs(num.D) < System.Math.Abs(den.D))  c = new TNumber((TFraction)0.0);
						else if (num.D / den.D > 1) c = new TNumber(InfType.inf);
						else throw new EvaluationException(Error.INDEFINITE_RESULT);
					}
					else if (d.inf == InfType._inf)
					{	if (num.D == 0 || (num.D / den.D > 0 && num.D / den.D < 1)) c = new TNumber(InfType.inf);
						else if (System.Math.Abs(num.D) > System.Math.Abs(den.D)) c = new TNumber((TFraction)0.0);
						else throw new EvaluationException(Error.INDEFINITE_RESULT);
					}
					else if (d.inf == InfType.val)
					{	c = new TNumber(new TFraction(num, den)).Power(new TFraction(d.num, d.den));}
				}
                // The exponent is turned into a unit item and expanded, so the result's units are
                // this value's units raised to that exponent.
                MItem u = Converter.ToMItem(d.ToTerms());
                c.obj.Units = Units^Expansion.Prepare(ref u);
                return c;
            }
			throw new EvaluationException(Error.WRONG_ARGUMENT);
		}
		/// <summary>
		/// Infinities give ±1 directly, and finite values are wrapped in a TNumber to use its sign
		/// logic.
		/// </summary>
		public TNumber Sign()
		{ if (inf == InfType._inf) return (TNumber)(new TDouble(-1));
            else if (inf == InfType.inf) return (TNumber)(new TDouble(1));
            else return new TNumber(this).Sign(); }

		/// <summary>
		/// +inf! is taken as +inf, while -inf has no factorial and throws.
		/// </summary>
		public TNumber Factorial()
		{ if (inf == InfType.inf) return (TNumber)(new TInfinity(InfType.inf));
            else if (inf == InfType._inf) throw new EvaluationException(Error.INDEFINITE_RESULT);
            else return new TNumber(this).Factorial(); }
		/// <summary>
		/// Sine, cosine, tangent and cotangent oscillate without a limit, so either infinity throws
		/// for all four.
		/// </summary>
		public TNumber Sin()
		{ if (inf == InfType._inf || inf == InfType.inf) throw new EvaluationException(Error.INDEFINITE_RESULT);
			else return new TNumber(this).Sin(); }
		public TNumber Cos()
		{ if (inf == InfType._inf || inf == InfType.inf) throw new EvaluationException(Error.INDEFINITE_RESULT);
			else return new TNumber(this).Cos(); }
		public TNumber Tan()
		{ if (inf == InfType._inf || inf == InfType.inf) throw new EvaluationException(Error.INDEFINITE_RESULT);
			else return new TNumber(this).Tan(); }
		public TNumber Cot()
		{ if (inf == InfType._inf || inf == InfType.inf) throw new EvaluationException(Error.INDEFINITE_RESULT);
			else return new TNumber(this).Cot(); }

		/// <summary>
		/// Hyperbolic limits: sinh keeps the sign of the infinity, cosh of either infinity is +inf,
		/// and tanh and coth tend to ±1.
		/// </summary>
		public TNumber SinH()
		{ if (inf == InfType._inf)
                return (TNumber)(new TInfinity(InfType._inf));
            else if (inf == InfType.inf)
                return (TNumber)(new TInfinity(InfType.inf));
			else return new TNumber(this).SinH(); }
		public TNumber CosH()
		{ if (inf == InfType.inf) return (TNumber)(new TInfinity(InfType.inf));
                    else if (inf == InfType._inf) return (TNumber)(new TInfinity(InfType.inf));
                else return new TNumber(this).CosH(); }
		public TNumber TanH()
		{ if (inf == InfType.inf) return (TNumber)new TDouble(1);
			else if (inf == InfType._inf)  return (TNumber)new TDouble(-1);
			else return new TNumber(this).TanH(); }
		public TNumber CotH()
		{ if (inf == InfType.inf) return (TNumber)new TDouble(1);
			else if (inf == InfType._inf) return (TNumber)new TDouble(-1);
			else return new TNumber(this).CotH(); }
		/// <summary>
		/// Arctangent tends to ±π/2 at the infinities.
		/// </summary>
		public TNumber ATan()
		{	if (inf == InfType.inf) return (TNumber)new TDouble(System.Math.PI/2);
				else if (inf == InfType._inf) return (TNumber)new TDouble(-System.Math.PI/2);
			else return new TNumber(this).ATan(); }
		/// <summary>
		/// Arccotangent gives 0 at +inf and π at -inf, which places its values in the range from 0
		/// to π.
		/// </summary>
		public TNumber ACot()
		{	if (inf == InfType._inf) return (TNumber)new TDouble(System.Math.PI);
				else if (inf == InfType.inf) return (TNumber)new TDouble(0);
			else return new TNumber(this).ACot(); }
		/// <summary>
		/// ln(+inf) is +inf, and ln(-inf) is the complex value with real part +inf and imaginary
		/// part π, as for the logarithm of a negative real.
		/// </summary>
		public TNumber Ln()
		{ if (inf == InfType.inf) return (TNumber)new TInfinity(InfType.inf);
                else if (inf == InfType._inf) return (TNumber)new TComplex(new TInfinity(InfType.inf), (TInfinity)System.Math.PI);
			else return new TNumber(this).Ln(); }
		/// <summary>
		/// Change of base uses TNumber division of the two logarithms, so an infinite Base gives a
		/// division of infinities that throws.
		/// </summary>
		public TNumber Log(TInfinity Base)
		{	return Ln()/Base.Ln(); }

		/// <summary>
		/// The copy is made by wrapping this value in a new TNumber and returning its inner object.
		/// </summary>
		public override BaseEntry Clone()
		{ return new TNumber(this).obj; }

		/// <summary>
		/// Only finite values convert to double; either infinity throws CANNOT_CONVERT_TO_NUMBER.
		/// </summary>
		public override double ToDouble()
		{ if (inf == InfType.val) return (new TFraction(num, den)).ToDouble();
			throw new EvaluationException(Error.CANNOT_CONVERT_TO_NUMBER); }
        public override string ToString(int decimalPlaces, FractionsType fractionType)
        {
            // Dimensionless values print without a suffix; otherwise the units are appended after
            // "*", for example "∞*m".
            string u=Units.ToString(); if (u=="1") u=""; else u="*"+u;
            if (inf == InfType._inf) return "-∞"+u;
            else if (inf == InfType.inf) return "∞" + u;
            else return ((new TFraction(num, den)).ToString(decimalPlaces, fractionType) + u);
        }
    }
}

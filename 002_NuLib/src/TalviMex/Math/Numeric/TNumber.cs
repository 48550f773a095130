/*
 * Wraps one numeric entry in obj and routes each operation to the concrete type found there at run
 * time: TDouble, TFraction, TInfinity, TComplex, TMatrix or TSystem. The constructors normalize on
 * the way in, reducing a fraction over 1, a finite TInfinity and a complex value with zero
 * imaginary part to a simpler type. Most functions first reject values carrying units through
 * BaseEntry.FireExceptionIfUnits, lift real inputs to TComplex or TFraction, call the matching
 * method of that type, and throw EvaluationException when no branch fits. Polyroots2 solves
 * polynomials of degree one to four in closed form, calling itself for leading zeros, the
 * quartic's resolvent cubic and its two quadratic factors.
 */
using System;
using TalviMex.Manager;
using TalviMex.Math.Symbolic;

namespace TalviMex.Math.Numeric
{
	/// <summary>
	/// Operators and most functions return new TNumber objects, but Max and Min hand back this for
	/// scalars, so a caller can end up holding the same instance, whose public obj it can reassign.
	/// </summary>
	public class TNumber
	{
		/// <summary>
		/// The wrapped value, public and reassignable. The parameterless constructor leaves it
		/// null, and every 'is' test in the dispatch chains below is false for null, so those
		/// chains fall through to their EvaluationException.
		/// </summary>
		public BaseEntry obj;
		/// <summary>
		/// Leaves obj null; the implicit BaseEntry conversion below starts from this and sets obj
		/// itself.
		/// </summary>
		public TNumber ()
		{
			obj = null;
		}

		/// <summary>
		/// A fraction whose den.D is exactly 1 is replaced by its numerator, and the fraction's
		/// units are moved onto it, so 6/1 is stored as the TDouble 6 while 3/4 stays a TFraction.
		/// No reduction happens here: a fraction over 2 is kept as given.
		/// </summary>
		public TNumber (TFraction D)
		{
			if (D.den.D == 1)
			{
				obj = D.num;
				obj.Units = D.Units;
			} else
				obj = D;
		}

		/// <summary>
		/// Builds a new TDouble from num when den.D is 1 and a TFraction of the pair otherwise; the
		/// (double, double) overload below funnels into this, so new TNumber(5, 1) holds the
		/// TDouble 5 and new TNumber(1, 3) a fraction.
		/// </summary>
		public TNumber (TDouble num, TDouble den)
		{
			if (den.D == 1)
				obj = new TDouble (num);
			else
				obj = new TFraction (num, den);
		}

		public TNumber (double num, double den) : this (new TDouble (num), new TDouble (den))
		{}

		/// <summary>
		/// Unlike the TInfinity overload below, this does not reduce InfType.val to a plain number;
		/// the new TInfinity is stored as built.
		/// </summary>
		public TNumber (InfType D)
		{
			obj = new TInfinity (D);
		}

		/// <summary>
		/// A TInfinity whose inf is InfType.val holds a finite num/den pair; it is rebuilt through
		/// the (TDouble, TDouble) constructor so a denominator of 1 becomes a TDouble, and its
		/// units are copied into a new MItem. Any other kind keeps the TInfinity object itself as
		/// obj.
		/// </summary>
		public TNumber (TInfinity value)
		{
			if (value.inf == InfType.val)
			{
				obj = new TNumber (value.num, value.den).obj;
				obj.Units = new MItem (value.Units);
			} else obj = value;
		}

		/// <summary>
		/// A complex value whose imaginary part is finite with numerator 0 is reduced to its real
		/// part through the TInfinity constructor, which may reduce it further; 3 + 0i with a real
		/// part over 1 ends as the TDouble 3. The complex value's units are applied after that
		/// step, so they replace whatever units the real part carried.
		/// </summary>
		public TNumber (TComplex value)
		{
			if (value.Im.inf == InfType.val && value.Im.num.D == 0)
			{
				obj = new TNumber (value.Re).obj;
				obj.Units = new MItem (value.Units);
			} else obj = value;
		}

		/// <summary>
		/// Passes through the TComplex overload, so a zero imaginary part still collapses to a real
		/// type.
		/// </summary>
		public TNumber (TFraction Re, TFraction Im) : this (new TComplex (Re, Im))
		{}

		/// <summary>
		/// Wraps the double in a new TDouble without the normalizing constructors; this is what
		/// lets int and double literals such as 0, 2 or 4 mix with TNumber values in the
		/// expressions of Polyroots2.
		/// </summary>
		public static implicit operator TNumber (double value)
		{
			return (TNumber)new TDouble (value);
		}

		/// <summary>
		/// Stores value.Clone() rather than value, and skips the normalizing constructors, so a
		/// TFraction over 1 arriving this way stays a fraction. A null value throws
		/// NullReferenceException at the Clone call.
		/// </summary>
		public static implicit operator TNumber (BaseEntry value)
		{
			TNumber T = new TNumber ();
			T.obj = value.Clone ();
			return T;
		}

		#region Arithmetic Operators
		/// <summary>
		/// Each arithmetic operator hands both wrapped entries to the left operand's BaseEntry
		/// method (Com for addition, then Sub, Mul and Div) and casts the result back to TNumber,
		/// so the rules for mixed types live in those methods. A null left operand, or a null obj
		/// on the left, throws NullReferenceException.
		/// </summary>
		public static TNumber operator+(TNumber c1, TNumber c2)
		{
			return (TNumber)c1.obj.Com (c2.obj);
		}

		public static TNumber operator- (TNumber c1, TNumber c2)
		{
			return (TNumber)c1.obj.Sub (c2.obj);
		}

		public static TNumber operator* (TNumber c1, TNumber c2)
		{
			return (TNumber)c1.obj.Mul (c2.obj);
		}

		/// <summary>
		/// Nothing is checked here for a zero divisor; that case is left entirely to Div on the
		/// left operand.
		/// </summary>
		public static TNumber operator/ (TNumber c1, TNumber c2)
		{
			return (TNumber)c1.obj.Div (c2.obj);
		}
		#endregion

		#region Comparison Operators
		/// <summary>
		/// Defined only among TDouble, TFraction and TInfinity. A mixed pair is lifted to the wider
		/// of the two in the order TDouble, TFraction, TInfinity and compared with that type's own
		/// operator, so 2 &gt; 3/2 runs as (TFraction)2 &gt; 3/2. A complex, matrix or system value
		/// on either side throws IncomparableTypes.
		/// </summary>
		public static bool operator> (TNumber c1, TNumber c2)
		{
			if (c1.obj is TDouble)
			{
				if (c2.obj is TDouble)
					return (TDouble)c1.obj > (TDouble)c2.obj;
				if (c2.obj is TFraction)
					return (TFraction)(TDouble)c1.obj > (TFraction)c2.obj;
				if (c2.obj is TInfinity)
					return (TInfinity)(TDouble)c1.obj > (TInfinity)c2.obj;
			}
			if (c1.obj is TFraction)
			{
				if (c2.obj is TDouble)
					return (TFraction)c1.obj > (TFraction)(TDouble)c2.obj;
				if (c2.obj is TFraction)
					return (TFraction)c1.obj > (TFraction)c2.obj;
				if (c2.obj is TInfinity)
					return (TInfinity)(TFraction)c1.obj > (TInfinity)c2.obj;
			}
			if (c1.obj is TInfinity)
			{
				if (c2.obj is TDouble) 
					return (TInfinity)c1.obj > (TInfinity)(TDouble)c2.obj;
				if (c2.obj is TFraction) 
					return (TInfinity)c1.obj > (TInfinity)(TFraction)c2.obj;
				if (c2.obj is TInfinity) 
					return (TInfinity)c1.obj > (TInfinity)c2.obj;
			}
			throw new EvaluationException (Error.IncomparableTypes);
		}

		/// <summary>
		/// Mirrors operator&gt; branch for branch, with the same lifting and the same throw;
		/// neither operator is written in terms of the other, so a change to one has to be repeated
		/// in the other.
		/// </summary>
		public static bool operator< (TNumber c1, TNumber c2)
		{
			if (c1.obj is TDouble)
			{
				if (c2.obj is TDouble)
					return (TDouble)c1.obj < (TDouble)c2.obj;
				if (c2.obj is TFraction)
					return (TFraction)(TDouble)c1.obj < (TFraction)c2.obj;
				if (c2.obj is TInfinity)
					return (TInfinity)(TDouble)c1.obj < (TInfinity)c2.obj;
			}
			if (c1.obj is TFraction)
			{
				if (c2.obj is TDouble)
					return (TFraction)c1.obj < (TFraction)(TDouble)c2.obj;
				if (c2.obj is TFraction)
					return (TFraction)c1.obj < (TFraction)c2.obj;
				if (c2.obj is TInfinity)
					return (TInfinity)(TFraction)c1.obj < (TInfinity)c2.obj;
			}
			if (c1.obj is TInfinity)
			{
				if (c2.obj is TDouble) 
					return (TInfinity)c1.obj < (TInfinity)(TDouble)c2.obj;
				if (c2.obj is TFraction) 
					return (TInfinity)c1.obj < (TInfinity)(TFraction)c2.obj;
				if (c2.obj is TInfinity) 
					return (TInfinity)c1.obj < (TInfinity)c2.obj;
			}
			throw new EvaluationException (Error.IncomparableTypes);
		}

		/// <summary>
		/// Null references are settled first: two nulls are equal and one null is not. The rest is
		/// a six-by-six table that lifts the narrower side along TDouble, TFraction, TInfinity,
		/// TComplex, TMatrix, TSystem and compares with that type's operator; a matrix meeting a
		/// system is wrapped with new TSystem rather than cast. An obj of any other type, or a null
		/// obj, throws IncomparableTypes.
		/// </summary>
		public static bool operator== (TNumber c1, TNumber c2)
		{
			// The (object) casts make these reference checks, which keeps them from calling this
			// operator recursively.
			if ((object)c1 == null || (object)c2 == null)
				return (object)c1 == null && (object)c2 == null;
			if (c1.obj is TDouble)
			{
				if (c2.obj is TDouble)
					return (TDouble)c1.obj == (TDouble)c2.obj;
				if (c2.obj is TFraction)
					return (TFraction)(TDouble)c1.obj == (TFraction)c2.obj;
				if (c2.obj is TComplex)
					return (TComplex)(TDouble)c1.obj == (TComplex)c2.obj;
				if (c2.obj is TMatrix)
					return (TMatrix)(TDouble)c1.obj == (TMatrix)c2.obj;
				if (c2.obj is TSystem)
					return (TSystem)(TDouble)c1.obj == (TSystem)c2.obj;
				if (c2.obj is TInfinity)
					return (TInfinity)(TDouble)c1.obj == (TInfinity)c2.obj;
			}
			if (c1.obj is TFraction)
			{
				if (c2.obj is TDouble)
					return (TFraction)c1.obj == (TFraction)(TDouble)c2.obj;
				if (c2.obj is TFraction)
					return (TFraction)c1.obj == (TFraction)c2.obj;
				if (c2.obj is TComplex)
					return (TComplex)(TFraction)c1.obj == (TComplex)c2.obj;
				if (c2.obj is TMatrix)
					return (TMatrix)(TFraction)c1.obj == (TMatrix)c2.obj;
				if (c2.obj is TSystem)
					return (TSystem)(TFraction)c1.obj == (TSystem)c2.obj;
				if (c2.obj is TInfinity)
					return (TInfinity)(TFraction)c1.obj == (TInfinity)c2.obj;
			}
			if (c1.obj is TComplex)
			{
				if (c2.obj is TDouble)
					return (TComplex)c1.obj == (TComplex)(TDouble)c2.obj;
				if (c2.obj is TFraction)
					return (TComplex)c1.obj == (TComplex)(TFraction)c2.obj;
				if (c2.obj is TComplex)
					return (TComplex)c1.obj == (TComplex)c2.obj;
				if (c2.obj is TMatrix)
					return (TMatrix)(TComplex)c1.obj == (TMatrix)c2.obj;
				if (c2.obj is TSystem)
					return (TSystem)(TComplex)c1.obj == (TSystem)c2.obj;
				if (c2.obj is TInfinity)
					return (TComplex)c1.obj == (TComplex)(TInfinity)c2.obj;
			}
			if (c1.obj is TMatrix)
			{
				if (c2.obj is TDouble)
					return (TMatrix)c1.obj == (TMatrix)(TDouble)c2.obj;
				if (c2.obj is TFraction)
					return (TMatrix)c1.obj == (TMatrix)(TFraction)c2.obj;
				if (c2.obj is TComplex)
					return (TMatrix)c1.obj == (TMatrix)(TComplex)c2.obj;
				if (c2.obj is TMatrix)
					return (TMatrix)c1.obj == (TMatrix)c2.obj;
				if (c2.obj is TSystem)
					return new TSystem ((TMatrix)c1.obj) == (TSystem)c2.obj;
				if (c2.obj is TInfinity)
					return (TMatrix)c1.obj == (TMatrix)(TInfinity)c2.obj;
			}
			if (c1.obj is TSystem)
			{
				if (c2.obj is TDouble)
					return (TSystem)c1.obj == (TSystem)(TDouble)c2.obj;
				if (c2.obj is TFraction)
					return (TSystem)c1.obj == (TSystem)(TFraction)c2.obj;
				if (c2.obj is TComplex)
					return (TSystem)c1.obj == (TSystem)(TComplex)c2.obj;
				if (c2.obj is TMatrix)
					return (TSystem)c1.obj == new TSystem ((TMatrix)c2.obj);
				if (c2.obj is TSystem)
					return (TSystem)c1.obj == (TSystem)c2.obj;
				if (c2.obj is TInfinity)
					return (TSystem)c1.obj == (TSystem)(TInfinity)c2.obj;
			}
			if (c1.obj is TInfinity)
			{
				if (c2.obj is TDouble)
					return (TInfinity)c1.obj == (TInfinity)(TDouble)c2.obj;
				if (c2.obj is TFraction)
					return (TInfinity)c1.obj == (TInfinity)(TFraction)c2.obj;
				if (c2.obj is TComplex)
					return (TComplex)(TInfinity)c1.obj == (TComplex)c2.obj;
				if (c2.obj is TMatrix)
					return (TMatrix)(TInfinity)c1.obj == (TMatrix)c2.obj;
				if (c2.obj is TSystem)
					return (TSystem)(TInfinity)c1.obj == (TSystem)c2.obj;
				if (c2.obj is TInfinity)
					return (TInfinity)c1.obj == (TInfinity)c2.obj;
			}
			throw new EvaluationException (Error.IncomparableTypes);
		}

		/// <summary>
		/// Plain negation of ==, so it throws IncomparableTypes wherever == does.
		/// </summary>
		public static bool operator!= (TNumber c1, TNumber c2)
		{
			return !(c1 == c2);
		}

		/// <summary>
		/// Equals and GetHashCode keep object's reference identity while == compares values, so two
		/// TNumbers equal under == still give false from Equals and act as different keys in a
		/// hashed collection.
		/// </summary>
		public override bool Equals (object obj)
		{
			return base.Equals (obj);
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}
		#endregion

		/// <summary>
		/// Only the exponent is checked for units; the base's units are left to Pow on obj, which
		/// receives the exponent's raw entry.
		/// </summary>
		public TNumber Power (TNumber value)
		{
			BaseEntry.FireExceptionIfUnits (value.obj);
			return (TNumber)this.obj.Pow (value.obj);
		}
		
		/// <summary>
		/// Matrix-by-matrix only, through TMatrix.VMultiplication; any other pairing throws
		/// NotCompatibleTypes.
		/// </summary>
		public TNumber VMultiplication (TNumber value)
		{
			if (this.obj is TMatrix && value.obj is TMatrix)
				return (TNumber)((TMatrix)this.obj).VMultiplication ((TMatrix)value.obj);
			throw new EvaluationException (Error.NotCompatibleTypes);
		}

		/// <summary>
		/// Takes a column of polynomial coefficients, highest power first, so rows 2 to 5 mean
		/// degree 1 to 4, and returns the roots as a column matrix. A leading zero is dropped and
		/// the call repeats on the shorter column, so [0, 0, 1, -2] becomes [1, -2] and yields the
		/// root 2. Anything else, including a single row left after stripping, throws
		/// NotExpressionInPolyForm.
		/// </summary>
		public TNumber Polyroots2 ()
		{
			BaseEntry.FireExceptionIfUnits (obj);
			if (obj is TMatrix)
			{
				TMatrix m = (TMatrix)obj;
				// Requires exactly one column and 2 to 5 rows; a one-row column, a row vector or a
				// column of six or more rows skips to the final throw.
				if (m.unit.GetLength (1) == 1 && m.unit.GetLength (0) > 1 && m.unit.GetLength (0) < 6)
				{
					// The leading entry counts as zero only when both its real and imaginary
					// numerators are 0 after the TComplex conversion.
					if (((TComplex)m.unit [0,0]).Re.num.D == 0 && ((TComplex)m.unit [0,0]).Im.num.D == 0)
					{
						// Copies rows 1 onward into a column one shorter; the recursion repeats
						// until the leading coefficient is nonzero or too few rows remain.
						TMatrix m2 = new TMatrix (new TNumber [m.unit.GetLength (0)-1, 1]);
						for (int i=0; i < m2.unit.GetLength (0); i ++)
						{
							m2.unit [i,0] = m.unit [i + 1,0];
						}
						return ((TNumber)m2).Polyroots2 ();
					}
					else			
					if (m.unit.GetLength (0) == 2)
					{
						// Degree one, a x + b: the single root is -b/a, so [2, -6] gives 3.
						TMatrix rs = new TMatrix (new TNumber [1, 1]);
						rs.unit [0, 0] = 0 - m.unit [1, 0] / m.unit [0, 0];
						return rs;
					}
					else
					if (m.unit.GetLength (0) == 3)
					{
						TMatrix rs = new TMatrix (new TNumber [2, 1]);
						// Degree two: sq is a square root of b^2 - 4ac taken as a complex power
						// 1/2, so a negative discriminant still yields roots; for [1, 0, 1] it is
						// a root of -4 and the two roots are i and -i.
						TComplex sq = (TComplex) new TComplex ((TComplex)(m.unit [1, 0] * m.unit [1, 0] - (TNumber)4 * m.unit [0, 0] * m.unit [2, 0])).Power (new TFraction (new TDouble (1),new TDouble (2)));
						// The two roots differ only in the sign before sq, so their order follows
						// whichever square root Power returns.
						rs.unit [0, 0] = (0 - m.unit [1, 0] + sq) / ((TNumber)2 * m.unit [0, 0]);
						rs.unit [1, 0] = (0 - m.unit [1, 0] - sq) / ((TNumber)2 * m.unit [0, 0]);
						return rs;
					}
					else
					if (m.unit.GetLength (0) == 4)
					{
						TMatrix rs = new TMatrix (new TNumber [3, 1]);
						// Degree three, a x^3 + b x^2 + c x + d: id works out to -3 times the
						// discriminant 18abcd - 4b^3d + b^2c^2 - 4ac^3 - 27a^2d^2, so with real
						// coefficients and three distinct real roots it is negative and its square
						// root below is imaginary.
						TComplex id = new TComplex ((TComplex)(3 * (4 * m.unit [0, 0] * m.unit [2, 0] * m.unit [2, 0] * m.unit [2, 0] - m.unit [1, 0] * m.unit [1, 0] * m.unit [2, 0] * m.unit [2, 0] + m.unit [0, 0] * m.unit [3, 0] * (27 * m.unit [0, 0] * m.unit [3, 0] - 18 * m.unit [1, 0] * m.unit [2, 0]) + 4 * m.unit [3, 0] * m.unit [1, 0] * m.unit [1, 0] * m.unit [1, 0])));
						// The root of id takes the sign that keeps the cube root sq away from zero:
						// with + it is zero for x^3 + 1 or x^3 + 8, and s below divides by sq.
						TComplex rd = (TComplex)id.Power (new TFraction (new TDouble (1),new TDouble (2)));
						// k equals -4(2b^3 - 9abc + 27a^2d); the cube root below is taken of k
						// plus or minus 12a times rd.
						TComplex k = (TComplex)(12 * m.unit [0, 0] * (3 * m.unit [1, 0] * m.unit [2, 0] - 9 * m.unit [0, 0] * m.unit [3, 0]) - 8 * m.unit [1, 0] * m.unit [1, 0] * m.unit [1, 0]);
						// Compares the magnitudes of both candidates and gives rd the sign of the
						// larger one. For x^3 + 1: id = 81, rd = 9, k = -108, so k + 108 = 0 loses
						// to k - 108 = -216, rd becomes -9 and the cube root is taken of -216.
						if (((TComplex)(k + 12 * m.unit [0, 0] * rd)).Abs () < ((TComplex)(k - 12 * m.unit [0, 0] * rd)).Abs ()) rd = (TComplex)(0 - rd);
						// For x^3 - 1: sq = cbrt(12*(0 + 9 + 9)) = cbrt(216) = 6, and then s = (3
						// - 0 - 0)/3 = 1. sq is zero only for a triple root, where 3ac - b^2 is
						// zero too and s = -b/(3a).
						TComplex sq = (TComplex) new TComplex ((TComplex)(k + 12 * m.unit [0, 0] * rd)).Power (new TFraction (new TDouble (1),new TDouble (3)));
						TComplex s = (TComplex)((sq / 2 - (sq.Re.num.D == 0 && sq.Im.num.D == 0 ? (TNumber)0 : 2 * (3 * m.unit [2, 0] * m.unit [0, 0] - m.unit [1, 0] * m.unit [1, 0]) / sq) - m.unit [1, 0]) / (3 * m.unit [0, 0]));
						// The quotient after removing root s is a x^2 + (b + a s) x + k, with k =
						// c + (b + a s) s, which gives the discriminant xk^2 - 4a(c + xk s) used
						// next without dividing by s (a root of 0, as for x^3, is fine).
						TComplex xk = (TComplex)(m.unit [1, 0] + m.unit [0, 0] * s);
						// For x^3 - 1 with s = 1: xk = 0 + 1·1 = 1, the discriminant is 1 - 4·(0 +
						// 1·1) = -3, and the other two roots come out as (-1 ± i√3)/2.
						TComplex xq = (TComplex) new TComplex ((TComplex)(xk * xk - 4 * m.unit [0, 0] * (m.unit [2, 0] + (TNumber)xk * s))).Power (new TFraction (new TDouble (1),new TDouble (2)));
						// The first row holds the cube-root root s; the other two rows apply the
						// quadratic formula to the quotient, with xk as its middle coefficient and
						// xq as the square root of its discriminant.
						rs.unit [0, 0] = s;
						rs.unit [1, 0] = (0 - xk + xq) / ((TNumber)2 * m.unit [0, 0]);
						rs.unit [2, 0] = (0 - xk - xq) / ((TNumber)2 * m.unit [0, 0]);
						return rs;
					}
					else
					if (m.unit.GetLength (0) == 5)
					{
						// Degree four: dividing by the leading coefficient gives the monic x^4 +
						// A4 x^3 + A3 x^2 + A2 x + A1, the names running from A4 for the x^3 term
						// down to A1 for the constant.
						TComplex A4 = (TComplex)(m.unit [1, 0] / m.unit [0, 0]);
						TComplex A3 = (TComplex)(m.unit [2, 0] / m.unit [0, 0]);
						TComplex A2 = (TComplex)(m.unit [3, 0] / m.unit [0, 0]);
						TComplex A1 = (TComplex)(m.unit [4, 0] / m.unit [0, 0]);
						// Substituting x = y - A4/4 removes the cubic term and leaves y^4 = p y^2
						// + q y + r, so p, q and r are the negated coefficients of the shifted
						// quartic; for x^4 - 1 they are p = 0, q = 0, r = 1.
						TComplex p = new TComplex ((TComplex)(3 * A4 * A4 / 8 - A3));
						TComplex q = new TComplex ((TComplex)(A3 * A4 / 2 - A2 - A4 * A4 * A4 / 8));
						TComplex r = new TComplex ((TComplex)(3 * A4 * A4 * A4 * A4 / 256 - A1 + A2 * A4 / 4 - A3 * A4 * A4 / 16));
						TMatrix rc;
		  				// Adding 2z y^2 + z^2 to both sides gives (y^2 + z)^2 = (p + 2z) y^2 + q y
		  				// + z^2 + r, a perfect square in y exactly when q^2 = 4(p + 2z)(z^2 + r),
		  				// that is 8z^3 + 4p z^2 + 8r z + 4pr - q^2 = 0; the degree-three branch
		  				// above solves that resolvent cubic.
		  				rc = (TMatrix) ((TNumber)new TMatrix (new TNumber [4, 1] {{8}, {4 * p}, {8 * r}, {4 * p * r - q * q}})).Polyroots2 ();
						// Stays null until a resolvent root other than -p/2 turns up.
						TComplex q3 = null;
						TComplex rp = (TComplex)(0 - p / 2);
						// A root z = -p/2 makes p + 2z zero, so Xj would be 0 and q/2/Xj below
						// would divide by zero; the loop takes the first of the three roots that
						// differs from rp. For x^4 - 1, rp = 0 and the resolvent 8z^3 + 8z has
						// roots 0, i and -i, so 0 is passed over.
						for (int i = 0; i < 3; i ++)
						{
							// The match is exact, field by field on the numerators and
							// denominators of both parts, with no numeric tolerance.
							if (((TComplex)rc.unit [i, 0]).Re.num.D != rp.Re.num.D ||
								((TComplex)rc.unit [i, 0]).Re.den.D != rp.Re.den.D ||
								((TComplex)rc.unit [i, 0]).Im.num.D != rp.Im.num.D ||
								((TComplex)rc.unit [i, 0]).Im.den.D != rp.Im.den.D)
							{
								q3 = (TComplex)rc.unit [i, 0];
								break;
							}
						}
						// All three roots equal to -p/2 leaves no usable root, and the call fails
						// with DivergesOrComplex.
						if (q3 == null)
						{
							throw new EvaluationException (Error.DivergesOrComplex);
						}
						// Xj is a square root of p + 2·q3, which turns the right-hand side into
						// (Xj y + q/(2Xj))^2.
						TComplex Xj = (TComplex) new TNumber ((TInfinity)(p + 2 * q3)).Power (new TFraction (new TDouble (1),new TDouble (2)));
						// Each sign of y^2 + z = ±(Xj y + q/(2Xj)) gives one quadratic factor;
						// both are written here with y replaced by -y, so their roots w are
						// negated, and 0 - (roots + A4/4) applies x = -w - A4/4 to the whole
						// column at once.
						TMatrix qd = (TMatrix) (0 - (((TNumber)new TMatrix (new TNumber [3, 1] { {1}, {0 - Xj}, {q / 2 / Xj + q3}})).Polyroots2 () + A4 / 4));
						TMatrix kq = (TMatrix) (0 - (((TNumber)new TMatrix (new TNumber [3, 1] { {1}, {Xj}, {q3 - q / 2 / Xj}})).Polyroots2 () + A4 / 4));
						// For x^4 - 1 with q3 = i and Power giving Xj = 1 + i, qd yields -1 and -i
						// and kq yields 1 and i; the result lists qd's two roots, then kq's.
						TMatrix rs = new TMatrix (new TNumber [4, 1] { {qd.unit [0, 0]}, {qd.unit [1, 0]}, {kq.unit [0, 0]}, {kq.unit [1, 0]}});
						return rs;
					}
				}
			}
			// Reached by every failed shape check, whatever the element types.
			throw new EvaluationException (Error.NotExpressionInPolyForm);
		}
		
		public TNumber FFT (TNumber c1)
		{
			BaseEntry.FireExceptionIfUnits (obj, c1.obj);
			if (obj is TMatrix && c1.obj is TDouble)
			{
				TMatrix m1 = (TMatrix)this.obj;
				if (m1.unit.GetLength (1) == 1 && m1.unit.GetLength (0) > 1)
				{
					double[] yp = new double[m1.unit.GetLength (0)];
					// The loop runs from the end, but each index is written once, so the order has
					// no effect on yp.
					for (int i = yp.Length - 1; i >= 0; i--)
					{
						yp[i] = m1.unit [i,0].obj.ToDouble();
					}
					return (TNumber)((TMatrix)this.obj).FFT (yp, (int)((TDouble)c1.obj).ToDouble(), 1);
				}
			}
			throw new EvaluationException (Error.NotVectorType);
		}
		
		/// <summary>
		/// Reads this as the x column and c2 as the y column; both must be single columns of the
		/// same length above one. pnt is tested first and must be a TDouble or TFraction, otherwise
		/// NotIntegerType. All three are flattened to doubles and TMatrix.Linterp is called on the
		/// x matrix. Cinterp and Ainterp below repeat these checks and differ only in the TMatrix
		/// method they reach.
		/// </summary>
		public TNumber Linterp (TNumber c2, TNumber pnt)
		{
			BaseEntry.FireExceptionIfUnits (obj, c2.obj, pnt.obj);
			if (!(pnt.obj is TDouble) && !(pnt.obj is TFraction))
				throw new EvaluationException (Error.NotIntegerType);
			if (obj is TMatrix && c2.obj is TMatrix)
			{
				TMatrix m1 = (TMatrix)this.obj;
				TMatrix m2 = (TMatrix)c2.obj;
				if (m1.unit.GetLength (1) == 1 && m2.unit.GetLength (1) == 1 && m1.unit.GetLength (0) > 1 && m1.unit.GetLength (0) == m2.unit.GetLength (0))
				{
					double[] xpp = new double[m1.unit.GetLength (0)];
					double[] ypp = new double[m2.unit.GetLength (0)];
					for (int i = xpp.Length - 1; i >= 0; i--)
					{
						xpp[i] = m1.unit [i,0].obj.ToDouble();
						ypp[i] = m2.unit [i,0].obj.ToDouble();
					}
					return (TNumber)((TMatrix)this.obj).Linterp (xpp, ypp, pnt.obj.ToDouble());
				}
			}
			throw new EvaluationException (Error.NotVectorType);
		}
		
		public TNumber Cinterp (TNumber c2, TNumber pnt)
		{
			BaseEntry.FireExceptionIfUnits (obj, c2.obj, pnt.obj);
			if (!(pnt.obj is TDouble) && !(pnt.obj is TFraction))
				throw new EvaluationException (Error.NotIntegerType);
			if (obj is TMatrix && c2.obj is TMatrix)
			{
				TMatrix m1 = (TMatrix)this.obj;
				TMatrix m2 = (TMatrix)c2.obj;
				if (m1.unit.GetLength (1) == 1 && m2.unit.GetLength (1) == 1 && m1.unit.GetLength (0) > 1 && m1.unit.GetLength (0) == m2.unit.GetLength (0))
				{
					double[] xpp = new double[m1.unit.GetLength (0)];
					double[] ypp = new double[m2.unit.GetLength (0)];
					for (int i = xpp.Length - 1; i >= 0; i--)
					{
						xpp[i] = m1.unit [i,0].obj.ToDouble();
						ypp[i] = m2.unit [i,0].obj.ToDouble();
					}
					return (TNumber)((TMatrix)this.obj).Cinterp (xpp, ypp, pnt.obj.ToDouble());
				}
			}
			throw new EvaluationException (Error.NotVectorType);
		}
		
		public TNumber Ainterp (TNumber c2, TNumber pnt)
		{
			BaseEntry.FireExceptionIfUnits (obj, c2.obj, pnt.obj);
			if (!(pnt.obj is TDouble) && !(pnt.obj is TFraction))
				throw new EvaluationException (Error.NotIntegerType);
			if (obj is TMatrix && c2.obj is TMatrix)
			{
				TMatrix m1 = (TMatrix)this.obj;
				TMatrix m2 = (TMatrix)c2.obj;
				if (m1.unit.GetLength (1) == 1 && m2.unit.GetLength (1) == 1 && m1.unit.GetLength (0) > 1 && m1.unit.GetLength (0) == m2.unit.GetLength (0))
				{
					double[] xpp = new double[m1.unit.GetLength (0)];
					double[] ypp = new double[m2.unit.GetLength (0)];
					for (int i = xpp.Length - 1; i >= 0; i--)
					{
						xpp[i] = m1.unit [i,0].obj.ToDouble();
						ypp[i] = m2.unit [i,0].obj.ToDouble();
					}
					return (TNumber)((TMatrix)this.obj).Ainterp (xpp, ypp, pnt.obj.ToDouble());
				}
			}
			throw new EvaluationException (Error.NotVectorType);
		}
		
		/// <summary>
		/// Reverse and Sort pass matrices straight to TMatrix; anything else throws, Reverse with
		/// MatrixOrVector and Sort with NotVectorType, and neither checks units.
		/// </summary>
		public TNumber Reverse ()
		{
			if (obj is TMatrix)
				return (TNumber) ((TMatrix)this.obj).Reverse ();
			throw new EvaluationException (Error.MatrixOrVector);
		}

		public TNumber Sort ()
		{
			if (obj is TMatrix)
				return (TNumber)((TMatrix)this.obj).Sort ();
			throw new EvaluationException (Error.NotVectorType);
		}
		
		/// <summary>
		/// ind counts from 1 and must be a TDouble, otherwise NotExpressionInPolyForm; it is
		/// truncated to int and lowered by one, so 2 and 2.7 both select index 1 in TMatrix.RSort.
		/// CSort below does the same for columns.
		/// </summary>
		public TNumber RSort (TNumber ind)
		{
			if (obj is TMatrix)
			{
				if (!(ind.obj is TDouble))
					throw new EvaluationException (Error.NotExpressionInPolyForm);
				return (TNumber)((TMatrix)this.obj).RSort ((int)ind.obj.ToDouble () - 1);
			}
			throw new EvaluationException (Error.MatrixOrVector);
		}
		
		public TNumber CSort (TNumber ind)
		{
			if (obj is TMatrix)
			{
				if (!(ind.obj is TDouble))
					throw new EvaluationException (Error.NotExpressionInPolyForm);
				return (TNumber)((TMatrix)this.obj).CSort ((int)ind.obj.ToDouble () - 1);
			}
			throw new EvaluationException (Error.MatrixOrVector);
		}
		
		/// <summary>
		/// NormI, Norm1 and NormE reject units and accept only matrices, throwing MatrixType
		/// otherwise; the norm itself is computed by TMatrix.
		/// </summary>
		public TNumber NormI ()
		{
			BaseEntry.FireExceptionIfUnits (obj);
			if (obj is TMatrix)
				return ((TMatrix)this.obj).NormI ();
			throw new EvaluationException (Error.MatrixType);
		}
		
		public TNumber Norm1 ()
		{
			BaseEntry.FireExceptionIfUnits (obj);
			if (obj is TMatrix)
				return ((TMatrix)this.obj).Norm1 ();
			throw new EvaluationException (Error.MatrixType);
		}
		
		public TNumber NormE ()
		{
			BaseEntry.FireExceptionIfUnits (obj);
			if (obj is TMatrix)
				return ((TMatrix)this.obj).NormE ();
			throw new EvaluationException (Error.MatrixType);
		}
		
		/// <summary>
		/// Real inputs are lifted to a TComplex with zero imaginary part, so xy2pol on 3 runs as on
		/// 3 + 0i; TInfinity, matrices and systems throw NotNumberType.
		/// </summary>
		public TNumber xy2pol ()
		{
			BaseEntry.FireExceptionIfUnits (obj);
			if (obj is TDouble)
				return new TComplex((TDouble)obj, new TDouble(0)).xy2pol ();
			else
			if (obj is TFraction)
				return new TComplex((TInfinity)(TFraction)obj, (TInfinity)0d).xy2pol ();
			else
			if (obj is TComplex)
				return ((TComplex)obj).xy2pol ();
			throw new EvaluationException (Error.NotNumberType);
		}
		
		/// <summary>
		/// Accepts any pairing of TDouble, TFraction and TComplex: this becomes a new TComplex and
		/// value is converted with a TComplex cast, so all nine branches end in the same
		/// TComplex.xy2pol call. Only this is checked for units, and any other type on either side
		/// throws IncomparableTypes.
		/// </summary>
		public TNumber xy2pol (TNumber value)
		{
			BaseEntry.FireExceptionIfUnits (obj);
			if (obj is TDouble)
			{
				if (value.obj is TDouble)
					return new TComplex((TComplex)(TDouble)obj).xy2pol ((TComplex) value);
				else
				if (value.obj is TFraction)
					return new TComplex((TComplex)(TDouble)obj).xy2pol ((TComplex) value);
				else
				if (value.obj is TComplex)
					return new TComplex((TComplex)(TDouble)obj).xy2pol ((TComplex) value);
			}
			else
			if (obj is TFraction)
			{
				if (value.obj is TDouble)
					return new TComplex((TComplex)(TFraction)obj).xy2pol ((TComplex) value);
				else
				if (value.obj is TFraction)
					return new TComplex((TComplex)(TFraction)obj).xy2pol ((TComplex) value);
				else
				if (value.obj is TComplex)
					return new TComplex((TComplex)(TFraction)obj).xy2pol ((TComplex) value);
			}
			else
			if (obj is TComplex)
			{
				if (value.obj is TDouble)
					return new TComplex((TComplex)obj).xy2pol ((TComplex) value);
				else
				if (value.obj is TFraction)
					return new TComplex((TComplex)obj).xy2pol ((TComplex) value);
				else
				if (value.obj is TComplex)
					return new TComplex((TComplex)obj).xy2pol ((TComplex) value);
			}
			throw new EvaluationException (Error.IncomparableTypes);
		}
		
		/// <summary>
		/// Same nine-way dispatch as the two-argument xy2pol, ending in TComplex.pol2xy; value's
		/// units are not checked here either.
		/// </summary>
		public TNumber pol2xy (TNumber value)
		{
			BaseEntry.FireExceptionIfUnits (obj);
			if (obj is TDouble)
			{
				if (value.obj is TDouble)
					return new TComplex((TComplex)(TDouble)obj).pol2xy ((TComplex) value);
				else
				if (value.obj is TFraction)
					return new TComplex((TComplex)(TDouble)obj).pol2xy ((TComplex) value);
				else
				if (value.obj is TComplex)
					return new TComplex((TComplex)(TDouble)obj).pol2xy ((TComplex) value);
			}
			else
			if (obj is TFraction)
			{
				if (value.obj is TDouble)
					return new TComplex((TComplex)(TFraction)obj).pol2xy ((TComplex) value);
				else
				if (value.obj is TFraction)
					return new TComplex((TComplex)(TFraction)obj).pol2xy ((TComplex) value);
				else
				if (value.obj is TComplex)
					return new TComplex((TComplex)(TFraction)obj).pol2xy ((TComplex) value);
			}
			else
			if (obj is TComplex)
			{
				if (value.obj is TDouble)
					return new TComplex((TComplex)obj).pol2xy ((TComplex) value);
				else
				if (value.obj is TFraction)
					return new TComplex((TComplex)obj).pol2xy ((TComplex) value);
				else
				if (value.obj is TComplex)
					return new TComplex((TComplex)obj).pol2xy ((TComplex) value);
			}
			throw new EvaluationException (Error.IncomparableTypes);
		}

        /// <summary>
        /// A TDouble is lifted to a new TFraction before the call, so integers take the fraction
        /// path; TFraction, TInfinity, TComplex and TSystem use their own Sin, and a matrix throws
        /// NotNumberType. Cos, Tan and Cot below share this dispatch.
        /// </summary>
        public TNumber Sin()
        {
            BaseEntry.FireExceptionIfUnits(obj);
            if (obj is TDouble)
            {
                TDouble a = (TDouble)obj;
                return new TFraction((TFraction)a).Sin();
            }
            else if (obj is TFraction)
            {
                TFraction a = (TFraction)obj;
                return a.Sin();
            }
            else if (obj is TInfinity)
            {
                TInfinity a = (TInfinity)obj;
                return a.Sin();
            }
            else if (obj is TComplex)
            {
                TComplex a = (TComplex)obj;
                return a.Sin();
            }
            else if (obj is TSystem)
            {
                TSystem a = (TSystem)obj;
                return a.Sin();
            }
            throw new EvaluationException (Error.NotNumberType);
        }

        public TNumber Cos()
        {
            BaseEntry.FireExceptionIfUnits(obj);
            if (obj is TDouble)
            {
                TDouble a = (TDouble)obj;
                return new TFraction((TFraction)a).Cos();
            }
            else if (obj is TFraction)
            {
                TFraction a = (TFraction)obj;
                return a.Cos();
            }
            else if (obj is TInfinity)
            {
                TInfinity a = (TInfinity)obj;
                return a.Cos();
            }
            else if (obj is TComplex)
            {
                TComplex a = (TComplex)obj;
                return a.Cos();
            }
            else if (obj is TSystem)
            {
                TSystem a = (TSystem)obj;
                return a.Cos();
            }
            throw new EvaluationException (Error.NotNumberType);
        }

        public TNumber Tan()
        {
            BaseEntry.FireExceptionIfUnits(obj);
            if (obj is TDouble)
            {
                TDouble a = (TDouble)obj;
                return new TFraction((TFraction)a).Tan();
            }
            else if (obj is TFraction)
            {
                TFraction a = (TFraction)obj;
                return a.Tan();
            }
            else if (obj is TInfinity)
            {
                TInfinity a = (TInfinity)obj;
                return a.Tan();
            }
            else if (obj is TComplex)
            {
                TComplex a = (TComplex)obj;
                return a.Tan();
            }
            else if (obj is TSystem)
            {
                TSystem a = (TSystem)obj;
                return a.Tan();
            }
            throw new EvaluationException (Error.NotNumberType);
        }

        public TNumber Cot()
        {
            BaseEntry.FireExceptionIfUnits(obj);
            if (obj is TDouble)
            {
                TDouble a = (TDouble)obj;
                return new TFraction((TFraction)a).Cot();
            }
            else if (obj is TFraction)
            {
                TFraction a = (TFraction)obj;
                return a.Cot();
            }
            else if (obj is TInfinity)
            {
                TInfinity a = (TInfinity)obj;
                return a.Cot();
            }
            else if (obj is TComplex)
            {
                TComplex a = (TComplex)obj;
                return a.Cot();
            }
            else if (obj is TSystem)
            {
                TSystem a = (TSystem)obj;
                return a.Cot();
            }
            throw new EvaluationException (Error.NotNumberType);
        }

        /// <summary>
        /// Every real input is lifted to TComplex so the complex ASin produces the result; there is
        /// no TInfinity branch, so an infinite value throws NotNumberType, unlike ATan and ACot
        /// below. ACos follows the same pattern.
        /// </summary>
        public TNumber ASin()
        {
            BaseEntry.FireExceptionIfUnits(obj);
            if (obj is TDouble)
            {
                TComplex a = (TComplex)((TDouble)obj);
                return a.ASin();
            }
            else
            if (obj is TFraction)
            {
                TComplex a = (TComplex)((TFraction)obj);
                return a.ASin();
            }
            else
            if (obj is TComplex)
            {
                TComplex a = (TComplex)obj;
                return a.ASin();
            }
            else
            if (obj is TSystem)
            {
                TSystem a = (TSystem)obj;
                return a.ASin();
            }
            throw new EvaluationException(Error.NotNumberType);
        }

        public TNumber ACos()
        {
            BaseEntry.FireExceptionIfUnits(obj);
            if (obj is TDouble)
            {
                TComplex a = (TComplex)((TDouble)obj);
                return a.ACos();
            }
            else
            if (obj is TFraction)
            {
                TComplex a = (TComplex)((TFraction)obj);
                return a.ACos();
            }
            else
            if (obj is TComplex)
            {
                TComplex a = (TComplex)obj;
                return a.ACos();
            }
            else
            if (obj is TSystem)
            {
                TSystem a = (TSystem)obj;
                return a.ACos();
            }
            throw new EvaluationException(Error.NotNumberType);
        }

        public TNumber ATan()
        {
            BaseEntry.FireExceptionIfUnits(obj);
            if (obj is TDouble)
            {
                TComplex a = (TComplex)((TDouble)obj);
                return a.ATan();
            }
            else
            if (obj is TFraction)
            {
                TComplex a = (TComplex)((TFraction)obj);
                return a.ATan();
            }
            else
            if (obj is TInfinity)
            {
                TInfinity a = (TInfinity)obj;
                return a.ATan();
            }
            else
            if (obj is TComplex)
            {
                TComplex a = (TComplex)obj;
                return a.ATan();
            }            
            else
            if (obj is TSystem)
            {
                TSystem a = (TSystem)obj;
                return a.ATan();
            }
            throw new EvaluationException(Error.NotNumberType);
        }

        public TNumber ACot()
        {
            BaseEntry.FireExceptionIfUnits(obj);
            if (obj is TDouble)
            {
                TComplex a = (TComplex)((TDouble)obj);
                return a.ACot();
            }
            else
            if (obj is TFraction)
            {
                TComplex a = (TComplex)((TFraction)obj);
                return a.ACot();
            }
            else
            if (obj is TInfinity)
            {
                TInfinity a = (TInfinity)obj;
                return a.ACot();
            }
            else
            if (obj is TComplex)
            {
                TComplex a = (TComplex)obj;
                return a.ACot();
            }
            else
            if (obj is TSystem)
            {
                TSystem a = (TSystem)obj;
                return a.ACot();
            }
            throw new EvaluationException(Error.NotNumberType);
        }

        /// <summary>
        /// Computed as ACos of the reciprocal, so ASec(2) runs as ACos(1/2); the reciprocal comes
        /// from each type's own division of 1. ACosec below does the same with ASin.
        /// </summary>
        public TNumber ASec()
        {
            BaseEntry.FireExceptionIfUnits(obj);
            if (obj is TDouble)
            {
                TComplex a = (TComplex)((TDouble)obj);
                return (1 / a).ACos();
            }
            else
            if (obj is TFraction)
            {
                TComplex a = (TComplex)((TFraction)obj);
                return (1 / a).ACos();
            }
            else
            if (obj is TInfinity)
            {
                TInfinity a = (TInfinity)obj;
                return (1 / a).ACos();
            }
            else
            if (obj is TComplex)
            {
                TComplex a = (TComplex)obj;
                return (1 / a).ACos();
            }
            else
            if (obj is TSystem)
            {
                TSystem a = (TSystem)obj;
                return (1 / a).ACos();
            }
            throw new EvaluationException(Error.NotNumberType);
        }

        public TNumber ACosec()
        {
            BaseEntry.FireExceptionIfUnits(obj);
            if (obj is TDouble)
            {
                TComplex a = (TComplex)((TDouble)obj);
                return (1 / a).ASin();
            }
            else
            if (obj is TFraction)
            {
                TComplex a = (TComplex)((TFraction)obj);
                return (1 / a).ASin();
            }
            else
            if (obj is TInfinity)
            {
                TInfinity a = (TInfinity)obj;
                return (1 / a).ASin();
            }
            else
            if (obj is TComplex)
            {
                TComplex a = (TComplex)obj;
                return (1 / a).ASin();
            }
            else
            if (obj is TSystem)
            {
                TSystem a = (TSystem)obj;
                return (1 / a).ASin();
            }
            throw new EvaluationException(Error.NotNumberType);
        }

        /// <summary>
        /// Real inputs become a TComplex with zero imaginary part, a TFraction by way of TInfinity
        /// casts; TInfinity itself has no branch and throws NotNumberType. ACosH, ATanH and ACotH
        /// use the same dispatch.
        /// </summary>
        public TNumber ASinH()
        {
            BaseEntry.FireExceptionIfUnits(obj);
            if (obj is TDouble)
            {
                TDouble a = (TDouble)obj;
                return new TComplex(a, new TDouble(0)).ASinH();
            }
            else
            if (obj is TFraction)
            {
                TFraction a = (TFraction)obj;
                return new TComplex((TInfinity)a, (TInfinity)0d).ASinH();
            }
            else
            if (obj is TComplex)
            {
                TComplex a = (TComplex)obj;
                return a.ASinH();
            }
            else
            if (obj is TSystem)
            {
                TSystem a = (TSystem)obj;
                return a.ASinH();
            }
            throw new EvaluationException(Error.NotNumberType);
        }

        public TNumber ACosH()
        {
            BaseEntry.FireExceptionIfUnits(obj);
            if (obj is TDouble)
            {
                TDouble a = (TDouble)obj;
                return new TComplex(a, new TDouble(0)).ACosH();
            }
            else
            if (obj is TFraction)
            {
                TFraction a = (TFraction)obj;
                return new TComplex((TInfinity)a, (TInfinity)0d).ACosH();
            }
            else
            if (obj is TComplex)
            {
                TComplex a = (TComplex)obj;
                return a.ACosH();
            }
            else
            if (obj is TSystem)
            {
                TSystem a = (TSystem)obj;
                return a.ACosH();
            }
            throw new EvaluationException(Error.NotNumberType);
        }

        public TNumber ATanH()
        {
            BaseEntry.FireExceptionIfUnits(obj);
            if (obj is TDouble)
            {
                TDouble a = (TDouble)obj;
                return new TComplex(a, new TDouble(0)).ATanH();
            }
            else
            if (obj is TFraction)
            {
                TFraction a = (TFraction)obj;
                return new TComplex((TInfinity)a, (TInfinity)0d).ATanH();
            }
            else
            if (obj is TComplex)
            {
                TComplex a = (TComplex)obj;
                return a.ATanH();
            }
            else
            if (obj is TSystem)
            {
                TSystem a = (TSystem)obj;
                return a.ATanH();
            }
            throw new EvaluationException(Error.NotNumberType);
        }

        public TNumber ACotH()
        {
            BaseEntry.FireExceptionIfUnits(obj);
            if (obj is TDouble)
            {
                TDouble a = (TDouble)obj;
                return new TComplex(a, new TDouble(0)).ACotH();
            }
            else
            if (obj is TFraction)
            {
                TFraction a = (TFraction)obj;
                return new TComplex((TInfinity)a, (TInfinity)0d).ACotH();
            }
            else
            if (obj is TComplex)
            {
                TComplex a = (TComplex)obj;
                return a.ACotH();
            }
            else
            if (obj is TSystem)
            {
                TSystem a = (TSystem)obj;
                return a.ACotH();
            }
            throw new EvaluationException(Error.NotNumberType);
        }

        /// <summary>
        /// SinH, CosH, TanH and CotH lift reals with a TComplex cast and call the complex method;
        /// TInfinity and matrices throw NotNumberType.
        /// </summary>
        public TNumber SinH()
        {
            BaseEntry.FireExceptionIfUnits(obj);
            if (obj is TDouble)
            {
                TDouble a = (TDouble)obj;
                return new TComplex((TComplex)a).SinH();
            }
            else
            if (obj is TFraction)
            {
                TFraction a = (TFraction)obj;
                return new TComplex((TComplex)a).SinH();
            }
            else
            if (obj is TComplex)
            {
                TComplex a = (TComplex)obj;
                return a.SinH();
            }
            else
            if (obj is TSystem)
            {
                TSystem a = (TSystem)obj;
                return a.SinH();
            }
            throw new EvaluationException(Error.NotNumberType);
        }

        public TNumber CosH()
        {
            BaseEntry.FireExceptionIfUnits(obj);
            if (obj is TDouble)
            {
                TDouble a = (TDouble)obj;
                return new TComplex((TComplex)a).CosH();
            }
            else
            if (obj is TFraction)
            {
                TFraction a = (TFraction)obj;
                return new TComplex((TComplex)a).CosH();
            }
            else
            if (obj is TComplex)
            {
                TComplex a = (TComplex)obj;
                return a.CosH();
            }
            else
            if (obj is TSystem)
            {
                TSystem a = (TSystem)obj;
                return a.CosH();
            }
            throw new EvaluationException(Error.NotNumberType);
        }

        public TNumber TanH()
        {
            BaseEntry.FireExceptionIfUnits(obj);
            if (obj is TDouble)
            {
                TDouble a = (TDouble)obj;
                return new TComplex((TComplex)a).TanH();
            }
            else
            if (obj is TFraction)
            {
                TFraction a = (TFraction)obj;
                return new TComplex((TComplex)a).TanH();
            }
            else
            if (obj is TComplex)
            {
                TComplex a = (TComplex)obj;
                return a.TanH();
            }
            else
            if (obj is TSystem)
            {
                TSystem a = (TSystem)obj;
                return a.TanH();
            }
            throw new EvaluationException(Error.NotNumberType);
        }

        public TNumber CotH()
        {
            BaseEntry.FireExceptionIfUnits(obj);
            if (obj is TDouble)
            {
                TDouble a = (TDouble)obj;
                return new TComplex((TComplex)a).CotH();
            }
            else
            if (obj is TFraction)
            {
                TFraction a = (TFraction)obj;
                return new TComplex((TComplex)a).CotH();
            }
            else
            if (obj is TComplex)
            {
                TComplex a = (TComplex)obj;
                return a.CotH();
            }
            else
            if (obj is TSystem)
            {
                TSystem a = (TSystem)obj;
                return a.CotH();
            }
            throw new EvaluationException(Error.NotNumberType);
        }

        /// <summary>
        /// Abs and Arg lift reals to a complex value with zero imaginary part, so Abs(-3) is the
        /// modulus of -3 + 0i; neither accepts a TInfinity.
        /// </summary>
        public TNumber Abs ()
		{
			BaseEntry.FireExceptionIfUnits (obj);
			if (obj is TDouble)
			{
				TDouble d = (TDouble)obj;
				return new TComplex (d, new TDouble (0)).Abs ();
			}
			else
			if (obj is TFraction)
			{
				TFraction d = (TFraction)obj;
				return new TComplex ((TInfinity)d, (TInfinity)0d).Abs ();
			}
			else
			if (obj is TComplex)
			{
				TComplex d = (TComplex)obj;
				return d.Abs ();
			}
			else
			if (obj is TSystem)
			{
				TSystem d = (TSystem)obj;
				return d.Abs ();
			}
			throw new EvaluationException (Error.NotNumberType);
		}

		public TNumber Arg ()
		{
			BaseEntry.FireExceptionIfUnits (obj);
			if (obj is TDouble)
			{
				TDouble d = (TDouble)obj;
				return new TComplex (d, new TDouble (0)).Arg ();
			}
			else
			if (obj is TFraction)
			{
				TFraction d = (TFraction)obj;
				return new TComplex ((TInfinity)d, (TInfinity)0d).Arg ();
			}
			else
			if (obj is TComplex)
			{
				TComplex d = (TComplex)obj;
				return d.Arg ();
			}
			else
			if (obj is TSystem)
			{
				TSystem d = (TSystem)obj;
				return d.Arg ();
			}
			throw new EvaluationException (Error.NotNumberType);
		}

		/// <summary>
		/// Unlike Abs and Arg, Ln has a TInfinity branch that calls the infinity's own Ln; finite
		/// reals go through TComplex.
		/// </summary>
		public TNumber Ln ()
		{
			BaseEntry.FireExceptionIfUnits (obj);
			if (obj is TDouble)
			{
				TDouble d = (TDouble)obj;
				return new TComplex (d, new TDouble (0)).Ln ();
			}
			else
			if (obj is TFraction)
			{
				TFraction d = (TFraction)obj;
				return new TComplex ((TInfinity)d, (TInfinity)0d).Ln ();
			}
			else
			if (obj is TInfinity)
			{
				TInfinity d = (TInfinity)obj;
				return d.Ln ();
			}
			else
			if (obj is TComplex)
			{
				TComplex d = (TComplex)obj;
				return d.Ln ();
			}
			else
			if (obj is TSystem)
			{
				TSystem d = (TSystem)obj;
				return d.Ln ();
			}
			throw new EvaluationException (Error.NotNumberType);
		}

		/// <summary>
		/// A five-by-five dispatch over the value and its base. Two TDouble or TFraction operands
		/// meet as TComplex; a TInfinity on one side takes over a TDouble or TFraction, a TComplex
		/// takes over a TInfinity, and a TSystem on either side turns both into systems. Units are
		/// rejected on both, and Log(8, 2) runs as TComplex(8).Log(TComplex(2)) cast back to
		/// TNumber.
		/// </summary>
		public TNumber Log (TNumber Base)
		{
			BaseEntry.FireExceptionIfUnits (obj, Base.obj);
			if (obj is TDouble)
			{
				if (Base.obj is TDouble)
					return (TNumber)((TComplex)(TDouble)obj).Log ((TComplex)(TDouble)Base.obj);
				else
				if (Base.obj is TFraction)
					return (TNumber)((TComplex)(TDouble)obj).Log ((TComplex)(TFraction)Base.obj);
				else
				if (Base.obj is TInfinity)
					return ((TInfinity)(TDouble)obj).Log ((TInfinity)Base.obj);
				else
				if (Base.obj is TComplex)
					return (TNumber)((TComplex)(TDouble)obj).Log ((TComplex)Base.obj);
				else
				if (Base.obj is TSystem)
					return ((TSystem)(TDouble)obj).Log ((TSystem)Base.obj);
			}
			else
			if (obj is TFraction)
			{
				if (Base.obj is TDouble)
					return (TNumber)new TComplex ((TComplex)(TFraction)obj).Log ((TComplex)(TDouble)Base.obj);
				else
				if (Base.obj is TFraction)
					return (TNumber)new TComplex ((TComplex)(TFraction)obj).Log ((TComplex)(TFraction)Base.obj);
				else
				if (Base.obj is TInfinity)
					return new TInfinity ((TFraction)obj).Log ((TInfinity)Base.obj);
				else
				if (Base.obj is TComplex)
					return (TNumber)new TComplex ((TComplex)(TFraction)obj).Log ((TComplex)Base.obj);
				else
				if (Base.obj is TSystem)
					return new TSystem ((TFraction)obj).Log ((TSystem)Base.obj);
			}
			else
			if (obj is TInfinity)
			{
				if (Base.obj is TDouble)
					return new TInfinity ((TInfinity)obj).Log ((TInfinity)(TDouble)Base.obj);
				else
				if (Base.obj is TFraction)
					return new TInfinity ((TInfinity)obj).Log ((TInfinity)(TFraction)Base.obj);
				else
				if (Base.obj is TInfinity)
					return new TInfinity ((TInfinity)obj).Log ((TInfinity)Base.obj);
				else
				if (Base.obj is TComplex)
					return (TNumber)new TComplex ((TComplex)(TInfinity)obj).Log ((TComplex)Base.obj);
				else
				if (Base.obj is TSystem)
					return new TSystem ((TInfinity)obj).Log ((TSystem)Base.obj);
			}
			else
			if (obj is TComplex)
			{
				if (Base.obj is TDouble)
					return (TNumber)new TComplex ((TComplex)obj).Log ((TComplex)(TDouble)Base.obj);
				else
				if (Base.obj is TFraction)
					return (TNumber)new TComplex ((TComplex)obj).Log ((TComplex)(TFraction)Base.obj);
				else
				if (Base.obj is TInfinity)
					return (TNumber)new TComplex ((TComplex)obj).Log ((TComplex)(TInfinity)Base.obj);
				else
				if (Base.obj is TComplex)
					return (TNumber)new TComplex ((TComplex)obj).Log ((TComplex)Base.obj);
				else
				if (Base.obj is TSystem)
					return new TSystem ((TComplex)obj).Log ((TSystem)Base.obj);
			}
			else
			if (obj is TSystem)
			{
				if (Base.obj is TDouble)
					return ((TSystem)obj).Log ((TSystem)(TDouble)Base.obj);
				else
				if (Base.obj is TFraction)
					return ((TSystem)obj).Log ((TSystem)(TFraction)Base.obj);
				else
				if (Base.obj is TInfinity)
					return ((TSystem)obj).Log ((TSystem)(TInfinity)Base.obj);
				else
				if (Base.obj is TComplex)
					return ((TSystem)obj).Log ((TSystem)(TComplex)Base.obj);
				else
				if (Base.obj is TSystem)
					return ((TSystem)obj).Log ((TSystem)Base.obj);
			}
			throw new EvaluationException (Error.NotNumberType);
		}

		/// <summary>
		/// For TDouble, TFraction and TComplex the same TNumber instance is returned, not a new
		/// one; matrices and systems compute their own maximum, and TInfinity throws
		/// IncomparableTypes. Min below mirrors this, and neither checks units.
		/// </summary>
		public TNumber Max ()
		{
			if (obj is TDouble)
				return this;
			else
			if (obj is TFraction)
				return this;
			else
			if (obj is TComplex)
				return this;
			else
			if (obj is TMatrix)
			{
				TMatrix d = (TMatrix)obj;
				return d.Max ();
			}
			else
			if (obj is TSystem)
			{
				TSystem d = (TSystem)obj;
				return d.Max ();
			}
			throw new EvaluationException(Error.IncomparableTypes);
		}

		public TNumber Min ()
		{
			if (obj is TDouble)
				return this;
			else
			if (obj is TFraction)
				return this;
			else
			if (obj is TComplex)
				return this;
			else
			if (obj is TMatrix)
			{
				TMatrix d = (TMatrix)obj;
				return d.Min ();
			}
			else
			if (obj is TSystem)
			{
				TSystem d = (TSystem)obj;
				return d.Min ();
			}
			throw new EvaluationException(Error.IncomparableTypes);
		}

		/// <summary>
		/// Reals go through a TComplex with zero imaginary part, so Re(5) is 5 and Im(5) below is
		/// 0; matrices and systems delegate to their own Re and Im, and TInfinity throws
		/// IncomparableTypes.
		/// </summary>
		public TNumber Re ()
		{
			BaseEntry.FireExceptionIfUnits (obj);
			if (obj is TDouble)
			{
				TDouble d = (TDouble)obj;
				return (TNumber)new TComplex (d, new TDouble (0)).Re;
			}
			else
			if (obj is TFraction)
			{
				TFraction d = (TFraction)obj;
				return (TNumber)new TComplex ((TInfinity)d, (TInfinity)0d).Re;
			}
			else
			if (obj is TComplex)
			{
				TComplex d = (TComplex)obj;
				return (TNumber)d.Re;
			}
			else
			if (obj is TMatrix)
			{
				TMatrix d = (TMatrix)obj;
				return (TNumber)d.Re ();
			}
			else
			if (obj is TSystem)
			{
				TSystem d = (TSystem)obj;
				return d.Re ();
			}
			throw new EvaluationException (Error.IncomparableTypes);
		}

		public TNumber Im ()
		{
			BaseEntry.FireExceptionIfUnits (obj);
			if (obj is TDouble)
			{
				TDouble d = (TDouble)obj;
				return (TNumber)new TComplex (d, new TDouble (0)).Im;
			}
			else
			if (obj is TFraction)
			{
				TFraction d = (TFraction)obj;
				return (TNumber)new TComplex ((TInfinity)d, (TInfinity)0d).Im;
			}
			else
			if (obj is TComplex)
			{
				TComplex d = (TComplex)obj;
				return (TNumber)d.Im;
			}
			else
			if (obj is TMatrix)
			{
				TMatrix d = (TMatrix)obj;
				return (TNumber)d.Im ();
			}
			else
			if (obj is TSystem)
			{
				TSystem d = (TSystem)obj;
				return d.Im ();
			}
			throw new EvaluationException (Error.IncomparableTypes);
		}
			
		/// <summary>
		/// A TFraction is turned into a double before TDouble.Sign, so its sign is read from that
		/// double; complex and matrix values throw NotIntegerType, and units are not checked.
		/// </summary>
		public TNumber Sign ()
		{
			if (obj is TDouble)
			{
				TDouble d = (TDouble)obj;
				return (TNumber)d.Sign ();
			}
			else
			if (obj is TFraction)
			{
				TFraction d = (TFraction)obj;
				return (TNumber)new TDouble (d.ToDouble ()).Sign ();
			}
			else
			if (obj is TInfinity)
			{
				TInfinity d = (TInfinity)obj;
				return d.Sign ();
			}
			else
			if (obj is TSystem)
			{
				TSystem d = (TSystem)obj;
				return d.Sign ();
			}
			throw new EvaluationException (Error.NotIntegerType);
		}

		/// <summary>
		/// Identity and Matrix accept only TDouble arguments, with units rejected; the construction
		/// itself is done by TDouble.
		/// </summary>
		public TNumber Identity ()
		{
			BaseEntry.FireExceptionIfUnits (obj);
			if (obj is TDouble)
			{
				TDouble d = (TDouble)obj;
				return (TNumber)d.Identity ();
			}
			throw new EvaluationException (Error.NotIntegerType);
		}

		public TNumber Matrix (TNumber value)
		{
			BaseEntry.FireExceptionIfUnits (obj, value.obj);
			if (obj is TDouble && value.obj is TDouble)
			{
				TDouble d = (TDouble)obj;
				return (TNumber)d.Matrix ((TDouble)value.obj);
			}
			throw new EvaluationException (Error.NotIntegerType);
		}

		/// <summary>
		/// TDouble, TInfinity and TSystem each compute their own factorial; a TFraction, TComplex
		/// or matrix throws IntegerBetween0and100.
		/// </summary>
		public TNumber Factorial ()
		{
			BaseEntry.FireExceptionIfUnits (obj);
			if (obj is TDouble)
			{
				TDouble d = (TDouble)obj;
				return (TNumber)d.Factorial ();
			}
			else
			if (obj is TInfinity)
			{
				TInfinity d = (TInfinity)obj;
				return (TNumber)d.Factorial ();
			}
			else
			if (obj is TSystem)
			{
				TSystem d = (TSystem)obj;
				return (TNumber)d.Factorial ();
			}
			throw new EvaluationException (Error.IntegerBetween0and100);
		}

		/// <summary>
		/// Transpose, Trace, Rank and Determinant accept a matrix or a system and throw
		/// MatrixOrVector otherwise; units are not checked.
		/// </summary>
		public TNumber Transpose ()
		{
			if (obj is TMatrix)
			{
				TMatrix d = (TMatrix)obj;
				return (TNumber)d.Transpose ();
			}
			else
			if (obj is TSystem)
			{
				TSystem d = (TSystem)obj;
				return (TNumber)d.Transpose ();
			}
			throw new EvaluationException (Error.MatrixOrVector);
		}

		public TNumber Trace ()
		{
			if (obj is TMatrix)
			{
				TMatrix d = (TMatrix)obj;
				return (TNumber)d.Trace ();
			}
			else
			if (obj is TSystem)
			{
				TSystem d = (TSystem)obj;
				return (TNumber)d.Trace ();
			}
			throw new EvaluationException (Error.MatrixOrVector);
		}

		public TNumber Rank ()
		{
			if (obj is TMatrix)
			{
				TMatrix d = (TMatrix)obj;
				return (TNumber)d.Rank ();
			}
			else
			if (obj is TSystem)
			{
				TSystem d = (TSystem)obj;
				return (TNumber)d.Rank ();
			}
			throw new EvaluationException (Error.MatrixOrVector);
		}

		public TNumber Determinant ()
		{
			if (obj is TMatrix)
			{
				TMatrix d = (TMatrix)obj;
				return (TNumber)d.Determinant ();
			}
			else
			if (obj is TSystem)
			{
				TSystem d = (TSystem)obj;
				return (TNumber)d.Determinant ();
			}
			throw new EvaluationException (Error.MatrixOrVector);
		}

		/// <summary>
		/// value reaches TMatrix.Row unchanged, whereas Submatrix, RSort and CSort lower their
		/// indices by one here; Col does the same as Row.
		/// </summary>
		public TNumber Row (int value)
		{
			if (obj is TMatrix)
			{
				TMatrix d = (TMatrix)obj;
				return (TNumber)d.Row (value);
			}
			throw new EvaluationException (Error.MatrixOrVector);
		}

		public TNumber Col (int value)
		{
			if (obj is TMatrix)
			{
				TMatrix d = (TMatrix)obj;
				return (TNumber)d.Col (value);
			}
			throw new EvaluationException (Error.MatrixOrVector);
		}

		/// <summary>
		/// Rows and Cols read the array bounds directly and turn the int into a TNumber through the
		/// implicit double conversion.
		/// </summary>
		public TNumber Rows ()
		{
			if (obj is TMatrix)
			{
				TMatrix d = (TMatrix)obj;
#pragma warning disable 660, 661
				return (TNumber)d.unit.GetLength (0);
#pragma warning restore 660, 661
			}
			throw new EvaluationException (Error.MatrixOrVector);
		}

		public TNumber Cols ()
		{
			if (obj is TMatrix)
			{
				TMatrix d = (TMatrix)obj;
#pragma warning disable 660, 661
				return (TNumber)d.unit.GetLength (1);
#pragma warning restore 660, 661
			}
			throw new EvaluationException (Error.MatrixOrVector);
		}

		public TNumber Length ()
		{
			if (obj is TMatrix)
			{
				TMatrix d = (TMatrix)obj;
#pragma warning disable 660, 661
				return (TNumber)d.Length ();
#pragma warning restore 660, 661
			}
			throw new EvaluationException (Error.MatrixOrVector);
		}

		public TNumber El (int row, int col)
		{
			if (obj is TMatrix)
			{
				TMatrix d = (TMatrix)obj;
				return d.El (row, col);
			}
			else
			if (obj is TSystem)
			{
				TSystem d = (TSystem)obj;
				return d.El (row, col);
			}
			throw new EvaluationException (Error.MatrixOrVector);
		}

		/// <summary>
		/// Fixes the column at 1. A matrix must have exactly one column, otherwise
		/// VectorElementFunction; a system gets no such check.
		/// </summary>
		public TNumber El (int row)
		{
			if (obj is TMatrix)
			{
				TMatrix d = (TMatrix)obj;
				if (d.unit.GetLength (1) != 1)
					throw new EvaluationException (Error.VectorElementFunction);
				return d.El (row, 1);
			}
			else
			if (obj is TSystem)
			{
				TSystem d = (TSystem)obj;
				return d.El (row, 1);
			}
			throw new EvaluationException (Error.MatrixOrVector);
		}

		public TNumber VMinor (int row, int col)
		{
			if (obj is TMatrix)
			{
				TMatrix d = (TMatrix)obj;
				return (TNumber)d.VMinor (row, col);
			}
			throw new EvaluationException (Error.MatrixOrVector);
		}

		public TNumber Minor (int row, int col)
		{
			if (obj is TMatrix)
			{
				TMatrix d = (TMatrix)obj;
				return d.Minor (row, col);
			}
			throw new EvaluationException (Error.MatrixOrVector);
		}

		public TNumber Alg (int row, int col)
		{
			if (obj is TMatrix)
			{
				TMatrix d = (TMatrix)obj;
				return d.Alg (row, col);
			}
			throw new EvaluationException (Error.MatrixOrVector);
		}

		public TNumber Diag ()
		{
			if (obj is TMatrix)
			{
				TMatrix d = (TMatrix)obj;
				return (TNumber)d.Diag ();
			}
			throw new EvaluationException (Error.NotVectorType);
		}

		/// <summary>
		/// Delegates to TMatrix.PolyRoots; Polyroots2 above is a separate closed-form solver.
		/// </summary>
		public TNumber PolyRoots ()
		{
			if (obj is TMatrix)
			{
				TMatrix d = (TMatrix)obj;
				return (TNumber)d.PolyRoots ();
			}
			throw new EvaluationException (Error.NotVectorType);
		}

		/// <summary>
		/// With a matrix, each argument must also be a matrix with the same column count, otherwise
		/// BadArgument, and r sums all row counts for TMatrix.Stack: a 2x3 stacked with a 1x3 and a
		/// 4x3 gets r = 7. With a scalar, this and each argument become TComplex entries of a new
		/// column of value.Length + 1 rows, and a matrix or system argument throws BadArgument; a
		/// TSystem this always throws.
		/// </summary>
		public TMatrix Stack (TNumber[] value)
		{
			if (obj is TMatrix)
			{
				TMatrix m = (TMatrix)obj;
				TMatrix[] m2 = new TMatrix[value.Length];
				int r = m.unit.GetLength (0);
				for (int i = 0; i < value.Length; i ++)
				{
					if (!(value[i].obj is TMatrix))
						throw new EvaluationException(Error.BadArgument);
					m2[i] = (TMatrix)value[i].obj;
					if (m.unit.GetLength(1) != m2[i].unit.GetLength(1))
						throw new EvaluationException(Error.BadArgument);
					r += m2[i].unit.GetLength (0);
				}
				return (TMatrix)m.Stack (m2, r);
			}
			else
			if (!(obj is TSystem))
			{
				TMatrix m = new TMatrix (new TNumber [value.Length + 1, 1]);
				m.unit [0,0] = (TComplex)this;
				for (int i = 0; i < value.Length; i ++)
				{
					if (value [i].obj is TSystem || value [i].obj is TMatrix)
						throw new EvaluationException(Error.BadArgument);
					m.unit [i+1, 0] = (TComplex)value [i];
				}
				return m;
			}
			throw new EvaluationException(Error.BadArgument);
		}

		/// <summary>
		/// Mirrors Stack across columns: matrix arguments need the same row count and c sums their
		/// column counts, while scalars form a single row of value.Length + 1 entries.
		/// </summary>
		public TMatrix Augment (TNumber[] value)
		{
			if (obj is TMatrix)
			{
				TMatrix m = (TMatrix)obj;
				TMatrix[] m2 = new TMatrix[value.Length];
				int c = m.unit.GetLength (1);
				for (int i = 0; i < value.Length; i ++)
				{
					if (!(value[i].obj is TMatrix))
						throw new EvaluationException(Error.BadArgument);
					m2[i] = (TMatrix)value[i].obj;
					if (m.unit.GetLength(0) != m2[i].unit.GetLength(0))
						throw new EvaluationException(Error.BadArgument);
					c += m2[i].unit.GetLength (1);
				}
				return (TMatrix)m.Augment (m2, c);
			}
			else
			if (!(obj is TSystem))
			{
				TMatrix m = new TMatrix (new TNumber [1, value.Length + 1]);
				m.unit [0, 0] = (TComplex)this;
				for (int i = 0; i < value.Length; i ++)
				{
					if (value [i].obj is TSystem || value [i].obj is TMatrix)
						throw new EvaluationException(Error.BadArgument);
					m.unit [0, i+1] = (TComplex)value [i];
				}
				return m;
			}
			throw new EvaluationException(Error.BadArgument);
		}

		/// <summary>
		/// Indices arrive counting from 1 and are lowered by one for TMatrix.Submatrix, so (1, 2,
		/// 1, 2) becomes (0, 1, 0, 1).
		/// </summary>
		public TNumber Submatrix (int startRow, int endRow, int startCol, int endCol)
		{
			if (obj is TMatrix)
			{
				TMatrix m = (TMatrix)obj;
				return (TNumber)m.Submatrix (startRow - 1, endRow - 1, startCol - 1, endCol - 1);
			}
			throw new EvaluationException (Error.MatrixOrVector);
		}

		/// <summary>
		/// Works only on TDouble and TFraction; a fraction on either side is converted to a double
		/// TDouble before TDouble.Mod, so 7/2 mod 2 runs as 3.5 mod 2. Other types throw
		/// NotIntegerType, and units are not checked.
		/// </summary>
		public TNumber Mod (TNumber value)
		{
			if (obj is TDouble)
			{
				TDouble d1 = (TDouble)obj;
				if (value.obj is TDouble)
					return d1.Mod ((TDouble)value.obj);
				else if (value.obj is TFraction)
					return d1.Mod (new TDouble (new TFraction ((TFraction)value.obj).ToDouble ()));
			}
			else
				if (obj is TFraction)
			{
				TFraction d1 = (TFraction)obj;
				if (value.obj is TDouble)
					return new TDouble (d1.ToDouble ()).Mod ((TDouble)value.obj);
				else if (value.obj is TFraction)
					return new TDouble (d1.ToDouble ()).Mod (new TDouble (new TFraction ((TFraction)value.obj).ToDouble ()));
			}
			throw new EvaluationException (Error.NotIntegerType);
		}	

		public TNumber Random ()
		{
			BaseEntry.FireExceptionIfUnits (obj);
			if (obj is TDouble)
			{
				TDouble d = (TDouble)obj;
				return (TNumber)d.Random ();
			}
			throw new EvaluationException (Error.NotIntegerType);
		}	

		/// <summary>
		/// A TDouble is lifted to a TFraction so both kinds share TFraction.Trunc; anything else
		/// throws NotIntegerType.
		/// </summary>
		public TNumber Trunc ()
		{
			if (obj is TDouble)
			{
				TDouble d = (TDouble)obj;
				TFraction F = new TFraction ((TFraction)d);
				return (TNumber)F.Trunc ();
			}
			else
				if (obj is TFraction)
			{
				TFraction F = (TFraction)obj;
				return (TNumber)F.Trunc ();
			}
			throw new EvaluationException (Error.NotIntegerType);
		}

		/// <summary>
		/// this is lifted to or kept as a TFraction, and value, when it is a fraction, becomes a
		/// double TDouble before TFraction.Round; other types on either side throw NotIntegerType.
		/// </summary>
		public TNumber Round (TNumber value)
		{
			if (obj is TDouble)
			{
				TFraction d1 = new TFraction ((TFraction)(TDouble)obj);
				if (value.obj is TDouble)
					return (TNumber)d1.Round ((TDouble)value.obj);
				else if (value.obj is TFraction)
					return (TNumber)d1.Round (new TDouble (new TFraction ((TFraction)value.obj).ToDouble ()));
			}
			else
				if (obj is TFraction)
			{
				TFraction d1 = (TFraction)obj;
					if (value.obj is TDouble)
					return (TNumber)(d1).Round ((TDouble)value.obj);
				else if (value.obj is TFraction)
					return (TNumber)d1.Round (new TDouble (new TFraction ((TFraction)value.obj).ToDouble ()));
			}
			throw new EvaluationException (Error.NotIntegerType);
		}

		/// <summary>
		/// Returns a 2-row column of numerator and denominator. A TDouble, TComplex or infinity is
		/// its own numerator over 1, while a matrix or system throws NotNumberType.
		/// </summary>
		public TNumber Numden ()
		{
			TMatrix m = new TMatrix (new TNumber [2,1]);
			if (obj is TFraction)
			{
				m.unit[0, 0] = ((TFraction)obj).num;
				m.unit[1, 0] = ((TFraction)obj).den;
			}
			else
			if (obj is TDouble)
			{
				m.unit[0, 0] = (TDouble)obj;
				m.unit[1, 0] = new TDouble (1);
			}
			else
			if (obj is TComplex)
			{
				m.unit[0, 0] = (TComplex)obj;
				m.unit[1, 0] = new TDouble (1);
			}
			else
			if (obj is TInfinity)
			{
				// The TInfinity passes through the TNumber constructor, so a finite one is reduced
				// to a plain number before it is stored as the numerator.
				m.unit[0, 0] = new TNumber ((TInfinity)obj);
				m.unit[1, 0] = new TDouble (1);
			}
			else
			if (obj is TMatrix || obj is TSystem)
				throw new EvaluationException (Error.NotNumberType);
			return (TNumber)m;
		}
	}
}

/*
 * Represents an exact ratio of two TDouble parts with units kept on the fraction itself; the parts
 * are stored without units. The (num, den) constructor reduces the pair with a gcd step and forces
 * the sign onto the numerator. The arithmetic operators then build their results from those
 * normalized parts. Addition and subtraction cross-multiply and hand numerator and denominator to
 * TNumber. Multiplication and division cross-reduce through temporary fractions before
 * multiplying, which keeps intermediate values small. Operations with wider types cast this value
 * up and delegate, as TDouble does. ToString chooses between a braced {num}/{den} form, a
 * simplified or rounded fraction, and a decimal, based on FractionsType and how long the digit
 * strings are.
 */
using System;

using TalviMex.Manager;
using TalviMex.Math;
using TalviMex.Math.Symbolic;

namespace TalviMex.Math.Numeric
{
	/// <summary>
	/// Invariant after the (num, den) constructor: den is positive, the pair is reduced, and a zero
	/// numerator has den 1.
	/// </summary>
	public class TFraction : BaseEntry
	{
		public TDouble num;
		public TDouble den;

		public TFraction(TDouble num, TDouble den)
		{
			if (den.D == 0)
			{
				throw new EvaluationException(Error.DenominatorCantBeZero);
			}
			// The parts are rebuilt from raw doubles, so MakeSimple mutates fresh objects and
			// never the caller's TDoubles; the parts carry no units.
			this.num = new TDouble(num.D);
			if (num.D == 0)
				this.den = (TDouble)1;
			else
			{
				this.den = new TDouble(den.D);
				MakeSimple(ref this.num, ref this.den);
			}
			// Units come from dividing the inputs' units. For example, num in m and den in s gives
			// a fraction in m/s.
			this.Units = num.Units / den.Units;
		}

		/// <summary>
		/// In Decimal mode the value is stored as D/1 without reduction. Otherwise its decimal
		/// digits are turned into an exact ratio.
		/// </summary>
		public TFraction(double D)
		{
			if (GlobalParams.FractionsTypeNumeric == FractionsType.Decimal)
			{
				num = new TDouble(D);
				den = new TDouble(1);
			}
			else
			{
				// Formats with 99 fixed places, then trims trailing zeros and a trailing decimal
				// symbol. For example, 0.25 becomes "0.25" and 3 becomes "3".
				String text = D.ToString("f99").TrimEnd('0').TrimEnd(GlobalParams.DecimalSymbolSystem);
				if ((text).Split(GlobalParams.DecimalSymbolSystem).Length == 2)
				{
					// Digits after the separator set a power-of-ten denominator. For example,
					// "0.25" gives 25/100, which MakeSimple reduces to 1/4.
					num = (TDouble)System.Convert.ToDouble(text.Replace(GlobalParams.DecimalSymbolSystem.ToString(), ""));
					den = (TDouble)System.Math.Pow(10, (text).Split(GlobalParams.DecimalSymbolSystem)[1].Length);
				}
				else
				{
					num = (TDouble)System.Convert.ToDouble(text);
					den = (TDouble)1;
				}
				MakeSimple(ref num, ref den);
			}
		}

		public TFraction(TFraction value)
			: this(value.num, value.den)
		{
			// The chained constructor derives units from num and den, which carry none. This line
			// restores a copy of the source fraction's units.
			this.Units = new MItem(value.Units);
		}

		/// <summary>
		/// A negative denominator first moves its sign to the numerator. Euclid's algorithm then
		/// runs on the absolute values. When one value reaches 0 the other is the gcd, so a + b
		/// equals the gcd. For example, 6/-4 becomes -6/4; a = 6 % 4 = 2, then b = 4 % 2 = 0, the
		/// gcd is 2, and the result is -3/2. Reduction is skipped when either part is exactly 1.
		/// </summary>
		public static void MakeSimple(ref TDouble num, ref TDouble den)
		{
			if (den.D < 0)
			{
				num.D = -num.D;
				den.D = -den.D;
			}

			if (den.D != 1 && num.D != 1)
			{
				double a = System.Math.Abs(num.D);
				double b = System.Math.Abs(den.D);
				while (a != 0 && b != 0)
				{
					if (a > b)
						a %= b;
					else
						b %= a;
				}
				num.D /= (a + b);
				den.D /= (a + b);
			}
		}

		/// <summary>
		/// A TDouble becomes value/1 through the reducing constructor, keeping its units as
		/// value.Units / 1's units.
		/// </summary>
		public static implicit operator TFraction(TDouble value) { return new TFraction(value, (TDouble)1); }

		#region 

		/// <summary>
		/// Only TDouble and TFraction are added here; other types get the call with the arguments
		/// swapped.
		/// </summary>
		public override BaseEntry Com(BaseEntry value)
		{
			if (value is TDouble)
				return (this + (TDouble)value).obj;
			else
				if (value is TFraction)
					return (this + (TFraction)value).obj;
				else
					return value.Com(this);
		}

		public override BaseEntry Sub(BaseEntry value)
		{
			if (value is TDouble)
				return (this - (TDouble)value).obj;
			else
				if (value is TFraction)
					return (this - (TFraction)value).obj;
				else
					if (value is TInfinity)
						return ((TInfinity)this - (TInfinity)value).obj;
					else
						if (value is TComplex)
							return ((TComplex)this - (TComplex)value).obj;
						else
							if (value is TMatrix)
								return ((TComplex)this - (TMatrix)value).obj;
							else
								if (value is TSystem)
									return ((TSystem)this - (TSystem)value).obj;
								else
									return base.Sub(value);
		}

		public override BaseEntry Mul(BaseEntry value)
		{
			if (value is TDouble)
				return (this * (TDouble)value).obj;
			else
				if (value is TFraction)
					return (this * (TFraction)value).obj;
				else
					if (value is TInfinity)
						return ((TInfinity)this * (TInfinity)value).obj;
					else
						if (value is TComplex)
							return ((TComplex)this * (TComplex)value).obj;
						else
							if (value is TMatrix)
								return ((TComplex)this * (TMatrix)value).obj;
							else
								if (value is TSystem)
									return ((TSystem)this * (TSystem)value).obj;
								else
									return base.Mul(value);
		}

		public override BaseEntry Div(BaseEntry value)
		{
			if (value is TDouble)
				return (this / (TDouble)value).obj;
			else
				if (value is TFraction)
					return (this / (TFraction)value).obj;
				else
					if (value is TInfinity)
						return ((TInfinity)this / (TInfinity)value).obj;
					else
						if (value is TComplex)
							return ((TComplex)this / (TComplex)value).obj;
						else
							if (value is TMatrix)
								return ((TComplex)this / (TMatrix)value).obj;
							else
								if (value is TSystem)
									return ((TSystem)this / (TSystem)value).obj;
								else
									return base.Div(value);
		}

		public override BaseEntry Pow(BaseEntry value)
		{
			// A TDouble exponent is widened to a fraction so both operands go through
			// Power(TFraction).
			if (value is TDouble)
				return this.Power((TFraction)(TDouble)value).obj;
			else
				if (value is TFraction)
					return this.Power((TFraction)value).obj;
				else
					if (value is TInfinity)
						return ((TInfinity)this).Power((TNumber)value).obj;
					else
						if (value is TComplex)
							return ((TComplex)this).Power((TNumber)value).obj;
						else
							if (value is TMatrix)
								return ((TMatrix)this).Power((TNumber)value).obj;
							else
								if (value is TSystem)
									return ((TSystem)this).Power((TSystem)value).obj;
								else
									return base.Pow(value);
		}

		public static TNumber operator +(TDouble c1, TFraction c2)
		{
			MItem MUnits;
			// Same unit rule as TDouble: a side with a zero numerator adopts the other side's
			// units. Otherwise MathEqual must hold.
			if (c1.D == 0)
				MUnits = c2.Units;
			else
				if (c2.num.D == 0)
					MUnits = c1.Units;
				else
					if (c1.Units.MathEqual(c2.Units))
						MUnits = c1.Units;
					else
						throw new EvaluationException(Error.DifferenceMultTypesInOpeation);

			// Puts the whole number over the fraction's denominator. For example, 2 + 1/3 gives
			// TNumber(2·3 + 1, 3) = 7/3.
			TNumber value = new TNumber(c1.D * c2.den.D + c2.num.D, c2.den.D);
			// Units are always copied onto the result, including when the sum is zero.
			value.obj.Units = new MItem(MUnits);
			return value;
		}

		public static TNumber operator +(TFraction c1, TDouble c2)
		{
			MItem MUnits;
			if (c1.num.D == 0)
				MUnits = c2.Units;
			else
				if (c2.D == 0)
					MUnits = c1.Units;
				else
					if (c1.Units.MathEqual(c2.Units))
						MUnits = c1.Units;
					else
						throw new EvaluationException(Error.DifferenceMultTypesInOpeation);
			TNumber value = new TNumber(c1.num.D + c2.D * c1.den.D, c1.den.D);
			value.obj.Units = new MItem(MUnits);
			return value;
		}

		public static TNumber operator +(TFraction c1, TFraction c2)
		{
			MItem MUnits;
			if (c1.num.D == 0)
				MUnits = c2.Units;
			else
				if (c2.num.D == 0)
					MUnits = c1.Units;
				else
					if (c1.Units.MathEqual(c2.Units))
						MUnits = c1.Units;
					else
						throw new EvaluationException(Error.DifferenceMultTypesInOpeation);

			// Cross-multiplies. For example, 1/2 + 1/3 gives TNumber(1·3 + 1·2, 2·3) = 5/6.
			TNumber value = new TNumber(c1.num.D * c2.den.D + c2.num.D * c1.den.D, c1.den.D * c2.den.D);
			value.obj.Units = new MItem(MUnits);
			return value;
		}

		public static TNumber operator -(TDouble c1, TFraction c2)
		{
			MItem MUnits;
			if (c1.D == 0)
				MUnits = c2.Units;
			else
				if (c2.num.D == 0)
					MUnits = c1.Units;
				else
					if (c1.Units.MathEqual(c2.Units))
						MUnits = c1.Units;
					else
						throw new EvaluationException(Error.DifferenceMultTypesInOpeation);

			TNumber value = new TNumber(c1.D * c2.den.D - c2.num.D, c2.den.D);
			value.obj.Units = new MItem(MUnits);
			return value;
		}

		public static TNumber operator -(TFraction c1, TDouble c2)
		{
			MItem MUnits;
			if (c1.num.D == 0)
				MUnits = c2.Units;
			else
				if (c2.D == 0)
					MUnits = c1.Units;
				else
					if (c1.Units.MathEqual(c2.Units))
						MUnits = c1.Units;
					else
						throw new EvaluationException(Error.DifferenceMultTypesInOpeation);

			TNumber value = new TNumber(c1.num.D - c2.D * c1.den.D, c1.den.D);
			value.obj.Units = new MItem(MUnits);
			return value;
		}

		public static TNumber operator -(TFraction c1, TFraction c2)
		{
			MItem MUnits;
			if (c1.num.D == 0)
				MUnits = c2.Units;
			else
				if (c2.num.D == 0)
					MUnits = c1.Units;
				else
					if (c1.Units.MathEqual(c2.Units))
						MUnits = c1.Units;
					else
						throw new EvaluationException(Error.DifferenceMultTypesInOpeation);

			TNumber value = new TNumber(c1.num.D * c2.den.D - c2.num.D * c1.den.D, c1.den.D * c2.den.D);
			value.obj.Units = new MItem(MUnits);
			return value;
		}

		public static TNumber operator *(TDouble c1, TFraction c2)
		{
			// Reduces c1 against c2's denominator before multiplying. For example, 4 · 3/8 reduces
			// 4/8 to 1/2 and gives (1·3)/2 = 3/2.
			TFraction first = new TFraction((TDouble)c1.D, (TDouble)c2.den.D);
			TFraction val = new TFraction((TDouble)(first.num.D * c2.num.D), (TDouble)first.den.D);
			val.Units = c1.Units * c2.Units;
			return (TNumber)val;
		}

		public static TNumber operator *(TFraction c1, TDouble c2)
		{
			TFraction first = new TFraction((TDouble)c2.D, (TDouble)c1.den.D);
			TFraction val = new TFraction((TDouble)(c1.num.D * first.num.D), (TDouble)first.den.D);
			val.Units = c1.Units * c2.Units;
			return (TNumber)val;
		}

		public static TNumber operator *(TFraction c1, TFraction c2)
		{
			// Each numerator is reduced against the other denominator first. For example, 2/9 ·
			// 3/4 uses 2/4 → 1/2 and 3/9 → 1/3, giving 1/6.
			TFraction first = new TFraction((TDouble)c1.num.D, (TDouble)c2.den.D);
			TFraction second = new TFraction((TDouble)c2.num.D, (TDouble)c1.den.D);
			TFraction val = new TFraction((TDouble)(first.num.D * second.num.D), (TDouble)(first.den.D * second.den.D));
			val.Units = c1.Units * c2.Units;
			return (TNumber)val;
		}

		public static TNumber operator /(TDouble c1, TFraction c2)
		{
			// A zero-numerator divisor makes this constructor throw DenominatorCantBeZero. For
			// example, 6 ÷ 3/4 reduces 6/3 to 2/1 and gives 2·4/1 = 8.
			TFraction first = new TFraction((TDouble)c1.D, (TDouble)c2.num.D);
			TFraction val = new TFraction((TDouble)(first.num.D * c2.den.D), (TDouble)first.den.D);
			val.Units = c1.Units / c2.Units;
			return (TNumber)val;
		}

		public static TNumber operator /(TFraction c1, TDouble c2)
		{
			// For example, (3/4) ÷ 6 reduces 3/6 to 1/2 and gives 1/(4·2) = 1/8.
			TFraction first = new TFraction((TDouble)c1.num.D, (TDouble)c2.D);
			TFraction val = new TFraction((TDouble)first.num.D, (TDouble)(c1.den.D * first.den.D));
			val.Units = c1.Units / c2.Units;
			return (TNumber)val;
		}

		public static TNumber operator /(TFraction c1, TFraction c2)
		{
			// This works as multiplying by the reciprocal with cross-reduction. For example, (2/3)
			// ÷ (4/9) uses 2/4 → 1/2 and 9/3 → 3/1, giving 3/2.
			TFraction first = new TFraction((TDouble)c1.num.D, (TDouble)c2.num.D);
			TFraction second = new TFraction((TDouble)c2.den.D, (TDouble)c1.den.D);
			TFraction val = new TFraction((TDouble)(first.num.D * second.num.D), (TDouble)(second.den.D * first.den.D));
			val.Units = c1.Units / c2.Units;
			return (TNumber)val;
		}

		public static bool operator >(TFraction c1, TFraction c2)
		{
			// The units check is skipped when either numerator is zero; the values themselves are
			// compared as doubles.
			if (c1.num.D != 0 && c2.num.D != 0 && !c1.Units.MathEqual(c2.Units))
				throw new EvaluationException(Error.DifferenceMultTypesInOpeation);
			return c1.ToDouble() > c2.ToDouble();
		}

		public static bool operator <(TFraction c1, TFraction c2)
		{
			if (c1.num.D != 0 && c2.num.D != 0 && !c1.Units.MathEqual(c2.Units))
				throw new EvaluationException(Error.DifferenceMultTypesInOpeation);
			return c1.ToDouble() < c2.ToDouble();
		}

		public static bool operator ==(TFraction c1, TFraction c2)
		{
			if ((object)c1 == null || (object)c2 == null)
				return ((object)c1 == null && (object)c2 == null);
			return (c1.num.D == c2.num.D && c1.den.D == c2.den.D && c1.Units == c2.Units);
		}

		public static bool operator !=(TFraction c1, TFraction c2)
		{
			return !(c1 == c2);
		}

		#endregion

		/// <summary>
		/// Arguments above 1e18 in size are refused. Exactly ±pi returns 0 in radian mode to avoid
		/// the tiny residue Math.Sin would give. In degree mode the value is multiplied by
		/// Constants.cp.
		/// </summary>
		public TNumber Sin()
		{
			double val = this.ToDouble();
			if (System.Math.Abs(val) > 1e+18)
				throw new EvaluationException(Error.TooBigValue);
			else
				if (System.Math.Abs(val) == System.Math.PI && GlobalParams.AnglesTypeMath != AnglesType.Degree)
					return (TNumber)0.0;
			return (TNumber)System.Math.Sin(GlobalParams.AnglesTypeMath == AnglesType.Degree ? val * Constants.cp.ToDouble() : val);
		}

		public TNumber Cos()
		{
			// In radian mode an exact ±π/2 returns 0 directly. Degree mode scales by Constants.cp
			// before calling Math.Cos.
			double val = this.ToDouble();
			if (System.Math.Abs(val) > 1e+18)
				throw new EvaluationException(Error.TooBigValue);
			else
				if (System.Math.Abs(val) == System.Math.PI / 2 && GlobalParams.AnglesTypeMath != AnglesType.Degree)
					return (TNumber)0.0;
			return (TNumber)System.Math.Cos(GlobalParams.AnglesTypeMath == AnglesType.Degree ? val * Constants.cp.ToDouble() : val);
		}

		public TNumber Tan()
		{
			double val = this.ToDouble();
			if (System.Math.Abs(val) > 1e+18)
				throw new EvaluationException(Error.TooBigValue);
			else
				if (System.Math.Abs(val) == System.Math.PI && GlobalParams.AnglesTypeMath != AnglesType.Degree)
					return (TNumber)0.0;
			return (TNumber)System.Math.Tan(GlobalParams.AnglesTypeMath == AnglesType.Degree ? val * Constants.cp.ToDouble() : val);
		}

		public TNumber Cot()
		{
			double val = this.ToDouble();
			if (System.Math.Abs(val) > 1e+18)
				throw new EvaluationException(Error.TooBigValue);
			else
				if (System.Math.Abs(val) == System.Math.PI / 2 && GlobalParams.AnglesTypeMath != AnglesType.Degree)
					return (TNumber)0.0;
			return (TNumber)(1 / System.Math.Tan(GlobalParams.AnglesTypeMath == AnglesType.Degree ? val * Constants.cp.ToDouble() : val));
		}

		/// <summary>
		/// The place count must be a whole number from 0 to 15. Rounding is half away from zero:
		/// with 1 place, 1.25 gives floor(12.5 + 0.5)/10 = 1.3 and -1.25 gives ceiling(-12.5 -
		/// 0.5)/10 = -1.3. The result is a bare double with no units.
		/// </summary>
		public double Round(TDouble value)
		{
			if (System.Math.Round(value.D) == value.D && value.D >= 0 && value.D <= 15)
			{
				double n = System.Math.Pow(10, value.ToDouble());
				if (this.ToDouble() >= 0.0)
					return (System.Math.Floor(this.ToDouble() * n + 0.5) / n);
				return (System.Math.Ceiling(this.ToDouble() * n - 0.5) / n);
			}
			else throw new EvaluationException(Error.FunctionRoundRange);
		}

		/// <summary>
		/// Truncates toward zero, so -2.7 gives -2 and 2.7 gives 2.
		/// </summary>
		public double Trunc()
		{
			if (this.ToDouble() >= 0.0)
				return (System.Math.Floor(this.ToDouble()));
			return (System.Math.Ceiling(this.ToDouble()));
		}

		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public TNumber Power(TFraction value)
		{
			// Both base and exponent are promoted to TComplex, and the complex Power does the
			// work.
			return (new TComplex((TComplex)this)).
				Power((TNumber)(new TComplex((TComplex)(value))));
		}

		#region Overrided methods: Clone, ToString

		public override BaseEntry Clone()
		{
			// The copy passes through TNumber, so the clone is whatever object TNumber holds for
			// this value.
			return new TNumber(this).obj;
		}

		public override double ToDouble()
		{
			return num.D / den.D;
		}

		public override string ToString(int decimalPlaces, FractionsType fractionType)
		{
			string s;
			string unit = Units.ToString();
			if (unit == "1")
				unit = "";
			else
				unit = "*" + unit;

			// Zero, and whole numbers over 1, print as plain numbers plus units.
			if (this.num.D == 0 || System.Math.Round(num.D) == num.D && den.D == 1)
				return num.ToString(decimalPlaces, fractionType) + unit;

			bool isRounded = false;
			bool isShort = false;

			if (fractionType == FractionsType.Auto)
			{
				// In Auto mode, parts whose digit strings are shorter than decimalPlaces print as
				// they are. For example, 1/3 with 4 places gives "{1}/{3}".
				if (num.D.ToString().Length < decimalPlaces && den.D.ToString().Length < decimalPlaces)
					isShort = true;
				else
				{
					// Longer fractions are rounded to decimalPlaces + 2 and rebuilt through the
					// double constructor. If either part of that rebuild stays shorter than
					// decimalPlaces, the rounded form is used.
					TFraction rounded = new TFraction(System.Math.Round(this.num.D / this.den.D, decimalPlaces + 2));
					if (!(rounded.num.D.ToString().Length >= decimalPlaces && rounded.den.D.ToString().Length >= decimalPlaces))
						isRounded = true;
				}
			}

			if (isShort == true)
			{
				// The sign goes in front of the braces and is stripped from the numerator, giving
				// forms like -{1}/{3}.
				s = (num.D < 0) ? "-" : "";
				return s + "{" + num.ToString(decimalPlaces, fractionType).TrimStart('-') + "}/{" + den.ToString(decimalPlaces, fractionType) + "}" + unit;
			}

			if (fractionType == FractionsType.Fraction || isRounded == true)
			{
				TNumber simplest;
				if (fractionType == FractionsType.Fraction)
					simplest = new TNumber(this);
				else
					simplest = new TNumber((TInfinity)System.Math.Round(this.ToDouble(), decimalPlaces));
				if (simplest.obj is TFraction)
				{
					TFraction rebuilt = (TFraction)simplest.obj;
					// The current parts are printed instead of the rebuilt ones if either rebuilt
					// part has a longer digit string, unless den is 1.
					if (this.den.D != 1 && ((rebuilt.num.D.ToString()).Length > num.D.ToString().Length || (rebuilt.den.D.ToString()).Length > den.D.ToString().Length))
					{
						s = (num.D < 0) ? "-" : "";
						return s + "{" + num.ToString(decimalPlaces, fractionType).TrimStart('-') + "}/{" + den.ToString(decimalPlaces, fractionType) + "}" + unit;
					}
					s = (rebuilt.num.D < 0) ? "-" : "";
					return (s + "{" + rebuilt.num.ToString(decimalPlaces, fractionType).TrimStart('-') + "}/{" + rebuilt.den.ToString(decimalPlaces, fractionType) + "}" + unit);
				}
				else if (simplest.obj is TDouble)
				{
					TDouble rez = (TDouble)simplest.obj;
					return rez.ToString(decimalPlaces, fractionType) + unit;
				}
				else throw new EvaluationException(Error.CantDetermine);
			}
			// When no fraction form is chosen, the quotient is printed as a decimal through
			// TDouble's formatting, then the units are appended.
			return new TDouble((this.num.D) / (this.den.D)).ToString(decimalPlaces, fractionType) + unit;
		}

		#endregion
	}
}

/*
 * Represents a real number that carries units, or a plain text value that cannot be used in
 * arithmetic. Any reading of D on a text value throws NotANumber. Binary operations come in
 * through Com, Sub, Mul, Div and Pow. When both sides are TDouble they use the operators below;
 * otherwise this value is cast to the other operand's wider numeric type and the work is done
 * there. Units follow the values: addition, subtraction and comparison require matching units
 * unless a side is zero, and multiplication combines them. Results with value zero get no units
 * copied on.
 */
using System;

using TalviMex.Manager;
using TalviMex.Math;
using TalviMex.Math.Symbolic;

namespace TalviMex.Math.Numeric
{
	public class TDouble : BaseEntry
	{
		/// <summary>
		/// When true, only Text is meaningful and d is never set by the constructor.
		/// </summary>
		public bool isText;
		private double d;
		public string Text;

		/// <summary>
		/// The getter guards all numeric use, so every operator below throws NotANumber if either
		/// side is a text value.
		/// </summary>
		public double D
		{
			get
			{
				if (isText)
				{
					throw new EvaluationException(Error.NotANumber);
				}
				return d;
			}
			set
			{
				d = value;
			}
		}

		/// <summary>
		/// A string starting with an apostrophe becomes a unit quantity of value 1, so that
		/// multiplying by it attaches the unit. Any other string, including an empty one, is kept
		/// as text.
		/// </summary>
		public TDouble(string text)
		{
			if (text.Length > 0 && text[0] == '\'')
			{
				this.Units = new MItem(text);
				d = 1;
				return;
			}

			Text = text;
			isText = true;
		}

		/// <summary>
		/// NaN and infinity are rejected here. Every arithmetic result built through this
		/// constructor therefore fails with CantOperate instead of holding a non-finite value.
		/// </summary>
		public TDouble(double D)
		{
			if (double.IsNaN(D) || Double.IsInfinity(D))
				throw new EvaluationException(Error.CantOperate);
			this.D = D;
		}

		public TDouble(TDouble D)
		{
			if (D.isText == true)
			{
				this.isText = D.isText;
				this.Text = D.Text;
			}
			else
			{
				if (double.IsNaN(D.d) || Double.IsInfinity(D.d))
					throw new EvaluationException(Error.CantOperate);
				this.D = D.d;
				// Units are copied only for nonzero values, so cloning a zero drops its units.
				if (D.d != 0)
					this.Units = D.Units;
			}
		}

		public static implicit operator TDouble(Double value) { return new TDouble(value); }

		#region Operators

		/// <summary>
		/// Com is addition. A non-TDouble operand handles it with the arguments swapped, so
		/// addition is treated as commutative.
		/// </summary>
		public override BaseEntry Com(BaseEntry value)
		{
			if (value is TDouble)
				return this + (TDouble)value;
			else
				return value.Com(this);
		}

		/// <summary>
		/// Each non-TDouble branch casts this value up to the operand's type, so the other class's
		/// operator does the work and .obj unwraps the result.
		/// </summary>
		public override BaseEntry Sub(BaseEntry value)
		{
			if (value is TDouble)
				return this - (TDouble)value;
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
				return this * (TDouble)value;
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
				return this / (TDouble)value;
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
			if (value is TDouble)
				return this.Power((TDouble)value);
			else
				if (value is TFraction)
					return ((TFraction)this).Power((TFraction)value).obj;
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

		public static TDouble operator +(TDouble c1, TDouble c2)
		{
			MItem MUnits;
			// A zero side takes the other side's units, so 0 + 5'm gives units m without a unit
			// check. Two nonzero values must have MathEqual units.
			if (c1.D == 0)
				MUnits = c2.Units;
			else
				if (c2.D == 0)
					MUnits = c1.Units;
				else
					if (c1.Units.MathEqual(c2.Units))
						MUnits = c1.Units;
					else
						throw new EvaluationException(Error.DifferenceMultTypesInOpeation);

			TDouble value = new TDouble(c1.D + c2.D);
			// A zero sum gets no units. For example, 5'm + (-5'm) gives a unitless 0.
			if (value.d != 0)
				value.Units = new MItem(MUnits);
			return value;
		}

		public static TDouble operator -(TDouble c1, TDouble c2)
		{
			MItem MUnits;
			if (c1.D == 0)
				MUnits = c2.Units;
			else
				if (c2.D == 0)
					MUnits = c1.Units;
				else
					if (c1.Units.MathEqual(c2.Units))
						MUnits = c1.Units;
					else
						throw new EvaluationException(Error.DifferenceMultTypesInOpeation);

			TDouble value = new TDouble(c1.D - c2.D);
			if (value.d != 0)
				value.Units = new MItem(MUnits);
			return value;
		}

		/// <summary>
		/// Units multiply even when they differ, so 2'm * 3's gives 6 with units m*s.
		/// </summary>
		public static TDouble operator *(TDouble c1, TDouble c2)
		{
			TDouble value = new TDouble(c1.D * c2.D);
			if (value.d != 0)
				value.Units = c1.Units * c2.Units;
			return value;
		}

		/// <summary>
		/// Division always yields a TFraction. Its constructor reduces the pair and throws
		/// DenominatorCantBeZero when c2 is zero.
		/// </summary>
		public static TFraction operator /(TDouble c1, TDouble c2)
		{
			return new TFraction(c1, c2);
		}

		/// <summary>
		/// Unit mismatch is only checked when both are nonzero, so 0 can be compared with any
		/// quantity.
		/// </summary>
		public static bool operator >(TDouble c1, TDouble c2)
		{
			if (c1.D != 0 && c2.D != 0 && !c1.Units.MathEqual(c2.Units))
				throw new EvaluationException(Error.DifferenceMultTypesInOpeation);

			return c1.D > c2.D;
		}

		public static bool operator <(TDouble c1, TDouble c2)
		{
			if (c1.D != 0 && c2.D != 0 && !c1.Units.MathEqual(c2.Units))
				throw new EvaluationException(Error.DifferenceMultTypesInOpeation);
			return c1.D < c2.D;
		}

		public static bool operator ==(TDouble c1, TDouble c2)
		{
			if ((object)c1 == null || (object)c2 == null) return ((object)c1 == null && (object)c2 == null);
			// Comparison is exact on the double values, with no tolerance.
			return c1.D == c2.D && c1.Units == c2.Units;
		}

		public static bool operator !=(TDouble c1, TDouble c2)
		{
			return !(c1 == c2);
		}

		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		#endregion

		public TDouble Power(TDouble value)
		{
			TDouble res;
			// The exponent itself must be unitless; only the base may carry units.
			BaseEntry.FireExceptionIfUnits(new BaseEntry[] { value });

			// 0 to a negative power throws DenominatorCantBeZero and 0^0 throws NotDetermine; 0 to
			// a positive power falls through to Math.Pow and gives 0.
			if (D == 0)
				if (value.D < 0)
					throw new EvaluationException(Error.DenominatorCantBeZero);
				else
					if (value.D == 0)
						throw new EvaluationException(Error.NotDetermine);

			// A negative base with a fractional exponent makes Math.Pow return NaN, which the
			// constructor rejects with CantOperate. For example, (-8)^0.5 fails this way.
			res = new TDouble(System.Math.Pow(D, value.D));
			// The exponent is turned into a unit item from its text, so m raised to 2 becomes the
			// unit m^2.
			res.Units = this.Units ^ new MItem(value.ToString());
			return res;
		}

		public TDouble Sign()
		{
			if (D == 0)
				return (TDouble)0;
			else
				if (D < 0)
					return (TDouble)(-1);
			return (TDouble)1;
		}

		/// <summary>
		/// Builds a D-by-D matrix with 1 on the diagonal and 0 elsewhere. For example, D = 2 gives
		/// [[1,0],[0,1]].
		/// </summary>
		public TMatrix Identity()
		{
			if (System.Math.Round(D, 0) != D)
				throw new EvaluationException(Error.NotAInteger);

			TMatrix res = new TMatrix(new TNumber[(int)D, (int)D]);
			for (int j = 0; j < D; j++)
			{
				for (int i = 0; i < D; i++)
				{
					if (i == j)
						res.unit[i, j] = (TNumber)1.0;
					else
						res.unit[i, j] = (TNumber)0.0;
				}
			}
			return res;
		}

		/// <summary>
		/// Builds a zero matrix with D rows and value.D columns; i indexes rows and j indexes
		/// columns.
		/// </summary>
		public TMatrix Matrix(TDouble value)
		{
			if (System.Math.Round(D, 0) != D || System.Math.Round(value.D, 0) != value.D)
				throw new EvaluationException(Error.NotAInteger);

			TMatrix res = new TMatrix(new TNumber[(int)D, (int)value.D]);
			for (int j = 0; j < value.D; j++)
			{
				for (int i = 0; i < D; i++)
				{
					res.unit[i, j] = (TNumber)0.0;
				}
			}
			return res;
		}

		/// <summary>
		/// Accepts only non-negative whole numbers; 0! gives 1 because the loop does not run. A
		/// large D yields infinity, where the loop stops and the TDouble constructor rejects it.
		/// </summary>
		public TDouble Factorial()
		{
			if (System.Math.Round(D) == D && D >= 0)
			{
				// The product starts at 1. For example, D = 5 multiplies 1·1·2·3·4·5 = 120.
				double n = 1;
				for (double i = 1; i <= D && !double.IsInfinity(n); i++)
				{
					n *= i;
				}
				return new TDouble(n);
			}
			else
				throw new EvaluationException(Error.NotAValidInput);
		}

		/// <summary>
		/// C# % keeps the sign of the dividend, so -7 mod 3 gives -1.
		/// </summary>
		public TNumber Mod(TDouble value)
		{
			return (TNumber)(D % value.D);
		}

		/// <summary>
		/// Returns a whole number from 0 to D-1, drawn from the shared Constants.random generator;
		/// D is truncated to int first.
		/// </summary>
		public TDouble Random()
		{
			return (TDouble)Constants.random.Next((int)D);
		}

		#region Overrided methods: Clone, ToString

		public override BaseEntry Clone()
		{
			// Cloning goes through the copy constructor, so text state is kept and zero values
			// lose their units.
			return new TDouble(this);
		}

		public override double ToDouble()
		{
			return D;
		}

		public override string ToString(int decimalPlaces, FractionsType fractionType)
		{
			if (isText)
				return Text;
			else
			{
				string unit = Units.ToString();
				// The unit text "1" means unitless and is omitted; any other unit is appended as
				// "*unit".
				if (unit == "1")
					unit = "";
				else
					unit = "*" + unit;
				// Formats in exponent form first to find the power of ten, e.g. 12345 with 2
				// places gives "1.23E+004", so exponent = 4.
				string res = this.D.ToString("E" + decimalPlaces);
				string[] parts = res.Split('E');
				string mantissa = MathMethods.LongNumber(parts[0]);
				int exponent = System.Convert.ToInt32(parts[1]);
				// When the mantissa text is "0", the plain "0" is returned without any unit
				// suffix.
				if (mantissa == "0")
					return mantissa;
				// Fixed-point form is used when exponent is between -(decimalPlaces-1) and
				// decimalPlaces; otherwise the mantissa*10^{exponent} form is used. With 2 places,
				// 123 (exponent 2) prints rounded as a plain number, while 12345 (exponent 4) and
				// 0.001 (exponent -3) use the power-of-ten form.
				if (System.Math.Abs(exponent) < decimalPlaces && exponent < 0 || System.Math.Abs(exponent) < decimalPlaces + 1 && exponent >= 0)
					return MathMethods.SetUserSeparator(MathMethods.LongNumber(System.Math.Round(this.D, decimalPlaces))) + unit;
				else
					return MathMethods.SetUserSeparator(mantissa + "*10^{" + exponent.ToString() + "}") + unit;
			}
		}
		#endregion
	}
}

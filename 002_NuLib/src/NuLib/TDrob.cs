/*
 * Holds an exact fraction of two TDouble parts, normalized on construction. A zero numerator
 * forces denominator 1, a negative denominator passes its sign to the numerator, and both parts
 * are divided by their greatest common divisor. The constructor from double reads the number's
 * decimal text to get the fraction. Arithmetic operators combine numerators and denominators and
 * return TNumber, Power goes through TComplex, and ToString chooses a whole number, a fraction or
 * a rounded decimal according to the LangSelection settings.
 */
using System;
using torronex;
namespace NuLib
{
	/// <summary>
	/// TDrob - дробь.
	/// Числа должны быть конечны.
	/// </summary>
	public class TDrob
	{ 
		/// <summary>
		/// After construction den is never zero or negative.
		/// </summary>
		public   TDouble num;                                   // числитель
		public   TDouble den;                                   // знаменатель
 
		/// Конструкторы
		public TDrob(TDouble num, TDouble den)
		{
			// A zero denominator throws.
			if(den.D==0)
				throw new SSException(Error.Zerowise_negative);
 
			// Zero becomes 0/1, so every zero compares equal with ==.
			if(num.D==0)
				den = (TDouble)1;
			else
			if(den.D!=1 || num.D!=1)	// Упрощаем дробь
				MakeSimple(ref num, ref den);
 
			this.num = num;
			this.den = den; 
		}
		// Создание дроби на основе числа
		// 12.0       -> 12/1
		// 0,2        -> 2/10->1/5
		// 123456789  -> 123456789/1
		// 12345,678  -> 12345678/1000->6172839/500
		public TDrob(double D)
		{
			// f99 writes 99 fixed decimals; trailing zeros and then a bare separator are trimmed,
			// and comma or period is accepted. Example: 2.5 gives "2.5", so 25 over 10^1, reduced
			// to 5/2; 12.0 leaves "12" and becomes 12/1.
			string tmp = D.ToString("f99").TrimEnd(new char[]{'0'}).TrimEnd(new char[]{',', '.'});
			if(tmp.Split(new char[]{',', '.'}).Length==2)
			{
				num = (TDouble)Convert.ToDouble(tmp.Replace(",","").Replace(".",""));
				den = (TDouble)Math.Pow(10,tmp.Split(new char[]{',', '.'})[1].Length);
			}
			else
			{
				num = (TDouble)Convert.ToDouble(tmp);
				den = (TDouble)1;
			}
			MakeSimple(ref num, ref den);
		}
		public TDrob(double num, double den) : this(new TDouble(num),new TDouble(den)) {}
 
		public TDrob(TDrob value) : this(value.num,value.den) {}
 
		private void MakeSimple(ref TDouble num, ref TDouble den)
		{
			// The sign moves to the numerator first, so 3/−6 becomes −3/6.
			if(den.D<0)
			{
				num = new TDouble(-num.D);
				den = new TDouble(-den.D);
			}
			// Reduction is skipped when either part is 1. Euclid's loop on absolute values stops
			// when one reaches 0, so their sum is the divisor. Example: for 12/18, 18 % 12 = 6 and
			// 12 % 6 = 0, divisor 6, result 2/3; −3/6 becomes −1/2.
			if(den.D!=1 && num.D!=1)
			{
				double	tempNum = Math.Abs(num.D);
				double	tempDen = Math.Abs(den.D);
				while(tempNum!=0 && tempDen!=0)    // алгоритм Евклида
				{
					if(tempNum>tempDen)
						tempNum = tempNum%tempDen;
					else 
						tempDen = tempDen%tempNum;
				}
				num.D /= tempNum+tempDen;
				den.D /= tempNum+tempDen;
			}
		}
 
		/// Функции
		public override bool Equals(object obj)					// переопределяем
		{
			// Compares by value, as == does.
			return obj is TDrob && this == (TDrob)obj;
		}
		public override int GetHashCode()			     		// переопределяем
		{
			// Hashes the same two parts that == compares, so equal fractions hash alike.
			return num.D.GetHashCode () ^ den.D.GetHashCode ();
		}
		// дробь в степень
		public TNumber Power(TDrob value)
		{
			// Both fractions become complex numbers, so the result follows TComplex.Power and its
			// root selection; 8 to the power 1/3 can yield several roots.
			return new TComplex(this).Power((TNumber)new TComplex(value));
		}
		// Переводим TDrob в double
		public double ToDouble(bool control)
		{
			// With control the quotient passes through TDouble, which throws on NaN or infinity;
			// without it the raw quotient is returned.
			if(control)
			{
				return new TDouble(num.D/den.D).ToDouble();
			}
			return num.D/den.D;
		}
		// Переводим TDrob в double
		public double ToDouble()
		{
			return new TDouble(num.D/den.D).ToDouble();
		}
		// Переводим TDrob в EquImage[]
		public EquImage[] ToEI()
		{
			return new String2ArrayOfEquImage().Convert(this.ToString()); // этот метод выдаст картинку
		}
		// ToString специально для TDouble (при переводе в эксп.формат).
		public string ToString(TDouble D)
		{
			// Formats in exponent notation with num_ISO digits; the int parse drops a plus sign
			// and zero padding from the exponent. Exponents from −(num_ISO − 1) up to num_ISO
			// print as a rounded plain number, others as mantissa*{10}^{exponent}; with num_ISO 5,
			// exponent 6 takes the power form.
			string[] parts   = D.D.ToString("E"+LangSelection.num_ISO).Split(new char[]{'E'});
			string mantissa  = MathMethods.LongNumber(parts[0]);
			string exponent  = Convert.ToInt32(parts[1]).ToString();
			if(mantissa == "0")
				return "0";
			if(Math.Abs(Convert.ToInt32(exponent))<LangSelection.num_ISO && Convert.ToInt32(exponent)<0 ||
				Math.Abs(Convert.ToInt32(exponent))<LangSelection.num_ISO+1 && Convert.ToInt32(exponent)>=0)
				return MathMethods.LongNumber(Math.Round(D.D,LangSelection.num_ISO));
			return mantissa+"*{10}^{"+exponent+"}";
		}
		// ToString дроби
		public override string ToString()
		{
			// успешный перевод в обыкновенную
			if(num.D==0 || Math.Round(num.D)==num.D && den.D==1)
				return ToString(num);
			// In mixed style, bothFit means both parts fit in num_ISO characters and are shown as
			// a fraction. Otherwise the quotient is rounded to num_ISO+2 digits and rebuilt, and
			// roundedFits means one part of that rebuilt fraction fits.
			bool roundedFits = false;
			bool bothFit = false;
			if(LangSelection.fraction_ISO == FractionType.Mixed)
			{
				// Числитель или знаменатель не влезут в поле ввода
				if(num.D.ToString().Length<LangSelection.num_ISO && den.D.ToString().Length<LangSelection.num_ISO)
					bothFit = true;
				else
				{
					TDrob rounded = (TDrob)new TNumber(Math.Round(num.D/den.D,LangSelection.num_ISO+2));
					if(rounded.num.D.ToString().Length<LangSelection.num_ISO || rounded.den.D.ToString().Length<LangSelection.num_ISO)
						roundedFits = true;
				}
			}
			if(bothFit)
				return (num.D<0 ? "-" : "") + "{"+ToString(num).TrimStart(new char[]{'-'})+"}/{"+ToString(den)+"}";
			if(LangSelection.fraction_ISO == FractionType.Rational || roundedFits)
			{
				// выводим как есть
				TNumber rounded = (TNumber)new TDrob(Math.Round(num.D/den.D,LangSelection.num_ISO));

				if(rounded.obj is TDrob)
				{
					// выводим как есть
					TDrob fraction = (TDrob)rounded.obj;
					// If rounding gave longer numerator or denominator text than the stored
					// fraction, the stored fraction is printed instead.
					if(den.D!=1 && (fraction.num.D.ToString().Length>num.D.ToString().Length || fraction.den.D.ToString().Length>den.D.ToString().Length))
						return (num.D<0 ? "-" : "") + "{"+ToString(num).TrimStart(new char[]{'-'})+"}/{"+ToString(den)+"}";
					return (fraction.num.D<0 ? "-" : "") + "{"+ToString(fraction.num).TrimStart(new char[]{'-'})+"}/{"+ToString(fraction.den)+"}";
				}
				else
				if(rounded.obj is TDouble)
				{
					TDouble quotient = (TDouble)rounded.obj;
					// выводим как есть
					return ToString(quotient);
				}
				else
					throw new SSException(Error.Unk_Unit_impl_op);
			}
			// Fallback when no fraction form was chosen: the quotient as a decimal.
			return ToString(new TDouble(num.D/den.D));
		}
		// Перегрузка
		// double, TDouble и TNumber -> TDrob
		public static implicit operator TDrob(double value)
		{
			// Uses the two-number constructor, not the decimal-text one, and denominator 1 skips
			// reduction, so 0.5 stays 0.5 over 1 rather than 1/2.
			return new TDrob(value,1.0d);
		}
		public static implicit operator TDrob(TDouble value)
		{
			return new TDrob(value,(TDouble)1);
		}
		public static implicit operator TDrob(TNumber value)
		{
			if(value.obj is TDouble)
				return (TDrob)(TDouble)value.obj;
			if(value.obj is TDrob)
				return (TDrob)value.obj;
			throw new SSException(Error.Unk_Unit_impl_op);
		}
		// Арифметические операторы
		public static TNumber operator +(TDrob c1, TDrob c2)
		{
			// a/b + c/d = (ad + cb)/(bd); the pair is handed to TNumber unreduced.
			return new TNumber(c1.num.D*c2.den.D+c2.num.D*c1.den.D,c1.den.D*c2.den.D);
		}
		public static TNumber operator -(TDrob c1, TDrob c2)
		{
			return new TNumber(c1.num.D*c2.den.D-c2.num.D*c1.den.D,c1.den.D*c2.den.D);
		}
		public static TNumber operator *(TDrob c1, TDrob c2)
		{
			// Cross-reduces before multiplying to keep products small: for 4/9 · 3/8, 4/8 becomes
			// 1/2 and 3/9 becomes 1/3, giving 1/6.
			TDrob tmp1 = new TDrob(c1.num.D,c2.den.D);
			TDrob tmp2 = new TDrob(c2.num.D,c1.den.D);
			return new TNumber(tmp1.num.D*tmp2.num.D,tmp1.den.D*tmp2.den.D);
		}
		public static TNumber operator /(TDrob c1, TDrob c2)
		{
			// (a/b)/(c/d) is formed as (a/c)·(d/b) with both pairs reduced first; a divisor with
			// numerator zero makes the constructor throw. Example: 2/3 ÷ 4/9 gives 1/2 and 3/1, so
			// 3/2.
			TDrob tmp1 = new TDrob(c1.num.D,c2.num.D);
			TDrob tmp2 = new TDrob(c2.den.D,c1.den.D);
			return new TNumber(tmp1.num.D*tmp2.num.D,tmp2.den.D*tmp1.den.D);
		}
		// Операторы сравнения
		public static bool operator >(TDrob c1, TDrob c2)
		{
			// Ordering compares the raw double quotients, without the TDouble range check.
			return (c1.ToDouble(false)>c2.ToDouble(false));
		}
		public static bool operator <(TDrob c1, TDrob c2)
		{
			return (c1.ToDouble(false)<c2.ToDouble(false));
		}
		public static bool operator ==(TDrob c1, TDrob c2)
		{
			// Exact part comparison works for fractions built by the constructors, since they are
			// reduced, so 2/4 and 1/2 are stored alike.
			return (c1.num.D==c2.num.D && c1.den.D==c2.den.D);
		}
		public static bool operator !=(TDrob c1, TDrob c2)
		{
			return !(c1 == c2);
		}
	}
}

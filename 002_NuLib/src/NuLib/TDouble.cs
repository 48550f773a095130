using System;
using torronex;
namespace NuLib
{
	/// <summary>
	/// TDouble - дабл. максимум 15 цифр после запятой.
	/// Цифра не должна быть бесконечной, комплексной и т.д.
	/// </summary>
	public class TDouble
	{
		/// <summary>
		/// Holds a finite value: both constructors reject NaN and infinity, so arithmetic that
		/// overflows fails when the result is wrapped.
		/// </summary>
		public double D;										// значение дабла

		// Конструкторы
		public TDouble(double D)								// создание из double
		{
			if(Double.IsNaN(D) || Double.IsInfinity(D))
				throw new SSException(Error.Not_a_number);
			this.D = D;
		}
		public TDouble(TDouble D)								// создание из TDouble
		{
			if(Double.IsNaN(D.D) || Double.IsInfinity(D.D))
				throw new SSException(Error.Not_a_number);
			this.D = D.D;
		}
		// Методы
		public override bool Equals(object obj)					// переопределяем
		{
			return base.Equals (obj);
		}
		public override int GetHashCode()						// переопределяем
		{
			return base.GetHashCode ();
		}
		// Дабл в степень
		public TNumber Power(TNumber value)
		{
			if(value.obj is TDouble)
			{
				TDouble cValue		= (TDouble)value;
				// Zero base: a negative exponent raises Zerowise_negative and 0^0 raises
				// Inf_with_func. Every other pair goes to Math.Pow.
				if(D==0)
				{
					if(cValue.D<0)
						throw new SSException(Error.Zerowise_negative);
					if(cValue.D==0)
						throw new SSException(Error.Inf_with_func);
				}

				// Wrapping in TDouble turns a NaN or infinite Math.Pow result into Not_a_number.
				// For example, Math.Pow(-8, 1.0/3) is NaN.
				return (TNumber)new TDouble(Math.Pow(D,cValue.D)).ToDouble();
			}
			throw new SSException(Error.Unk_Unit_pow);
		}
		// Синус (в градусах, если так задано в настройках)
		public TNumber Sin()
		{
			// In degree mode the argument is first multiplied by Constants.cp. The same scaling is
			// used in Cos, Tan and Cot.
			return (TNumber)Math.Sin(LangSelection.corner_ISO == CornerType.Degree ? new TDouble(D*Constants.cp.ToDouble(false)).D : D);
		}
		// Косинус (в градусах, если так задано в настройках)
		public TNumber Cos()
		{
			return (TNumber)Math.Cos(LangSelection.corner_ISO == CornerType.Degree ? new TDouble(D*Constants.cp.ToDouble(false)).D : D);
		}
		// Тангенс (в градусах, если так задано в настройках)
		public TNumber Tan()
		{
			return (TNumber)Math.Tan(LangSelection.corner_ISO == CornerType.Degree ? new TDouble(D*Constants.cp.ToDouble(false)).D : D);
		}
		// Котангенс (в градусах, если так задано в настройках)
		public TNumber Cot()
		{
			return (TNumber)(1/Math.Tan(LangSelection.corner_ISO == CornerType.Degree ? new TDouble(D*Constants.cp.ToDouble(false)).D : D));
		}
		// Знак числа
		public TDouble Sign()
		{
			if(this.D==0)
				return (TDouble)0.0d;
			if(this.D<0)
				return (TDouble)(-1.0d);
			return (TDouble)1.0d;
		}
		// единичная матрица DxD
		public TMatrix Identity()
		{
			// The size must be a whole number. The result has 1 where row equals column and 0
			// elsewhere, so 2 gives [[1,0],[0,1]].
			if(Math.Round(D,0)!=D)
				throw new SSException(Error.Unk_Oper_arg_dbl);
			TMatrix	tmp		= new TMatrix(new TNumber[(int)D,(int)D]);
			for(int t=0; t<D; t++)
				for(int x=0; x<D; x++)
				{
					if(x==t)
						tmp.unit[x,t]	= (TNumber)1;
					else tmp.unit[x,t]	= (TNumber)0;
				}
			return tmp;
		}
		// нулевая матрица NxM
		public TMatrix Matrix(TDouble value)
		{
			// Both sizes must be whole numbers. This value is the row count and the argument is
			// the column count.
			if(Math.Round(D,0)!=D || Math.Round(value.D,0)!=value.D)
				throw new SSException(Error.Unk_Oper_arg_dbl);
			TMatrix	tmp		    = new TMatrix(new TNumber[(int)D,(int)value.D]);
			for(int x=0; x<value.D; x++)
				for(int y=0; y<D; y++)
					tmp.unit[y,x]	= (TNumber)0;
			return tmp;
		}
		// факториал (только для целых неотрицательных)
		public TDouble Factorial()
		{
			// Only whole numbers from 0 up are accepted, and 0! is 1. From 171! the product
			// exceeds double range: the loop stops there and new TDouble throws Not_a_number.
			if(Math.Round(this.D)==this.D && this.D>=0)
			{
				double tmp	= 1;
				for(double t=1; t<=this.D && !Double.IsInfinity(tmp); t++)
					tmp		*= t;
				return new TDouble(tmp);
			}
			throw new SSException(Error.Oper_Not_Supportedd);
		}
		// остаток от деления
		public TNumber Mod(TDouble value) 
		{
			return (TNumber)(D%value.D);
		}
		// округление
		public TNumber Round(TDouble value)
		{
			// The digit count must be a whole number from 0 to 15, which is the range Math.Round
			// accepts.
			if(Math.Round(value.D)==value.D && value.D>=0 && value.D<16)
				return (TNumber)Math.Round(D,(int)value.D);
			throw new SSException(Error.Round_code);
		}
		// Выдает целое случайное число от 0 до D (не включая D)
		public TDouble Random()
		{
			// Random.Next returns 0 to max-1 and throws for a negative max. The cast to int drops
			// any fraction of D.
			return (TDouble)Constants.random.Next((int)D);
		}
		// Округляет в меньшую сторону
		public TDouble Trunc()
		{
			// The fraction is dropped towards zero, so -2.5 becomes -2.
			return (TDouble)Math.Truncate(D);
		}
		// Переводим TDouble в double
		public double ToDouble()
		{
			return D;
		}
		// Перегрузка
		// double и TNumber -> TDouble
		public static implicit operator TDouble(double value)
		{
			return new TDouble(value);
		}
		public static implicit operator TDouble(TNumber value)
		{
			if(value.obj is TDouble)
				return (TDouble)value.obj;
			throw new SSException(Error.Unk_Unit_impl_op);
		}

		// Арифметические операторы
		public static TNumber operator +(TDouble c1, TDouble c2)
		{
			return (TNumber)(c1.D+c2.D);
		}
		public static TNumber operator -(TDouble c1, TDouble c2)
		{
			return (TNumber)(c1.D-c2.D);
		}
		public static TNumber operator *(TDouble c1, TDouble c2)
		{
			return (TNumber)(c1.D*c2.D);
		}
		public static TNumber operator /(TDouble c1, TDouble c2)
		{
			// Division produces a TDrob, so 1/3 stays exact and a zero divisor raises TDrob's
			// error.
			return new TNumber(new TDrob(new TDouble(c1),new TDouble(c2)));
		}
		public static bool operator >(TDouble c1, TDouble c2)
		{
			return c1.D>c2.D;
		}
		public static bool operator <(TDouble c1, TDouble c2)
		{
			return c1.D<c2.D;
		}
		public static bool operator ==(TDouble c1, TDouble c2)
		{
			// This is exact double equality with no tolerance.
			return c1.D==c2.D;
		}
		public static bool operator !=(TDouble c1, TDouble c2)
		{
			return !(c1 == c2);
		}
	}
}

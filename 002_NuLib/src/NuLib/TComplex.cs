/*
 * Represents a complex number as two TInfinity parts and supplies its arithmetic, powers and
 * roots, trigonometric and hyperbolic functions with their inverses, logarithms and text output.
 * Most functions rest on a few core methods. Power turns an exponent into one or more roots in
 * polar form, Abs and Arg give modulus and angle, Ln combines those two, and the trigonometric and
 * inverse functions are written as exponentials and logarithms. Global LangSelection settings
 * steer results: corner_ISO selects degree scaling of angles, and ansType_ISO decides which roots
 * Power returns.
 */
using System;
using System.Collections;
using torronex;
namespace NuLib
{
	/// <summary>
	/// TComplex - комплексное число.
	/// Числа без ограничений.
	/// </summary>
	public class TComplex
	{	 
		/// <summary>
		/// Both parts are used throughout as num/den fractions through their num and den fields,
		/// and Abs and Arg combine them by cross-multiplying.
		/// </summary>
		public   TInfinity Re;                                  // действительная часть комплекса 
		public   TInfinity Im;                                  // мнимая часть комплекса
	 
		/// Конструкторы
		public TComplex(double Re, double Im)
		{
		    // Each numeric constructor converts both parts to TInfinity, so every TComplex holds
		    // the same part type whatever it was built from.
		    this.Re = (TInfinity)Re; 
		    this.Im = (TInfinity)Im;
		}
		public TComplex(TDouble Re, TDouble Im)
		{
		    this.Re = (TInfinity)Re; 
		    this.Im = (TInfinity)Im;
		}
		public TComplex(TDrob Re, TDrob Im)
		{
		    this.Re = (TInfinity)Re; 
		    this.Im = (TInfinity)Im;
		}
		public TComplex(TInfinity Re, TInfinity Im)
		{
		    this.Re = Re; 
		    this.Im = Im;
		}
		public TComplex(TComplex value)
		{
		    this.Re = value.Re; 
		    this.Im = value.Im;
		}
	 
 
		/// Функции
		public override bool Equals(object obj)					// переопределяем
		{
			return base.Equals (obj);
		}
		public override int GetHashCode()			     		// переопределяем
		{
			return base.GetHashCode ();
		}
		// Комплекс в степень
		public TNumber Power(TNumber value)
		{
			// Only complex, double or fraction exponents are accepted; anything else reaches the
			// Unk_Unit_pow throw at the end.
			if(value.obj is TComplex || value.obj is TDouble || value.obj is TDrob)
			{
				TComplex cValue	= (TComplex)value;
				// For a zero base, a negative real exponent throws and any other nonzero exponent
				// gives 0.
				if(Re.num.D==0 && Im.num.D==0 && cValue.Re.num.D<0)
					throw new SSException(Error.Zerowise_negative);
				if(Re.num.D==0 && Im.num.D==0)
				{
					if(cValue.Re.num.D!=0 || cValue.Im.num.D!=0)
						return (TNumber)0;
				}
				// A zero exponent returns 1, and this also covers a zero base, because the
				// zero-base branch above only returns for a nonzero exponent.
				if(cValue.Re.num.D==0 && cValue.Im.num.D==0)
					return (TNumber)1;				
				// With exponent w = R + iI and base angle φ, z^w = exp(w·(ln|z| + iφ)); tmpRho
				// holds ln|z| and tmpFi the angle used for the first root.
				double tmpR		= cValue.Re.ToDouble(false);
				double tmpI		= cValue.Im.ToDouble(false);
				double tmpRho	= Math.Log(Abs().ToDouble(false));
				double tmpFi	= Arg().ToDouble(false)+(Re.num.D<0 && Im.num.D<0 ? 2*Math.PI : 0);
				// Знаменатель Re в степени
				int rootCount	= 1;
				// A purely real exponent whose real part has a denominator below 100 yields that
				// many roots, so 1/3 gives 3; otherwise only one value is formed.
				if(tmpI==0 && cValue.Re.den.D<100)
					rootCount	= Convert.ToInt32(cValue.Re.den.D);
				// если Re<0, Im<0, то выводим первый корень
				if(Re.num.D/Re.den.D<0 && Math.Round(Im.num.D/Im.den.D,10)<0)
					tmpFi		-= 2*Math.PI;
				TSystem roots		= new TSystem(new TNumber[rootCount]);
				// Перебираем углы
				int t;
				double angle,modulus,phase;
				// Each root adds 2π·t to the angle. For 8^(1/3) the modulus is exp(ln 8/3) = 2 for
				// all three and the phases are 0, 2π/3 and 4π/3, giving 2, −1+1.732i and
				// −1−1.732i. Cos and Sin are rounded to 15 places so values such as cos(π/2)
				// become exact zero for the imaginary-part tests below.
				for(t=0; t<rootCount; t++)
				{
					angle			= tmpFi+2*Math.PI*t;
					modulus			= Math.Exp(tmpR*tmpRho-tmpI*angle);
					phase			= tmpI*tmpRho+tmpR*angle;
					roots.matrix[t]	= (TNumber)new TComplex((TDrob)new TNumber(modulus*Math.Round(Math.Cos(phase),15)),(TDrob)new TNumber(modulus*Math.Round(Math.Sin(phase),15)));
					// Main mode returns the first root at once. Real mode returns the first root
					// with zero imaginary part, or the first root once the last one is reached
					// without one; for 8^(1/3) both give 2.
					if(LangSelection.ansType_ISO == AnswerType.Main)
						return ((TMatrix)roots.matrix[0]).unit[0,0];
					if(LangSelection.ansType_ISO == AnswerType.Real)
					{
						// если мнимая часть - 0
						if(((TComplex)((TMatrix)roots.matrix[t]).unit[0,0]).Im.ToDouble()==0)
							return (TNumber)((TComplex)((TMatrix)roots.matrix[t]).unit[0,0]).Re;
						else
						if(t==rootCount-1)
							return ((TMatrix)roots.matrix[0]).unit[0,0];
					}
				}
				// Выводим все существующие
				Stack res	= new Stack();
				// действительные
				if(LangSelection.ansType_ISO == AnswerType.All)
				{
					// All mode keeps the real parts of the roots whose imaginary part is zero.
					for(int t1=0; t1<roots.matrix.Length; t1++)
                    {
						// если мнимая часть - 0
						if(((TComplex)((TMatrix)roots.matrix[t1]).unit[0,0]).Im.ToDouble()==0)
							res.Push(((TComplex)((TMatrix)roots.matrix[t1]).unit[0,0]).Re);
					}
					// TInfinity -> TSystem
					roots			= new TSystem(new TNumber[res.Count]);
					// The stack is popped into the new system from its end, so the kept values
					// keep the order in which the roots were found.
					for(int p=roots.matrix.Length-1; p>=0; p--)
						roots.matrix[p]	= (TNumber)(TInfinity)res.Pop();
				}
				// мнимые
				else
				if(LangSelection.ansType_ISO == AnswerType.Imaginary)
				{
					// Imaginary mode keeps the imaginary parts of roots that have one; for 8^(1/3)
					// that is about 1.732 and −1.732.
					for(int t1=0; t1<roots.matrix.Length; t1++)
                    {
						// если мнимая часть не 0
						if(((TComplex)((TMatrix)roots.matrix[t1]).unit[0,0]).Im.ToDouble()!=0)
							res.Push(((TComplex)((TMatrix)roots.matrix[t1]).unit[0,0]).Im);
					}
					// TInfinity -> TSystem
					roots			= new TSystem(new TNumber[res.Count]);
					for(int p=roots.matrix.Length-1; p>=0; p--)
						roots.matrix[p]	= (TNumber)(TInfinity)res.Pop();
				}
				// An empty filtered list throws; in a mode not handled above, the full list of
				// roots is returned.
				if(roots.matrix.Length==0)
					throw new SSException(Error.Root_not_exist);
				return (TNumber)roots;
			}
			throw new SSException(Error.Unk_Unit_pow);
		}
		// Дек\рек
		public TNumber xy2pol()
		{
			// Treats Re as x and Im as y by turning each into a complex number and passing them to
			// the two-argument form.
			TComplex re	= (TComplex)Re;
			TComplex im	= (TComplex)Im;
			return re.xy2pol(im);
		}
		// Декартовы -> полярные
		public TNumber xy2pol(TComplex value)
		{
			// Both arguments must be real, with x from this and y from value. The result is the
			// system {modulus, angle}, the angle divided by Constants.cp in degree mode; x 3 and y
			// 4 give modulus 5.
			if(Im.num.D!=0 || value.Im.num.D!=0)
				throw new SSException(Error.Pol_with_im);
			TComplex	point= new TComplex(Re,value.Re);
			return (TNumber)new TSystem(new TNumber[]{
														 (TNumber)point.Abs(),
														 (TNumber)point.Arg()*(LangSelection.corner_ISO != CornerType.Degree ? (TNumber)1 : (TDrob)1/Constants.cp)
													 });
		}
		// полярные -> Декартовы
		public TNumber pol2xy(TComplex value)
		{
			// this is the radius and value the angle; Cos and Sin apply degree scaling themselves,
			// so none is done here.
			if(Im.num.D!=0 || value.Im.num.D!=0)
				throw new SSException(Error.Pol_with_im);
			return (TNumber)new TSystem(new TNumber[]{(TNumber)(this)*value.Cos(),(TNumber)(this)*value.Sin()});
		}
		// Синус
		public TNumber Sin()
		{
			// Sine uses the exponential form (t − 1/t)/(2i) with t = Constants.ei raised to z, and
			// degree mode first multiplies z by Constants.cp. An imaginary part that is not a
			// plain value throws.
			if(Im.inf!=InfType.val)
				throw new SSException(Error.Inf_with_func);
			TComplex z	= this;
			if(LangSelection.corner_ISO == CornerType.Degree)
				z		= z*Constants.cp;
			TComplex t = (TComplex)Constants.ei.Power((TNumber)(z));
			return (t-(TComplex)(1/t))/(2*new TComplex(0,1));
		}
		// Косинус
		public TNumber Cos()
		{
			if(Im.inf!=InfType.val)
				throw new SSException(Error.Inf_with_func);
			TComplex z	= this;
			if(LangSelection.corner_ISO == CornerType.Degree)
				z		= z*Constants.cp;
			TComplex t	= (TComplex)Constants.ei.Power((TNumber)(z));
			return (t+(TComplex)(1/t))/2;
		}
		// Тангенс
		public TNumber Tan()
		{
			if(Im.inf!=InfType.val)
				throw new SSException(Error.Inf_with_func);
			TComplex z	= this;
			if(LangSelection.corner_ISO == CornerType.Degree)
				z		= z*Constants.cp;
			TComplex t = (TComplex)Constants.ei.Power((TNumber)(z));
			// tan = (t² − 1)/(i(t² + 1)) with the same t as in Sin and Cos.
			return (t*t-1)/(new TComplex(0,1)*(TComplex)((t*t)+1));
		}
		// Котангенс
		public TNumber Cot()
		{
			if(Im.inf!=InfType.val)
				throw new SSException(Error.Inf_with_func);
			TComplex z	= this;
			if(LangSelection.corner_ISO == CornerType.Degree)
				z		= z*Constants.cp;
			TComplex t = (TComplex)Constants.ei.Power((TNumber)(z));
			// cot = i(1 + 2/(t² − 1)), which equals i(t² + 1)/(t² − 1).
			return new TComplex(0,1)*(TComplex)(1+2/((t*t)-1));
		}
		// Арксинус (=-iln(i*x+sqrt(1-x^2)))
		public TNumber ASin()
		{
			// The square root comes from Power with exponent 1/2, so it follows the root-selection
			// mode of Power; in degree mode the result is multiplied by Constants.cpr.
			TComplex logArg=(TComplex)(new TComplex(0,1)*this+new TComplex(1-this*this).Power((TNumber)new TDrob(1,2)));
			TComplex angleUnit = LangSelection.corner_ISO != CornerType.Degree ? new TComplex(1,0) : Constants.cpr;
			return new TComplex(0,-1)*logArg.Ln()*(TNumber)angleUnit;
		}
		// Арккосинус (=-iln(x+i*sqrt(1-x^2)))
		public TNumber ACos()
		{
			TComplex logArg=(TComplex)(this+(TComplex)(new TComplex(0,1)*(TComplex)new TComplex(1-this*this).Power((TNumber)new TDrob(1,2))));
			TComplex angleUnit = LangSelection.corner_ISO != CornerType.Degree ? new TComplex(1,0) : Constants.cpr;
			return new TComplex(0,-1)*logArg.Ln()*(TNumber)angleUnit;
		} 
		// Арктангенс (=-(i/2)*ln((1+i*x)/(1-i*x))) 
		public TNumber ATan()
		{
			// z = −i makes the divisor 1 − iz zero.
			TComplex logArg=(TComplex)((1+new TComplex(0,1)*this)/(1-new TComplex(0,1)*this));
			TComplex angleUnit = LangSelection.corner_ISO != CornerType.Degree ? (TComplex)1 : Constants.cpr;
			return new TComplex((TDrob)0,new TDrob(-1,2))*logArg.Ln()*(TNumber)angleUnit;
		}
		// Арккотангенс (=Pi/2-arctg(x))
		public TNumber ACot()
		{
			// ATan already gives degrees in degree mode, so the right angle is 90 there.
			return (TNumber)(LangSelection.corner_ISO != CornerType.Degree ? Math.PI/2 : 90)-ATan();
		}

        // Гиперболические функции
		public TNumber SinH()
		{
			// Hyperbolic functions use t = e^z with e built from Math.E, and degree mode scales z
			// by Constants.cp here too. sinh = (t − 1/t)/2, cosh = (t + 1/t)/2, and tanh and coth
			// are their quotients.
			TComplex z	= this;
			if(LangSelection.corner_ISO == CornerType.Degree)
				z		= z*Constants.cp;
			TNumber e = new TNumber(Math.E);
			TComplex t = (TComplex)e.Power((TNumber)(z));
			return (t-(TComplex)(1/t))/2;
		}
		public TNumber CosH()
		{
			TComplex z	= this;
			if(LangSelection.corner_ISO == CornerType.Degree)
				z		= z*Constants.cp;
			TNumber e = new TNumber(Math.E);
			TComplex t = (TComplex)e.Power((TNumber)(z));
			return (t+(TComplex)(1/t))/2;
		}
		public TNumber TanH()
		{
			TComplex z	= this;
			if(LangSelection.corner_ISO == CornerType.Degree)
				z		= z*Constants.cp;
			TNumber e = new TNumber(Math.E);
			TComplex t = (TComplex)e.Power((TNumber)(z));
			return (t-(TComplex)(1/t))/(t+(TComplex)(1/t));
		}
		public TNumber CotH()
		{
			TComplex z	= this;
			if(LangSelection.corner_ISO == CornerType.Degree)
				z		= z*Constants.cp;
			TNumber e = new TNumber(Math.E);
			TComplex t = (TComplex)e.Power((TNumber)(z));
			return (t+(TComplex)(1/t))/(t-(TComplex)(1/t));
		}

        // Обратные гиперболические функции
		public TNumber ASinH()
		{
			// asinh = ln(z + √(z² + 1)) and acosh = ln(z + √(z² − 1)); the root goes through Power
			// with exponent 1/2, and degree mode multiplies the result by Constants.cpr.
			TComplex logArg=  (TComplex)(this+(TComplex)new TComplex((TComplex)(this*this+1)).Power((TNumber)new TDrob(1,2)));
			TComplex angleUnit = LangSelection.corner_ISO != CornerType.Degree ? (TComplex)1 : Constants.cpr;
			return logArg.Ln()*angleUnit;
		}
		public TNumber ACosH()
		{
			TComplex logArg=  (TComplex)(this+(TComplex)new TComplex((TComplex)(this*this-1)).Power((TNumber)new TDrob(1,2)));
			TComplex angleUnit = LangSelection.corner_ISO != CornerType.Degree ? (TComplex)1 : Constants.cpr;
			return logArg.Ln()*angleUnit;
		}
		public TNumber ATanH()
		{
			// atanh = ½·ln((1 + z)/(1 − z)) and acoth = ½·ln((z + 1)/(z − 1)); z = 1 makes the
			// divisor zero in both.
			TComplex logArg=(TComplex)(((TComplex)1+this)/((TComplex)1-this));
			TComplex angleUnit = LangSelection.corner_ISO != CornerType.Degree ? (TComplex)1 : Constants.cpr;
			return (TNumber)new TDrob(1,2)*(logArg.Ln()*angleUnit);
		}
		public TNumber ACotH()
		{
			TComplex logArg=  (TComplex)((this+(TComplex)1)/(this-(TComplex)1));
			TComplex angleUnit = LangSelection.corner_ISO != CornerType.Degree ? (TComplex)1 : Constants.cpr;
			return (TNumber)new TDrob(1,2)*(logArg.Ln()*angleUnit);
		}
        // Модуль комплексного числа
		public TDrob Abs()
		{
			// With Re = a/b and Im = c/d, |z| = √(a²d² + c²b²)/√(b²d²), returned as a fraction
			// reduced by TDrob. Example: 3 and 4 over 1 give √25/√1 = 5/1.
			return new TDrob(Math.Sqrt(Re.num.D*Re.num.D*Im.den.D*Im.den.D+Im.num.D*Im.num.D*Re.den.D*Re.den.D),Math.Sqrt(Re.den.D*Re.den.D*Im.den.D*Im.den.D));
		}
		// Аргумент комплексного числа
		public TDrob Arg()
		{
			// Zero has no angle and throws. Results lie in (−π, π]: Re = 0 gives ±π/2 by the sign
			// of Im, positive Re uses Atan2 on cross-multiplied parts, and negative Re shifts Atan
			// by π toward the sign of Im. So −1 + 0i gives π and −1 − i gives −3π/4.
			if(this.Re.num.D==0 && this.Im.num.D==0)
				throw new SSException(Error.Zero_div);
			double ent=0;
			if(Re.num.D==0)
				ent=Math.Sign(Im.num.D)*Math.PI/2;
			else
			if(Re.num.D>0)
				ent=(Math.Atan2(Im.num.D*Re.den.D,Im.den.D*Re.num.D));
			else
			if(Re.num.D<0)
			{
				if(Im.num.D>=0)
					ent=(Math.PI+Math.Atan((Im.num.D*Re.den.D)/(Im.den.D*Re.num.D)));
				else
					ent=(Math.Atan((Im.num.D*Re.den.D)/(Im.den.D*Re.num.D))-Math.PI);
			}
			return new TDrob(ent,1);
		}
		// Натур. лог
		public TComplex Ln()
		{
			// Zero throws, an infinite imaginary part throws, and an infinite real part is passed
			// to Re.Ln. Otherwise ln z = ln|z| + i·arg z, so −1 gives 0 + πi.
			if(this==(TComplex)0)
				throw new SSException(Error.Ln_input);
			if(Im.inf!=InfType.val)
				throw new SSException(Error.Inf_with_func);
			if(Re.inf!=InfType.val)
				return (TComplex)Re.Ln();
			TDrob Mod=this.Abs();
			TDrob Arg=this.Arg();
			return new TComplex(Math.Log(Mod.num.D/Mod.den.D),Arg.num.D/Arg.den.D);
		}
		// Логарифм по основанию Base
		public TComplex Log(TComplex Base)
		{
			if(this==(TComplex)0)
				throw new SSException(Error.Ln_input);
			// Bases 0 and 1 are rejected before the quotient ln z / ln base, since ln 1 = 0 would
			// be the divisor.
			if(Base==(TComplex)0)
				throw new SSException(Error.Log_base1);
			if(Base==(TComplex)1)
				throw new SSException(Error.Log_base2);
			return (TComplex)(Ln()/Base.Ln());
		}
		// Переводим TComplex в double
		public double ToDouble()
		{
			// Any nonzero imaginary part gives NaN instead of throwing.
			if(this.Im.ToDouble()!=0)
				return Double.NaN;
			return Re.ToDouble();
		}
		// Переводим TComplex в EquImage[]
		public EquImage[] ToEI()
		{
			return new String2ArrayOfEquImage().Convert(this.ToString()); // этот метод выдаст картинку
		}
		// ToString комплексного числа
		public override string ToString()
		{
			// Parts are compared as rendered text, so a part that prints as "0" counts as zero.
			// Examples: 2 and −1 give "2-i", 2 and 3 give "2+3*i", 0 and −3 give "-3*i", 0 and 0
			// give "0".
			string ReS=Re.ToString();
			string ImS=Im.ToString();
			if(ReS!="0" && ImS!="0")
			{
				if(ImS=="-1")
					return ReS+"-i";
				else
				if(ImS=="1")
					return ReS+"+i";
				else
				if(ImS.StartsWith("-"))
					return ReS+""+ImS+"*i";
				else
					return ReS+"+"+ImS+"*i";
			}
			else
			if(ReS=="0" && ImS!="0")
			{
				if(ImS=="-1")
					return "-i";
				else
				if(ImS=="1")
					return "i";
				else
					return ImS+"*i";
			}
			else
			if(ImS=="0" && ReS!="0")
				return ReS;
			return "0";
		}
		// Перегрузка
		// double, TDouble, TDrob, TInfinity и TNumber -> TComplex
		public static implicit operator TComplex(double value)
		{
			return new TComplex(value,0);
		}
		public static implicit operator TComplex(TDouble value)
		{
			return new TComplex(value,(TDouble)0);
		}
		public static implicit operator TComplex(TDrob value)
		{
			return new TComplex(value,(TDrob)0);
		}
		public static implicit operator TComplex(TInfinity value)
		{
			return new TComplex(value,(TInfinity)0);
		}
		public static implicit operator TComplex(TNumber value)
		{
			// Only TDouble, TDrob, TInfinity or TComplex contents convert; anything else throws
			// Unk_Unit_impl_op.
			if(value.obj is TDouble)
				return (TComplex)(TDouble)value.obj;
			if(value.obj is TDrob)
				return (TComplex)(TDrob)value.obj;
			if(value.obj is TInfinity)
				return (TComplex)(TInfinity)value.obj;
			if(value.obj is TComplex)
				return (TComplex)value.obj;
			throw new SSException(Error.Unk_Unit_impl_op);
		}

        // Арифметические операторы
		public static TNumber operator +(TComplex c1, TComplex c2)
		{

			// Sums and differences go part by part through TNumber arithmetic, and the two
			// resulting parts form a new TNumber.
			return new TNumber((TNumber)c1.Re+(TNumber)c2.Re,(TNumber)c1.Im+(TNumber)c2.Im);
		}
		public static TNumber operator -(TComplex c1, TComplex c2)
		{
			return new TNumber((TNumber)c1.Re-(TNumber)c2.Re,(TNumber)c1.Im-(TNumber)c2.Im);
		}
		public static TNumber operator *(TComplex c1, TComplex c2)
		{
			// TInfinity.multiZero is switched on only while the component products are formed, and
			// reset before returning or throwing.
			TInfinity.multiZero = true;
			try
			{
				// (a + bi)(c + di) = (ac − bd) + (ad + bc)i.
				return new TNumber((TNumber)c1.Re*(TNumber)c2.Re-(TNumber)c1.Im*(TNumber)c2.Im,(TNumber)c1.Re*(TNumber)c2.Im+(TNumber)c2.Re*(TNumber)c1.Im);
			}
			finally
			{
				TInfinity.multiZero = false;
			}
		}
		public static TNumber operator /(TComplex c1, TComplex c2)
		{
			TInfinity.multiZero = true;
			try
			{
				// Multiplies by the conjugate over c² + d², inside the same multiZero bracket as
				// multiplication. Example: (1 + 2i)/(3 + 4i) gives (3 + 8)/25 = 11/25 and (3·2 −
				// 1·4)/25 = 2/25.
				return new TNumber(((TNumber)c1.Re*(TNumber)c2.Re+(TNumber)c1.Im*(TNumber)c2.Im)/((TNumber)c2.Re*(TNumber)c2.Re+(TNumber)c2.Im*(TNumber)c2.Im),((TNumber)c2.Re*(TNumber)c1.Im-(TNumber)c1.Re*(TNumber)c2.Im)/((TNumber)c2.Re*(TNumber)c2.Re+(TNumber)c2.Im*(TNumber)c2.Im));
			}
			finally
			{
				TInfinity.multiZero = false;
			}
		}
		// Операторы сравнения
		public static bool operator ==(TComplex c1, TComplex c2)
		{
			// Equality compares both parts with the TInfinity == operator.
			return c1.Re==c2.Re && c1.Im==c2.Im;
		}
		public static bool operator !=(TComplex c1, TComplex c2)
		{
			return !(c1 == c2);
		}
	}
}

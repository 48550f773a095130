/*
 * Gives shared numeric constants and a shared Random. Each property builds its value on first read
 * and returns that same instance afterwards.
 */
using System;

namespace TalviMex.Math.Numeric {
	public  class Constants {
		public static Random random=new Random();
		//Константы Пи (градусы)
		private static TDouble CP = null;
		//Константы Эйлера (не целочисленные)
		private static TComplex EI = null;
		private static TComplex CPR = null;
		public static TDouble cp {
			get {
				if (CP == null) {
					CP = new TDouble(0.01745329251994329576923690768489);
				}
				return CP;
			}
		}
		public static TComplex ei {
			get {
				if (EI == null) {
					EI = new TComplex(0.540302305868139, 0.841470984807896);
				}
				return EI;
			}
		}
		public static TComplex cpr {
			get {
				if (CPR == null) {
					// The real part is a TFraction of two TDouble values. The imaginary part is
					// the fraction 0/1.
					CPR = new TComplex(new TFraction(new TDouble(857374503.0), new TDouble(14964008.0)), new TFraction(new TDouble(0), new TDouble(1)));
				}
				return CPR;
			}
		}
	}
}

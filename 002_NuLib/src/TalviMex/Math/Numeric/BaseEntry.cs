using System;
using TalviMex.Math.Symbolic;
using TalviMex.Manager;

namespace TalviMex.Math.Numeric {
	public class BaseEntry {
		public MItem Units {
			get { return units; }
			set { units = value; }
		}
		public virtual BaseEntry Com(BaseEntry value) { throw new EvaluationException(Error.NOT_IMPLEMENTED); }
		public virtual BaseEntry Sub(BaseEntry value) { throw new EvaluationException(Error.NOT_IMPLEMENTED); }
		public virtual BaseEntry Mul(BaseEntry value) { throw new EvaluationException(Error.NOT_IMPLEMENTED); }
		public virtual BaseEntry Div(BaseEntry value) { throw new EvaluationException(Error.NOT_IMPLEMENTED); }
		public virtual BaseEntry Pow(BaseEntry value) { throw new EvaluationException(Error.NOT_IMPLEMENTED); }
		public virtual BaseEntry Clone() { throw new EvaluationException(Error.NOT_IMPLEMENTED); }

		public virtual double ToDouble() { throw new EvaluationException(Error.NOT_IMPLEMENTED); }
		public virtual Term[] ToTerms() { return ToTerms(15, FractionsType.Decimals); }
		/// <summary>
		/// Goes through ToString, so a subclass that overrides only ToString(int, FractionsType)
		/// also gets term conversion.
		/// </summary>
		public virtual Term[] ToTerms(int decimalPlaces, FractionsType fractionType) { return Converter.ToTerms(ToString(decimalPlaces, fractionType)); }
		public override string ToString() { return ToString(15, FractionsType.Decimals); }
		public virtual string ToString(int decimalPlaces, FractionsType fractionType) { throw new NotImplementedException(); }

		/// <summary>
		/// Checks args from last to first and throws INVALID_UNIT_OF_MEASURE at the first one whose
		/// units do not equal One. A call with no arguments passes.
		/// </summary>
		public static void FireExceptionIfUnits(params BaseEntry[] args) {
			for (int i = args.Length - 1; i >= 0; i--)
				if (!args[i].Units.MathEqual(TalviMex.Math.Symbolic.Constants.One))
					throw new EvaluationException(Error.INVALID_UNIT_OF_MEASURE);
		}

		MItem units = TalviMex.Math.Symbolic.Constants.One;
	}
}

/*
 * Rewrites MItem expression trees algebraically. Two equal powers are factored with the square,
 * cube and odd-power identities. A sum is stripped of opposite pairs, given a normalized sign and
 * has factors shared by every term pulled in front. A product has powers of equal bases merged and
 * cancelled against inverse factors. A numeric fraction can also be reduced in place. Only the sum
 * factorization passes its result through Expression.Simplify.
 */
using System;

namespace SyLib {
	internal class MMath {
		/// <summary>
		/// Factors c1 + c2 only when both are powers with one numeric exponent n of at least 2; any
		/// other input comes back as the plain sum.
		/// </summary>
		public static MItem Factor(MItem c1, MItem c2) {
			MItem ret;
			if (c1.Text == "^" && c2.Text == "^" && c1[1] == c2[1] && c1[1].IsNumber() && c1[1].GetItemWithOptions(true, false).ToNumber() >= 2) {
				MItem a, b; bool difference; int n, innerExponent; MItem cofactor; bool negativeTerm;
				// difference is true when exactly one term is negative; a is then always the
				// positive base. When both are negative the sum factor a + b takes the sign.
				if (!c1.Negative && c2.Negative) { a = new MItem(c1[0]); b = new MItem(c2[0]); difference = true; }
				else if (c1.Negative && !c2.Negative) { b = new MItem(c1[0]); a = new MItem(c2[0]); difference = true; }
				else { a = new MItem(c1[0]); b = new MItem(c2[0]); difference = false; }
				n = c1[1].ToNumber();
				// For x^4 - y^4, a and b become x^2 and y^2, giving (x^2 - y^2)(x^2 + y^2).
				if (n % 2 == 0 && difference) {
					innerExponent = n / 2;
					a ^= innerExponent;
					b ^= innerExponent;
					ret = (a - b) * (a + b);
				}
				else if (n % 3 == 0) {
					innerExponent = n / 3;
					a ^= innerExponent;
					b ^= innerExponent;
					if (difference) ret = (a - b) * ((a ^ 2) + (a * b) + (b ^ 2));
					else ret = (c1.Negative ? -(a + b) : a + b) * ((a ^ 2) - (a * b) + (b ^ 2));
				}
				else if (n % 2 != 0) {
					cofactor = MItem.Create( new MItemList(), "+", MItemType.Operator, MItemOrigin.BuiltIn, false, false);
					negativeTerm = difference;
					for (int i = 1; i < n + 1; i++) {
						cofactor.Items.Add((a ^ (n - i)) * (b ^ (i - 1)));
						if (!difference) { cofactor[i - 1].Negative = negativeTerm; negativeTerm = !negativeTerm; }
					}
					ret = ((difference) ? a - b : c1.Negative ? -(a + b) : a + b) * cofactor;
				}
				else {
					ret = MItem.Create( new MItem[] { c1, c2 }, "+", MItemType.Operator, MItemOrigin.BuiltIn, false, false);
				}
			}
			else ret = MItem.Create( new MItem[] { c1, c2 }, "+", MItemType.Operator, MItemOrigin.BuiltIn, false, false);
			return ret;
		}

		/// <summary>
		/// Any value that is not a sum is returned unchanged.
		/// </summary>
		public static MItem Factorization(MItem value) {
			if (value.Text == "+") {
				MItem ret; bool[] cancelled; int signBalance, cd, ca, cc; MItemList commonFactors, sharedFactors; MItem commonProduct;
				cancelled = new bool[value.Items.Count];
				signBalance = 0;
				for (cc = 0; cc < value.Items.Count; cc++) {
					for (cd = 0; cd < value.Items.Count; cd++) {
						// Each term can cancel at most one partner, because cancelled marks both
						// terms of a pair as used.
						if (cc != cd && !cancelled[cc] && !cancelled[cd] && value[cc].MathEqual(-value[cd])) cancelled[cc] = cancelled[cd] = true;
					}
					// signBalance counts positive minus negative terms, cancelled ones included.
					signBalance += value[cc].Negative ? -1 : 1;
				}
				// When negative terms outnumber positive ones, the sum's sign and every kept
				// term's sign flip, so -x - y + z becomes -(x + y - z).
				ret = MItem.Create(new MItemList(), "+", MItemType.Operator, MItemOrigin.BuiltIn, (signBalance >= 0) ? value.Negative : !value.Negative, value.Inverse);
				for (cc = 0, ca = 0; cc < value.Items.Count; cc++) {
					if (!cancelled[cc]) {
						ret.Items.Add(new MItem(value[cc]));
						ret[ca].Negative = (signBalance >= 0 ? ret[ca].Negative : !ret[ca].Negative);
						ca++;
					}
				}
				// No terms left gives 0; a single term is unwrapped, its sign flipped if the
				// rebuilt sum is negative.
				if (ret.Items.Count == 0) ret = 0;
				else if (ret.Items.Count == 1) ret = new MItem(ret[0].Items, ret[0].Text, ret[0].Type, ret[0].Origin, ret.Negative ? !ret[0].Negative : ret[0].Negative, ret[0].Inverse);
				else {
					commonFactors = new MItemList();
					// commonFactors starts as the factors of the first term and is narrowed to those
					// that appear in every later term; the loop stops early once nothing is shared.
					if (ret[0].Text == "*") {
						for (cd = 0; cd < ret[0].Items.Count; cd++) commonFactors.Add(ret[0][cd].GetItemWithOptions(true, false));
					}
					else commonFactors.Add(ret[0].GetItemWithOptions(true, false));
					for (cc = 1; cc < ret.Items.Count; cc++) {
						sharedFactors = new MItemList();
						if (ret[cc].Text == "*") {
							for (ca = 0; ca < commonFactors.Count; ca++) { for (cd = 0; cd < ret[cc].Items.Count; cd++) { if (ret[cc][cd].GetItemWithOptions(true, false) == commonFactors[ca]) sharedFactors.Add(ret[cc][cd].GetItemWithOptions(true, false)); } }
						}
						else { for (ca = 0; ca < commonFactors.Count; ca++) { if (ret[cc].GetItemWithOptions(true, false) == commonFactors[ca]) sharedFactors.Add(ret[cc].GetItemWithOptions(true, false)); } }
						commonFactors = sharedFactors;
						if (commonFactors.Count == 0) break;
					}
					// For 2x + 2y, commonFactors narrows from 2 and x to 2, each term loses its 2,
					// and 2 * (x + y) is simplified.
					if (commonFactors.Count > 0) {
						commonProduct = commonFactors[0];
						for (cc = 1; cc < commonFactors.Count; cc++) commonProduct *= commonFactors[cc];
						for (cc = 0; cc < ret.Items.Count; cc++) {
							for (ca = 0; ca < commonFactors.Count; ca++) {
								if (ret[cc].Text == "*") {
									for (cd = 0; cd < ret[cc].Items.Count; cd++) {
										if (ret[cc][cd].GetItemWithOptions(true, false) == commonFactors[ca]) { ret[cc].Items.RemoveAt(cd); break; }
									}
									// Each common factor removes one occurrence. A product left with
									// no factors becomes 1, and one left with a single factor becomes
									// that factor, both keeping the product's sign.
									if (ret[cc].Items.Count == 0) ret[cc] = ret[cc].Negative ? -1 : 1;
									else if (ret[cc].Items.Count == 1) {
										bool negative = ret[cc].Negative;
										ret[cc] = ret[cc][0];
										ret[cc].Negative = negative;
									}
								}
								else if (ret[cc].GetItemWithOptions(true, false) == commonFactors[ca]) ret[cc] = ret[cc].Negative ? -1 : 1;
							}
						}
						ret = Expression.Simplify(commonProduct * ret);
					}
				}

				return ret;
			}
			else return value;
		}

		

		/// <summary>
		/// Each factor goes to bases/exps if not inverse or ibases/iexps if inverse, the other pair
		/// getting 1 and 1, so all four lists stay index-aligned with item.Items.
		/// </summary>
		public static MItem PowerSimp(MItem item) {
			MItemList exps = new MItemList();
			MItemList bases = new MItemList();
			MItemList iexps = new MItemList();
			MItemList ibases = new MItemList();
			for (int i = 0; i < item.Items.Count; i++) {
				if (!item[i].Inverse) {
					if (item[i].Text == "^") {
						bases.Add(item[i][0]);
						exps.Add(item[i][1]);
					}
					else {
						bases.Add(item[i].GetItemWithOptions(false, true));
						exps.Add(1);
					}
					ibases.Add(1);
					iexps.Add(1);
				}
				if (item[i].Inverse) {
					if (item[i].Text == "^") {
						ibases.Add(item[i][0]);
						iexps.Add(item[i][1]);
					}
					else {
						ibases.Add(item[i].GetItemWithOptions(false, true));
						iexps.Add(1);
					}
					bases.Add(1);
					exps.Add(1);
				}
			}

			// Equal bases on one side merge by adding exponents; the absorbed entry becomes 1^1 so
			// the output skips it.
			for (int i = 0; i < bases.Count; i++)
				for (int i2 = 0; i2 < bases.Count; i2++) {
					if (i != i2 && bases[i].FactorEqual(bases[i2])) {
						exps[i] = exps[i] + exps[i2];
						exps[i2] = 1;
						bases[i2] = 1;
					}
					if (i != i2 && ibases[i].FactorEqual(ibases[i2])) {
						iexps[i] = iexps[i] + iexps[i2];
						iexps[i2] = 1;
						ibases[i2] = 1;
					}
				}
			// A numerator base matching a denominator base has that exponent subtracted; x^2 * x *
			// (1/x) merges to x^3, then drops to x^2.
			for (int i = 0; i < bases.Count; i++)
				for (int i2 = 0; i2 < ibases.Count; i2++) {
					if (!bases[i].FactorEqual(1) && !ibases[i2].FactorEqual(1) && bases[i].FactorEqual(ibases[i2])) {
						exps[i] = exps[i] - iexps[i2];
						iexps[i2] = 1;
						ibases[i2] = 1;
					}
				}
			MItem numerator, denominator;
			if (bases.Count == 1) {
				numerator = bases[0] ^ exps[0];
				denominator = ibases[0] ^ iexps[0];
				denominator.Inverse = !denominator.Inverse;
			}
			else {
				numerator = new MItem(new MItemList(), "*", MItemType.Operator, MItemOrigin.BuiltIn, false, false);
				denominator = new MItem(new MItemList(), "*", MItemType.Operator, MItemOrigin.BuiltIn, false, false);
				for (int i = 0; i < bases.Count; i++) {
					// Entries with base 1 or exponent 0 are left out, so either side can end up
					// empty.
					if (!bases[i].FactorEqual(1) && !exps[i].FactorEqual(0)) numerator.Items.Add(bases[i] ^ exps[i]);
					if (!ibases[i].FactorEqual(1) && !iexps[i].FactorEqual(0)) denominator.Items.Add(ibases[i] ^ iexps[i]);
				}
			}

			MItem ret;
			// Everything cancelled yields 1; otherwise denominator factors are marked inverse and
			// stand alone or join the numerator product.
			if (numerator.Items.Count == 0 && denominator.Items.Count == 0) ret = 1;
			else {
				if (denominator.Items.Count == 0) {
					ret = numerator.Items.Count == 1 ? numerator[0] : numerator;
					ret.Inverse = item.Inverse ? !ret.Inverse : ret.Inverse;
				}
				else if (numerator.Items.Count == 0) { 
					if(denominator.Items.Count == 1) {
						denominator[0].Inverse = true;
						ret = denominator[0];
					}
					else {
						denominator.Inverse = true;
						ret = denominator;
					}
				}
				else {
					for (int i = 0; i < denominator.Items.Count; i++) {
						denominator[i].Inverse = true;
						numerator.Items.Add(denominator[i]);
					}
					numerator.Inverse = item.Inverse;
					ret = numerator;
				}
			}
			// The input's negative sign carries over by toggling the result's sign.
			ret.Negative = item.Negative ? !ret.Negative : ret.Negative;
			return ret;
		}


		/// <summary>
		/// Reduces num/den in place to lowest terms with a positive denominator; a zero denominator
		/// throws the DivisionByZero message, a zero numerator sets den to 1.
		/// </summary>
		public static void FractionReduction(ref double num, ref double den) {
			if (den == 0) throw new Exception(torronex.LangSelection.Errors[torronex.Error.DivisionByZero]);
			
			if (num == 0) den = 1;
			else { 
				if (den < 0) {
					num = -num;
					den = -den;
				}
				if (den != 1 && num != 1) {
					double n = Math.Abs(num), d = Math.Abs(den);
					// Euclid's algorithm leaves the greatest common divisor in n + d; 6/-4 becomes
					// -6/4, n and d go 6,4 to 2,4 to 2,0, and the result is -3/2.
					while (n != 0 && d != 0) {
						if (n > d) n %= d;
						else d %= n;
					}
					num /= n + d;
					den /= n + d;
				}
			}
		}
	}
}

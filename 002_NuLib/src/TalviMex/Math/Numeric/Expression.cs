/*
 * Evaluates an expression already in postfix Term order and returns a single TNumber. Calculate
 * walks the terms left to right, using an array as a value stack. Each term is first offered to
 * enabled evaluation plugins. If none accepts it, operands are parsed and pushed, while operators
 * and functions go to DecisionPostfixOperator and DecisionPostfixFunction. Those two read their
 * arguments from the top ChildCount slots and overwrite the lowest of them with the result, and
 * Calculate then lowers its depth counter. Unknown names, undefined variables and broken links end
 * evaluation with exceptions, most of which carry the term's index as the inner exception's
 * message.
 */
namespace TalviMex.Math.Numeric {
	using System;

	using Manager;

	/// <summary>
	/// Holds no state: every member is static, and all evaluation state lives in the stack array
	/// and depth counter that Calculate passes by reference to the two dispatchers.
	/// </summary>
	public class Expression {
		#region Class exceptions 

		/// <summary>
		/// Raised for an operator whose symbol or operand count has no case; it reports the term
		/// text through VariableNotDefinedException and carries the term's position as the inner
		/// exception's message.
		/// </summary>
		private static void CallOperatorException(Term value, int i) {
			throw new VariableNotDefinedException(value.Text, new Exception((i).ToString()));
		}

		/// <summary>
		/// Declared to return TNumber even though it always throws, so Calculate can use it on the
		/// right of an assignment to a stack slot; it reports the operand's text as an undefined
		/// variable.
		/// </summary>
		private static TNumber CallOperandException(Term value, int i) {
			throw new VariableNotDefinedException(value.Text, new Exception((i).ToString()));
		}

		/// <summary>
		/// A lone '#' is reported as a broken link. Otherwise the message shows the call shape,
		/// with one '#' per child joined by GlobalParams.ArgumentsSeparator. A term f with three
		/// children yields f(#,#,#) when the separator is a comma, followed by the error's standard
		/// text, and zero children still give one '#'.
		/// </summary>
		private static TNumber CallFunctionException(Term value, int i) {
			if (value.Text == "#") {
				throw new EvaluationException(Error.LinkIsNotCorrect, new Exception((i).ToString()));
			}
			string s = "#";
			for (int t = 1; t < value.ChildCount; t++) {
				s += GlobalParams.ArgumentsSeparator + "#";
			}
			throw new EvaluationException(Error.FunctionalWithNameNotDefined, new Exception((i).ToString()), value.Text + "(" + s + ")" + EvaluationException.GetErrorText(Error.FunctionalWithNameNotDefined));
		}
		#endregion

		#region Class methods

		/// <summary>
		/// Applies a unary or binary operator in place. The operands are the top ChildCount entries
		/// below finishNum, and the result replaces the lowest one: finishNum-1 for unary,
		/// finishNum-2 for binary. The slots above it are left for Calculate to discard by lowering
		/// its counter. Comparison and logical operators give 1 for true and 0 for false, and treat
		/// any nonzero value as true.
		/// </summary>
		private static void DecisionPostfixOperator(Term value, ref int i, ref TNumber[] finish, ref int finishNum) {
			switch (value.ChildCount) {
				case 1:
					switch (value.Text) {
						case "+":
							// Unary plus leaves the value as it is.
							finish[finishNum - 1] = finish[finishNum - 1];
							break;
						case "-":
							// Negation is computed as 0 minus the value, so it relies on TNumber
							// subtraction for every kind of operand.
							finish[finishNum - 1] = (TNumber)(0) - finish[finishNum - 1];
							break;
						// Unary ± builds a system twice the size of its operand: the original
						// entries followed by their negations. A plain 3 gives {3, -3}, and a
						// system {1, 2} gives {1, 2, -1, -2}.
						case "±": {
								int dimension = 1;
								TSystem systm;
								if (finish[finishNum - 1].obj is TSystem) {
									systm = (TSystem)finish[finishNum - 1].obj;
									dimension = systm.matrix.Length;
								} else {
									// A non-system value is converted to a TSystem through
									// TInfinity; dimension stays 1, so only its first entry is
									// copied.
									systm = new TSystem((TInfinity)(finish[finishNum - 1]));
								}
								TNumber[] entries = new TNumber[dimension * 2];
								for (int t = 0; t < dimension; t++) {
									entries[t] = systm.matrix[t];
								}
								int target = dimension;
								int source = 0;
								while (target < dimension * 2) {
									entries[target] = (TNumber)(0) - systm.matrix[source];
									target++;
									source++;
								}
								finish[finishNum - 1] = (BaseEntry)new TSystem(entries);
							}
							break;
						// Unary % mirrors ± with the halves swapped, negations first and then the
						// originals, so 3 gives {-3, 3}.
						case "%": {
								int dimension = 1;
								TSystem systm;
								if (finish[finishNum - 1].obj is TSystem) {
									systm = (TSystem)finish[finishNum - 1].obj;
									dimension = systm.matrix.Length;
								} else {
									systm = new TSystem((TInfinity)(finish[finishNum - 1]));
								}
								TNumber[] entries = new TNumber[dimension * 2];
								for (int t = 0; t < dimension; t++) {
									entries[t] = (TNumber)(0) - systm.matrix[t];
								}
								int target = dimension;
								int source = 0;
								while (target < dimension * 2) {
									entries[target] = systm.matrix[source];
									target++;
									source++;
								}
								finish[finishNum - 1] = (BaseEntry)new TSystem(entries);
							}
							break;
						case "~":
							// Logical not: exactly 0 maps to 1, and anything else maps to 0.
							finish[finishNum - 1] = finish[finishNum - 1] == 0 ? (TNumber)(1) : (TNumber)(0);
							break;
						case "!":
							finish[finishNum - 1] = finish[finishNum - 1].Factorial();
							break;
						default:
							CallOperatorException(value, i);
							break;
					}
					break;
				case 2:
					switch (value.Text) {
						case "+":
							finish[finishNum - 2] = finish[finishNum - 2] + finish[finishNum - 1];
							break;
						case "-":
							finish[finishNum - 2] = finish[finishNum - 2] - finish[finishNum - 1];
							break;
						case "*":
							finish[finishNum - 2] = finish[finishNum - 2] * finish[finishNum - 1];
							break;
						case "/":
							finish[finishNum - 2] = finish[finishNum - 2] / finish[finishNum - 1];
							break;
						// Binary ± builds the same doubled system from the right operand and adds
						// the left operand to it, so a ± b becomes a + {b, -b} under TNumber
						// addition.
						case "±": {
								int dimension = 1;
								TSystem systm;
								if (finish[finishNum - 1].obj is TSystem) {
									systm = (TSystem)finish[finishNum - 1].obj;
									dimension = systm.matrix.Length;
								} else {
									systm = new TSystem((TInfinity)(finish[finishNum - 1]));
								}
								TNumber[] entries = new TNumber[dimension * 2];
								for (int t = 0; t < dimension; t++) {
									entries[t] = systm.matrix[t];
								}
								int target = dimension;
								int source = 0;
								while (target < dimension * 2) {
									entries[target] = (TNumber)(0) - systm.matrix[source];
									target++;
									source++;
								}
								finish[finishNum - 2] = finish[finishNum - 2] + (BaseEntry)new TSystem(entries);
							}
							break;
						// Binary % likewise gives a + {-b, b}.
						case "%": {
								int dimension = 1;
								TSystem systm;
								if (finish[finishNum - 1].obj is TSystem) {
									systm = (TSystem)finish[finishNum - 1].obj;
									dimension = systm.matrix.Length;
								} else {
									systm = new TSystem((TInfinity)(finish[finishNum - 1]));
								}
								TNumber[] entries = new TNumber[dimension * 2];
								for (int t = 0; t < dimension; t++) {
									entries[t] = (TNumber)(0) - systm.matrix[t];
								}
								int target = dimension;
								int source = 0;
								while (target < dimension * 2) {
									entries[target] = systm.matrix[source];
									target++;
									source++;
								}
								finish[finishNum - 2] = finish[finishNum - 2] + (BaseEntry)new TSystem(entries);
							}
							break;
						case "≡":
							finish[finishNum - 2] = finish[finishNum - 2] == finish[finishNum - 1] ? (TNumber)(1) : (TNumber)(0);
							break;
						case "≠":
							finish[finishNum - 2] = finish[finishNum - 2] != finish[finishNum - 1] ? (TNumber)(1) : (TNumber)(0);
							break;
						case ">":
							finish[finishNum - 2] = finish[finishNum - 2] > finish[finishNum - 1] ? (TNumber)(1) : (TNumber)(0);
							break;
						case "<":
							finish[finishNum - 2] = finish[finishNum - 2] < finish[finishNum - 1] ? (TNumber)(1) : (TNumber)(0);
							break;
						// ≥ is computed as the negation of <, and ≤ below as the negation of >, so
						// each returns 1 whenever the strict comparison fails.
						case "≥":
							finish[finishNum - 2] = finish[finishNum - 2] < finish[finishNum - 1] ? (TNumber)(0) : (TNumber)(1);
							break;
						case "≤":
							finish[finishNum - 2] = finish[finishNum - 2] > finish[finishNum - 1] ? (TNumber)(0) : (TNumber)(1);
							break;
						case "&":
							// Logical and: 1 only when both operands are nonzero.
							finish[finishNum - 2] = finish[finishNum - 2] != 0 && finish[finishNum - 1] != 0 ? (TNumber)(1) : (TNumber)(0);
							break;
						case "|":
							// Logical or: 0 only when both operands are 0.
							finish[finishNum - 2] = finish[finishNum - 2] == 0 && finish[finishNum - 1] == 0 ? (TNumber)(0) : (TNumber)(1);
							break;
						case "¤":
							// Exclusive or: 1 when exactly one operand is zero, so 0 and 5 give 1,
							// while 2 and 5 give 0.
							finish[finishNum - 2] = (finish[finishNum - 2] == 0 && finish[finishNum - 1] != 0) || (finish[finishNum - 2] != 0 && finish[finishNum - 1] == 0) ? (TNumber)(1) : (TNumber)(0);
							break;
						case "†":
							finish[finishNum - 2] = finish[finishNum - 2].VMultiplication(finish[finishNum - 1]);
							break;
						case "^":
							finish[finishNum - 2] = finish[finishNum - 2].Power(finish[finishNum - 1]);
							break;
						case "$":
							// The $ operator is not evaluated here; reaching it raises
							// InOperatorThereIsAnError.
							throw new EvaluationException(Error.InOperatorThereIsAnError, new Exception((i).ToString()));
						default:
							CallOperatorException(value, i);
							break;
					}
					break;
				// Operators with no operands or with more than two are rejected.
				default:
					CallOperatorException(value, i);
					break;
			}
		}

		/// <summary>
		/// Applies a named function in place, using the operator dispatcher's stack convention:
		/// arguments sit in push order in the top ChildCount slots, and the result overwrites the
		/// first argument's slot. Names are matched against the Function constants within the
		/// branch for the term's argument count. The same name can therefore mean different things
		/// at different arities, as El and Xy2pol do.
		/// </summary>
		private static void DecisionPostfixFunction(Term value, ref int i, ref TNumber[] finish, ref int finishNum) {
			// Stack and Augment are checked before the arity branches, so they accept any number
			// of arguments: the first is the receiver and the rest are gathered in push order.
			// With three children, args holds finish[finishNum-2] then finish[finishNum-1], and
			// the result lands in finish[finishNum-3].
			if (value.Text == Function.Stack) {
				TNumber[] args = new TNumber[value.ChildCount - 1];
				for (int t = value.ChildCount - 1, s = 0; t > 0; t--, s++) {
					args[s] = finish[finishNum - t];
				}
				finish[finishNum - value.ChildCount] = (BaseEntry)finish[finishNum - value.ChildCount].Stack(args);
			} else if (value.Text == Function.Augment) {
				TNumber[] args = new TNumber[value.ChildCount - 1];
				for (int t = value.ChildCount - 1, s = 0; t > 0; t--, s++) {
					args[s] = finish[finishNum - t];
				}
				finish[finishNum - value.ChildCount] = (BaseEntry)finish[finishNum - value.ChildCount].Augment(args);
			} else if (value.ChildCount == 1) {
				if (value.Text == Function.Ln) {
					finish[finishNum - 1] = finish[finishNum - 1].Ln();
				} else if (value.Text == Function.Sh) {
					finish[finishNum - 1] = finish[finishNum - 1].SinH();
				} else if (value.Text == Function.Ch) {
					finish[finishNum - 1] = finish[finishNum - 1].CosH();
				} else if (value.Text == Function.Th) {
					finish[finishNum - 1] = finish[finishNum - 1].TanH();
				} else if (value.Text == Function.Cth) {
					finish[finishNum - 1] = finish[finishNum - 1].CotH();
				} else if (value.Text == Function.Sech) {
					// Sech and CosecH, like Sec and Cosec further down, are formed as reciprocals
					// of CosH, SinH, Cos and Sin.
					finish[finishNum - 1] = (TNumber)(1) / finish[finishNum - 1].CosH();
				} else if (value.Text == Function.CosecH) {
					finish[finishNum - 1] = (TNumber)(1) / finish[finishNum - 1].SinH();
				} else if (value.Text == Function.Arsh) {
					finish[finishNum - 1] = finish[finishNum - 1].ASinH();
				} else if (value.Text == Function.Arch) {
					finish[finishNum - 1] = finish[finishNum - 1].ACosH();
				} else if (value.Text == Function.Arth) {
					finish[finishNum - 1] = finish[finishNum - 1].ATanH();
				} else if (value.Text == Function.Arcth) {
					finish[finishNum - 1] = finish[finishNum - 1].ACotH();
				} else if (value.Text == Function.Arcsin) {
					finish[finishNum - 1] = finish[finishNum - 1].ASin();
				} else if (value.Text == Function.Arccos) {
					finish[finishNum - 1] = finish[finishNum - 1].ACos();
				} else if (value.Text == Function.Arctg) {
					finish[finishNum - 1] = finish[finishNum - 1].ATan();
				} else if (value.Text == Function.Arcctg) {
					finish[finishNum - 1] = finish[finishNum - 1].ACot();
				} else if (value.Text == Function.Arcsec) {
					finish[finishNum - 1] = finish[finishNum - 1].ASec();
				} else if (value.Text == Function.Arccosec) {
					finish[finishNum - 1] = finish[finishNum - 1].ACosec();
				} else if (value.Text == Function.Sin) {
					finish[finishNum - 1] = finish[finishNum - 1].Sin();
				} else if (value.Text == Function.Cos) {
					finish[finishNum - 1] = finish[finishNum - 1].Cos();
				} else if (value.Text == Function.Tg) {
					finish[finishNum - 1] = finish[finishNum - 1].Tan();
				} else if (value.Text == Function.Ctg) {
					finish[finishNum - 1] = finish[finishNum - 1].Cot();
				} else if (value.Text == Function.Sec) {
					finish[finishNum - 1] = (TNumber)(1) / finish[finishNum - 1].Cos();
				} else if (value.Text == Function.Cosec) {
					finish[finishNum - 1] = (TNumber)(1) / finish[finishNum - 1].Sin();
				} else if (value.Text == Function.Lg) {
					// Lg is the base-10 logarithm, passed to Log as 10.
					finish[finishNum - 1] = finish[finishNum - 1].Log(10);
				} else if (value.Text == Function.Sqrt) {
					// The square root is the power 1/2, kept as an exact fraction rather than as
					// 0.5.
					finish[finishNum - 1] = finish[finishNum - 1].Power((TNumber)(new TFraction(1, 2)));
				} else if (value.Text == Function.Tr) {
					finish[finishNum - 1] = finish[finishNum - 1].Trace();
				} else if (value.Text == Function.Abs) {
					finish[finishNum - 1] = finish[finishNum - 1].Abs();
				} else if (value.Text == Function.Sign) {
					finish[finishNum - 1] = finish[finishNum - 1].Sign();
				} else if (value.Text == Function.Det) {
					finish[finishNum - 1] = finish[finishNum - 1].Determinant();
				} else if (value.Text == Function.Rank) {
					finish[finishNum - 1] = finish[finishNum - 1].Rank();
				} else if (value.Text == Function.Invert) {
					finish[finishNum - 1] = (TNumber)(1) / finish[finishNum - 1];
				} else if (value.Text == Function.Transpose) {
					finish[finishNum - 1] = finish[finishNum - 1].Transpose();
				} else if (value.Text == Function.Arg) {
					finish[finishNum - 1] = finish[finishNum - 1].Arg();
				} else if (value.Text == Function.Rows) {
					finish[finishNum - 1] = finish[finishNum - 1].Rows();
				} else if (value.Text == Function.Cols) {
					finish[finishNum - 1] = finish[finishNum - 1].Cols();
				} else if (value.Text == Function.Re) {
					finish[finishNum - 1] = finish[finishNum - 1].Re();
				} else if (value.Text == Function.Im) {
					finish[finishNum - 1] = finish[finishNum - 1].Im();
				} else if (value.Text == Function.Identity) {
					finish[finishNum - 1] = finish[finishNum - 1].Identity();
				} else if (value.Text == Function.Length) {
					finish[finishNum - 1] = finish[finishNum - 1].Length();
				} else if (value.Text == Function.Trunc) {
					finish[finishNum - 1] = finish[finishNum - 1].Trunc();
				} else if (value.Text == Function.Random) {
					finish[finishNum - 1] = finish[finishNum - 1].Random();
				} else if (value.Text == Function.Xy2pol) {
					finish[finishNum - 1] = finish[finishNum - 1].xy2pol();
				} else if (value.Text == Function.Polyroots) {
					finish[finishNum - 1] = finish[finishNum - 1].PolyRoots();
				} else if (value.Text == Function.Polyroots + "2") {
					finish[finishNum - 1] = finish[finishNum - 1].Polyroots2();
				} else if (value.Text == Function.Exp) {
					// Exp raises a double e to the argument's underlying object, so the base is
					// always a floating-point value.
					finish[finishNum - 1] = (TNumber)(new TDouble(System.Math.E)).Pow(finish[finishNum - 1].obj);
				} else if (value.Text == Function.Max) {
					finish[finishNum - 1] = finish[finishNum - 1].Max();
				} else if (value.Text == Function.Min) {
					finish[finishNum - 1] = finish[finishNum - 1].Min();
				} else if (value.Text == Function.Numden) {
					finish[finishNum - 1] = finish[finishNum - 1].Numden();
				} else if (value.Text == Function.Diag) {
					finish[finishNum - 1] = finish[finishNum - 1].Diag();
				} else if (value.Text == Function.NormI) {
					finish[finishNum - 1] = finish[finishNum - 1].NormI();
				} else if (value.Text == Function.Norm1) {
					finish[finishNum - 1] = finish[finishNum - 1].Norm1();
				} else if (value.Text == Function.NormE) {
					finish[finishNum - 1] = finish[finishNum - 1].NormE();
				} else if (value.Text == Function.Sort) {
					finish[finishNum - 1] = finish[finishNum - 1].Sort();
				} else if (value.Text == Function.Reverse) {
					finish[finishNum - 1] = finish[finishNum - 1].Reverse();
				} else {
					// An unknown name throws, so the assignment never completes.
					finish[finishNum - 1] = CallFunctionException(value, i);
				}
			} else if (value.ChildCount == 2) {
				if (value.Text == Function.Log) {
					// Log passes the second argument to the first argument's Log method.
					finish[finishNum - 2] = finish[finishNum - 2].Log(finish[finishNum - 1]);
				} else if (value.Text == Function.Perc) {
					// Perc returns the second argument as a percentage of the first: 200 and 15
					// give 200 * 15 / 100 = 30.
					finish[finishNum - 2] = finish[finishNum - 2] * finish[finishNum - 1] / (TNumber)(100);
				} else if (value.Text == Function.Nthroot) {
					// Nthroot raises the first argument to the reciprocal of the second: 8 and 3
					// give 8^(1/3) = 2.
					finish[finishNum - 2] = finish[finishNum - 2].Power((TNumber)(1) / finish[finishNum - 1]);
				} else if (value.Text == Function.El) {
					// Index arguments are read as doubles and converted with Convert.ToInt32. It
					// rounds to the nearest integer and sends halves to the even one, so 2.5
					// becomes 2 and 3.5 becomes 4.
					finish[finishNum - 2] = finish[finishNum - 2].El(Convert.ToInt32((finish[finishNum - 1].obj.ToDouble())));
				} else if (value.Text == Function.Row) {
					finish[finishNum - 2] = finish[finishNum - 2].Row(Convert.ToInt32((finish[finishNum - 1].obj.ToDouble())));
				} else if (value.Text == Function.Col) {
					finish[finishNum - 2] = finish[finishNum - 2].Col(Convert.ToInt32((finish[finishNum - 1].obj.ToDouble())));
				} else if (value.Text == Function.Matrix) {
					finish[finishNum - 2] = finish[finishNum - 2].Matrix(finish[finishNum - 1]);
				} else if (value.Text == Function.Xy2pol) {
					finish[finishNum - 2] = finish[finishNum - 2].xy2pol(finish[finishNum - 1]);
				} else if (value.Text == Function.Pol2xy) {
					finish[finishNum - 2] = finish[finishNum - 2].pol2xy(finish[finishNum - 1]);
				} else if (value.Text == Function.Mod) {
					finish[finishNum - 2] = finish[finishNum - 2].Mod(finish[finishNum - 1]);
				} else if (value.Text == Function.Round) {
					finish[finishNum - 2] = finish[finishNum - 2].Round(finish[finishNum - 1]);
				} else if (value.Text == Function.RSort) {
					finish[finishNum - 2] = finish[finishNum - 2].RSort(finish[finishNum - 1]);
				} else if (value.Text == Function.CSort) {
					finish[finishNum - 2] = finish[finishNum - 2].CSort(finish[finishNum - 1]);
				} else if (value.Text == "fft") {
					finish[finishNum - 2] = finish[finishNum - 2].FFT(finish[finishNum - 1]);
				} else {
					finish[finishNum - 2] = CallFunctionException(value, i);
				}
			} else {
				// Three or more arguments: for Vminor, Minor, Alg and El, the first is the
				// receiver and the next two are integer indices, converted as in the two-argument
				// branch.
				if (value.Text == Function.Vminor) {
					finish[finishNum - 3] = finish[finishNum - 3].VMinor(Convert.ToInt32((finish[finishNum - 2].obj.ToDouble())), Convert.ToInt32((finish[finishNum - 1].obj.ToDouble())));
				} else if (value.Text == Function.Minor) {
					finish[finishNum - 3] = finish[finishNum - 3].Minor(Convert.ToInt32((finish[finishNum - 2].obj.ToDouble())), Convert.ToInt32((finish[finishNum - 1].obj.ToDouble())));
				} else if (value.Text == Function.Alg) {
					finish[finishNum - 3] = finish[finishNum - 3].Alg(Convert.ToInt32((finish[finishNum - 2].obj.ToDouble())), Convert.ToInt32((finish[finishNum - 1].obj.ToDouble())));
				} else if (value.Text == Function.El) {
					finish[finishNum - 3] = finish[finishNum - 3].El(Convert.ToInt32((finish[finishNum - 2].obj.ToDouble())), Convert.ToInt32((finish[finishNum - 1].obj.ToDouble())));
				} else if (value.Text == Function.Submatrix && value.ChildCount == 5) {
					// Submatrix is taken only with exactly five arguments: the receiver plus four
					// integer indices.
					finish[finishNum - 5] = finish[finishNum - 5].Submatrix(Convert.ToInt32((finish[finishNum - 4].obj.ToDouble())), Convert.ToInt32((finish[finishNum - 3].obj.ToDouble())), Convert.ToInt32((finish[finishNum - 2].obj.ToDouble())), Convert.ToInt32((finish[finishNum - 1].obj.ToDouble())));
				} else if (value.Text == Function.Mat && value.ChildCount >= 3 && value.ChildCount == Convert.ToInt32((finish[finishNum - 2].obj.ToDouble() * finish[finishNum - 1].obj.ToDouble())) + 2) {
					int rows = Convert.ToInt32((finish[finishNum - 2].obj.ToDouble()));
					int cols = Convert.ToInt32((finish[finishNum - 1].obj.ToDouble()));
					TMatrix matrix = new TMatrix(new TNumber[rows, cols]);
					for (int t1 = 0; t1 < cols; t1++) {
						for (int s1 = 0; s1 < rows; s1++) {
							// Entries are read in row-major order, starting from the first
							// argument slot. For mat(1, 2, 3, 4, 2, 2) the base is finishNum-6,
							// and cell (1, 0) reads base + 1*2 + 0, which holds the value 3.
							int index = (s1 * cols) + t1 + finishNum - (rows * cols + 2);
							matrix.unit[s1, t1] = finish[index];
						}
					}
					// The matrix is parked in the slot just above the top, then copied to the
					// first argument's slot. That slot exists because the stack never holds more
					// values than terms already read, so finishNum is below the array length.
					finish[finishNum] = (BaseEntry)matrix;
					finish[finishNum - (rows * cols + 2)] = finish[finishNum];
				} else if (value.Text == Function.Sys && value.ChildCount >= 3 && value.ChildCount == Convert.ToInt32((finish[finishNum - 2].obj.ToDouble())) + 2) {
					// When the product of the last two arguments is exactly 1, nothing is rebuilt,
					// and the lowest slot keeps the first entry as it was.
					if (finish[finishNum - 1].obj.ToDouble() * finish[finishNum - 2].obj.ToDouble() != 1) {
						int dimension = Convert.ToInt32((finish[finishNum - 2].obj.ToDouble()));
						// A first pass counts the flattened size and a second copies into it, so
						// nested systems are spliced in. Entries 1, {2, 3} and 4 yield the
						// four-entry system {1, 2, 3, 4}.
						int SysDimension = 0;
						int filled = 0;
						for (int t1 = 0; t1 < dimension; t1++) {
							if (finish[t1 + finishNum - (dimension + 2)].obj is TSystem) {
								TSystem systm = (TSystem)finish[t1 + finishNum - (dimension + 2)].obj;
								for (int s1 = 0; s1 < systm.matrix.Length; s1++) {
									SysDimension++;
								}

							} else {
								SysDimension++;
							}
						}
						TSystem flattened = new TSystem(new TNumber[SysDimension]);
						for (int t1 = 0; t1 < dimension; t1++) {
							if (finish[t1 + finishNum - (dimension + 2)].obj is TSystem) {
								TSystem systm = (TSystem)finish[t1 + finishNum - (dimension + 2)].obj;
								for (int s1 = 0; s1 < systm.matrix.Length; s1++) {
									flattened.matrix[filled++] = systm.matrix[s1];
								}
							} else {
								flattened.matrix[filled++] = finish[t1 + finishNum - (dimension + 2)];
							}
						}
						finish[finishNum] = (BaseEntry)flattened;
						// As with Mat, the result passes through the spare top slot before landing
						// in the first entry's slot.
						finish[finishNum - (dimension + 2)] = finish[finishNum];
					}

				} else if (value.Text == Function.Linterp) {
					// The interpolation functions pass the second and third arguments to the first
					// argument's method unchanged.
					finish[finishNum - 3] = finish[finishNum - 3].Linterp(finish[finishNum - 2], finish[finishNum - 1]);
				} else if (value.Text == Function.Cinterp) {
					finish[finishNum - 3] = finish[finishNum - 3].Cinterp(finish[finishNum - 2], finish[finishNum - 1]);
				} else if (value.Text == Function.Ainterp) {
					finish[finishNum - 3] = finish[finishNum - 3].Ainterp(finish[finishNum - 2], finish[finishNum - 1]);
				} else {
					// The error covers the whole argument list, so the target slot is the first
					// argument's.
					finish[finishNum - value.ChildCount] = CallFunctionException(value, i);
				}
			}
		}

		/// <summary>
		/// Evaluates a term sequence in postfix order, using stack as the value stack, whose depth is
		/// count. Each term consumes its ChildCount operands from the top and leaves one result in
		/// the lowest of those slots. The final result is at stack[0].
		/// </summary>
		public static TNumber Calculate(Term[] value, Store store) {
			// The stack is sized to the term count, which bounds its depth because each term
			// pushes at most one value. count is the current depth, and num is the index of the
			// term being handled.
			TNumber[] stack = new TNumber[value.Length];
			string t;
			int num = 0, count = 0;
			while (num < value.Length) {
				bool calculate = false;
				// Each enabled plugin that implements the numeric evaluation interface is offered
				// the term first, in list order. The first one that returns true supplies the
				// result, and the built-in handling is skipped.
				foreach (PluginInfo info in GlobalParams.plugins) {
					if (!info.Enabled)
						continue;
					IPluginMathNumericEvaluation plugin = info.Plugin as IPluginMathNumericEvaluation;
					if (plugin == null)
						continue;
					TNumber fin = null;
					// The plugin receives a copy of the top ChildCount stack values in push order;
					// for an operand, ChildCount is 0 and the array is empty.
					TNumber[] varList = new TNumber[value[num].ChildCount];
					for (int s = 0, count2 = varList.Length; s < count2; s++) {
						varList[s] = stack[count - count2 + s];
					}
					if (plugin.NumericEvaluation(value[num], varList, ref fin)) {
						// A plugin result follows the dispatchers' convention: it overwrites the
						// lowest operand slot, or takes the next free slot for an operand. The
						// store then records the plugin's Info as a dependence.
						stack[count - value[num].ChildCount] = fin;
						store.AddDependence(info.Info);
						calculate = true;
						break;
					}
				}
				if (!calculate) {
					switch (value[num].Type) {
						case TermType.Operand:
							// All leading minus signs are stripped. The sign is reapplied to ∞, to
							// parsed numbers (e and π included) and to i; text does not take it.
							bool negative = value[num].Text[0] == '-';
							t = value[num].Text.TrimStart('-');
							// ∞ becomes an infinity TNumber, negative infinity when a minus was
							// stripped.
							if (t == "∞") {
								stack[count] = new TNumber(negative ? InfType._inf : InfType.inf);
							} else {
								// The constants e and π are replaced by their double-precision
								// decimal text and then parsed like any other number, so they also
								// take the sign.
								if (t == "e")
									t = "2.7182818284590451";
								else if (t == "π")
									t = "3.1415926535897931";

								else if (!MathMethods.IsNumber(t)) {
									// A lone # is a broken link and raises LinkIsNotCorrect with
									// the term index.
									if (t == "#") {

										throw new EvaluationException(Error.LinkIsNotCorrect, new Exception(num.ToString()));
									}
									// Text in double quotes, or starting with a single quote, is
									// pushed as a TDouble built from that text. Two characters is
									// the minimum, so a lone quote falls through to the
									// undefined-variable error.
									if (t.Length >= 2) {
										if ((t[0] == '"' && t[t.Length - 1] == '"') || (t[0] == '\'')) {
											stack[count] = (BaseEntry)new TDouble(t);
											break;
										}
									}
									// Any other non-numeric text is treated as an undefined
									// variable, and the helper throws.
									stack[count] = CallOperandException(value[num], num);
									break;
								}
								// i becomes the complex unit 0 + 1i, or 0 - 1i when negated.
								if (t == "i") {
									stack[count] = new TNumber(new TComplex(0d, (double)(negative ? -1 : 1)));
								} else {
									// The configured decimal symbol is replaced by the standard
									// one, so the invariant-culture parse accepts the text
									// whatever the user's setting.
									double val = Double.Parse(t.Replace(GlobalParams.DecimalSymbol, GlobalParams.DecimalSymbolStandard), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
									stack[count] = new TNumber(negative ? -val : val);
								}
							}
							break;
						case TermType.Operator:
							// num and the stack are passed by reference, but the dispatchers use
							// num only for error messages and never change count, so the depth
							// adjustment below still applies.
							DecisionPostfixOperator(value[num], ref num, ref stack, ref count);
							break;
						case TermType.Function:
							DecisionPostfixFunction(value[num], ref num, ref stack, ref count);
							break;
					}
				}
				// This keeps the stack depth in step with the term just handled. An operand
				// (ChildCount 0) raises count by 1, and an n-ary term lowers it by n-1. For "2 3
				// +", count goes 1, then 2, then back to 1, with the sum at stack[0].
				count -= value[num].ChildCount - 1;
				num++;
			}
			// After the last term, a well-formed expression leaves exactly one value, in slot 0.
			return stack[0];
		}
		#endregion
	}
}

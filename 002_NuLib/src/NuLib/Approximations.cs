/*
 * Evaluates, integrates, solves, unrolls and selects over token arrays of EquImage, which are in
 * postfix order: operators are appended after their operands. P2F is the shared evaluator. It
 * replaces every token matching a variable with a number and passes the result to
 * Equation.Calculate, and the integration and root search call it once per sample point.
 * NumericIntegration applies a composite Simpson rule, and NumericSolve scans for sign changes and
 * refines each one with chord steps. SymbolIteration unrolls a sum or product into one token
 * array, and IfFunction picks one of two arrays by a condition. Ranges and sample counts come from
 * LangSelection settings, and failures are reported with its error texts.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using NuLib;
using torronex;

namespace NuLib {
    public class Approximations {
        /// <summary>
        /// A token matches the variable only when both Text and Type agree. The number replaces it
        /// as an operand with no children, so the expression can be evaluated at x = par.
        /// </summary>
        public TNumber P2F(EquImage[] value, EquImage equ, double par) {
            EquImage[] nimages = new EquImage[value.Length];
            for (int n = 0; n < value.Length; n++) {
                if (value[n].Text == equ.Text && value[n].Type == equ.Type)
                    nimages[n] = new EquImage(par.ToString(), EquType.Operand, 0);
                else
                    nimages[n] = new EquImage(value[n]);
            }
            return new Equation().Calculate(nimages);
        }

        public TNumber NumericIntegration(EquImage[] expression, EquImage[] variable, EquImage[] bottomLimit, EquImage[] topLimit) {
            // The variable must be exactly one token and must not be a number literal.
            if (variable.Length > 1 || MathMethods.IsNumber(variable[0].Text))
                throw new Exception(LangSelection.Errors[Error.INCORRECT_VARIABLE_INFO]);
            Equation equ = new Equation();
            double bottomlimit = 0;
            double toplimit = 0;
            bool inf = false;
            try {
                try {
                    // If the top limit does not evaluate to a TInfinity, the cast throws and the
                    // empty catch below drops through to the finite path with inf still false.
                    if (((TInfinity)equ.Calculate(topLimit)).inf == new TInfinity(InfType.inf).inf) {
                        bottomlimit = equ.Calculate(bottomLimit).ToDouble();
                        if (bottomlimit == 0) {
                            int infCount = 0;
                            for (int n = 0; n < expression.Length; n++) {
                                if (expression[n].Text == variable[0].Text) infCount++;
                            }
                            // The expression is rebuilt as f(x), then f(1/x), then five tail
                            // tokens. Each variable token in f(1/x) becomes three tokens ("1", x,
                            // "/"). For tokens [x, x, *], with one token counted per occurrence,
                            // the size is 2*(3+2)+5 = 15, which is 3 + 7 + 5.
                            infCount = 2 * (expression.Length + infCount) + 5;
                            EquImage[] nimages = new EquImage[infCount];
                            for (int n = 0; n < expression.Length; n++) {
                                nimages[n] = new EquImage(expression[n]);
                            }
                            // This writes the second copy. Each variable token becomes the postfix
                            // form 1 x /, and every other token is copied unchanged.
                            for (int n = expression.Length, m = 0; n < nimages.Length - 5; m++) {
                                if (expression[m].Text == variable[0].Text && expression[m].Type == variable[0].Type && expression[m].ChildCount == variable[0].ChildCount) {
                                    nimages[n++] = new EquImage("1", EquType.Operand, 0);
                                    nimages[n++] = new EquImage(expression[m]);
                                    nimages[n++] = new EquImage("/", EquType.Operator, 2);
                                }
                                else
                                    nimages[n++] = new EquImage(expression[m]);
                            }
                            // The tail x 2 ^ / + divides f(1/x) by x² and adds f(x). This gives
                            // the integrand for ∫0^∞ f = ∫0^1 [f(x) + f(1/x)/x²] dx.
                            nimages[nimages.Length - 5] = new EquImage(variable[0]);
                            nimages[nimages.Length - 4] = new EquImage("2", EquType.Operand, 0);
                            nimages[nimages.Length - 3] = new EquImage("^", EquType.Operator, 2);
                            nimages[nimages.Length - 2] = new EquImage("/", EquType.Operator, 2);
                            nimages[nimages.Length - 1] = new EquImage("+", EquType.Operator, 2);
                            expression = nimages;
                            // The lower limit is moved just above zero so that 1/x is never
                            // evaluated at 0.
                            bottomlimit = 0.00000000000001;
                            toplimit = 1;
                            inf = true;
                        }
                    }
                }
                catch { }
                // This path also covers an infinite top limit with a nonzero bottom limit, because
                // inf stays false there.
                if (!inf) {
                    bottomlimit = equ.Calculate(bottomLimit).ToDouble();
                    toplimit = equ.Calculate(topLimit).ToDouble();
                }
                // A NaN limit is sent through the outer catch, so it is reported as a limits error
                // like any other evaluation failure.
                if (double.IsNaN(bottomlimit) || double.IsNaN(toplimit)) throw new Exception();
            } catch {
                throw new Exception(LangSelection.Errors[Error.INCORRECT_LIMITS_INFO]);
            }
            bool changed = false;
            // The limits are swapped so dx is positive, and changed negates the final result,
            // since ∫a^b = -∫b^a.
            if (toplimit < bottomlimit) {
                double d = toplimit;
                toplimit = bottomlimit;
                bottomlimit = d;
                changed = true;
            }
            double dx;
            // integral_ISO sets the number of subintervals of width dx. midpointOrigin + n*dx is
            // the centre of subinterval n.
            double intervals = LangSelection.integral_ISO;
            dx = (toplimit - bottomlimit) / intervals;
            double midpointOrigin = bottomlimit - (dx / 2);
            TNumber Sum1 = (TNumber)0;
            TNumber Sum2 = (TNumber)0;

            // Sum1 covers only the interior nodes. The endpoints are added once, halved, in the
            // return expression.
            for (int n = 1; n < intervals; n++) {
                Sum1 += P2F(expression, variable[0], bottomlimit + n * dx);
            }

            // Sum2 samples the midpoint of each of the intervals subintervals.
            for (int n = 1; n <= intervals; n++) {
                Sum2 += P2F(expression, variable[0], midpointOrigin + n * dx);
            }

            // Composite Simpson written as (dx/3)((f0+fN)/2 + Σnodes + 2Σmids). For x² on [0,1]
            // with 2 intervals: dx = 0.5, (0.5/3)(0.5 + 0.25 + 2·0.625) = 1/3.
            return ((TNumber)(changed ? -1 : 1) * ((TNumber)(dx / 3) * ((P2F(expression, variable[0], bottomlimit) + P2F(expression, variable[0], toplimit)) / ((TNumber)2)
                                                                             + Sum1 + ((TNumber)2) * Sum2)));
        }

        public TNumber NumericSolve(EquImage[] expression, EquImage[] variable) {
            if (variable.Length > 1 || MathMethods.IsNumber(variable[0].Text))
                throw new Exception(LangSelection.Errors[Error.INCORRECT_SOLVE_VARIABLE_INFO]);
            int firstRoot = LangSelection.rootA_ISO;
            int lastRoot = LangSelection.rootB_ISO;
            // The samples are spaced 1/samplesPerUnit apart. For a range of -10 to 10,
            // samplesPerUnit = 200/20 = 10, which gives 200 samples 0.1 apart. Integer division
            // requires the two bounds to differ; a range wider than 200 is sampled 1 apart.
            int samplesPerUnit = Math.Max(1, 200 / (lastRoot - firstRoot));
            int count = (lastRoot - firstRoot) * samplesPerUnit;
            bool positive = false;
            bool negative = false;
            EquImage variable2 = variable[0];
            Stack stack = new Stack();
            double result;
            bool rootAtPrevious = false;
            // Inequalities cannot be solved for roots. An equation ending in "≡" is turned into
            // lhs rhs -, so its roots are the zeros of the difference.
            string last = expression[expression.Length - 1].Text;
            if (last == "<" || last == ">" || last == "≤" ||last == "≥" || last == "≠")
                throw new Exception(LangSelection.Errors[Error.INCORRECT_EQTYPE_INFO]);
            EquImage[] inequ = expression;
            if (last == "≡") {
                inequ = new EquImage[expression.Length];
                for (int n = 0; n < inequ.Length; n++) {
                    inequ[n] = new EquImage(expression[n]);
                }
                inequ[inequ.Length - 1].Text = "-";
            }
            
            // With num_ISO = 6, the chord iteration stops once a step is smaller than 1e-6.
            double e = Math.Pow(10, -(LangSelection.num_ISO));

            for (int n = 0; n < count; n++) {
                try {
                // Rounding to 14 decimals lets a sample such as 0.3 land on its exact value, so a
                // root sitting on the grid can evaluate to exactly 0.
                double x = Math.Round(firstRoot + n / (double)samplesPerUnit, 14);
                result = P2F(inequ, variable2, x).ToDouble();
                // Zero counts as positive. negative holds the previous sample's positive flag, not
                // a sign of its own.
                positive = result >= 0;
                if (!rootAtPrevious) {
                    // After an exact zero, the next sample skips the sign-change test. Without
                    // that skip, the zero followed by a negative value would be reported as a
                    // second crossing.
                    if (result == 0) {
                        stack.Push(x);
                        rootAtPrevious = true;
                        continue;
                    }
                    if (n > 0) {
                        // This is true when the sign differs from the previous sample's sign.
                        if ((positive && !negative) || (!positive && negative)) {
                            double startRoot = x;
                            // The chord method starts from the previous grid point. Each step
                            // intersects the line through (newX, f(newX)) and the fixed point
                            // (startRoot, f(startRoot)), for at most 100 steps.
                            double newX = startRoot - 1 / (double)samplesPerUnit;
                            double oldX = 0;
                            for (int m = 0; m < 100; m++) {
                                oldX = newX;
                                double func = P2F(inequ, variable2, newX).ToDouble();
                                newX = newX - (startRoot - newX) * func / (P2F(inequ, variable2, startRoot).ToDouble() - func);
                                if (double.IsNaN(newX) || Math.Abs(newX - oldX) < e) break;
                            }
                            // The result is discarded when it is NaN or has not moved from its
                            // start point; this sample's sign is still kept for the next one.
                            if (double.IsNaN(newX) || newX == startRoot - 1 / (double)samplesPerUnit) { negative = positive; continue; }
                            bool isNew = true;
                            // Duplicates are found by exact equality only, so two results for the
                            // same root that differ in the last bits are both kept.
                            for (int m = 0; m < stack.ToArray().Length; m++) {
                                if ((double)stack.ToArray()[m] == newX) {
                                    isNew = false;
                                    break;
                                }
                            }
                            if (isNew) stack.Push(newX);
                        }
                    }
                }
                rootAtPrevious = false;
                negative = positive;
                } catch (Exception f) {
                    // An exception that has an inner exception is rethrown. Any other failure
                    // skips this sample, and the last computed sign is carried forward.
                    if (f.InnerException != null) throw f;
                    negative = positive;
                }
            }
            if (stack.ToArray().Length == 0)
                throw new Exception(LangSelection.Errors[Error.ROOTS_NOT_FOUND]);
            // Popping from the stack reverses the order, so the last root found ends up first in
            // the column matrix.
            double[] resultArray = new double[stack.Count];
            for (int n = 0; n < resultArray.Length; n++) {
                resultArray[n] = (double)stack.Pop();
            }
            TMatrix mat = new TMatrix(new TComplex[resultArray.Length, 1]);
            for (int n = 0; n < resultArray.Length; n++) {
                mat.unit[n, 0] = (TComplex)resultArray[n];
            }
            return new TNumber(mat);

        }

        /// <summary>
        /// Both limits must evaluate to whole numbers, with top ≥ bottom. Trailing bracket tokens
        /// of the expression are dropped.
        /// </summary>
        public EquImage[] SymbolIteration(EquImage[] expression, EquImage[] variable, EquImage[] bottomLimit, EquImage[] topLimit, bool sum) {
            Equation equ = new Equation();
            double bottomlimit, toplimit;
            try {
                bottomlimit = (equ.Calculate(bottomLimit)).ToDouble();
                toplimit = (equ.Calculate(topLimit)).ToDouble();
                if (bottomlimit != (int)bottomlimit || toplimit != (int)toplimit) throw new Exception();
            } catch {
                throw new Exception(LangSelection.Errors[Error.INCORRECT_ITERATION_LIMITS_INFO]);
            }
            if (toplimit < bottomlimit) {
                throw new Exception(LangSelection.Errors[Error.WRONG_ON_NUMBER_INTERVAL]);
            }
            int bracketCount = 0;
            int n = expression.Length - 1;
            while (expression[n].Type == EquType.Bracket) {
                n--;
                bracketCount++;
            }
            // Each term has (length − brackets) tokens plus one operator, except the first term.
            // For [k, 2, ^] from 1 to 3, that is 3·4 − 1 = 11 tokens: 1 2 ^ 2 2 ^ + 3 2 ^ +.
            EquImage[] results = new EquImage[(int)(toplimit - bottomlimit + 1) * (expression.Length - bracketCount + 1) - 1];
            string op = (sum) ? "+" : "*";

            for (int j = 0, m = 0, i = (int)bottomlimit; j < Math.Abs(toplimit - bottomlimit) + 1; j++) {
                for (n = 0; n < expression.Length - bracketCount; n++) {
                    // The variable token is replaced with the current integer i only when Text,
                    // Type and ChildCount all match.
                    if (variable[0].Text == expression[n].Text && variable[0].Type == expression[n].Type && variable[0].ChildCount == expression[n].ChildCount)
                        results[m++] = new EquImage(i.ToString(), EquType.Operand, 0);
                    else
                        results[m++] = new EquImage(expression[n]);
                }
                // Writing the operator after every term from the second one on folds the terms
                // left to right in postfix order. A single term gets no operator at all.
                if (j > 0)
                    results[m++] = new EquImage(op, EquType.Operator, 2);
                i++;
            }
            return results;
        }

        public EquImage[] IfFunction(EquImage[] condition, EquImage[] trueResult, EquImage[] falseResult) {
            // The chosen array is returned as it is, without being evaluated. Any nonzero
            // condition selects trueResult.
            if (new Equation().Calculate(condition) == (TNumber)0)
                return falseResult;
            else
                return trueResult;
        }
    }
}

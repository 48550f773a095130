/*
 * Builds, simplifies and differentiates symbolic expression trees made of MItem nodes. The static
 * factories wrap an argument in a function node. For odd functions they move a minus sign outside,
 * and for even ones they drop it; Ln and Lg expand powers and products into sums of logarithms.
 * Simplify walks the tree recursively, dispatching on node type and on operator or function text,
 * and puts each node's Inverse and Negative flags back on the rebuilt result. Differentiate
 * recurses the same way and builds derivatives with those factories. Parse runs the inherited
 * ToPostfix and takes the finished tree, which the overridden Push callbacks assemble from the
 * operator stack and the result stack.
 */
using System;
using System.Collections.Generic;
using torronex;

namespace SyLib
{
    /// <summary>
    /// The static members use no instance state. Only the Push overrides and Parse touch stack,
    /// result, ArgumentCounts and prior, which are not declared here, and each Parse call makes a
    /// fresh instance.
    /// </summary>
    public class Expression : Conversion
    {
        /// <summary>
        /// Wraps the argument unchanged in an absolute-value function node; no sign handling is
        /// done here, so a negative argument keeps its minus inside.
        /// </summary>
        public static MItem Abs(MItem item)
        {
            return MItem.Create(new MItem[] { item }, LangSelection.Functions[Function.Abs], MItemType.Function);
        }

        /// <summary>
        /// Expands logarithms structurally before wrapping: ln(a^b) becomes b·ln(a), and a product
        /// becomes the sum of the logs of its factors. Each part is recursed into, so nested powers
        /// and products split too.
        /// </summary>
        public static MItem Ln(MItem item)
        {
            // The power node's own Negative flag is moved onto a new MItem built from the base, so
            // ln(-(a^b)) is built as b·ln(-a).
            if (item.Text == "^") return item[1] * Ln(new MItem(item.Negative ? -item[0] : item[0]));

            if (item.Text == "*")
            {
                MItem result = 0;

                for (int i = 0; i < item.Items.Count; i++)
                {
                    // A factor flagged Inverse is a divisor: it is logged with its inversion
                    // cleared and then subtracted, so ln(x·y/z) gives ln x + ln y − ln z. The sum
                    // starts from the integer 0 through MItem's conversion from int.
                    if (item[i].Inverse) result -= Ln(item[i].GetItemWithOptions(false, true));
                    else result += Ln(item[i]);
                }

                return result;
            }
            else
            {
                // A bare 1 has logarithm zero; any other argument that is neither a power nor a
                // product is wrapped as it is in an ln node.
                if (item == 1) return 0;
                else return MItem.Create(new MItem[] { item }, LangSelection.Functions[Function.Ln], MItemType.Function);
            }
        }

        /// <summary>
        /// Same expansion as Ln, but for the base-10 logarithm: lg(x^2·y) becomes 2·lg x + lg y,
        /// and lg(1) becomes 0.
        /// </summary>
        public static MItem Lg(MItem item)
        {
            if (item.Text == "^") return item[1] * Lg(new MItem(item.Negative ? -item[0] : item[0]));

            if (item.Text == "*")
            {
                MItem result = 0;

                for (int i = 0; i < item.Items.Count; i++)
                {
                    if (item[i].Inverse) result -= Lg(item[i].GetItemWithOptions(false, true));
                    else result += Lg(item[i]);
                }

                return result;
            }
            else
            {
                if (item == 1) return 0;
                else return MItem.Create(new MItem[] { item }, LangSelection.Functions[Function.Lg], MItemType.Function);
            }
        }

        /// <summary>
        /// Wraps the argument in an exponential node with no rewriting.
        /// </summary>
        public static MItem Exp(MItem item)
        {
            return MItem.Create(new MItem[] { item }, LangSelection.Functions[Function.Exp], MItemType.Function);
        }

        /// <summary>
        /// Sine is odd, so a negative argument is passed without its sign and the minus goes
        /// outside: sin(-x) becomes -sin(x). GetItemWithOptions(true, false) supplies the unsigned
        /// copy that the outer negation pairs with.
        /// </summary>
        public static MItem Sin(MItem item)
        {
            if (item.Negative)
                return -MItem.Create(new MItem[] { item.GetItemWithOptions(true, false) }, LangSelection.Functions[Function.Sin], MItemType.Function);
            else return MItem.Create(new MItem[] { item }, LangSelection.Functions[Function.Sin], MItemType.Function);
        }

        /// <summary>
        /// Cosine is even, so the argument's sign is always dropped: cos(-x) and cos(x) build the
        /// same node. Unlike Sin, the unsigned copy is taken even when item is not negative.
        /// </summary>
        public static MItem Cos(MItem item)
        {
            return MItem.Create(new MItem[] { item.GetItemWithOptions(true, false) }, LangSelection.Functions[Function.Cos], MItemType.Function);
        }

        /// <summary>
        /// Square-root and n-th-root nodes are tagged MItemOrigin.BuiltIn, while the Abs, Ln, Lg,
        /// Exp, Sin and Cos factories above pass no origin.
        /// </summary>
        public static MItem Sqrt(MItem item)
        {
            return MItem.Create(new MItem[] { item }, LangSelection.Functions[Function.Sqrt], MItemType.Function, MItemOrigin.BuiltIn);
        }

        /// <summary>
        /// Arguments are stored as item then degree, so item[0] is the radicand and item[1] the
        /// root degree, which is the order Diff_Nthroot reads.
        /// </summary>
        public static MItem Nthroot(MItem item, MItem degree)
        {
            return MItem.Create(new MItem[] { item, degree }, LangSelection.Functions[Function.Nthroot], MItemType.Function, MItemOrigin.BuiltIn);
        }

        /// <summary>
        /// Tan, Cot, Cosec, Sinh and Cosech are odd and move the minus outside like Sin; Sec, Cosh
        /// and Sech are even and drop it like Cos.
        /// </summary>
        public static MItem Tan(MItem item)
        {
            if (item.Negative)
                return -MItem.Create(new MItem[] { item.GetItemWithOptions(true, false) }, LangSelection.Functions[Function.Tan], MItemType.Function, MItemOrigin.BuiltIn);
            else return MItem.Create(new MItem[] { item }, LangSelection.Functions[Function.Tan], MItemType.Function, MItemOrigin.BuiltIn);
        }

        public static MItem Cot(MItem item)
        {
            if (item.Negative)
                return -MItem.Create(new MItem[] { item.GetItemWithOptions(true, false) }, LangSelection.Functions[Function.Cotan], MItemType.Function, MItemOrigin.BuiltIn);
            else return MItem.Create(new MItem[] { item }, LangSelection.Functions[Function.Cotan], MItemType.Function, MItemOrigin.BuiltIn);
        }

        public static MItem Sec(MItem item)
        {
            return MItem.Create(new MItem[] { item.GetItemWithOptions(true, false) }, LangSelection.Functions[Function.Sec], MItemType.Function, MItemOrigin.BuiltIn);
        }

        public static MItem Cosec(MItem item)
        {
            if (item.Negative)
                return -MItem.Create(new MItem[] { item.GetItemWithOptions(true, false) }, LangSelection.Functions[Function.Cosec], MItemType.Function, MItemOrigin.BuiltIn);
            else return MItem.Create(new MItem[] { item }, LangSelection.Functions[Function.Cosec], MItemType.Function, MItemOrigin.BuiltIn);
        }

        public static MItem Sinh(MItem item)
        {
            if (item.Negative)
                return -MItem.Create(new MItem[] { item.GetItemWithOptions(true, false) }, LangSelection.Functions[Function.Sinh], MItemType.Function, MItemOrigin.BuiltIn);
            else return MItem.Create(new MItem[] { item }, LangSelection.Functions[Function.Sinh], MItemType.Function, MItemOrigin.BuiltIn);
        }

        public static MItem Cosh(MItem item)
        {
            return MItem.Create(new MItem[] { item.GetItemWithOptions(true, false) }, LangSelection.Functions[Function.Cosh], MItemType.Function, MItemOrigin.BuiltIn);
        }

        public static MItem Sech(MItem item)
        {
            return MItem.Create(new MItem[] { item.GetItemWithOptions(true, false) }, LangSelection.Functions[Function.Sech], MItemType.Function, MItemOrigin.BuiltIn);
        }

        public static MItem Cosech(MItem item)
        {
            if (item.Negative)
                return -MItem.Create(new MItem[] { item.GetItemWithOptions(true, false) }, LangSelection.Functions[Function.Cosech], MItemType.Function, MItemOrigin.BuiltIn);
            else return MItem.Create(new MItem[] { item }, LangSelection.Functions[Function.Cosech], MItemType.Function, MItemOrigin.BuiltIn);
        }

        /// <summary>
        /// Ordering rule for SortOperand: it returns true when item1 must go after item2. Two
        /// operands are ordered only by origin, with a user-defined one after one of any other
        /// origin. Otherwise the MItemType values decide, lower value first. Items that compare
        /// equal return false, so they are never swapped.
        /// </summary>
        private static bool IsMoreOperand(MItem item1, MItem item2)
        {
            if (item1.Type == item2.Type && item1.Type == MItemType.Operand)
            {
                if (item1.Origin == MItemOrigin.UserDefined && item2.Origin != MItemOrigin.UserDefined)
                    return true;
                else return false;
            }

            return item1.Type > item2.Type;
        }

        /// <summary>
        /// Bubble sort of the node's direct children by IsMoreOperand, done in place on item.Items,
        /// so the node passed in is reordered. Swaps happen only on a strict "more", so children
        /// that compare equal keep their order. For example, a user-defined operand placed before a
        /// built-in operand is swapped behind it.
        /// </summary>
        private static void SortOperand(ref MItem item)
        {
            for (int i = item.Items.Count - 1; i > 0; i--)
            {
                for (int j = 0; j < i; j++)
                {
                    if (IsMoreOperand(item[j], item[j + 1]))
                    {
                        MItem tmp = item[j + 1];
                        item[j + 1] = item[j];
                        item[j] = tmp;
                    }
                }
            }
        }

        /// <summary>
        /// Simplifies a sum in three steps. It sorts the children, simplifies each one, then folds
        /// them greedily. In the fold, each remaining term is added to every later term. Whenever
        /// the overloaded + returns something other than a "+" node, the two are taken as merged:
        /// the later term is removed and the merged value carries on. The input node's children are
        /// overwritten and removed along the way.
        /// </summary>
        private static MItem SimplifyForOperatorPlus(MItem item)
        {
            SortOperand(ref item);

            for (int i = 0; i < item.Items.Count; i++)
                item.Items[i] = Simplify(item.Items[i]);

            MItem result = null;

            for (int i = 0; i < item.Items.Count; i++)
            {
                MItem term = MItem.Create(item.Items[i]);

                // j advances only when nothing merged, because RemoveAt shifts the next child into
                // slot j. Example: take children [2, x, 3], where 2 + x stays a "+" node and 2 + 3
                // folds to 5. Term 2 skips x, absorbs 3 into 5, and x is then added, giving 5 + x.
                for (int j = i + 1; j < item.Items.Count; )
                {
                    MItem sum = term + item.Items[j];

                    if (sum.Text != "+")
                    {
                        term = sum;
                        item.Items.RemoveAt(j);
                    }
                    else j++;
                }

                // The cast to object makes this a reference null check that bypasses MItem's
                // overloaded ==. A sum with no children never enters the loop and returns null.
                if ((object)result == null) result = term;
                else result = result + term;
            }

            return result;
        }

        /// <summary>
        /// Sorts the factors, then multiplies the simplified factors left to right with the
        /// overloaded *, which may fold them. If the product is still a "*" node, its factors are
        /// sorted again, so the returned product is also in IsMoreOperand order.
        /// </summary>
        private static MItem SimplifyForOperatorMultiplication(MItem item)
        {
            SortOperand(ref item);

            MItem result = Simplify(item[0]);

            for (int i = 1, size = item.Items.Count; i < size; i++)
                result *= Simplify(item[i]);

            if (result.Text == "*") SortOperand(ref result);

            return result;
        }

        /// <summary>
        /// Folds a power chain from the left: children [a, b, c] become (a^b)^c, with each part
        /// simplified first; a single child is returned simplified on its own.
        /// </summary>
        private static MItem SimplifyForOperatorPower(MItem item)
        {
            MItem result = Simplify(item[0]);

            for (int i = 1, size = item.Items.Count; i < size; i++)
                result ^= Simplify(item[i]);

            return result;
        }

        /// <summary>
        /// Dispatches on node type. Operators go to the three helpers above, and a few functions
        /// are rewritten or evaluated. Other functions are rebuilt with simplified arguments, and
        /// operands are rebuilt. Any other operator text, such as "-" or "/", and any other node
        /// type, such as a bracket, throws the Sy3 error.
        /// </summary>
        public static MItem Simplify(MItem item)
        {
            MItem result;

            if (item.Type == MItemType.Operator)
            {
                switch (item.Text)
                {
                    case "+":
                        result = SimplifyForOperatorPlus(item);
                        break;

                    case "*":
                        result = SimplifyForOperatorMultiplication(item);
                        break;

                    case "^":
                        result = SimplifyForOperatorPower(item);
                        break;

                    default:
                        throw new Exception(LangSelection.Errors[Error.Sy3] + ": " + item.Text);
                }

                // Inverse is toggled rather than copied, because the helper may already return an
                // inverted node: an inverted sum whose simplified result is itself inverted ends
                // up not inverted. The minus is applied last, as a separate negation.
                result.Inverse = item.Inverse ? !result.Inverse : result.Inverse;
                if (item.Negative) result = -result;
            }
            else if (item.Type == MItemType.Function)
            {
                // Only ln, lg, sin and cos are sent back through their factories, so those
                // factories' rewriting is applied again after the argument is simplified. Other
                // factory-built functions, such as tan or abs, fall to the generic branch and keep
                // their argument's sign inside.
                if (item.Text == LangSelection.Functions[Function.Ln])
                    result = Ln(Simplify(item[0]));
                else if (item.Text == LangSelection.Functions[Function.Lg])
                    result = Lg(Simplify(item[0]));
                else if (item.Text == LangSelection.Functions[Function.Sin])
                    result = Sin(Simplify(item[0]));
                else if (item.Text == LangSelection.Functions[Function.Cos])
                    result = Cos(Simplify(item[0]));
                else if (item.Text == LangSelection.Functions[Function.Det])
                {
                    // The MMatrix test is on the unsimplified argument, so an argument that only
                    // becomes a matrix after Simplify stays a symbolic function node.
                    if (item[0] is MMatrix) result = ((MMatrix)Simplify(item[0])).Determinant();
                    else result = MItem.Create(new MItem[] { Simplify(item[0]) }, item.Text, MItemType.Function);
                }
                else if (item.Text == LangSelection.Functions[Function.Rank])
                {
                    if (item[0] is MMatrix) result = ((MMatrix)Simplify(item[0])).Rank();
                    else result = MItem.Create(new MItem[] { Simplify(item[0]) }, item.Text, MItemType.Function);
                }
                else if (item.Text == LangSelection.Functions[Function.Trans])
                {
                    if (item[0] is MMatrix) result = ((MMatrix)Simplify(item[0])).Transpose();
                    else result = MItem.Create(new MItem[] { Simplify(item[0]) }, item.Text, MItemType.Function);
                }
                else if (item.Text == LangSelection.Functions[Function.Vminor])
                {
                    // The row and column indices are simplified and turned into numbers with
                    // ToNumber before VMinor is called; Minor and Alg below follow the same
                    // pattern.
                    if (item[0] is MMatrix) result = ((MMatrix)Simplify(item[0])).VMinor(Simplify(item[1]).ToNumber(), Simplify(item[2]).ToNumber());
                    else
                    {
                        result = MItem.Create(new MItem[] { Simplify(item[0]) }, item.Text, MItemType.Function);
                        // In the symbolic case the simplified index expressions are appended as
                        // the second and third arguments.
                        result.Items.Add(Simplify(item[1]));
                        result.Items.Add(Simplify(item[2]));
                    }
                }
                else if (item.Text == LangSelection.Functions[Function.Minor])
                {
                    if (item[0] is MMatrix) result = ((MMatrix)Simplify(item[0])).Minor(Simplify(item[1]).ToNumber(), Simplify(item[2]).ToNumber());
                    else
                    {
                        result = MItem.Create(new MItem[] { Simplify(item[0]) }, item.Text, MItemType.Function);
                        result.Items.Add(Simplify(item[1]));
                        result.Items.Add(Simplify(item[2]));
                    }
                }
                else if (item.Text == LangSelection.Functions[Function.Alg])
                {
                    if (item[0] is MMatrix) result = ((MMatrix)Simplify(item[0])).Alg(Simplify(item[1]).ToNumber(), Simplify(item[2]).ToNumber());
                    else
                    {
                        result = MItem.Create(new MItem[] { Simplify(item[0]) }, item.Text, MItemType.Function);
                        result.Items.Add(Simplify(item[1]));
                        result.Items.Add(Simplify(item[2]));
                    }
                }
                else if (item.Text == LangSelection.Functions[Function.Matrix])
                {
                    // A matrix literal is rebuilt element by element into a new MMatrix with one
                    // slot per child, each slot set by index to the simplified element.
                    result = new MMatrix(new MItemList(item.Items.Count), false, false);

                    for (int i = 0; i < item.Items.Count; i++)
                        result[i] = Simplify(item[i]);
                }
                else
                {
                    // Other functions keep their name and arity: the argument array starts with
                    // null slots, and each slot is then set to the simplified argument.
                    result = MItem.Create(new MItem[item.Items.Count], item.Text, MItemType.Function);

                    for (int i = 0; i < item.Items.Count; i++)
                        result[i] = Simplify(item[i]);
                }

                // Function results copy Inverse directly instead of toggling it as operators do,
                // so any inversion returned by Ln, Lg, Sin or Cos is replaced by the node's own
                // flag; the minus is again applied last.
                result.Inverse = item.Inverse;
                if (item.Negative) result = -result;
            }
            else if (item.Type == MItemType.Operand)
            {
                // Operands are rebuilt through the MItem(MItem) constructor with no further
                // change.
                result = new MItem(item);
            }
            else throw new Exception(LangSelection.Errors[Error.Sy3]);

            return result;
        }

        /// <summary>
        /// Each derivative helper applies the chain rule: the derivative of the argument Item[0] is
        /// combined with the outer function's derivative at Item[0], e.g. d ln u = u'/u. None of
        /// them simplify, so the result is left as a raw tree.
        /// </summary>
        private static MItem Diff_Ln(MItem Item, string Variable)
        {
            return Differentiate(Item[0], Variable) / Item[0];
        }

        /// <summary>
        /// d lg u = u' / (u · ln 10); ln 10 is built through Ln, which wraps "10" in an ln node
        /// because it is neither a power, a product nor 1.
        /// </summary>
        private static MItem Diff_Lg(MItem Item, string Variable)
        {
            return Differentiate(Item[0], Variable) / (Item[0] * Ln(new MItem("10")));
        }

        private static MItem Diff_Log(MItem Item, string Variable)
        {
            // The argument is Item[0] and the base is Item[1]: d log_b u = u' / (u ln b), with b
            // treated as a constant.
            return Differentiate(Item[0], Variable) / (Item[0] * Ln(new MItem(Item[1])));
        }

        /// <summary>
        /// d|u| = u' · |u| / u, with the sign of u written as |u|/u.
        /// </summary>
        private static MItem Diff_Abs(MItem Item, string Variable)
        {
            return Differentiate(Item[0], Variable) * Abs(Item[0]) / Item[0];
        }

        private static MItem Diff_Sin(MItem Item, string Variable)
        {
            return Differentiate(Item[0], Variable) * Cos(Item[0]);
        }

        private static MItem Diff_Cos(MItem Item, string Variable)
        {
            return -Differentiate(Item[0], Variable) * Sin(Item[0]);
        }

        /// <summary>
        /// d √u = u' / (2√u); the integer 2 enters through MItem's overloaded * with an int.
        /// </summary>
        private static MItem Diff_Sqrt(MItem Item, string Variable)
        {
            return Differentiate(Item[0], Variable) / (2 * Sqrt(Item[0]));
        }

        /// <summary>
        /// C# gives ^ lower precedence than binary -, so Item[0] ^ Item[1] - 1 means Item[0] ^
        /// (Item[1] - 1). With degree n this builds u' / (n · ⁿ√(u^(n−1))). The other helpers put
        /// each ^ in parentheses for the same reason.
        /// </summary>
        private static MItem Diff_Nthroot(MItem Item, string Variable)
        {
            return Differentiate(Item[0], Variable) / (Item[1] * Nthroot(Item[0] ^ Item[1] - 1, Item[1]));
        }

        /// <summary>
        /// d tan u = u'/cos²u; the parentheses around Cos(...) ^ 2 are required because ^ binds
        /// looser than /, so without them the whole quotient would be squared.
        /// </summary>
        private static MItem Diff_Tan(MItem Item, string Variable)
        {
            return Differentiate(Item[0], Variable) / (Cos(Item[0]) ^ 2);
        }

        private static MItem Diff_Cotan(MItem Item, string Variable)
        {
            return -Differentiate(Item[0], Variable) / (Sin(Item[0]) ^ 2);
        }

        /// <summary>
        /// d sec u = u' · tan u · sec u; Tan moves a negative argument's sign outside, while Sec
        /// drops it, following the factory rules.
        /// </summary>
        private static MItem Diff_Sec(MItem Item, string Variable)
        {
            return Differentiate(Item[0], Variable) * Tan(Item[0]) * Sec(Item[0]);
        }

        private static MItem Diff_Cosec(MItem Item, string Variable)
        {
            return -Differentiate(Item[0], Variable) * Cot(Item[0]) * Cosec(Item[0]);
        }

        private static MItem Diff_Sinh(MItem Item, string Variable)
        {
            return Differentiate(Item[0], Variable) * Cosh(Item[0]);
        }

        private static MItem Diff_Cosh(MItem Item, string Variable)
        {
            return Differentiate(Item[0], Variable) * Sinh(Item[0]);
        }

        /// <summary>
        /// d tanh u = u' · sech²u; the next helper gives d coth u = −u' · csch²u in the same shape.
        /// </summary>
        private static MItem Diff_Tanh(MItem Item, string Variable)
        {
            return Differentiate(Item[0], Variable) * (Sech(Item[0]) ^ 2);
        }

        private static MItem Diff_Cotanh(MItem Item, string Variable)
        {
            return -Differentiate(Item[0], Variable) * (Cosech(Item[0]) ^ 2);
        }

        /// <summary>
        /// Inverse trigonometric rules: d asin u = u'/√(1−u²) and d acos u is its negative. atan
        /// and acot pair the same way over 1 + u², and asec and acsc over |u|√(u²−1).
        /// </summary>
        private static MItem Diff_Asin(MItem Item, string Variable)
        {
            return Differentiate(Item[0], Variable) / Sqrt(1 - (Item[0] ^ 2));
        }

        private static MItem Diff_Acos(MItem Item, string Variable)
        {
            return -Differentiate(Item[0], Variable) / Sqrt(1 - (Item[0] ^ 2));
        }

        private static MItem Diff_Atan(MItem Item, string Variable)
        {
            return Differentiate(Item[0], Variable) / (1 + (Item[0] ^ 2));
        }

        private static MItem Diff_Acot(MItem Item, string Variable)
        {
            return -Differentiate(Item[0], Variable) / (1 + (Item[0] ^ 2));
        }

        private static MItem Diff_Asec(MItem Item, string Variable)
        {
            return Differentiate(Item[0], Variable) / (Abs(Item[0]) * Sqrt((Item[0] ^ 2) - 1));
        }

        private static MItem Diff_Acsc(MItem Item, string Variable)
        {
            return -Differentiate(Item[0], Variable) / (Abs(Item[0]) * Sqrt((Item[0] ^ 2) - 1));
        }

        private static MItem Diff_Arsh(MItem Item, string Variable)
        {
            return Differentiate(Item[0], Variable) / Sqrt((Item[0] ^ 2) + 1);
        }

        private static MItem Diff_Arch(MItem Item, string Variable)
        {
            return Differentiate(Item[0], Variable) / Sqrt((Item[0] ^ 2) - 1);
        }

        /// <summary>
        /// Arth and Arcth share the formula u'/(1 − u²); the domain of u is not checked here.
        /// </summary>
        private static MItem Diff_Arth(MItem Item, string Variable)
        {
            return Differentiate(Item[0], Variable) / (1 - (Item[0] ^ 2));
        }

        private static MItem Diff_Arcth(MItem Item, string Variable)
        {
            return Differentiate(Item[0], Variable) / (1 - (Item[0] ^ 2));
        }

        /// <summary>
        /// d exp u = u' · exp u, with the exponential rebuilt through Exp.
        /// </summary>
        private static MItem Diff_Exp(MItem Item, string Variable)
        {
            return Differentiate(Item[0], Variable) * Exp(Item[0]);
        }

        /// <summary>
        /// Recursive derivative with respect to the operand whose Text equals Variable exactly.
        /// Inverted nodes are handled first by the reciprocal rule. After that, operators,
        /// functions and operands each follow their own rules, and the node's Negative flag negates
        /// the result at the end. Unsupported operator shapes and unknown functions throw Sy3.
        /// </summary>
        public static MItem Differentiate(MItem item, string Variable)
        {
            MItem result, temp;

            // An inverted operand other than Variable skips this branch and reaches the operand
            // case, where it gives 0 like any constant.
            if (item.Inverse && (item.Type != MItemType.Operand || item.Text == Variable))
            {
                // d(1/u) = -u' / u^2, with u a copy of item without its inversion, so the
                // caller's tree is left as it is.
                temp = item.GetItemWithOptions(false, true);
                // Only the inversion is cleared on temp; its Negative flag stays and is handled
                // inside the recursive call, which is why this branch does not negate again at the
                // end. Example: 1/x gives -(1)/x^2.
                result = -Differentiate(temp, Variable) / (temp ^ 2);
            }
            else
            {
                // Only these operator shapes are differentiated: "+", "*", a two-child "^", a one-
                // or two-child "-", and a two-child "/". "-" and "/" nodes are accepted here even
                // though Simplify rejects them, and a power with more than two children throws
                // Sy3. The power rule is written as A^B · (B'·ln A + A'·B/A), which is the
                // commented formula rearranged.
                if (item.Type == MItemType.Operator)
                {
                    // D(a + b + ... + z) = D(a) + D(b) + ... + D(z)
                    if (item.Text == "+")
                    {
                        result = Differentiate(item[0], Variable);

                        for (int i = 1, size = item.Items.Count; i < size; i++)
                            result = result + Differentiate(item[i], Variable);
                    }
                    // (a * b * ... * z)' = ∑ (x[i]' * ∏ (x[j]) ), j ∈ [0..., i, ... n] i ∈ [0, n];
                    else if (item.Text == "*")
                    {
                        result = 0;

                        // Product rule over any number of factors: for each i, temp starts at 1
                        // and multiplies every factor, differentiating only factor i. So a·b·c
                        // gives a'bc + ab'c + abc'.
                        for (int i = 0, j = 0, size = item.Items.Count; i < size; i++)
                        {
                            temp = 1;
                            for (j = 0; j < size; j++)
                                temp *= (j == i) ? Differentiate(item[j], Variable) : item[j];

                            result += temp;
                        }
                    }
                    // D(A^B) = B * (A ^ (B-1))*D(A)+(ln A)*(A^B)*D(B)
                    else if (item.Text == "^" && item.Items.Count == 2)
                        result = ((item[0] ^ item[1]) * (Differentiate(item[1], Variable) * Ln(item[0]) + Differentiate(item[0], Variable) * item[1] / item[0]));
                    // -(a + ... + z) = -D(a + ... + z)
                    else if (item.Text == "-" && item.Items.Count == 1)
                        result = -Differentiate(item[0], Variable);
                    else if (item.Text == "-" && item.Items.Count == 2)
                        result = Differentiate(item[0], Variable) - Differentiate(item[1], Variable);
                    else if (item.Text == "/" && item.Items.Count == 2)
                        result = (Differentiate(item[0], Variable) * item[1] - item[0] * Differentiate(item[1], Variable)) / (item[1] ^ 2);
                    else throw new Exception(LangSelection.Errors[Error.Sy3]);
                }
                else if (item.Type == MItemType.Function)
                {
                    // Each known function name is looked up in LangSelection.Functions and sent to
                    // its Diff_ helper; names are compared as text, so the node's Text must equal
                    // that table's entry.
                    if (item.Text == LangSelection.Functions[Function.Ln])
                        result = Diff_Ln(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Lg])
                        result = Diff_Lg(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Log])
                        result = Diff_Log(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Abs])
                        result = Diff_Abs(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Sin])
                        result = Diff_Sin(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Cos])
                        result = Diff_Cos(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Sqrt])
                        result = Diff_Sqrt(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Nthroot])
                        result = Diff_Nthroot(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Tan])
                        result = Diff_Tan(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Cotan])
                        result = Diff_Cotan(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Sec])
                        result = Diff_Sec(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Cosec])
                        result = Diff_Cosec(item, Variable);
                    // Гиперболические формулы
                    else if (item.Text == LangSelection.Functions[Function.Sinh])
                        result = Diff_Sinh(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Cosh])
                        result = Diff_Cosh(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Tanh])
                        result = Diff_Tanh(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Cotanh])
                        result = Diff_Cotanh(item, Variable);
                    // Обратные тригонометрические функции
                    else if (item.Text == LangSelection.Functions[Function.Asin])
                        result = Diff_Asin(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Acos])
                        result = Diff_Acos(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Atan])
                        result = Diff_Atan(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Acot])
                        result = Diff_Acot(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Asec])
                        result = Diff_Asec(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Acsc])
                        result = Diff_Acsc(item, Variable);
                    // Обратные гиперболические формулы
                    else if (item.Text == LangSelection.Functions[Function.Arsh])
                        result = Diff_Arsh(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Arch])
                        result = Diff_Arch(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Arth])
                        result = Diff_Arth(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Arcth])
                        result = Diff_Arcth(item, Variable);
                    else if (item.Text == LangSelection.Functions[Function.Exp])
                        result = Diff_Exp(item, Variable);
                    else throw new Exception(LangSelection.Errors[Error.Sy3]);
                }
                else if (item.Type == MItemType.Operand)
                {
                    // Any operand is a leaf: it gives 1 when its Text equals Variable and 0
                    // otherwise, so numbers and other symbols count as constants.
                    result = (Variable == item.Text) ? 1 : 0;
                }
                else throw new Exception(LangSelection.Errors[Error.Sy3]);

                // The sign is applied once to the finished derivative: for -sin(x), the Sin rule
                // gives 1·cos(x), which is then negated.
                if (item.Negative) result = -result;
            }

            return result;
        }

        /// <summary>
        /// Operands go straight onto the result stack as finished leaves.
        /// </summary>
        protected override void PushOperand(ref string value)
        {
            result.Push(new MItem(value));
        }

        /// <summary>
        /// The operator gets a list sized by child; PushFromStack later pops as many subtrees from
        /// result as that list holds.
        /// </summary>
        protected override void PushOperator(ref string value, int child)
        {
            stack.Push(new MItem(new MItemList(child), value, MItemType.Operator, MItemOrigin.BuiltIn));
        }

        /// <summary>
        /// A function starts with one argument slot; more are added from ArgumentCounts when its
        /// closing bracket is popped.
        /// </summary>
        protected override void PushFunction(ref string value)
        {
            stack.Push(new MItem(new MItemList(1), value, MItemType.Function));
        }

        /// <summary>
        /// Brackets sit on the operator stack only as markers; when popped, they build nothing on
        /// result.
        /// </summary>
        protected override void PushBracket(ref string value)
        {
            stack.Push(new MItem(new MItemList(1), value, MItemType.Bracket, MItemOrigin.BuiltIn));
        }

        /// <summary>
        /// Pops one pending item. A function or operator takes its operands off result and pushes
        /// the assembled node back onto result. Example: for a + b the stack holds +, and result
        /// holds a then b; popping + fills the operands as [a, b] and pushes a + b.
        /// </summary>
        protected override void PushFromStack()
        {
            MItem top = (MItem)stack.Pop();
            MItem newTop = stack.Count > 0 ? (MItem)stack.Peek() : null;

            // A closing bracket directly under a function pads the function's argument list up to
            // the count popped from ArgumentCounts, so each argument popped below has its own slot.
            if (top.Type == MItemType.Bracket && stack.Count > 0 && newTop.Type == MItemType.Function)
                newTop.Items.AddRange(new MItemList((int)ArgumentCounts.Pop() - newTop.Items.Count));

            if (top.Type == MItemType.Function || top.Type == MItemType.Operator)
            {
                MItem[] operands = new MItem[top.Items.Count];

                // Filling from the end keeps the written order, since the last operand was pushed
                // last and so is popped first.
                for (int i = operands.Length - 1; i >= 0; i--)
                    operands[i] = (MItem)result.Pop();

                result.Push(MItem.Create(operands, top.Text, top.Type, top.Origin));
            }

            // prior follows the item now on top of the stack, or is 0 when the stack is empty.
            prior = stack.Count > 0 ? Conversion.Priority(newTop.Text) : 0;
        }

        /// <summary>
        /// Each call uses a new Expression, so no stack contents carry over between parses; the
        /// tree is the top item of the stack that ToPostfix returns.
        /// </summary>
        public static MItem Parse(string value)
        {
            return (MItem)new Expression().ToPostfix(ref value).Pop();
        }
    }
}

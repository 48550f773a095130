/*
 * Exercises the numeric library end to end: each test turns expression text into an equation
 * image, evaluates it with Equation.Calculate, and compares the answer's text or value.
 * LangSelection settings are reached through the type and so are shared across tests. Tests that
 * change the fraction, angle, root-bound or answer mode save the old value and restore it in
 * finally, so a failed assertion cannot leak the mode into other tests. Approximations methods are
 * called directly on arguments split out by Args, and their image results are evaluated
 * afterwards.
 */
using System;
using System.Threading.Tasks;
using NuLib;
using torronex;
using Xunit;

namespace Tests
{
    public class NuLibTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so English is selected before every test; the
        /// function names and separators in the literal texts rely on it.
        /// </summary>
        public NuLibTests()
        {
            LangSelection.LanguageChooser("eng");
        }

        // Parses the text (';' separates arguments) and evaluates it.
        static TNumber Calc(string text)
        {
            // Swapping ';' for LangSelection.fun keeps the literals independent of the language's
            // own separator character.
            return new Equation().Calculate(new String2ArrayOfEquImage().Convert(text.Replace(';', LangSelection.fun)));
        }

        /// <summary>
        /// Items are the elements in row order, then the row count and the column count:
        /// Mat("1;2;3;4;2;2") is rows (1 2) and (3 4).
        /// </summary>
        static string Mat(string items)
        {
            return Function.Mat + "(" + items + ")";
        }

        // The real parts of a column's elements, rounded.
        static double[] Reals(TNumber column)
        {
            TMatrix matrix = (TMatrix)column;
            // Length of a two-dimensional array counts every element; only column 0 is read, so
            // the argument is expected to be a single column.
            double[] reals = new double[matrix.unit.Length];
            for (int i = 0; i < reals.Length; i++)
                reals[i] = Math.Round(matrix.unit[i, 0].Re().ToDouble(), 9);
            return reals;
        }

        static OPZAlg[] Args(string text)
        {
            EquImage[] image = new String2ArrayOfEquImage().Convert(text.Replace(';', LangSelection.fun));
            // Localizer is given the last element of the "f(...)" image; each returned item's arr
            // is then passed as one argument, in order.
            return OPZAlg.Localizer(image, image.Length - 1);
        }

        [Fact]
        public void ArithmeticFollowsPrecedence()
        {
            // 4^2 = 16, 3*16 = 48, 2+48 = 50, so ^ binds before * and * before +.
            Assert.Equal("50", Calc("2+3*4^2").ToString());
            Assert.Equal("20", Calc("(2+3)*4").ToString());
            // Left to right gives (7-2)-1 = 4; grouping from the right would give 6.
            Assert.Equal("4", Calc("7-2-1").ToString());
            // The power applies before the unary minus: -(2^2), not (-2)^2 = 4.
            Assert.Equal("-4", Calc("-2^2").ToString());
            // A closing bracket takes an "=" inside it out with everything else it holds.
            Assert.Equal("(a=b)+c", new ArrayOfEquImage2String().Convert(new String2ArrayOfEquImage().Convert("(a=b)+c")));
        }

        [Fact]
        public void FractionStaysExact()
        {
            FractionType fraction = LangSelection.fraction_ISO;
            try
            {
                // In Rational mode, 1/3+1/6 stays an exact TDrob shown as {1}/{2}, while 1/3*9
                // collapses to the whole number 3.
                LangSelection.fraction_ISO = FractionType.Rational;
                TNumber half = Calc("1/3+1/6");
                Assert.IsType<TDrob>(half.obj);
                Assert.Equal("{1}/{2}", half.ToString());
                Assert.Equal("3", Calc("1/3*9").ToString());
            }
            finally
            {
                LangSelection.fraction_ISO = fraction;
            }
        }

        [Fact]
        public void ComplexNumbers()
        {
            Assert.Equal("-1", Calc("i*i").ToString());
            // (1+2i)(3-i) = 3 - i + 6i - 2i² = 5+5i.
            Assert.Equal("5+5*i", Calc("(1+2*i)*(3-i)").ToString());
        }

        [Fact]
        public void TrigonometryInBothAngleModes()
        {
            CornerType corner = LangSelection.corner_ISO;
            try
            {
                // Arch(2) = ln(2+√3) ≈ 1.3169579. The last argument of Assert.Equal is the number
                // of decimal places compared.
                LangSelection.corner_ISO = CornerType.Rad;
                Assert.Equal(0.5, Calc(Function.Sin + "(π/6)").ToDouble(), 10);
                Assert.Equal(Math.PI / 4, Calc(Function.Arcctg + "(1)").ToDouble(), 4);
                Assert.Equal(1.3169579, Calc(Function.Arch + "(2)").ToDouble(), 6);
                // In Degree mode, the inverse functions also return degrees: Arcctg(1) gives 45
                // here, where Rad mode gave π/4.
                LangSelection.corner_ISO = CornerType.Degree;
                Assert.Equal(0.5, Calc(Function.Cos + "(60)").ToDouble(), 10);
                Assert.Equal(1, Calc(Function.Tg + "(45)").ToDouble(), 10);
                Assert.Equal(30, Calc(Function.Arcsin + "(1/2)").ToDouble(), 4);
                Assert.Equal(45, Calc(Function.Arcctg + "(1)").ToDouble(), 4);
            }
            finally
            {
                LangSelection.corner_ISO = corner;
            }
        }

        [Fact]
        public void MatrixFunctions()
        {
            string m = Mat("1;2;3;4;2;2");
            Assert.Equal("-2", Calc(Function.Det + "(" + m + ")").ToString());
            Assert.True(Calc(Function.Transpose + "(" + m + ")") == Calc(Mat("1;3;2;4;2;2")));
            // The inverse is (1/-2)·((4,-2),(-3,1)) = ((-2,1),(3/2,-1/2)).
            Assert.True(Calc(Function.Invert + "(" + m + ")") == Calc(Mat("-2;1;3/2;-1/2;2;2")));
            // Indices are row then column, counted from 1: row 2, column 1 of m is 3.
            Assert.Equal("3", Calc(Function.El + "(" + m + ";2;1)").ToString());
            Assert.True(Calc(Function.Row + "(" + m + ";2)") == Calc(Mat("3;4;1;2")));
            Assert.True(Calc(Function.Col + "(" + m + ";1)") == Calc(Mat("1;3;2;1")));
            Assert.True(Calc(Function.Stack + "(" + m + ";" + Mat("5;6;1;2") + ")") == Calc(Mat("1;2;3;4;5;6;3;2")));
            // Augment appends the 2×1 column (5,6) on the right, giving the 2×3 matrix
            // ((1,2,5),(3,4,6)).
            Assert.True(Calc(Function.Augment + "(" + m + ";" + Mat("5;6;2;1") + ")") == Calc(Mat("1;2;5;3;4;6;2;3")));
            Assert.True(Calc(Function.Sort + "(" + Mat("3;1;2;3;1") + ")") == Calc(Mat("1;2;3;3;1")));
            // The rows (3,1) and (1,2) are ordered by column 1, giving (1,2) and then (3,1).
            Assert.True(Calc(Function.CSort + "(" + Mat("3;1;1;2;2;2") + ";1)") == Calc(Mat("1;2;3;1;2;2")));
            Assert.True(Calc(m + "*" + m) == Calc(Mat("7;10;15;22;2;2")));
            Assert.True(Calc(m + "^(-1)*" + m) == Calc(Function.Identity + "(2)"));
            // The scalar 1 is subtracted from every element, not from the diagonal only: 2·m gives
            // (2,4,6,8), then 1,3,5,7.
            Assert.True(Calc("2*" + m + "-1") == Calc(Mat("1;3;5;7;2;2")));
            Assert.Equal("1", Calc(Function.Rank + "(" + Mat("1;2;2;4;2;2") + ")").ToString());
            // The cofactor at (1,2) is (-1)^(1+2)·3 = -3.
            Assert.Equal("-3", Calc(Function.Alg + "(" + m + ";1;2)").ToString());
        }

        [Fact]
        public void MatrixErrors()
        {
            // ((1,2),(2,4)) has determinant 0. The other cases add a 2×2 matrix to a 2×1 one, take
            // the determinant of a 2×3 one, and ask for row 3 of a two-row matrix.
            Assert.Equal(Error.NOINVERSE, Assert.Throws<SSException>(() => Calc(Function.Invert + "(" + Mat("1;2;2;4;2;2") + ")")).Code);
            Assert.Equal(Error.MatricesDoNotMatch, Assert.Throws<SSException>(() => Calc(Mat("1;2;3;4;2;2") + "+" + Mat("1;2;2;1"))).Code);
            Assert.Equal(Error.MatrixMustBeSquare, Assert.Throws<SSException>(() => Calc(Function.Det + "(" + Mat("1;2;3;4;5;6;2;3") + ")")).Code);
            Assert.Equal(Error.NoElementByIndex, Assert.Throws<SSException>(() => Calc(Function.El + "(" + Mat("1;2;3;4;2;2") + ";3;1)")).Code);
        }

        [Fact]
        public void AnswerImageEvaluatesToTheSameValue()
        {
            TNumber matrix = Calc(Mat("3;-2;i;4;2;2"));
            // ToEI turns an answer back into an equation image; re-evaluating it must give the
            // same value, even for negative and complex elements and for a ± set.
            Assert.True(new Equation().Calculate(matrix.ToEI()) == matrix);
            TNumber set = Calc("1±2");
            Assert.True(new Equation().Calculate(set.ToEI()) == set);
        }

        [Fact]
        public void SetWithPlusMinus()
        {
            TSystem set = (TSystem)Calc("1±2");
            // The + branch comes first: 1+2 = 3, then 1-2 = -1.
            Assert.Equal(new[] { "3", "-1" }, new[] { set.matrix[0].ToString(), set.matrix[1].ToString() });
            // A ± inside a function argument spreads through the call, giving sin of each branch.
            TSystem sines = (TSystem)Calc(Function.Sin + "(±1/2)");
            Assert.Equal(Math.Sin(0.5), sines.matrix[0].ToDouble(), 10);
            Assert.Equal(-Math.Sin(0.5), sines.matrix[1].ToDouble(), 10);
        }

        [Fact]
        public void PolynomialRoots()
        {
            string polyroots2 = Function.Polyroots + "2(";
            // Coefficients run from the highest power: the column 1,-3,2 is x²-3x+2, with roots 2
            // and 1.
            Assert.True(Calc(polyroots2 + Mat("1;-3;2;3;1") + ")") == Calc(Mat("2;1;2;1")));
            Assert.Equal(new[] { 3.0, 2, 1 }, Reals(Calc(polyroots2 + Mat("1;-6;11;-6;4;1") + ")")));
            // Real roots of the resolvent cubic pass the quartic's filter.
            Assert.Equal(new[] { -2.0, -1, 1, 2 }, Reals(Calc(polyroots2 + Mat("1;0;-5;0;4;5;1") + ")")));
            // The coefficients are those of (x-1)(x-2)(x-3)(x-4)(x-5). The result lists the roots
            // in the order 1, 5, 4, 3, 2.
            Assert.True(Calc(Function.Polyroots + "(" + Mat("1;-15;85;-225;274;-120;6;1") + ")") == Calc(Mat("1;5;4;3;2;5;1")));
            Assert.True(Calc(Function.Polyroots + "(" + Mat("1;0;1;3;1") + ")") == Calc(Mat("-i;i;2;1")));
            // Triple roots, and cubics whose cube-root term would be zero with the other sign.
            Assert.Equal(new[] { 1.0, 1, 1 }, Reals(Calc(polyroots2 + Mat("1;-3;3;-1;4;1") + ")")));
            Assert.Equal(new[] { 0.0, 0, 0 }, Reals(Calc(polyroots2 + Mat("1;0;0;0;4;1") + ")")));
            // x³+1 has roots -1 and 1/2 ± i·√3/2, so the real parts are 0.5, 0.5, -1.
            Assert.Equal(new[] { 0.5, 0.5, -1 }, Reals(Calc(polyroots2 + Mat("1;0;0;1;4;1") + ")")));
        }

        [Fact]
        public void IntegralSolveSumAndIf()
        {
            Approximations approximations = new Approximations();
            OPZAlg[] a = Args("f(x^2;x;0;3)");
            // The integral of x² from 0 to 3 is 27/3 = 9.
            Assert.Equal(9, approximations.NumericIntegration(a[0].arr, a[1].arr, a[2].arr, a[3].arr).ToDouble(), 8);
            a = Args("f(x^2≡4;x)");
            TMatrix roots = (TMatrix)approximations.NumericSolve(a[0].arr, a[1].arr);
            // The two roots of x² = 4 can come in either order, so they are compared after a
            // min/max sort.
            Assert.Equal(new[] { -2.0, 2 }, new[] { Math.Min(roots.unit[0, 0].ToDouble(), roots.unit[1, 0].ToDouble()), Math.Max(roots.unit[0, 0].ToDouble(), roots.unit[1, 0].ToDouble()) });
            int rootA = LangSelection.rootA_ISO, rootB = LangSelection.rootB_ISO;
            try
            {
                LangSelection.rootA_ISO = -300;
                LangSelection.rootB_ISO = 300;
                // With rootA_ISO and rootB_ISO set to -300 and 300, exactly two roots are still
                // returned.
                Assert.Equal(2, ((TMatrix)approximations.NumericSolve(a[0].arr, a[1].arr)).unit.Length);
            }
            finally
            {
                LangSelection.rootA_ISO = rootA;
                LangSelection.rootB_ISO = rootB;
            }
            a = Args("f(n^2;n;1;4)");
            // true adds 1+4+9+16 = 30; false multiplies 1·4·9·16 = 576.
            Assert.Equal("30", new Equation().Calculate(approximations.SymbolIteration(a[0].arr, a[1].arr, a[2].arr, a[3].arr, true)).ToString());
            Assert.Equal("576", new Equation().Calculate(approximations.SymbolIteration(a[0].arr, a[1].arr, a[2].arr, a[3].arr, false)).ToString());
            a = Args("f(2>1;10;20)");
            // IfFunction returns the image of the second argument when the condition holds and of
            // the third otherwise; Equation then evaluates it.
            Assert.Equal("10", new Equation().Calculate(approximations.IfFunction(a[0].arr, a[1].arr, a[2].arr)).ToString());
            a = Args("f(2<1;10;20)");
            Assert.Equal("20", new Equation().Calculate(approximations.IfFunction(a[0].arr, a[1].arr, a[2].arr)).ToString());
        }

        [Fact]
        public void TruncInfinityAndComparisons()
        {
            // Trunc goes toward zero: -2.5 gives -2, where rounding down would give -3.
            Assert.Equal("-2", Calc(Function.Trunc + "(-2.5".Replace('.', LangSelection.sep) + ")").ToString());
            // Comparisons answer 1 for true and 0 for false, and infinities of opposite sign are
            // unequal.
            Assert.Equal("1", Calc("∞≡∞").ToString());
            Assert.Equal("0", Calc("∞≡-∞").ToString());
            Assert.Equal("0", Calc("2>∞").ToString());
            Assert.Equal("1", Calc("∞>2").ToString());
            // "-∞" is passed as a single operand, bypassing the parser.
            Assert.Equal("-∞", new Equation().Calculate(new[] { new EquImage("-∞", EquType.Operand) }).ToString());
            Assert.Equal("0", Calc("0.5^∞".Replace('.', LangSelection.sep)).ToString());
            Assert.Equal("∞", Calc("0.5^(-∞)".Replace('.', LangSelection.sep)).ToString());
            // An even power of -∞ is ∞; an odd power keeps the sign.
            Assert.Equal("∞", Calc("(-∞)^2").ToString());
            Assert.Equal("-∞", Calc("(-∞)^3").ToString());
        }

        [Fact]
        public void FactorialOfHugeNumberFailsAtOnce()
        {
            Assert.Equal("120", Calc("5!").ToString());
            // Waited for on the test's own thread, which the windows of later tests need.
            Task<SSException> huge = Task.Run(() => Assert.Throws<SSException>(() => Calc("(10^12)!")));
            // Wait returns false if the call has not finished within 10 s, so a slow factorial
            // fails the test instead of hanging it.
            Assert.True(huge.Wait(10000));
            Assert.Equal(Error.Not_a_number, huge.Result.Code);
        }

        [Fact]
        public void PowersInAllAnswersMode()
        {
            AnswerType answer = LangSelection.ansType_ISO;
            try
            {
                // In All mode, 4^(1/2) yields both square roots, while (-8)^(1/3) yields the
                // single real -2.
                LangSelection.ansType_ISO = AnswerType.All;
                TSystem roots = (TSystem)Calc("4^(1/2)");
                Assert.Equal(new[] { "2", "-2" }, new[] { roots.matrix[0].ToString(), roots.matrix[1].ToString() });
                Assert.Equal("-2", Calc("(-8)^(1/3)").ToString());
            }
            finally
            {
                LangSelection.ansType_ISO = answer;
            }
        }

        [Fact]
        public void UnknownNameIsReported()
        {
            // The exception carries the unknown name in Variable, and its message starts with that
            // name.
            VariableNotDefinedException e = Assert.Throws<VariableNotDefinedException>(() => Calc("2*foo+1"));
            Assert.Equal("foo", e.Variable);
            Assert.StartsWith("foo", e.Message);
        }
    }
}

/*
 * Every test works on parsed expressions and compares the text of the result, in which braces
 * group the operands of products, quotients and exponents. A few tests apply ^ directly to a
 * prepared MItem or MMatrix instead of going through Simplify. Size and shape errors surface as
 * plain Exception, whose message is the language's text for an Error code.
 */
using System;
using SyLib;
using torronex;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The symbolic pipeline as the worksheet runs it: Parse, Proceed, then Simplify or
    /// Differentiate, compared by the answer's text. Function names come from Function.X, so the
    /// texts hold in either naming style.
    /// </summary>
    public class SyLibTests
    {
        /// <summary>
        /// Both the inputs and the expected texts are built from these names, so the two always
        /// agree.
        /// </summary>
        private readonly string mat = Function.Mat, sin = Function.Sin, cos = Function.Cos, ln = Function.Ln;

        public SyLibTests()
        {
            // This runs before each test, because xUnit creates a new instance for every one.
            LangSelection.LanguageChooser("eng");
        }

        private static string Simplify(string text)
        {
            return Expression.Simplify(MPrepare.Proceed(Expression.Parse(text))).ToString();
        }

        private static string Derive(string text)
        {
            // Only "x" is differentiated against; other names, such as a, b and c, are treated as
            // constants.
            return Expression.Differentiate(MPrepare.Proceed(Expression.Parse(text)), "x").ToString();
        }

        [Fact]
        public void SimplifyFactorsAndCollects()
        {
            Assert.Equal("{a-b}*{a+b}", Simplify("a^2-b^2"));
            Assert.Equal("5*x", Simplify("2*x+3*x"));
            Assert.Equal("x*{a+b}", Simplify("a*x+b*x"));
            // The two minus signs cancel: x-(-(a+b)) becomes x+a+b.
            Assert.Equal("x+a+b", Simplify("x-(-(a+b))"));
        }

        [Fact]
        public void ProductsKeepTheirSignAndOperands()
        {
            // Proceed runs again on results (as on derivatives): a negated product keeps its sign.
            Assert.Equal("-a*b*c", MPrepare.Proceed(MPrepare.Proceed(Expression.Parse("a*(-(b*c))"))).ToString());
            MItem p = MPrepare.Proceed(Expression.Parse("-(a*b)"));
            // Squaring -(a·b) drops the sign, and the stored sign of p is left unchanged by the ^.
            Assert.Equal("a^2*b^2", (p ^ 2).ToString());
            Assert.Equal("-a*b", p.ToString());
        }

        [Fact]
        public void NumberShortcutsKeepFractions()
        {
            Assert.Equal("5/6", Simplify("1/2+1/3"));
            Assert.Equal("7/2", Simplify("1/2+3"));
            // The fraction sums stay exact, and 4^(1/2) is kept as a power rather than evaluated
            // to 2.
            Assert.Equal("4^{1/2}", Simplify("4^(1/2)"));
            Assert.Equal("x^5", Simplify("x^2*x^3"));
        }

        [Fact]
        public void CubesFactorWithTheirSign()
        {
            Assert.Equal("-{x+y}*{x^2-x*y+y^2}", Simplify("-x^3-y^3"));
            Assert.Equal("{x-y}*{x^2+x*y+y^2}", Simplify("x^3-y^3"));
            // -x⁶-y⁶ is factored as a sum of cubes of x² and y², with the minus kept in front.
            Assert.Equal("-{x^2+y^2}*{x^4-x^2*y^2+y^4}", Simplify("-x^6-y^6"));
        }

        [Fact]
        public void MatrixArithmetic()
        {
            string a = mat + "(1;2;3;4;2;2)", b = mat + "(5;6;7;8;2;2)";
            Assert.Equal(mat + "(-4;-4;-4;-4;2;2)", Simplify(a + "-" + b));
            Assert.Equal(mat + "(4;4;4;4;2;2)", Simplify("-" + a + "+" + b));
            // A scalar is subtracted from each element, and -c-a is shown as the negation of c
            // added to each element.
            Assert.Equal(mat + "(1-c;2-c;3-c;4-c;2;2)", Simplify(a + "-c"));
            Assert.Equal("-" + mat + "(c+1;c+2;c+3;c+4;2;2)", Simplify("-c-" + a));
            Assert.Equal("-" + mat + "(2;4;6;8;2;2)", Simplify("(-2)*" + a));
            // (1·5+2·7, 1·6+2·8; 3·5+4·7, 3·6+4·8) = (19,22; 43,50).
            Assert.Equal(mat + "(19;22;43;50;2;2)", Simplify(a + "*" + b));
            Assert.Equal(mat + "(8;1;1)", Simplify(mat + "(2;1;1)^3"));
            // (-a)^-2 is the inverse of a² = ((7,10),(15,22)), whose determinant is 4, giving
            // (22,-10,-15,7)/4; the sign vanishes with the even power.
            Assert.Equal(mat + "(11/2;-5/2;-15/4;7/4;2;2)", ((MMatrix)Expression.Simplify(MPrepare.Proceed(Expression.Parse("-" + a))) ^ -2).ToString());
            // A function divisor keeps its place after the matrix, so matrix division is used.
            Assert.Equal(mat + "(1/" + sin + "(x);2/" + sin + "(x);3/" + sin + "(x);4/" + sin + "(x);2;2)",
                Simplify(a + "/" + sin + "(x)"));
            Assert.Equal("-" + mat + "(1/" + sin + "(x);2/" + sin + "(x);3/" + sin + "(x);4/" + sin + "(x);2;2)",
                Simplify(a + "/(-" + sin + "(x))"));
        }

        [Fact]
        public void MatrixFunctions()
        {
            Assert.Equal("2", Simplify(Function.Rank + "(" + mat + "(1;2;3;4;5;6;3;2))"));
            Assert.Equal("1", Simplify(Function.Rank + "(" + mat + "(1;2;2;4;3;6;3;2))"));
            Assert.Equal("-3", Simplify(Function.Alg + "(" + mat + "(1;2;3;4;2;2);1;2)"));
            Assert.Equal("3", Simplify(Function.Alg + "(-" + mat + "(1;2;3;4;2;2);1;2)"));
            // The 3×3 matrix has determinant -3, and negating it multiplies the determinant by
            // (-1)³, giving 3.
            Assert.Equal("3", Simplify(Function.Det + "(-" + mat + "(1;2;3;4;5;6;7;8;10;3;3))"));
            Assert.Equal(Function.Vminor + "(A;1;2)", Simplify(Function.Vminor + "(A;1;2)"));
            Assert.Equal(Function.Minor + "(A;2;1)", Simplify(Function.Minor + "(A;2;1)"));
            // Calls on a symbol are kept as they are, and only their index arguments are
            // simplified: 1+1 becomes 2.
            Assert.Equal(Function.Alg + "(A;2;2)", Simplify(Function.Alg + "(A;1+1;2)"));
        }

        [Fact]
        public void MatrixSizeErrorsThrow()
        {
            // A 2×2 matrix plus a 3×1 one, and a 2×3 one plus a 3×2 one, both fail; so does the
            // determinant of a non-square matrix.
            Assert.Equal(LangSelection.Errors[Error.ARIOP_COM], Assert.Throws<Exception>(
                () => Simplify(mat + "(1;2;3;4;2;2)+" + mat + "(1;2;3;1;3)")).Message);
            Assert.Equal(LangSelection.Errors[Error.ARIOP_COM], Assert.Throws<Exception>(
                () => Simplify(mat + "(1;2;3;4;5;6;2;3)+" + mat + "(1;2;3;4;5;6;3;2)")).Message);
            Assert.Equal(LangSelection.Errors[Error.OUT_MATRIX], Assert.Throws<Exception>(
                () => Simplify(Function.Det + "(" + mat + "(1;2;3;4;5;6;2;3))")).Message);
        }

        [Fact]
        public void DerivativesOfProductAndReciprocal()
        {
            Assert.Equal(sin + "(x)+x*" + cos + "(x)", Derive("x*" + sin + "(x)"));
            Assert.Equal("-1/{x^2}", Derive("1/x"));
            Assert.Equal("1/{x^2}", Derive("-1/x"));
            // The reciprocal rule must leave the exponent 1/x intact for the rest of the power rule.
            Assert.Equal("{1-" + ln + "(x)}*x^{(1-2*x)/x}", Derive("x^(1/x)"));
        }

        [Fact]
        public void DerivativesOfLogAndRoot()
        {
            Assert.Equal("1/{x*" + ln + "(10)}", Derive(Function.Log + "(x;10)"));
            // The cube root x^(1/3) differentiates to (1/3)·x^(-2/3), shown as 1 over 3 times the
            // cube root of x².
            Assert.Equal("1/{3*" + Function.Nthroot + "(x^2;3)}", Derive(Function.Nthroot + "(x;3)"));
        }
    }
}

/*
 * These tests run a Decision that reports to one MathControl. Expression text becomes an EquImage
 * array on the way in, and each result is turned back into text for comparison. Each Define adds
 * its parameter to the shared ParamWizard, so every later call in the same test sees it. xUnit
 * builds a new instance for each test, so every test starts with an empty list. The last test
 * paints the control onto a bitmap and counts red pixels to tell error output from a normal
 * answer.
 */
using System.Drawing;
using System.Windows.Forms;
using NuLib;
using SMathDecision;
using torronex;
using Xunit;

namespace Tests
{
    public class DecisionTests
    {
        /// <summary>
        /// The Decision below is built on this control, and failed calls leave their message in its
        /// ErrorText, which the assertions read.
        /// </summary>
        MathControl math = new MathControl();
        Decision dec;
        /// <summary>
        /// Starts with no parameters; only Define adds to it, in call order.
        /// </summary>
        ParamWizard defs = new ParamWizard(new Parametr[0]);

        public DecisionTests()
        {
            // The language is chosen before the Decision is built; the assertions compare against
            // LangSelection's separators and error texts.
            LangSelection.LanguageChooser("eng");
            dec = new Decision(math);
        }

        static EquImage[] Image(string text)
        {
            return new String2ArrayOfEquImage().Convert(text);
        }

        static string Text(EquImage[] image)
        {
            return new ArrayOfEquImage2String().Convert(image);
        }

        /// <summary>
        /// Decision.Define gives null for an input it rejects (see "2:3" below), so the assertion
        /// stops a test before a null reaches the list.
        /// </summary>
        void Define(string text)
        {
            Parametr p = dec.Define(Image(text), defs);
            Assert.NotNull(p);
            defs.Add(p);
        }

        string Numeric(string text)
        {
            return Text(dec.NumericCalculation(Image(text), defs));
        }

        string Symbolic(string text)
        {
            return Text(dec.SymbolicEI(Image(text), defs));
        }

        /// <summary>
        /// Joins the arguments with the language's argument separator, e.g. Fun("n", "n", "1",
        /// "10") gives the four arguments of sum.
        /// </summary>
        static string Fun(params string[] args)
        {
            return string.Join(LangSelection.fun.ToString(), args);
        }

        [Fact]
        public void DefinitionsAreSeenByLaterRegions()
        {
            // x*3 with x = 2 gives 6; then f(3) = 3^2 + 1 = 10.
            Define("x:2");
            Assert.Equal("6", Numeric("x*3"));
            Define("f(x):x^2+1");
            Assert.Equal("10", Numeric("f(3)"));
            // A later definition hides an earlier one and may use it; a function keeps the values
            // of its own definition time, and its parameter hides the variable of the same name.
            Define("x:x+1");
            Assert.Equal("3", Numeric("x"));
            // g takes x = 3 from the redefinition above; after x:10, g(2) = 2*3 = 6 and f(2) = 2^2
            // + 1 = 5, not 10^2 + 1.
            Define("g(t):t*x");
            Define("x:10");
            Assert.Equal("6", Numeric("g(2)"));
            Assert.Equal("5", Numeric("f(2)"));
            Define("h(a" + LangSelection.fun + "b):a-b");
            Assert.Equal("-1", Numeric("h(" + Fun("2", "3") + ")"));
            // A value that cannot be computed yet is kept as an expression.
            Define("s:a+a");
            Assert.Equal("2*a", Symbolic("s"));
            // The failure text is the undefined name followed by the language's message.
            Assert.Equal("a" + LangSelection.Errors[Error.VariableNotDefinedException], Numeric("s+1"));
        }

        [Fact]
        public void ApproximationsComputeIntegralSolveSumProductIf()
        {
            // The integral of x^2 from 0 to 1, shown to four decimals with the language's decimal
            // separator.
            Assert.Equal("0" + LangSelection.sep + "3333", Numeric("integral(" + Fun("x^2", "x", "0", "1") + ")"));
            Assert.Equal("55", Numeric("sum(" + Fun("n", "n", "1", "10") + ")"));
            Assert.Equal("120", Numeric("product(" + Fun("n", "n", "1", "5") + ")"));
            // The condition holds, so 7 comes back and the 1/0 branch does not spoil the result.
            Assert.Equal("7", Numeric("if(" + Fun("2>1", "7", "1/0") + ")"));
            // A 0 condition picks the last argument: 1 + 2*1 = 3.
            Assert.Equal("3", Numeric("1+2*if(" + Fun("0", "5", "1") + ")"));
            // sum of k for k = 1..2 is 3, so 2*3 + 2 = 8; the call works inside a larger
            // expression.
            Assert.Equal("8", Numeric("2*" + "sum(" + Fun("k", "k", "1", "2") + ")+2"));
            // Only containment is checked, since x^2+4*x = x(x+4) has the roots -4 and 0 in
            // whatever order and format solve gives.
            string roots = Numeric("solve(" + Fun("x^2+4*x", "x") + ")");
            Assert.Contains("-4", roots);
            Assert.Contains("0", roots);
            // The variable of an integral, sum or solve is its own, even where a value is known.
            Define("n:100");
            // Sums n over 1..3 (6), not the defined n = 100 three times (300); inside f, n*y over
            // 1..3 with y = 2 gives 12.
            Assert.Equal("6", Numeric("sum(" + Fun("n", "n", "1", "3") + ")"));
            Define("f(y):sum(" + Fun("n*y", "n", "1", "3") + ")");
            Assert.Equal("12", Numeric("f(2)"));
        }

        [Fact]
        public void SymbolicFactorsAndDerivative()
        {
            // The expected text goes through the same converters, so it matches how they render
            // the braces.
            Assert.Equal(Text(Image("{a-b}*{a+b}")), Symbolic("a^2-b^2"));
            Assert.Equal("2*x", Symbolic("diff(" + Fun("x^2", "x") + ")"));
            Assert.Null(math.ErrorText);
            // The derivative is taken first, then the known value goes in.
            Define("x:3");
            // The result is 2*3 = 6; putting the value in first would differentiate the constant
            // 9.
            Assert.Equal("6", Numeric("diff(" + Fun("x^2", "x") + ")"));
        }

        [Fact]
        public void FailuresGiveTheErrorText()
        {
            Assert.Equal("y" + LangSelection.Errors[Error.VariableNotDefinedException], Numeric("y+1"));
            // A failed numeric call returns the same text the control keeps as its ErrorText.
            Assert.Equal(math.ErrorText, Numeric("y+1"));
            // Given a failed result, the control shows the input with "=" and no answer, and shows
            // the error in its display text.
            math.Action(Image("y+1"), dec.NumericCalculation(Image("y+1"), defs), CalculateType.Number);
            Assert.Equal("y+1=", math.Text);
            Assert.Null(math.Answer);
            Assert.Contains(LangSelection.Errors[Error.VariableNotDefinedException], math.DisplayText);
            // An undefined limit is reported as wrong limits, not as an undefined variable.
            Assert.Equal(LangSelection.Errors[Error.INCORRECT_LIMITS_INFO], Numeric("integral(" + Fun("x", "x", "a", "1") + ")"));
            Assert.Equal(LangSelection.Errors[Error.ExampleIncorrect], Numeric("1+"));
            Assert.Null(dec.Define(Image("2:3"), defs));
            Assert.NotNull(math.ErrorText);
            // A later success replaces the earlier error: the display holds only the sum.
            math.Action(Image("2+2"), dec.NumericCalculation(Image("2+2"), defs), CalculateType.Number);
            Assert.Equal("2+2=4", math.DisplayText);
        }
    
        /// <summary>
        /// Counts pixels that are strongly red with weak green and blue, over a half-open area
        /// (Right and Bottom excluded). A warning drawn in Color.Red passes, and the black text and
        /// white background do not.
        /// </summary>
        static int Reddish(Bitmap image, Rectangle area)
        {
            int count = 0;
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                {
                    Color c = image.GetPixel(x, y);
                    if (c.R > 150 && c.G < 100 && c.B < 100)
                        count++;
                }
            return count;
        }

        [Fact]
        public void RegionDrawsAtTheCornerAndErrorsInWarningColor()
        {
            // Black text, white background, red warnings and a blue canvas keep the three outputs
            // apart by colour.
            math.TextColor = Color.Black;
            math.BackColor = Color.White;
            math.WarningColor = Color.Red;
            math.Action(Image("y+1"), dec.NumericCalculation(Image("y+1"), defs), CalculateType.Number);
            Bitmap image = new Bitmap(400, 100);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.Blue);
                // The clip rectangle starts at (50, 30), and the control draws its top-left corner
                // there.
                math.OnPaint(new PaintEventArgs(g, new Rectangle(50, 30, 400, 100)));
            }
            Size size = ((CommonControl)math).Size;
            // The pixel just left of the corner keeps the canvas blue, the corner itself is
            // background white, and the pixel diagonally past the control's size is still blue.
            Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(49, 30).ToArgb());
            Assert.Equal(Color.White.ToArgb(), image.GetPixel(50, 30).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(50 + size.Width, 30 + size.Height).ToArgb());
            Assert.True(Reddish(image, new Rectangle(50, 30, size.Width, size.Height)) > 0);
            // A successful action redraws without the warning colour, so the control's image has
            // no red pixel.
            math.Action(Image("1+1"), dec.NumericCalculation(Image("1+1"), defs), CalculateType.Number);
            Bitmap answer = (Bitmap)((CommonControl)math).GetImage();
            Assert.Equal(0, Reddish(answer, new Rectangle(Point.Empty, answer.Size)));
        }
    }
}

/*
 * Checks the torronex language layer: loading English texts and errors, switching function-name
 * styles, moving a recent entry to the front of a Collection, and parsing numbers in the current
 * culture's format. Several tests call LanguageChooser first because LangSelection holds shared
 * static state.
 */
using torronex;
using Xunit;

namespace Tests
{
    public class TorronexTests
    {
        [Fact]
        public void EnglishFileLoads()
        {
            LangSelection.Loading();
            LangSelection.LanguageChooser("eng");
            Assert.Equal("ENG", LangSelection.CurLang3Letter);
            Assert.False(string.IsNullOrEmpty(LangSelection.LanguageForm[0]));
            Assert.NotEqual("DivisionByZero", LangSelection.Errors[Error.DivisionByZero]);
            // Raising Zero_div yields an exception whose message is the loaded DivisionByZero
            // text.
            Assert.Equal(LangSelection.Errors[Error.DivisionByZero], new SSException(Error.Zero_div).Message);
        }

        [Fact]
        public void StyleSwitchRenamesFunctions()
        {
            LangSelection.LanguageChooser("eng");
            LangSelection.FunctionsChooser("e");
            string european = Function.Tg;
            Assert.Equal("sin", (string)Function.Sin);
            LangSelection.FunctionsChooser("w");
            // Function values convert to their current display names, so switching from style e to
            // w changes the text of Tg.
            Assert.NotEqual(european, (string)Function.Tg);
            Assert.Equal((string)Function.Tg, LangSelection.Functions[Function.Tan]);
            Assert.Equal(1, LangSelection.Type_ISO);
        }

        [Fact]
        public void MakeFirstMovesRecentEntryToTop()
        {
            Collection<string> recent = new Collection<string>();
            recent.Add("a");
            recent.Add("b");
            // The result of Add identifies the new entry; MakeFirst moves it ahead of the others,
            // giving c, a, b.
            recent.MakeFirst(recent.Add("c"));
            Assert.Equal(new[] { "c", "a", "b" }, new[] { recent[0], recent[1], recent[2] });
        }

        [Fact]
        public void IsNumberAcceptsCultureDecimalsExponentsAndI()
        {
            // Inputs are built with LangSelection.sep so the test holds whatever decimal separator
            // is active.
            Assert.True(MathMethods.IsNumber("1" + LangSelection.sep + "5"));
            Assert.True(MathMethods.IsNumber("1E-14"));
            Assert.True(MathMethods.IsNumber("i"));
            Assert.False(MathMethods.IsNumber("x1"));
            // LongNumber trims trailing zeros: 1, separator, 2500 becomes 1, separator, 25.
            Assert.Equal("1" + LangSelection.sep + "25", MathMethods.LongNumber("1" + LangSelection.sep + "2500"));
        }
    }
}

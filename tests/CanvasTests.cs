/*
 * Drives a CanvasControl without a window through a subclass that feeds it mouse and key events,
 * then checks regions, answers, status, files and undo history. Each test gets a fresh instance
 * whose constructor switches to English, turns automatic recalculation off and creates a temporary
 * folder; Dispose restores the flag and deletes the folder. Evaluations run on a background
 * thread, so tests start them with ReCalcInThread, or by typing with autoReCalc on, and then poll
 * the status with Wait before reading answers. Regions are ordered top to bottom, then left to
 * right.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SMathDecision;
using torronex;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test and disposes it afterwards, so the constructor
    /// and Dispose wrap every test.
    /// </summary>
    public class CanvasTests : IDisposable
    {
        /// <summary>
        /// A sheet built off-screen, clicked and typed into through its own mouse and key handlers.
        /// </summary>
        class Sheet : CanvasControl
        {
            /// <summary>
            /// Every status the sheet raises, in order; the lock lets an evaluation thread add
            /// entries while the test is running.
            /// </summary>
            public List<CanvasStatus> Sent = new List<CanvasStatus>();

            public Sheet()
            {
                onPageStatusChanged += (sender, status) => { lock (Sent) Sent.Add(status); };
            }

            public void Down(int x, int y)
            {
                // Calls the protected handler directly, with a click count of one for down and up
                // and none for a move, so no message loop or visible window is needed.
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            }

            public void Move(int x, int y)
            {
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0));
            }

            public void Up(int x, int y)
            {
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            }

            public void Click(int x, int y)
            {
                Down(x, y);
                Up(x, y);
            }

            public void Drag(int x1, int y1, int x2, int y2)
            {
                Down(x1, y1);
                Move(x2, y2);
                Up(x2, y2);
            }

            public void Type(string text)
            {
                // KeyPress carries only characters; keys such as Home, End or Escape go through
                // Key, which raises KeyDown.
                foreach (char c in text)
                    OnKeyPress(new KeyPressEventArgs(c));
            }

            public void Key(Keys key)
            {
                OnKeyDown(new KeyEventArgs(key));
            }

            /// <summary>
            /// Clicks at each place and types its text there.
            /// </summary>
            public void Write(params object[] placesAndTexts)
            {
                // Arguments come in pairs of a Point and then a string; an odd count or a wrong
                // type fails at the index or the cast.
                for (int i = 0; i < placesAndTexts.Length; i += 2)
                {
                    Point p = (Point)placesAndTexts[i];
                    Click(p.X, p.Y);
                    Type((string)placesAndTexts[i + 1]);
                }
                // Escape ends editing of the last region, so nothing is left open after the call.
                Key(Keys.Escape);
            }
        }

        /// <summary>
        /// autoReCalc is a shared static, so each test keeps the value it found and Dispose
        /// restores it.
        /// </summary>
        bool autoReCalc = LangSelection.autoReCalc;
        /// <summary>
        /// A fresh GUID makes the folder unique to each test instance.
        /// </summary>
        string folder = Path.Combine(Path.GetTempPath(), "canvas-tests-" + Guid.NewGuid().ToString("N"));

        public CanvasTests()
        {
            // Sets the language before any sheet is built, so the texts compared below all come
            // from one known language.
            LangSelection.LanguageChooser("eng");
            // With the flag off, typing never starts an evaluation; tests that need automatic
            // recalculation turn it back on.
            LangSelection.autoReCalc = false;
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            LangSelection.autoReCalc = autoReCalc;
            Directory.Delete(folder, true);
        }

        static void Wait(CanvasControl sheet)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Polls every 10 ms for at most 20 s. It returns at once when the status is not
            // Evaluation, so it waits only for an evaluation already marked as running.
            while (sheet.Status.pageStatus == CanvasEditStatus.Evaluation && watch.ElapsedMilliseconds < 20000)
                Thread.Sleep(10);
            // Fails the test if the evaluation is still running after the timeout.
            Assert.NotEqual(CanvasEditStatus.Evaluation, sheet.Status.pageStatus);
        }

        static void Evaluate(CanvasControl sheet)
        {
            sheet.ReCalcInThread(0, sheet.CanvasControls.Count - 1);
            Wait(sheet);
        }

        static MathControl Region(CanvasControl sheet, int i)
        {
            return (MathControl)sheet.CanvasControls[i];
        }

        static string[] Shown(CanvasControl sheet)
        {
            // Each entry is the region's Point text followed by what it displays, for example
            // {X=20,Y=20} x:5.
            return sheet.CanvasControls.Select(r => r.Location + " " + ((MathControl)r).DisplayText).ToArray();
        }

        static string Fun(params string[] args)
        {
            // Joins the arguments with the argument separator, so Fun("t", "t", "0", "1") gives t,
            // t, 0 and 1 with LangSelection.fun between each pair.
            return string.Join(LangSelection.fun.ToString(), args);
        }

        [Fact]
        public void TypedRegionsGetAnswersAndSeeOnlyDefinitionsAbove()
        {
            Sheet sheet = new Sheet();
            // The regions are typed out of order; the list is sorted by Y and then by X, so
            // (20,100) comes before (200,100).
            sheet.Write(new Point(20, 100), "x*3=", new Point(20, 20), "x*2=", new Point(20, 60), "x:3",
                new Point(200, 100), "a^2-b^2—", new Point(20, 140), "f(x):x^2+1", new Point(20, 180), "f(2)+x=");
            Assert.Equal(new[] { "x*2=", "x:3", "x*3=", "a^2-b^2—", "f(x):x^2+1", "f(2)+x=" },
                sheet.CanvasControls.Select(r => ((MathControl)r).Text).ToArray());
            DateTime before = DateTime.Now;
            Evaluate(sheet);
            // evalStart must be no earlier than one second before the call.
            Assert.True(sheet.evalStart >= before.AddSeconds(-1));
            // Region 0, x*2=, lies above the definition x:3, so x is undefined there. Region 2
            // gives 3 * 3 = 9, and region 5 gives 2^2 + 1 + 3 = 8.
            Assert.Equal("x" + LangSelection.Errors[Error.VariableNotDefinedException], Region(sheet, 0).ErrorText);
            Assert.Equal("9", Region(sheet, 2).Answer);
            // The region ending in — gets the factored form as its answer.
            Assert.Equal("(a-b)*(a+b)", Region(sheet, 3).Answer);
            Assert.Equal("8", Region(sheet, 5).Answer);
            // The evaluation is told as it starts and as it ends.
            CanvasStatus[] sent = sheet.Sent.Where(s => s.pageStatus == CanvasEditStatus.Evaluation).ToArray();
            // Exactly one status during the run reports Evaluation, and it says Evaluating; the
            // last one is back to Normal with Evaluated.
            Assert.Single(sent);
            Assert.Equal(CtrlsEvalutionState.Evaluating, sent[0].ctrlsEvaluationState);
            Assert.Equal(CanvasEditStatus.Normal, sheet.Sent.Last().pageStatus);
            Assert.Equal(CtrlsEvalutionState.Evaluated, sheet.Sent.Last().ctrlsEvaluationState);
            Assert.True(sheet.Edited);
            // Evaluating from the third region on still takes the definitions above it in.
            sheet.Click(25, 185);
            sheet.Key(Keys.End);
            sheet.Key(Keys.Left);
            sheet.Type("+1");
            // The edit clears the old answer.
            Assert.Null(Region(sheet, 5).Answer);
            // Only region 5 is evaluated, yet f and x from regions 4 and 1 are still known, so the
            // answer is 8 + 1 = 9.
            sheet.ReCalcInThread(5, 5);
            Wait(sheet);
            Assert.Equal("f(2)+x+1=9", Region(sheet, 5).DisplayText);
            // A text the parser cannot read gives the error instead of an answer.
            sheet.Write(new Point(20, 220), "(1+=");
            Evaluate(sheet);
            Assert.Equal(LangSelection.Errors[Error.ExampleIncorrect], Region(sheet, 6).ErrorText);
        }

        [Fact]
        public void EditsRecalculateWhenAutoReCalcIsOn()
        {
            Sheet sheet = new Sheet();
            // Switched on after construction; from here on, typing starts evaluations by itself,
            // and Wait lets each one finish.
            LangSelection.autoReCalc = true;
            sheet.Write(new Point(20, 20), "2+3=");
            Wait(sheet);
            Assert.Equal("5", Region(sheet, 0).Answer);
            sheet.Click(25, 25);
            // Home and then 1 put the digit first, so 2+3= becomes 12+3= with the answer 15.
            sheet.Key(Keys.Home);
            sheet.Type("1");
            Wait(sheet);
            Assert.Equal("12+3=", Region(sheet, 0).Text);
            Assert.Equal("15", Region(sheet, 0).Answer);
        }

        [Fact]
        public void SmFileKeepsRegionsAnswersAndInfo()
        {
            Sheet sheet = new Sheet();
            sheet.Write(new Point(20, 20), "x:2", new Point(30, 60), "x*3=", new Point(200, 60), "c^2—");
            sheet.SelectAll();
            // With every region selected, inc 0 sets the text colour and inc 2 the background, as
            // the assertions on region 1 show.
            sheet.SetColor(Color.Blue, 0);
            sheet.SetColor(Color.Yellow, 2);
            sheet.SetFontSize(14);
            // Document info is kept per language key; ENG is read back after opening.
            sheet.canvasInfo["ENG"] = new CanvasInfo("Title", "About", "Me", "Firm", "");
            Evaluate(sheet);
            string file = Path.Combine(folder, "a.sm");
            Assert.True(sheet.SaveToXML(file, true));
            Assert.False(sheet.Edited);

            // With autoReCalc on, opening starts an evaluation, so the answers compared below are
            // worked out again before Shown reads them.
            LangSelection.autoReCalc = true;
            CanvasControl opened = new CanvasControl();
            Assert.True(opened.OpenXML(file, true));
            Wait(opened);
            // Locations and displayed texts, answers included, match the saved sheet.
            Assert.Equal(Shown(sheet), Shown(opened));
            Assert.Equal(Color.Blue, Region(opened, 1).TextColor);
            Assert.Equal(Color.Yellow, Region(opened, 1).BackColor);
            Assert.Equal(14, Region(opened, 1).FontHeight);
            CanvasInfo info = (CanvasInfo)opened.canvasInfo["ENG"];
            Assert.Equal(new[] { "Title", "About", "Me", "Firm" }, new[] { info.Title, info.Description, info.Author, info.Company });
            Assert.False(opened.Edited);
            // Opened without replacing, the file's regions are added to the sheet.
            Assert.True(opened.OpenXML(file, false));
            // The file's three regions are added to the three already open, giving 6, and the
            // sheet counts as edited.
            Assert.Equal(6, opened.CanvasControls.Count);
            Assert.True(opened.Edited);
            // A missing file gives false rather than an exception.
            Assert.False(opened.OpenXML(Path.Combine(folder, "missing.sm"), true));
        }

        [Fact]
        public void XmcdFileKeepsRegionsAndAnswers()
        {
            Sheet sheet = new Sheet();
            // f(x,y) halves x + y. With x:2, f(3,x)*(1-x) is (3 + 2) / 2 * (1 - 2) = -2.5, written
            // with LangSelection.sep as the decimal mark.
            sheet.Write(new Point(20, 20), "x:2", new Point(20, 60), "f(x" + LangSelection.fun + "y):{x+y}/2",
                new Point(20, 100), "f(3" + LangSelection.fun + "x)*(1-x)=", new Point(20, 140), "a^2-b^2—",
                new Point(20, 180), Function.Sin + "(0)+" + "integral(" + Fun("t", "t", "0", "1") + ")=");
            sheet.canvasInfo["ENG"] = new CanvasInfo("Title", "", "", "", "");
            Evaluate(sheet);
            Assert.Equal("-2" + LangSelection.sep + "5", Region(sheet, 2).Answer);
            string file = Path.Combine(folder, "a.xmcd");
            Assert.True(sheet.SaveToXMCD(file));

            LangSelection.autoReCalc = true;
            CanvasControl opened = new CanvasControl();
            Assert.True(opened.OpenXMCD(file));
            Wait(opened);
            Assert.Equal(Shown(sheet), Shown(opened));
            // Document info also survives the .xmcd round trip.
            Assert.Equal("Title", ((CanvasInfo)opened.canvasInfo["ENG"]).Title);

            // What has no .xmcd form is left out, the rest is still written or read, and the
            // user is told.
            sheet.Write(new Point(20, 220), "1±2=");
            List<string> told = new List<string>();
            bool saved = false, loaded = false;
            Assert.Equal(1, MainWindowTests.Modal(() => saved = sheet.SaveToXMCD(file), MainWindowTests.Told(told, DialogResult.OK)));
            // Turns each plus element into plusminus, so reading the file meets elements it cannot
            // take.
            File.WriteAllText(file, File.ReadAllText(file).Replace("<ml:plus", "<ml:plusminus").Replace("</ml:plus", "</ml:plusminus"));
            Assert.Equal(1, MainWindowTests.Modal(() => loaded = opened.OpenXMCD(file), MainWindowTests.Told(told, DialogResult.OK)));
            Assert.True(saved && loaded);
            // Both calls succeed, and told holds the save warning and then the parse warning, in
            // that order.
            Assert.Equal(new[] { SSException.GetErrorText(Error.XMCDFileCanNotBeFullySaved), SSException.GetErrorText(Error.XMCDFileCanNotBeFullyParsed) }, told);
            Assert.Equal(3, opened.CanvasControls.Count);
        }

        [Fact]
        public void HtmlHoldsEachRegionsTextAndAnswer()
        {
            Sheet sheet = new Sheet();
            // a:1<2 contains a < that the HTML must escape; b is undefined, so its error text must
            // appear.
            sheet.Write(new Point(20, 20), "a:1<2", new Point(20, 60), "a+2=", new Point(20, 100), "b=");
            Evaluate(sheet);
            string file = Path.Combine(folder, "a.htm");
            sheet.ExportHTML(file);
            string html = File.ReadAllText(file);
            Assert.Contains("a:1&lt;2", html);
            Assert.Contains("a+2=3", html);
            Assert.Contains("b=", html);
            Assert.Contains(Region(sheet, 2).ErrorText, html);
        }

        [Fact]
        public void UndoAndRedoRestoreTheSheet()
        {
            Sheet sheet = new Sheet();
            Assert.Equal(UnReDoStatus.Empty, sheet.Status.unReDoStatus);
            // Two regions are typed, and each is its own undo step.
            sheet.Write(new Point(20, 20), "1+1=", new Point(20, 60), "2+2=");
            // Typing into one region is one step.
            sheet.Undo();
            Assert.Equal(new[] { "1+1=" }, sheet.CanvasControls.Select(r => ((MathControl)r).Text));
            // Both undo and redo are possible now.
            Assert.Equal(UnReDoStatus.Both, sheet.Status.unReDoStatus);
            sheet.Undo();
            Assert.Empty(sheet.CanvasControls);
            // Only redo is left, which the window reads from No_Redo.
            Assert.Equal(UnReDoStatus.No_Redo, sheet.Status.unReDoStatus);
            sheet.Redo();
            // Two redos bring both regions back; only undo is left, which the status shows as
            // No_Undo.
            sheet.Redo();
            Assert.Equal(new[] { "1+1=", "2+2=" }, sheet.CanvasControls.Select(r => ((MathControl)r).Text));
            Assert.Equal(UnReDoStatus.No_Undo, sheet.Status.unReDoStatus);
            // A new change drops what could be redone.
            sheet.Undo();
            // Writing a new region after an undo empties the redo history, so the Redo below does
            // nothing.
            sheet.Write(new Point(20, 100), "3");
            Assert.Equal(UnReDoStatus.No_Undo, sheet.Status.unReDoStatus);
            sheet.Redo();
            Assert.Equal(new[] { "1+1=", "3" }, sheet.CanvasControls.Select(r => ((MathControl)r).Text));
        }

        [Fact]
        public void CopyAndPasteRegionsAndText()
        {
            Sheet sheet = new Sheet();
            sheet.Write(new Point(20, 20), "x:5", new Point(20, 60), "x+1=");
            // The drag from (10,10) to (300,90) meets both regions and selects them.
            sheet.Drag(10, 10, 300, 90);
            sheet.Copy();
            Assert.Equal(ClipboardStatus.Full, sheet.Status.clipboardStatus);
            // The click marks where to paste; Escape then drops the empty region the click would
            // start.
            sheet.Click(200, 200);
            sheet.Key(Keys.Escape);
            sheet.Paste();
            // Pasted regions keep their offsets, with the first one at the click point, so the one
            // from (20,60) lands at (200,240).
            Assert.Equal(new[] { "{X=20,Y=20} x:5", "{X=20,Y=60} x+1=", "{X=200,Y=200} x:5", "{X=200,Y=240} x+1=" }, Shown(sheet));
            // The pasted regions stay selected, so Cut removes just those two.
            Assert.Equal(CanvasSelectionStatus.Page, sheet.Status.pageSelection);
            sheet.Cut();
            Assert.Equal(2, sheet.CanvasControls.Count);
            // Text selected inside a region is copied as text and pasted at a cursor.
            sheet.Click(25, 65);
            sheet.Key(Keys.End);
            sheet.Key(Keys.Left);
            // End and then Left put the cursor before =; two Shift+Left presses select +1, which
            // End and Paste append after =.
            sheet.Key(Keys.Left | Keys.Shift);
            sheet.Key(Keys.Left | Keys.Shift);
            sheet.Copy();
            sheet.Key(Keys.End);
            sheet.Paste();
            Assert.Equal("x+1=+1", Region(sheet, 1).Text);
        }

        [Fact]
        public void AlignLinesSelectedRegionsUp()
        {
            Sheet sheet = new Sheet();
            sheet.Write(new Point(40, 20), "1", new Point(20, 60), "2", new Point(70, 100), "3", new Point(300, 300), "4");
            // The drag meets the three regions near the top but not the one at (300,300).
            sheet.Drag(10, 10, 200, 150);
            // The selected X values 40, 20 and 70 all become the smallest, 20; the unselected
            // region keeps 300.
            sheet.AlignVertical();
            Assert.Equal(new[] { 20, 20, 20, 300 }, sheet.CanvasControls.Select(r => r.Location.X));
            // In the same way, the Y values 20, 60 and 100 become 20.
            sheet.AlignHorizontal();
            Assert.Equal(new[] { 20, 20, 20, 300 }, sheet.CanvasControls.Select(r => r.Location.Y));
            // One undo reverts only the last alignment: Y goes back, and X stays at 20.
            sheet.Undo();
            Assert.Equal(new[] { 20, 60, 100, 300 }, sheet.CanvasControls.Select(r => r.Location.Y));
        }

        [Fact]
        public void StatusTellsTheSelection()
        {
            Sheet sheet = new Sheet();
            sheet.Write(new Point(20, 20), "1+2", new Point(20, 60), "3");
            Assert.Equal(CanvasSelectionStatus.None, sheet.Status.pageSelection);
            Assert.Equal(ControlType.None, sheet.Status.controlType);
            Assert.True(sheet.Status.edited);
            // A rectangle being dragged, then the regions it met.
            sheet.Down(10, 10);
            sheet.Move(200, 90);
            Assert.Equal(CanvasSelectionStatus.Block, sheet.Status.pageSelection);
            sheet.Up(200, 90);
            Assert.Equal(CanvasSelectionStatus.Page, sheet.Status.pageSelection);
            Assert.Equal(CtrlInSelection.MultiSelected, sheet.Status.inCtrlSelection);
            // A drag ending at y 40 meets only the first region.
            sheet.Drag(10, 10, 200, 40);
            Assert.Equal(CtrlInSelection.OnlyOne, sheet.Status.inCtrlSelection);
            // The cursor in a region, then text selected in it.
            sheet.Click(25, 25);
            Assert.Equal(CanvasSelectionStatus.None, sheet.Status.pageSelection);
            Assert.Equal(CtrlInSelection.None, sheet.Status.inCtrlSelection);
            Assert.Equal(ControlType.Math, sheet.Status.controlType);
            // Home and Right put the cursor after 1, so Shift+End selects +2, which Delete
            // removes.
            sheet.Key(Keys.Home);
            sheet.Key(Keys.Right);
            sheet.Key(Keys.End | Keys.Shift);
            Assert.Equal(CtrlInSelection.OnlyOne, sheet.Status.inCtrlSelection);
            // Delete takes the selected text, then the selected regions.
            sheet.Delete();
            Assert.Equal("1", Region(sheet, 0).Text);
            // With no text selected any more, Delete acts on the selected regions.
            sheet.SelectAll();
            Assert.Equal(CtrlInSelection.MultiSelected, sheet.Status.inCtrlSelection);
            sheet.Delete();
            Assert.Empty(sheet.CanvasControls);
            Assert.Equal(CanvasSelectionStatus.None, sheet.Status.pageSelection);
            // A click on an empty place leaves no empty region behind once left.
            sheet.Click(100, 100);
            sheet.Click(100, 200);
            sheet.Key(Keys.Escape);
            Assert.Empty(sheet.CanvasControls);
        }

        [Fact]
        public void InterruptStopsTheEvaluation()
        {
            int intervals = LangSelection.integral_ISO;
            try
            {
                Sheet sheet = new Sheet();
                sheet.Write(new Point(20, 20), "integral(" + Fun("t", "t", "0", "1") + ")=", new Point(20, 60), "1+1=");
                // 100,000,000 intervals make the integral run long enough to be caught
                // mid-evaluation; the value is shared, so finally restores it.
                LangSelection.integral_ISO = 100000000;
                sheet.ReCalcInThread(0, 1);
                // Gives the background evaluation time to start.
                Thread.Sleep(200);
                Assert.Equal(CanvasEditStatus.Evaluation, sheet.Status.pageStatus);
                Stopwatch watch = Stopwatch.StartNew();
                // Interrupt must return within 5 s and leave the sheet Normal as soon as it
                // returns.
                sheet.Interrupt();
                Assert.True(watch.ElapsedMilliseconds < 5000);
                Assert.Equal(CanvasEditStatus.Normal, sheet.Status.pageStatus);
                Assert.Equal(CtrlsEvalutionState.Interrupted, sheet.Status.ctrlsEvaluationState);
                Assert.Equal(LangSelection.Errors[Error.ProcessingInterruptedByUser], Region(sheet, 0).ErrorText);
                // The second region was never reached, so it has no answer.
                Assert.Null(Region(sheet, 1).Answer);
            }
            finally
            {
                LangSelection.integral_ISO = intervals;
            }
        }
    }
}

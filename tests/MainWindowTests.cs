/*
 * These tests start Form1 as the program does and drive it through its menus, toolbar and canvas.
 * The canvas handlers and private fields are reached by reflection, and modal windows are answered
 * by Modal's timer. The constructor saves LangSelection's writable public statics and
 * settings.inf, writes English settings with no update check at start, and makes a temporary
 * folder. Dispose closes the form, answering No to any save question, disposes every open form,
 * and puts back the statics, the function names, the settings file and the folder. The statics
 * belong to the whole process, which is why each test restores them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SMathDecision;
using Stubs;
using SyroDor;
using TalviMex.Desktop;
using torronex;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The main window as the program starts it, each job used through its menu item or button.
    /// Modal windows are answered by a timer that finds them among the open forms.
    /// </summary>
    public class MainWindowTests : IDisposable
    {
        /// <summary>
        /// Lets Get and Call reach private and protected instance members as well as public ones.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// The real settings file beside the program; tests overwrite it, so its old content is
        /// kept in savedSettings.
        /// </summary>
        static readonly string SettingsFile = LangSelection.ApplicationPath + "settings.inf";
        readonly string savedSettings;
        /// <summary>
        /// Each field's value at construction. Color arrays are stored as clones, because restoring
        /// the same array object would keep any element changes a test made.
        /// </summary>
        readonly Dictionary<FieldInfo, object> statics = new Dictionary<FieldInfo, object>();
        readonly string folder = Path.Combine(Path.GetTempPath(), "MainWindowTests" + Guid.NewGuid().ToString("N"));
        Form1 form;

        public MainWindowTests()
        {
            LangSelection.LanguageChooser("eng");
            // Literal and readonly fields are skipped, since SetValue cannot restore them.
            foreach (FieldInfo f in typeof(LangSelection).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => !f.IsLiteral && !f.IsInitOnly))
                statics[f] = f.GetValue(null) is Color[] ? ((Color[])f.GetValue(null)).Clone() : f.GetValue(null);
            // Null when there was no file, so Dispose deletes the one written here instead of
            // restoring it.
            savedSettings = File.Exists(SettingsFile) ? File.ReadAllText(SettingsFile) : null;
            File.WriteAllText(SettingsFile, "Language=ENG\nUpdateOnStart=0\n");
            // The folder name carries a fresh Guid, so each test's files are kept apart.
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Any sheet still edited asks before closing; No closes it without saving. A window
            // past the three answers is cancelled by Modal.
            if (form != null && !form.IsDisposed)
                Modal(form.Close, Answer(DialogResult.No), Answer(DialogResult.No), Answer(DialogResult.No));
            // Copied to an array first, since disposing a form changes Application.OpenForms
            // during the loop.
            foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                open.Dispose();
            foreach (KeyValuePair<FieldInfo, object> s in statics)
                s.Key.SetValue(null, s.Value);
            // Sets the function names to match the restored Type_ISO: 1 gives "w", otherwise "e",
            // the same mapping the settings test uses.
            LangSelection.FunctionsChooser(LangSelection.Type_ISO == 1 ? "w" : "e");
            if (savedSettings != null)
                File.WriteAllText(SettingsFile, savedSettings);
            else
                File.Delete(SettingsFile);
            Directory.Delete(folder, true);
        }

        static T Get<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Any).GetValue(owner);
        }

        /// <summary>
        /// The method is chosen by the arguments' runtime types, so no argument may be null
        /// (GetType would throw).
        /// </summary>
        static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, Any, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(owner, args);
        }

        /// <summary>
        /// Pumps at least once, even when done already holds, then until it holds or ten seconds
        /// pass; a timeout is left to the assertion that follows.
        /// </summary>
        static void PumpUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            do
                Application.DoEvents();
            while (!done() && watch.ElapsedMilliseconds < 10000);
        }

        /// <summary>
        /// Runs open while a timer hands each modal window that comes up, in turn, to the next
        /// answer, which closes it. Returns how many came up.
        /// </summary>
        internal static int Modal(Action open, params Action<Form>[] answers)
        {
            // Counts every window that came up, including extra ones answered with Cancel.
            int next = 0;
            // A window stays open for a few ticks until its answer runs; remembering it keeps it
            // from being answered twice.
            Form last = null;
            // An answer runs inside the message loop of the modal window, so its exception is kept
            // here and rethrown after open returns.
            Exception failed = null;
            // A Windows Forms timer ticks on the UI thread, also while open is blocked in a modal
            // window's loop. The using block stops it once open returns, so no window opened later
            // is counted.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    // The last visible modal form in the open-forms list; a window opened from
                    // another one comes after it.
                    Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                    if (dialog == null || dialog == last)
                        return;
                    last = dialog;
                    // A window more than expected is cancelled and counted, so no test hangs on it.
                    Action<Form> answer = next < answers.Length ? answers[next] : Answer(DialogResult.Cancel);
                    next++;
                    // Answered after the tick, so that an answer may open the next modal window.
                    dialog.BeginInvoke((MethodInvoker)delegate
                    {
                        try
                        {
                            answer(dialog);
                        }
                        catch (Exception e)
                        {
                            failed = e;
                            // Cancelling lets the failed window close, so open can return and the
                            // failure is thrown.
                            dialog.DialogResult = DialogResult.Cancel;
                        }
                    });
                };
                timer.Start();
                // Blocks while the windows it shows are modal; if none comes up, no tick answers
                // anything and 0 is returned.
                open();
            }
            if (failed != null)
                throw failed;
            return next;
        }

        static Action<Form> Answer(DialogResult result)
        {
            return dialog => dialog.DialogResult = result;
        }

        /// <summary>
        /// Answers a message box with result, keeping its text in told.
        /// </summary>
        internal static Action<Form> Told(List<string> told, DialogResult result)
        {
            return dialog =>
            {
                told.Add(Get<string>(dialog, "msgbox_text"));
                dialog.DialogResult = result;
            };
        }

        /// <summary>
        /// Clicks the form's accept button, or, failing that, the first button anywhere in it whose
        /// text is "OK".
        /// </summary>
        static Action<Form> Accept = dialog => ((dialog.AcceptButton as Button) ?? All(dialog).OfType<Button>().First(b => b.Text == "OK")).PerformClick();

        /// <summary>
        /// Mono's file dialog: the file name typed into its one editable box, then its default button.
        /// </summary>
        static Action<Form> FileName(string path)
        {
            return dialog =>
            {
                All(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                ((Button)dialog.AcceptButton).PerformClick();
            };
        }

        /// <summary>
        /// Lists every nested control depth first, each control before its children.
        /// </summary>
        static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        Form1 Start(params string[] args)
        {
            // Kept in the field so Dispose can close it even after a failed assertion.
            form = new Form1(args);
            form.Show();
            PumpUntil(() => form.Visible);
            return form;
        }

        canv Sheet
        {
            // The sheet at the current index of the form's private pages array.
            get { return Get<canv[]>(form, "pages")[Get<int>(form, "currentPage")]; }
        }

        CanvasControl Canvas
        {
            get { return Sheet.canvasControl1; }
        }

        MathControl Region(int i)
        {
            return (MathControl)Canvas.CanvasControls[i];
        }

        /// <summary>
        /// The first matching top menu and item; trailing dots are dropped, so "Save as" finds
        /// "Save as...".
        /// </summary>
        ToolStripMenuItem Menu(string top, string item)
        {
            ToolStripMenuItem menu = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().First(m => m.Text == top);
            return menu.DropDownItems.OfType<ToolStripMenuItem>().First(m => m.Text.TrimEnd('.') == item);
        }

        /// <summary>
        /// Also finds the font size box on the tool strip, whose text is the current size.
        /// </summary>
        ToolStripItem Button(string text)
        {
            return Get<ToolStrip>(form, "toolStrip1").Items.Cast<ToolStripItem>().First(b => b.Text == text);
        }

        /// <summary>
        /// Left button down, then up, at canvas coordinates, through the canvas's own handlers.
        /// </summary>
        void Click(int x, int y)
        {
            Call(Canvas, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            Call(Canvas, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        /// <summary>
        /// Each character goes to the canvas as one key press, as typing would.
        /// </summary>
        void Type(string text)
        {
            foreach (char c in text)
                Call(Canvas, "OnKeyPress", new KeyPressEventArgs(c));
        }

        /// <summary>
        /// Waits until the canvas has finished evaluating, then pumps once more.
        /// </summary>
        void WaitForAnswers()
        {
            PumpUntil(() => Canvas.Status.pageStatus == CanvasEditStatus.Normal);
            Application.DoEvents();
        }

        /// <summary>
        /// Uses a command once the evaluation the last edit started is over, as a user would.
        /// </summary>
        void Use(ToolStripItem item)
        {
            WaitForAnswers();
            Assert.True(item.Enabled, item.Text);
            item.PerformClick();
        }

        [Fact]
        public void StartOpensBlankSheetWithEnglishMenus()
        {
            // Menu items with no text are skipped in the comparison; the math toolbar has eight
            // bars.
            Start();
            Assert.Single(Get<canv[]>(form, "pages"));
            Assert.Empty(Canvas.CanvasControls);
            Assert.Equal(new[] { "File", "Edit", "View", "Tools", "Calculation", "Sheets", "Help" },
                form.MainMenuStrip.Items.Cast<ToolStripItem>().Where(i => i.Text != null).Select(i => i.Text));
            Assert.Equal("Sheet1", Sheet.Text);
            Assert.Equal(8, Get<MathToolbar>(form, "mathToolbar1").Bars.Count);
        }

        [Fact]
        public void NewSheetsAreListedChosenAndClosed()
        {
            Start();
            // Both menus make a sheet, so three pages are open and the newest, Sheet3, is current.
            Menu("File", "New sheet").PerformClick();
            Menu("Sheets", "New sheet").PerformClick();
            Assert.Equal(3, Get<canv[]>(form, "pages").Length);
            Assert.Equal("Sheet3", Sheet.Text);
            // The Sheets menu lists the pages after its first two items, as number and title, with
            // the current one checked.
            Assert.True(Menu("Sheets", "3 Sheet3").Checked);
            Menu("Sheets", "1 Sheet1").PerformClick();
            Assert.Equal("Sheet1", Sheet.Text);
            Assert.True(Menu("Sheets", "1 Sheet1").Checked);
            // An unedited sheet closes without a question; the rest are numbered anew.
            Assert.Equal(0, Modal(Menu("File", "Close sheet").PerformClick, Answer(DialogResult.Cancel)));
            Assert.Equal(new[] { "1 Sheet2", "2 Sheet3" }, Menu("Sheets", "New sheet").Owner.Items.OfType<ToolStripMenuItem>().Skip(2).Select(m => m.Text));
            // Closed from outside (the sheets not asked first), the main window closes every sheet.
            Call(form, "Form1_FormClosing", form, new FormClosingEventArgs(CloseReason.ApplicationExitCall, false));
            Assert.Empty(Get<canv[]>(form, "pages"));
        }

        [Fact]
        public void ExitAsksAboutEachSheetByItsOwnNameAndCancelKeepsTheRest()
        {
            Start();
            Type("1=");
            Menu("File", "New sheet").PerformClick();
            Type("2=");
            Menu("File", "New sheet").PerformClick();
            Type("3=");
            canv[] sheets = Get<canv[]>(form, "pages");
            List<string> asked = new List<string>();
            Assert.Equal(2, Modal(Menu("File", "Exit").PerformClick, Told(asked, DialogResult.No), Told(asked, DialogResult.Cancel)));
            canv[] open = Get<canv[]>(form, "pages");
            // The closed sheet is found by difference, so the test does not depend on which sheet
            // is asked first.
            canv closed = sheets.Except(open).Single();
            Assert.EndsWith(closed.canvasControl1.title[0] + "?", asked[0]);
            Assert.True(closed.IsDisposed);
            Assert.Contains(open, s => asked[1].EndsWith(s.canvasControl1.title[0] + "?"));
            Assert.All(open, s => Assert.True(s.Visible));
            // The sheets still open keep their order, are numbered from 1, and their titles end
            // with "*" because they were edited.
            Assert.Equal(open.Select((s, i) => (i + 1) + " " + s.canvasControl1.title[0] + "*"),
                Menu("Sheets", "New sheet").Owner.Items.OfType<ToolStripMenuItem>().Skip(2).Select(m => m.Text));
        }

        [Fact]
        public void TypingToolbarAndInsertFunctionPutExpressionsIn()
        {
            Start();
            Type("x:2");
            // Starts a second region below the first; x = 2 from the first region makes the second
            // answer 0*2 = 0.
            Click(20, 60);
            // The Functions bar's first button pushed, after a click on the toolbar took the keys.
            MathToolbar toolbar = Get<MathToolbar>(form, "mathToolbar1");
            toolbar.Focus();
            toolbar.Bars[3].OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 10, 26, 0));
            toolbar.Bars[3].OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 10, 26, 0));
            // The keys go on to the sheet.
            Assert.True(Canvas.Focused);
            Type("0)*x=");
            Click(20, 100);
            // Abs is chosen in the dialog and inserted where the third region starts; typing then
            // finishes "(-3)=" for an answer of 3.
            Assert.Equal(1, Modal(Button("Function").PerformClick, dialog =>
            {
                Get<ListBox>(dialog, "listBoxFunctions").SelectedItem = Function.Abs.ToString();
                Accept(dialog);
            }));
            Type("-3)=");
            WaitForAnswers();
            Assert.Equal(Function.Sin + "(0)*x=", Region(1).Text);
            Assert.Equal("0", Region(1).Answer);
            Assert.Equal(Function.Abs + "(-3)=", Region(2).Text);
            Assert.Equal("3", Region(2).Answer);
            // The "*" marks the sheet as edited.
            Assert.Equal("Sheet1*", Sheet.Text);

            // A narrow bar takes in all its rows: a wide button alone on the first, then seven in
            // rows of three, so the last one is pushed at y 86 inside the 16 + 4 * 20 + 1 height.
            var bar = new TalviMex.Desktop.MathBar { Size = new Size(70, 50) };
            object pushed = null;
            bar.ButtonPushed += (s, e) => pushed = s;
            bar.InvalidateMe += (s, e) => { };
            bar.AddButton(new TalviMex.Desktop.MathButton("wide", "w") { Size = new Size(40, 20) });
            for (int i = 0; i < 7; i++) bar.AddButton(new TalviMex.Desktop.MathButton("" + i, "" + i));
            // The 16 + 4 * 20 + 1 = 97 high bar holds the wide button, then rows of three, three
            // and one; y 86 falls in the fourth row (76 to 96), whose only button is Buttons[7].
            bar.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 10, 86, 0));
            bar.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 10, 86, 0));
            Assert.Same(bar.Buttons[7], pushed);
            Assert.Equal(97, bar.Size.Height);
            // A button made with an image paints the text that takes the image's place.
            var button = new TalviMex.Desktop.MathButton(new Bitmap(16, 16), "x") { Image = null, Text = "x" };
            using (Bitmap image = new Bitmap(20, 20))
            using (Graphics g = Graphics.FromImage(image))
                button.OnPaint(new PaintEventArgs(g, new Rectangle(0, 0, 20, 20)));
        }

        [Fact]
        public void RecalculateAndStop()
        {
            Start();
            // With automatic evaluation off, typing leaves the answer empty until Recalculate;
            // Dispose puts the flag back.
            LangSelection.autoReCalc = false;
            Type("2+3=");
            Assert.Null(Region(0).Answer);
            Button("Recalculate").PerformClick();
            WaitForAnswers();
            Assert.Equal("5", Region(0).Answer);
            Click(20, 60);
            // A sum of 100000000 terms runs long enough that the Interrupt right after Recalculate
            // finds it still running.
            Type("sum(1/k^2" + LangSelection.fun + "k" + LangSelection.fun + "1" + LangSelection.fun + "100000000)=");
            Button("Recalculate").PerformClick();
            Assert.True(Button("Interrupt").Enabled);
            Button("Interrupt").PerformClick();
            WaitForAnswers();
            Assert.Equal(CtrlsEvalutionState.Interrupted, Canvas.Status.ctrlsEvaluationState);
            Assert.False(Button("Interrupt").Enabled);
            Assert.True(Button("Recalculate").Enabled);
        }

        [Fact]
        public void SaveSaveAsExportOpenAndRecentFiles()
        {
            Start();
            Type("6*7=");
            string sm = Path.Combine(folder, "a.sm"), xmcd = Path.Combine(folder, "a.xmcd"), htm = Path.Combine(folder, "a.htm");
            // The first save asks where; the next saves there.
            Assert.Equal(1, Modal(Menu("File", "Save").PerformClick, FileName(sm)));
            Assert.Equal("a.sm", Sheet.Text);
            Click(20, 60);
            Type("1+1=");
            // The sheet already has a file, so Save shows no window and the FileName answer is
            // never used.
            Assert.Equal(0, Modal(Button("Save").PerformClick, FileName(sm)));
            Assert.Contains("1+1=", File.ReadAllText(sm));
            Assert.Equal(1, Modal(Menu("File", "Save as").PerformClick, FileName(xmcd)));
            // The answers must be in before the HTML export, which carries 42 in its markup.
            WaitForAnswers();
            Assert.Equal(1, Modal(Menu("File", "Save as").PerformClick, FileName(htm)));
            Assert.Contains(">6*7=42<", File.ReadAllText(htm));
            // Export to HTML does not rename the sheet or add to the recent list; the list is
            // newest first, then the separator and "Clear list".
            Assert.Equal("a.xmcd", Sheet.Text);
            ToolStripItemCollection recent = Menu("File", "Recent files").DropDownItems;
            Assert.Equal(new[] { "a.xmcd", "a.sm", "", "Clear list" }, recent.Cast<ToolStripItem>().Select(i => i.Text));

            Assert.Equal(1, Modal(Menu("File", "Open").PerformClick, FileName(xmcd)));
            WaitForAnswers();
            Assert.Equal("a.xmcd", Sheet.Text);
            Assert.Equal("42", Region(0).Answer);
            // Each open here adds a sheet: 1 + 2 = 3. Opening a.sm moves it to the front, so
            // recent[1] below is a.xmcd.
            recent[1].PerformClick();
            Assert.Equal("a.sm", Sheet.Text);
            Assert.Equal(3, Get<canv[]>(form, "pages").Length);
            // A recent file that is gone is reported and taken off the list.
            File.Delete(xmcd);
            Assert.Equal(1, Modal(recent[1].PerformClick, Answer(DialogResult.OK)));
            Assert.Equal(new[] { "a.sm", "", "Clear list" }, recent.Cast<ToolStripItem>().Select(i => i.Text));
            // recent[2] is "Clear list"; afterwards the first entry left is disabled.
            recent[2].PerformClick();
            Assert.False(recent[0].Enabled);
        }

        [Fact]
        public void CommandLineFileOpensAndEditedSheetsAskBeforeClosing()
        {
            // The shell splits a path at its spaces; the arguments are joined again.
            string sm = Path.Combine(folder, "my roots.sm");
            // A shipped example sheet, copied under a name with a space; it has three regions.
            File.Copy(LangSelection.ApplicationPath + "examples" + Path.DirectorySeparatorChar + "Roots.sm", sm);
            Start(sm.Split(' '));
            Assert.Equal("my roots.sm", Sheet.Text);
            Assert.Equal(3, Canvas.CanvasControls.Count);
            Click(20, 300);
            Type("1=");
            // Cancel keeps the sheet open and edited, so its title still ends with "*".
            Assert.Equal(1, Modal(Menu("Sheets", "Close sheet").PerformClick, Answer(DialogResult.Cancel)));
            Assert.Equal("my roots.sm*", Sheet.Text);
            // Yes saves to the sheet's own file before it closes.
            Assert.Equal(1, Modal(Menu("File", "Close sheet").PerformClick, Answer(DialogResult.Yes)));
            Assert.Empty(Get<canv[]>(form, "pages"));
            Assert.Contains(">1=<", File.ReadAllText(sm));
            // With no sheet left, Save is disabled.
            Assert.False(Menu("File", "Save").Enabled);
            Button("New sheet").PerformClick();
            Type("2=");
            // Yes with the HTML type only exports: the edited sheet stays open.
            string htm = Path.Combine(folder, "b.htm");
            Assert.Equal(2, Modal(Menu("File", "Close sheet").PerformClick, Answer(DialogResult.Yes), FileName(htm)));
            Assert.True(File.Exists(htm));
            Assert.True(Canvas.Edited);
            Assert.Equal(1, Modal(Menu("File", "Close sheet").PerformClick, Answer(DialogResult.No)));
            Assert.Empty(Get<canv[]>(form, "pages"));
        }

        [Fact]
        public void CutCopyPasteUndoAndRedo()
        {
            Start();
            Type("1+2=");
            // Use waits for evaluation and checks that the command is enabled before clicking, so
            // each step works on a settled sheet.
            Use(Menu("Edit", "Select all"));
            Use(Button("Copy"));
            Click(20, 100);
            Use(Button("Paste"));
            Assert.Equal(2, Canvas.CanvasControls.Count);
            // The pasted copy is placed at the point last clicked.
            Assert.Equal(new Point(20, 100), Region(1).Location);
            Use(Button("Undo"));
            Assert.Single(Canvas.CanvasControls);
            Use(Button("Redo"));
            Assert.Equal(2, Canvas.CanvasControls.Count);
            Use(Menu("Edit", "Select all"));
            Use(Button("Cut"));
            Assert.Empty(Canvas.CanvasControls);
            Use(Menu("Edit", "Undo"));
            Assert.Equal("1+2=", Region(1).Text);
        }

        [Fact]
        public void FontSizeColoursAndAlignActOnTheSelection()
        {
            Start();
            Type("1=");
            Click(100, 60);
            Type("2=");
            Use(Menu("Edit", "Select all"));
            ((ToolStripComboBox)Button("10")).Text = "20";
            Assert.Equal(20, Region(1).FontHeight);
            // A size that no font takes is dropped, and the sheet still draws.
            ((ToolStripComboBox)Button("20")).Text = "0";
            Assert.Equal(20, Region(1).FontHeight);
            Canvas.Refresh();
            ColorDialog colors = Get<ColorDialog>(form, "colorDialog1");
            // The colour is set before the dialog opens; Accept closes it with that colour.
            colors.Color = Color.Red;
            Assert.Equal(1, Modal(Button("Text color").PerformClick, Accept));
            colors.Color = Color.Yellow;
            Assert.Equal(1, Modal(Button("Background color").PerformClick, Accept));
            Assert.Equal(Color.Red.ToArgb(), Region(0).TextColor.ToArgb());
            Assert.Equal(Color.Yellow.ToArgb(), Region(1).BackColor.ToArgb());
            Use(Button("Align vertically"));
            Assert.Equal(Region(0).Location.X, Region(1).Location.X);
            Use(Button("Align horizontally"));
            Assert.Equal(Region(0).Location.Y, Region(1).Location.Y);
        }

        [Fact]
        public void SettingsAndGridAreKeptInSettingsInfAndReadBackAtTheNextStart()
        {
            Start();
            Type(Function.Tg + "(0)=");
            // Switches between the two styles, 0 and 1, so the test changes the setting whatever
            // its value was.
            int style = 1 - LangSelection.Type_ISO;
            Assert.Equal(1, Modal(Menu("Tools", "Settings").PerformClick, dialog =>
            {
                ((SyroDor.Settings)dialog).numericUpDown1.Value = 7;
                ((SyroDor.Settings)dialog).comboBox11.SelectedIndex = style;
                Accept(dialog);
            }));
            Assert.Equal(7, LangSelection.num_ISO);
            Assert.Equal(style, LangSelection.Type_ISO);
            // The sheet is evaluated anew in the new style.
            WaitForAnswers();
            Assert.Equal(Function.Tg + "(0)=", Region(0).Text);
            Assert.Equal("0", Region(0).Answer);
            // The math toolbar inserts the function names of the new style.
            Assert.Equal(Function.Tg + "(", Get<MathToolbar>(form, "mathToolbar1").Bars[3].Buttons[2].Action);
            Menu("View", "Grid").PerformClick();
            Assert.False(Canvas.drawGrid);
            Type("1/3=");
            // One question, for the edited sheet; No exits without saving, and the settings are
            // written on exit.
            Assert.Equal(1, Modal(Menu("File", "Exit").PerformClick, Answer(DialogResult.No)));
            Assert.True(form.IsDisposed);
            Assert.Contains("Num=7", File.ReadAllText(SettingsFile));

            // Set to other values before the second start, so the asserts below can pass only if
            // the values are read back from settings.inf.
            LangSelection.num_ISO = 4;
            LangSelection.FunctionsChooser(style == 1 ? "e" : "w");
            Start();
            Assert.Equal(7, LangSelection.num_ISO);
            Assert.Equal(style, LangSelection.Type_ISO);
            Assert.False(Menu("View", "Grid").Checked);
            Type("1/3=");
            WaitForAnswers();
            // 1/3 now shows seven digits after the separator.
            Assert.Equal("0" + LangSelection.sep + "3333333", Region(0).Answer);
        }

        [Fact]
        public void PageSetupPrintPreviewAndPrintGoToThePrinter()
        {
            Start();
            Type("1+1=");
            WaitForAnswers();
            // CI's printer is a PDF printer of CUPS, which writes each job to $HOME/PDF.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PDF");
            Func<int> printed = () => Directory.Exists(folder) ? Directory.GetFiles(folder, "*.pdf").Length : 0;
            int before = printed();
            Assert.Equal(1, Modal(Menu("File", "Page setup").PerformClick, Answer(DialogResult.Cancel)));
            // Two jobs are expected: one from the preview's print button and one from Print.
            Assert.Equal(1, Modal(Menu("File", "Print preview").PerformClick, dialog => Get<Button>(dialog, "printButton").PerformClick()));
            Assert.Equal(1, Modal(Menu("File", "Print").PerformClick, Accept));
            Stopwatch watch = Stopwatch.StartNew();
            while (printed() < before + 2 && watch.ElapsedMilliseconds < 30000)
                System.Threading.Thread.Sleep(200);
            Assert.Equal(before + 2, printed());
            // The page the print draws: the region and the page number.
            using (Bitmap page = new Bitmap(850, 1100))
            using (Graphics g = Graphics.FromImage(page))
            {
                g.Clear(Color.White);
                // Margins start at (39, 39) on an 850 by 1100 page, so the region at (20, 20)
                // inside them and the page number below 1061 both show ink, and the middle of the
                // page stays blank.
                PrintPageEventArgs e = new PrintPageEventArgs(g, new Rectangle(39, 39, 772, 1022), new Rectangle(0, 0, 850, 1100), new PageSettings());
                Call(form, "pd_BeginPrint", form, new PrintEventArgs());
                Call(form, "pd_PrintPage", form, e);
                Assert.False(e.HasMorePages);
                Func<Rectangle, bool> inked = r => Enumerable.Range(r.Left, r.Width).Any(x => Enumerable.Range(r.Top, r.Height).Any(y => page.GetPixel(x, y).ToArgb() != Color.White.ToArgb()));
                Assert.True(inked(new Rectangle(39 + 20, 39 + 20, 60, 20)));
                Assert.True(inked(new Rectangle(39, 1061, 772, 20)));
                Assert.False(inked(new Rectangle(39, 200, 772, 800)));
                // A region taller than the page prints on one page, cut, and no page follows.
                Call(form, "pd_BeginPrint", form, new PrintEventArgs());
                // Calls at least once, and then again while more pages are asked for, up to ten
                // calls.
                for (int asked = 0; asked == 0 || e.HasMorePages && asked < 10; asked++)
                    Call(form, "pd_PrintPage", form, e = new PrintPageEventArgs(g, new Rectangle(39, 39, 772, 10), new Rectangle(0, 0, 850, 1100), new PageSettings()));
                Assert.False(e.HasMorePages);
            }
        }

        [Fact]
        public void PropertiesAboutDonationAndReferenceBookOpenFromTheirMenus()
        {
            Start();
            Assert.Equal(1, Modal(Menu("File", "Properties").PerformClick, dialog =>
            {
                Get<TextBox[]>(dialog, "boxes")[0].Text = "Loads";
                Accept(dialog);
            }));
            Assert.Equal("Loads", ((CanvasInfo)Canvas.canvasInfo["ENG"]).Title);
            Assert.Equal("Sheet1*", Sheet.Text);
            string about = null;
            // The About label carries the program's version.
            Assert.Equal(1, Modal(Menu("Help", "About").PerformClick, dialog => { about = Get<Label>(dialog, "label1").Text; Accept(dialog); }));
            Assert.Contains(LangSelection.FVersion, about);
            Assert.Equal(1, Modal(Menu("Help", "Donation").PerformClick, dialog => ((Button)dialog.CancelButton).PerformClick()));
            Button("Reference book").PerformClick();
            // The reference book is not modal; it is found among the open forms and closed by
            // hand.
            book reference = Application.OpenForms.OfType<book>().Single();
            Assert.Equal(5, Get<TreeView>(reference, "treeView1").Nodes.Count);
            reference.Close();
        }

        [Fact]
        public void ExampleOpensInANewSheetWithoutItsPath()
        {
            Start();
            // Accepting the dialog opens the example in a second sheet; the second title entry of
            // the canvas is left empty.
            Assert.Equal(1, Modal(Menu("Help", "Examples").PerformClick, Accept));
            Assert.Equal(2, Get<canv[]>(form, "pages").Length);
            Assert.Equal("", Canvas.title[1]);
            Assert.True(Canvas.CanvasControls.Count > 0);
        }

        [Fact]
        public void UpdateIsOfferedAtStartAndOnRequest()
        {
            // Turns the update check at start on for this test only; Dispose restores the saved
            // file.
            File.WriteAllText(SettingsFile, "Language=ENG\nUpdateOnStart=1\n");
            UpdateServer server = new UpdateServer(System.Configuration.ConfigurationManager.AppSettings["UpdateAddress"], "99.0.0.0");
            server.Start();
            try
            {
                string newest = null;
                // Start runs inside Modal, since the update window comes up during start; the wait
                // ends once the answer has read the label.
                Assert.Equal(1, Modal(() => { Start(); PumpUntil(() => newest != null); }, dialog =>
                {
                    newest = dialog.Controls["labelNewest"].Text;
                    ((Button)dialog.CancelButton).PerformClick();
                }));
                Assert.EndsWith("99.0.0.0", newest);
                // Asked again from the menu, the update is taken: the program closes for it.
                server.Version = "99.1.0.0";
                Assert.Equal(1, Modal(Menu("Help", "Check for updates").PerformClick, dialog =>
                {
                    // The newer version is found before Update is clicked; after that the main
                    // window is disposed.
                    dialog.Controls.OfType<Button>().First(b => b.Text == "Check now").PerformClick();
                    PumpUntil(() => dialog.Controls["labelNewest"].Text.EndsWith("99.1.0.0"));
                    dialog.Controls.OfType<Button>().First(b => b.Text == "Update").PerformClick();
                }));
                Assert.True(form.IsDisposed);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}

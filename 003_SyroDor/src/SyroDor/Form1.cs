/*
 * Runs the main window of a worksheet editor, with each sheet an MDI child (canv). The arrays
 * pages and menuPage are kept in step and indexed by currentPage, and menu, toolbar and
 * math-toolbar actions go to the current sheet through Insert and similar forwarders. On load it
 * reads key=value settings from a text file in the application folder, chooses the language and
 * function style, opens a first sheet (loading a command-line file into it) and builds the math
 * toolbar. Each sheet reports its state through canvasControl_statusChanged, which switches
 * commands on and off. Closing asks each sheet about saving and then writes the settings back, and
 * printing splits the current sheet's controls across successive PrintPage calls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using Microsoft.Win32;
using System.IO;
using torronex;
using NuLib;
using TalviMex.Desktop;

namespace SyroDor
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Path given on the command line. Form1_Load opens it once, after the first sheet exists,
        /// and then clears it.
        /// </summary>
        private string loadfile;
        private string settingsFileName;
        /// <summary>
        /// load stays true until Form1_Load has opened its first sheet, and while it is true
        /// CanvasAdd maximizes new sheets. While del is true, canv_Activated and canv_Closing do
        /// nothing.
        /// </summary>
        private bool load, del;
        /// <summary>
        /// typeUpdatesOnStart is the update-check mode: above 0 starts the one-second update timer
        /// at load, and it is forced to 0 on Mac. currentPage indexes pages and menuPage for the
        /// active sheet and becomes -1 when canv_Activated cannot match the sender.
        /// </summary>
        private int typeUpdatesOnStart, currentPage;
        private bool[] edited;
        /// <summary>
        /// Colour choices as list indices for text, selected text, background and selection: 0
        /// means the system colour and 1 to 7 a fixed colour, as ClrHelper maps them. SaveSettings
        /// writes them as TextClr, SelTextClr, BgClr and SelClr.
        /// </summary>
        private int[] clrIndex;
        /// <summary>
        /// The open sheets in menu order. The field is null until the first CanvasAdd, and every
        /// add or removal replaces it with a new array one longer or shorter.
        /// </summary>
        private canv[] pages;
        private Color[] clr;
        /// <summary>
        /// Created only when the OS is not Mac, so the update timer and the update menu item are
        /// used only there.
        /// </summary>
        private CheckUpdate checkUpdateDialog;
        private System.Windows.Forms.Timer updateTimer;

        /// <summary>
        /// These items are built once and then moved in and out of the drop-downs: the placeholders
        /// when there are no sheets or no recent files, and the Clear command.
        /// </summary>
        private ToolStripMenuItem noRecentMenuItem, clearRecentMenuItem, noSheetsMenuItem;
        private ToolStripSeparator recentSeparator;
        /// <summary>
        /// menuPage[i] is the Sheets drop-down entry for pages[i], with text "i+1 title" and "*"
        /// added while the sheet is edited. It is rebuilt whenever pages is rebuilt.
        /// </summary>
        private ToolStripMenuItem[] menuPage;
        /// <summary>
        /// The last answer DeleteHelper settled on. Form1_FormClosing reads it to stop closing
        /// further sheets once one answers Cancel.
        /// </summary>
        private System.Windows.Forms.DialogResult dr;

        /// <summary>
        /// One entry per math-toolbar bar, 1 for expanded and 2 for collapsed. The default has the
        /// last two bars, the Greek letters, collapsed.
        /// </summary>
        private int[] barStates;
        /// <summary>
        /// Recent file paths, most recent first. The menu shows at most ten of them, but
        /// SaveSettings writes them all.
        /// </summary>
        private Collection<RecentPage> recentFiles;

        /// <summary>
        /// Prepares the menu helper items, default colours, toolbar states, the evaluation timer
        /// and the language tables, then joins the command-line arguments into one path. Nothing is
        /// read from disk here apart from what LangSelection.Loading does; the settings file is
        /// read in Form1_Load.
        /// </summary>
        public Form1(string[] args)
        {
            InitializeComponent();
            // PrintInit creates pd and hooks its handlers before any print or page-setup command
            // can run.
            PrintInit();
            Application.EnableVisualStyles();

            noSheetsMenuItem = new ToolStripMenuItem();
            noSheetsMenuItem.Enabled = false;

            noRecentMenuItem = new ToolStripMenuItem();
            noRecentMenuItem.Enabled = false;

            recentSeparator = new ToolStripSeparator();

            clearRecentMenuItem = new ToolStripMenuItem();
            clearRecentMenuItem.Click += new EventHandler(clearRecentMenuItem_Click);

            load = true;
            del = false;
            clr = new Color[] { SystemColors.WindowText, 
							   SystemColors.HighlightText, 
							   SystemColors.Window, 
							   SystemColors.Highlight};
            settingsFileName = "settings.inf";
            clrIndex = new int[] { 0, 0, 0, 0 };
            barStates = new int[] { 1, 1, 1, 1, 1, 1, 2, 2 };
            recentFiles = new Collection<RecentPage>();
            // GenerateSheetName increments this counter before using it, so the first generated
            // name ends in 1.
            currentNumber = 0;

            // Ticks every 150 ms, but only while a sheet is evaluating, to refresh the elapsed
            // time in the status bar. ChangeControlsStatus starts and stops it.
            evalTimer = new System.Windows.Forms.Timer();
            evalTimer.Interval = 150;
            evalTimer.Enabled = false;
            evalTimer.Tick += new EventHandler(evalTimer_Tick);
            LangSelection.Loading();
            // An empty language list is fatal: the message uses the first entry of FatalErrors,
            // and the window is closed.
            if (LangSelection.Languages.GetLength(0) == 0)
            {
                MessageBox.Show(LangSelection.FatalErrors[0], LangSelection.FTitle);
                Close();
            }


            loadfile = "";
            // Arguments are joined with single spaces and nulls are skipped, so a path split by
            // the shell is put back together. For example, "my" and "sheet.sm" become "my
            // sheet.sm"; the trailing space is trimmed.
            if (args.Length > 0)
            {
                string toload = "";
                for (int i = 0; i < args.Length; i++)
                    if (args[i] != null)
                        toload += args[i] + " ";
                try
                {
                    loadfile = toload.TrimEnd(' ');
                }
                catch { };
            }
        }

        /// <summary>
        /// Reads the settings file, applies language, style, colours and window bounds, opens the
        /// first sheet, and builds and localizes the math toolbar. The order matters: CanvasAdd
        /// runs before OpenFile, and CreateMathToolbar runs before LangSel, which indexes the bars.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // Slots: 0 ShowMathbar, 1 AnsType, 2 Fraction, 3 Sysset, 4 to 7 colour indices, 8
            // Corner, 10 Style (-1 means "take the language's default"), 11 WindowState, 12 to 15
            // Top, Left, Width and Height (seeded from the form's current bounds), 16
            // UpdateOnStart.
            int[] settings = { 1, 3, 0, 0, 0, 0, 0, 0, 0, 0, -1, 0, Top, Left, Width, Height, 1 };
            string lang = "eng";
            try
            {
                // File.Open throws when the file is missing, which skips straight to the catch
                // below.
                FileStream f = File.Open(LangSelection.ApplicationPath + settingsFileName, FileMode.Open, FileAccess.Read);
                if (f != null)
                {
                    StreamReader streamreader = new StreamReader(f);
                    // The text is split on '\n' and each line is stripped of '\r' below, so files
                    // with either line ending read the same.
                    string[] textlines = streamreader.ReadToEnd().Split('\n');

                    f.Close();
                    bool wait = false;
                    string[] recent;
                    string[] panel;
                    // Each line is matched by prefix in the order of the chain below, and the
                    // first prefix that matches wins. The header line SaveSettings writes ("//
                    // ...") matches none of them and is skipped.
                    for (int i = 0; i < textlines.Length; i++)
                    {
                        textlines[i] = textlines[i].Replace("\r", "");
                        // For example, "AnsType=2" sets settings[1] to 2. A negative number fails
                        // the ">= 0" test and leaves the default. A value that is not a number
                        // makes Convert.ToInt32 throw, which ends the loop in the catch, so later
                        // lines are not read.
                        if (textlines[i].StartsWith("Num") && Convert.ToInt32(textlines[i].Split('=')[1]) >= 0)
                            LangSelection.num_ISO = Convert.ToInt32(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("AnsType") && Convert.ToInt32(textlines[i].Split('=')[1]) >= 0)
                            settings[1] = Convert.ToInt32(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("Fraction") && Convert.ToInt32(textlines[i].Split('=')[1]) >= 0)
                            settings[2] = Convert.ToInt32(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("Sysset") && Convert.ToInt32(textlines[i].Split('=')[1]) >= 0)
                            settings[3] = Convert.ToInt32(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("Corner") && Convert.ToInt32(textlines[i].Split('=')[1]) >= 0)
                            settings[8] = Convert.ToInt32(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("Integral") && Convert.ToInt32(textlines[i].Split('=')[1]) >= 0)
                            LangSelection.integral_ISO = Convert.ToInt32(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("RootsA"))
                            LangSelection.rootA_ISO = Convert.ToInt32(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("RootsB") && Convert.ToInt32(textlines[i].Split('=')[1]) >= 0)
                            LangSelection.rootB_ISO = Convert.ToInt32(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("FontSize") && Convert.ToInt32(textlines[i].Split('=')[1]) >= 0)
                            LangSelection.fontsize_ISO = Convert.ToInt32(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("ScrollWidth") && !wait && Convert.ToInt32(textlines[i].Split('=')[1]) >= 0)
                            LangSelection.ScrollBarWidth = Convert.ToInt32(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("TextClr") && Convert.ToInt32(textlines[i].Split('=')[1]) >= 0)
                            clrIndex[0] = settings[4] = Convert.ToInt32(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("SelTextClr") && Convert.ToInt32(textlines[i].Split('=')[1]) >= 0)
                            clrIndex[1] = settings[5] = Convert.ToInt32(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("BgClr") && Convert.ToInt32(textlines[i].Split('=')[1]) >= 0)
                            clrIndex[2] = settings[6] = Convert.ToInt32(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("SelClr") && Convert.ToInt32(textlines[i].Split('=')[1]) >= 0)
                            clrIndex[3] = settings[7] = Convert.ToInt32(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("Grid"))
                            сеткаToolStripMenuItem.Checked = Convert.ToBoolean(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("UpdateOnStart"))
                        {
                            // The value may be an integer mode or a boolean: "True" gives 1 and
                            // "False" gives 0.
                            if (Int32.TryParse(textlines[i].Split('=')[1], out typeUpdatesOnStart))
                            {
                                settings[16] = typeUpdatesOnStart;
                            }
                            else
                                settings[16] = Convert.ToInt32(Convert.ToBoolean(textlines[i].Split('=')[1]));
                        }
                        else if (textlines[i].StartsWith("EnhancedGraphics"))
                            LangSelection.smoothGraphics = Convert.ToBoolean(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("AutoReCalc"))
                            LangSelection.autoReCalc = Convert.ToBoolean(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("SessionHost"))
                            LangSelection.SessionHost = textlines[i].Split('=')[1];
                        else if (textlines[i].StartsWith("SessionLogin"))
                            LangSelection.SessionLogin = textlines[i].Split('=')[1];
                        else if (textlines[i].StartsWith("Language"))
                            lang = textlines[i].Split('=')[1];
                        else if (textlines[i].StartsWith("Style") && Convert.ToInt32(textlines[i].Split('=')[1]) >= 0)
                            settings[10] = Convert.ToInt32(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("ShowMathbar"))
                            settings[0] = Convert.ToInt32(Convert.ToBoolean(textlines[i].Split('=')[1]));
                        else if (textlines[i].StartsWith("Recent"))
                        {
                            // Paths are separated by '|' and added in file order, which is the
                            // most-recent-first order SaveSettings wrote.
                            recent = textlines[i].Replace("Recent=", "").Split('|');
                            for (int j = 0; j < recent.Length; j++)
                                recentFiles.Add(new RecentPage(recent[j]));
                        }
                        else if (textlines[i].StartsWith("Panel"))
                        {
                            // "Panel3=2" sets barStates[3] = 2. The index must fall inside the
                            // eight-entry barStates array. 1 means expanded and 2 means collapsed,
                            // as SaveSettings writes them.
                            panel = textlines[i].Replace("Panel", "").Split('=');
                            barStates[Convert.ToInt32(panel[0])] = Convert.ToInt32(panel[1]);
                        }
                        else if (textlines[i].StartsWith("WindowState") && Convert.ToInt32(textlines[i].Split('=')[1]) >= 0)
                            settings[11] = Convert.ToInt32(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("Top") && Convert.ToInt32(textlines[i].Split('=')[1]) >= 0)
                            settings[12] = Convert.ToInt32(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("Left") && Convert.ToInt32(textlines[i].Split('=')[1]) >= 0)
                            settings[13] = Convert.ToInt32(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("Width") && Convert.ToInt32(textlines[i].Split('=')[1]) >= 0)
                            settings[14] = Convert.ToInt32(textlines[i].Split('=')[1]);
                        else if (textlines[i].StartsWith("Height") && Convert.ToInt32(textlines[i].Split('=')[1]) >= 0)
                            settings[15] = Convert.ToInt32(textlines[i].Split('=')[1]);
                    }
                }
                else
                    throw new Exception();
            }
            catch
            {
                // Reached when the settings file is missing, unreadable or malformed. Only the
                // language is changed; the values already parsed into settings are kept.
                lang = System.Globalization.CultureInfo.CurrentCulture.ThreeLetterISOLanguageName;
            }

            // lang is the value from the file or, after any failure, the current culture's
            // three-letter name.
            LangSelection.LanguageChooser(lang);
            // -1 means no Style line was read, so the style comes from the chosen language.
            if (settings[10] == -1)
                settings[10] = LangSelection.Type_ISO;
            // Style 0 loads function set "e" and style 1 set "w". Any other value leaves the
            // function names as they are.
            switch (settings[10])
            {
                case 0:
                    LangSelection.FunctionsChooser("e");
                    break;

                case 1:
                    LangSelection.FunctionsChooser("w");
                    break;
            }

            // The stored integers are cast straight to their enums.
            LangSelection.ansType_ISO = (AnswerType)settings[1];
            LangSelection.fraction_ISO = (FractionType)settings[2];
            LangSelection.sysset_ISO = (SysSettings)settings[3];
            // Each colour slot is resolved through ClrHelper, so index 0 gives the matching system
            // colour. For example, a BgClr of 0 gives SystemColors.Window.
            LangSelection.clr[0] = ClrHelper(settings[4], 0);
            LangSelection.clr[1] = ClrHelper(settings[5], 1);
            LangSelection.clr[2] = ClrHelper(settings[6], 2);
            LangSelection.clr[3] = ClrHelper(settings[7], 3);
            LangSelection.corner_ISO = (CornerType)settings[8];
            // Fills the recent-files drop-down from the list just read, or shows the placeholder
            // when the list is empty.
            RecentRefresh();
            // A blank sheet is always created first, because OpenFile loads into the current
            // sheet. If loading fails, OpenFile closes that sheet again.
            CanvasAdd(null, null);
            if (loadfile != "")
            {
                OpenFile(loadfile);
                loadfile = "";
            }
            // Cleared after the first sheet, so sheets added later are not maximized by CanvasAdd.
            load = false;
            // The current* fields start as the saved bounds, so SaveSettings writes them back even
            // if the window never leaves the maximized state. Form1_Move and Form1_Resize update
            // them only in the Normal state.
            currentTop = settings[12];
            currentLeft = settings[13];
            currentWidth = settings[14];
            currentHeight = settings[15];
            typeUpdatesOnStart = settings[16];
            // The bounds are set before WindowState, so a window restored from maximized or
            // minimized returns to the saved position and size.
            Location = new Point(currentLeft, currentTop);
            Size = new Size(currentWidth, currentHeight);
            WindowState = (FormWindowState)settings[11];

            // On Mac the font-size box and the update item are hidden and update checks are
            // switched off.
            if (LangSelection.OS == LangSelection.OSType.Mac)
            {
                toolStripComboBox1.Visible = false;
                toolStripMenuItem7.Visible = false;
                typeUpdatesOnStart = 0;
                statusStrip1.SizingGrip = false;
            }
            else
                checkUpdateDialog = new CheckUpdate();

            // A one-second timer puts the update check after the window has appeared. Its tick
            // stops the timer, so the check runs once.
            if (typeUpdatesOnStart > 0)
            {
                updateTimer = new System.Windows.Forms.Timer();
                updateTimer.Tick += new EventHandler(updateTimer_Tick);
                updateTimer.Interval = 1000;
                updateTimer.Start();
            }

            // CreateMathToolbar reads barStates, which the Panel lines may have changed, and must
            // come before LangSel, which indexes Bars[0] to Bars[7].
            CreateMathToolbar();
            // The container starts hidden and toolStripButton11 unchecked, so one toggle shows the
            // math toolbar.
            if (settings[0] == 1)
                toolStripButton11_Click(null, null);
            LangSel();
        }

        /// <summary>
        /// Every math button of every bar is handled here, and its Action text is passed to Insert
        /// for the current sheet.
        /// </summary>
        private void Form1_ButtonPushed(object sender, EventArgs e)
        {
            Insert(((TalviMex.Desktop.MathButton)sender).Action);
        }

        /// <summary>
        /// Builds the eight bars of the math toolbar in the order LangSel names them. Each
        /// button's action is the text it inserts; a function's button inserts its name in the
        /// current style and "(".
        /// </summary>
        private void CreateMathToolbar()
        {
            // sep and fun are single characters from LangSelection, placed as keys on the keypad's
            // bottom row.
            string sep = LangSelection.sep.ToString(), fun = LangSelection.fun.ToString();
            string[][] bars = {
                // Arithmetic: a six-column keypad.
                new string[] { "π", "e", "∞", "/", "^", Function.Sqrt + "(",
                    "7", "8", "9", "*", Function.Nthroot + "(", Function.Abs + "(",
                    "4", "5", "6", "-", "!", "i",
                    "1", "2", "3", "+", "±", "(",
                    sep, "0", fun, "=", ":", "—" },
                // Matrices.
                new string[] { Function.Mat + "(", Function.Det + "(", Function.Transpose + "(", Function.Invert + "(", Function.Minor + "(", "†" },
                // Boolean.
                new string[] { "≡", "≠", "|", "¤", "&", "<", ">", "≤", "≥", "~" },
                // Functions.
                new string[] { Function.Sin + "(", Function.Cos + "(", Function.Tg + "(", Function.Ctg + "(", Function.Sec + "(", Function.Cosec + "(",
                    Function.Arcsin + "(", Function.Arccos + "(", Function.Arctg + "(", Function.Arcctg + "(", Function.Arcsec + "(", Function.Arccosec + "(",
                    Function.Sh + "(", Function.Ch + "(", Function.Th + "(", Function.Ln + "(", Function.Lg + "(", Function.Log + "(" },
                // Calculus.
                new string[] { "diff(", "integral(", "sum(", "product(", "solve(", Function.Polyroots + "(" },
                // Programming.
                new string[] { "if(", "for(", "while(", "line(" },
                // Greek letters, lowercase and uppercase.
                Letters('α', 'ω'),
                Letters('Α', 'Ω') };
            // A second call, after the function style changed, builds the bars anew and keeps
            // which of them are collapsed.
            for (int i = 0; i < mathToolbar1.Bars.Count; i++)
                barStates[i] = mathToolbar1.Bars[i].Collapsed ? 2 : 1;
            // Clearing and re-adding all bars means any tooltips and titles must be applied again,
            // which LangSel does after every call.
            mathToolbar1.Bars.Clear();
            for (int i = 0; i < bars.Length; i++)
            {
                TalviMex.Desktop.MathBar bar = new TalviMex.Desktop.MathBar();
                // A row holds six symbols, three short names or two long ones; the buttons of one
                // bar are equally wide, as the bar's wrapping needs.
                bar.Size = new Size(138, bar.Size.Height);
                bar.Collapsed = (barStates[i] == 2);
                // Every button in a bar gets the width chosen by its longest caption: more than
                // five characters gives 69 px (two per 138-px row), four or five gives 46 px
                // (three per row), and up to three gives 20 px (six in 120 px). For example,
                // "integral" (8) makes every calculus button 69 px wide.
                int longest = 0;
                foreach (string action in bars[i])
                    longest = Math.Max(longest, Caption(action).Length);
                foreach (string action in bars[i])
                {
                    TalviMex.Desktop.MathButton button = new TalviMex.Desktop.MathButton(Caption(action), action);
                    button.Size = new Size(longest > 5 ? 69 : longest > 3 ? 46 : 20, 20);
                    bar.AddButton(button);
                }
                // One handler serves every bar. The button passed as sender carries its own action
                // text.
                bar.ButtonPushed += new EventHandler(Form1_ButtonPushed);
                mathToolbar1.AddBar(bar);
            }
        }

        /// <summary>
        /// A button's text: its action without the bracket, the keypad's roots and absolute value
        /// as signs.
        /// </summary>
        private static string Caption(string action)
        {
            // For example, "if(" gives "if" and "sin(" gives "sin". A single character such as "("
            // is kept as it is because only longer actions lose their trailing brackets.
            if (action == Function.Sqrt + "(") return "√";
            if (action == Function.Nthroot + "(") return "ⁿ√";
            if (action == Function.Abs + "(") return "|x|";
            return action.Length > 1 ? action.TrimEnd('(') : action;
        }

        /// <summary>
        /// The letters from first to last, without the final sigma that lies between them.
        /// </summary>
        private static string[] Letters(char first, char last)
        {
            List<string> letters = new List<string>();
            // The loop steps through code points. U+03A2 is an unassigned point between uppercase
            // Rho and Sigma, and skipping it and ς leaves 24 letters in each Greek bar.
            for (char c = first; c <= last; c++)
                if (c != 'ς' && c != '\u03a2')
                    letters.Add(c.ToString());
            return letters.ToArray();
        }

        /// <summary>
        /// Sets every visible text from the language tables, with each number a fixed position in
        /// LanguageForm or ToolTip. The tooltip assignments below follow the button order in
        /// CreateMathToolbar, so changing a bar's contents means changing these indices too.
        /// Finally each open sheet is asked to relocalize itself.
        /// </summary>
        private void LangSel()
        {
            Text = LangSelection.FTitle;
            noSheetsMenuItem.Text = LangSelection.LanguageForm[72];
            noRecentMenuItem.Text = LangSelection.LanguageForm[192];
            clearRecentMenuItem.Text = LangSelection.LanguageForm[193];
            recentPagesQueue.Text = LangSelection.LanguageForm[194];
            toolStripButton1.Text = LangSelection.LanguageForm[30];
            toolStripButton2.Text = LangSelection.LanguageForm[10];
            toolStripButton3.Text = LangSelection.LanguageForm[11];
            toolStripButton4.Text = LangSelection.LanguageForm[16];
            toolStripButton5.Text = LangSelection.LanguageForm[17];
            toolStripButton6.Text = LangSelection.LanguageForm[18];
            toolStripButton7.Text = LangSelection.LanguageForm[14];
            toolStripButton8.Text = LangSelection.LanguageForm[15];
            toolStripButton9.Text = LangSelection.LanguageForm[62];
            toolStripButton10.Text = LangSelection.LanguageForm[60];
            toolStripButton125.Text = LangSelection.LanguageForm[88];
            toolStripButton94.Text = LangSelection.LanguageForm[141];
            файлToolStripMenuItem.Text = LangSelection.LanguageForm[9];
            новыйЛистToolStripMenuItem.Text = LangSelection.LanguageForm[30];
            открытьЛистToolStripMenuItem.Text = LangSelection.LanguageForm[10] + "...";
            удалитьЛистToolStripMenuItem.Text = LangSelection.LanguageForm[31];
            сохранитьToolStripMenuItem.Text = LangSelection.LanguageForm[11];
            сохранитьКакToolStripMenuItem.Text = LangSelection.LanguageForm[12] + "...";
            выходToolStripMenuItem.Text = LangSelection.LanguageForm[39];
            видToolStripMenuItem.Text = LangSelection.LanguageForm[78];
            сеткаToolStripMenuItem.Text = LangSelection.LanguageForm[156];
            сервисToolStripMenuItem.Text = LangSelection.LanguageForm[168];
            листыToolStripMenuItem.Text = LangSelection.LanguageForm[29];
            создатьЛистToolStripMenuItem.Text = LangSelection.LanguageForm[30];
            удалитьЛистToolStripMenuItem1.Text = LangSelection.LanguageForm[31];
            помощьToolStripMenuItem.Text = LangSelection.LanguageForm[38];
            спрToolStripMenuItem.Text = LangSelection.LanguageForm[141] + "...";
            оПрограммеToolStripMenuItem.Text = LangSelection.LanguageForm[37] + "...";
            toolStripMenuItem7.Text = LangSelection.LanguageForm[167] + "...";
            настройкиToolStripMenuItem.Text = LangSelection.LanguageForm[32] + "...";
            toolStripButton11.Text = LangSelection.LanguageForm[191];
            donationToolStripMenuItem.Text = LangSelection.LanguageForm[103] + "...";
            printToolStripMenuItem.Text = LangSelection.LanguageForm[199] + "...";
            pageSetupToolStripMenuItem.Text = LangSelection.LanguageForm[200] + "...";
            printToolStripMenuItem1.Text = LangSelection.LanguageForm[201] + "...";
            toolStripButton12.Text = LangSelection.LanguageForm[201];
            toolStripButton13.Text = LangSelection.LanguageForm[107];
            toolStripButton14.Text = LangSelection.LanguageForm[20];
            propertiesToolStripMenuItem.Text = LangSelection.LanguageForm[220] + "...";
            examplesToolStripMenuItem.Text = LangSelection.LanguageForm[219] + "...";
            toolStripButton15.Text = LangSelection.LanguageForm[221];
            toolStripButton16.Text = LangSelection.LanguageForm[222];

            // Bar titles follow the bar order in CreateMathToolbar. The two Greek-letter titles
            // add the letter range built from code points, α-ω and Α-Ω.
            mathToolbar1.Bars[0].Text = LangSelection.LanguageForm[22];
            mathToolbar1.Bars[1].Text = LangSelection.LanguageForm[24];
            mathToolbar1.Bars[2].Text = LangSelection.LanguageForm[124];
            mathToolbar1.Bars[3].Text = LangSelection.LanguageForm[25];
            mathToolbar1.Bars[4].Text = LangSelection.LanguageForm[151];
            mathToolbar1.Bars[5].Text = LangSelection.LanguageForm[146];
            mathToolbar1.Bars[6].Text = LangSelection.LanguageForm[23] + " (" + ((char)0x03b1) + "-" + ((char)0x03c9) + ")";
            mathToolbar1.Bars[7].Text = LangSelection.LanguageForm[23] + " (" + ((char)0x0391) + "-" + ((char)0x03a9) + ")";

            // The keypad's buttons are numbered row by row across its six columns: 0 to 5 is the
            // first row (π to the square root), 6 to 11 the second, and so on to 24 to 29.
            mathToolbar1.Bars[0].Buttons[0].ToolTipText = LangSelection.ToolTip[41];
            mathToolbar1.Bars[0].Buttons[1].ToolTipText = LangSelection.ToolTip[42];
            mathToolbar1.Bars[0].Buttons[2].ToolTipText = LangSelection.ToolTip[43];
            mathToolbar1.Bars[0].Buttons[3].ToolTipText = LangSelection.ToolTip[29];
            mathToolbar1.Bars[0].Buttons[4].ToolTipText = LangSelection.ToolTip[44];
            mathToolbar1.Bars[0].Buttons[5].ToolTipText = LangSelection.ToolTip[45];

            mathToolbar1.Bars[0].Buttons[6].ToolTipText = LangSelection.ToolTip[7];
            mathToolbar1.Bars[0].Buttons[7].ToolTipText = LangSelection.ToolTip[8];
            mathToolbar1.Bars[0].Buttons[8].ToolTipText = LangSelection.ToolTip[9];

            mathToolbar1.Bars[0].Buttons[9].ToolTipText = LangSelection.ToolTip[31];
            mathToolbar1.Bars[0].Buttons[10].ToolTipText = LangSelection.ToolTip[46];
            mathToolbar1.Bars[0].Buttons[11].ToolTipText = LangSelection.ToolTip[47];

            mathToolbar1.Bars[0].Buttons[12].ToolTipText = LangSelection.ToolTip[4];
            mathToolbar1.Bars[0].Buttons[13].ToolTipText = LangSelection.ToolTip[5];
            mathToolbar1.Bars[0].Buttons[14].ToolTipText = LangSelection.ToolTip[6];

            mathToolbar1.Bars[0].Buttons[15].ToolTipText = LangSelection.ToolTip[32];
            mathToolbar1.Bars[0].Buttons[16].ToolTipText = LangSelection.ToolTip[48];
            mathToolbar1.Bars[0].Buttons[17].ToolTipText = LangSelection.ToolTip[49];

            mathToolbar1.Bars[0].Buttons[18].ToolTipText = LangSelection.ToolTip[1];
            mathToolbar1.Bars[0].Buttons[19].ToolTipText = LangSelection.ToolTip[2];
            mathToolbar1.Bars[0].Buttons[20].ToolTipText = LangSelection.ToolTip[3];

            mathToolbar1.Bars[0].Buttons[21].ToolTipText = LangSelection.ToolTip[33];
            mathToolbar1.Bars[0].Buttons[22].ToolTipText = LangSelection.ToolTip[50];
            mathToolbar1.Bars[0].Buttons[23].ToolTipText = LangSelection.ToolTip[40];
            mathToolbar1.Bars[0].Buttons[24].ToolTipText = LangSelection.ToolTip[51];
            mathToolbar1.Bars[0].Buttons[25].ToolTipText = LangSelection.ToolTip[0];
            mathToolbar1.Bars[0].Buttons[26].ToolTipText = LangSelection.ToolTip[52];

            mathToolbar1.Bars[0].Buttons[27].ToolTipText = LangSelection.ToolTip[35];
            mathToolbar1.Bars[0].Buttons[28].ToolTipText = LangSelection.ToolTip[36];
            mathToolbar1.Bars[0].Buttons[29].ToolTipText = LangSelection.ToolTip[37];

            mathToolbar1.Bars[1].Buttons[0].ToolTipText = LangSelection.ToolTip[96];
            mathToolbar1.Bars[1].Buttons[1].ToolTipText = LangSelection.ToolTip[100];
            mathToolbar1.Bars[1].Buttons[2].ToolTipText = LangSelection.ToolTip[101];
            mathToolbar1.Bars[1].Buttons[3].ToolTipText = LangSelection.ToolTip[102];
            mathToolbar1.Bars[1].Buttons[4].ToolTipText = LangSelection.ToolTip[103];
            mathToolbar1.Bars[1].Buttons[5].ToolTipText = LangSelection.ToolTip[34];

            mathToolbar1.Bars[2].Buttons[0].ToolTipText = LangSelection.ToolTip[53];
            mathToolbar1.Bars[2].Buttons[1].ToolTipText = LangSelection.ToolTip[54];
            mathToolbar1.Bars[2].Buttons[2].ToolTipText = LangSelection.ToolTip[55];
            mathToolbar1.Bars[2].Buttons[3].ToolTipText = LangSelection.ToolTip[56];
            mathToolbar1.Bars[2].Buttons[4].ToolTipText = LangSelection.ToolTip[57];
            mathToolbar1.Bars[2].Buttons[5].ToolTipText = LangSelection.ToolTip[58];
            mathToolbar1.Bars[2].Buttons[6].ToolTipText = LangSelection.ToolTip[59];
            mathToolbar1.Bars[2].Buttons[7].ToolTipText = LangSelection.ToolTip[60];
            mathToolbar1.Bars[2].Buttons[8].ToolTipText = LangSelection.ToolTip[61];
            mathToolbar1.Bars[2].Buttons[9].ToolTipText = LangSelection.ToolTip[62];

            mathToolbar1.Bars[3].Buttons[0].ToolTipText = LangSelection.ToolTip[63];
            mathToolbar1.Bars[3].Buttons[1].ToolTipText = LangSelection.ToolTip[86];
            mathToolbar1.Bars[3].Buttons[2].ToolTipText = LangSelection.ToolTip[64];
            mathToolbar1.Bars[3].Buttons[3].ToolTipText = LangSelection.ToolTip[68];
            mathToolbar1.Bars[3].Buttons[4].ToolTipText = LangSelection.ToolTip[89];
            mathToolbar1.Bars[3].Buttons[5].ToolTipText = LangSelection.ToolTip[92];
            mathToolbar1.Bars[3].Buttons[6].ToolTipText = LangSelection.ToolTip[72];
            mathToolbar1.Bars[3].Buttons[7].ToolTipText = LangSelection.ToolTip[87];
            mathToolbar1.Bars[3].Buttons[8].ToolTipText = LangSelection.ToolTip[73];
            mathToolbar1.Bars[3].Buttons[9].ToolTipText = LangSelection.ToolTip[77];
            mathToolbar1.Bars[3].Buttons[10].ToolTipText = LangSelection.ToolTip[90];
            mathToolbar1.Bars[3].Buttons[11].ToolTipText = LangSelection.ToolTip[93];
            // These three buttons of the functions bar have their tooltips cleared rather than
            // taken from the table.
            mathToolbar1.Bars[3].Buttons[12].ToolTipText = null;
            mathToolbar1.Bars[3].Buttons[13].ToolTipText = null;
            mathToolbar1.Bars[3].Buttons[14].ToolTipText = null;
            mathToolbar1.Bars[3].Buttons[15].ToolTipText = LangSelection.ToolTip[88];
            mathToolbar1.Bars[3].Buttons[16].ToolTipText = LangSelection.ToolTip[108];
            mathToolbar1.Bars[3].Buttons[17].ToolTipText = LangSelection.ToolTip[112];

            mathToolbar1.Bars[4].Buttons[0].ToolTipText = LangSelection.ToolTip[109];
            mathToolbar1.Bars[4].Buttons[1].ToolTipText = LangSelection.ToolTip[111];
            mathToolbar1.Bars[4].Buttons[2].ToolTipText = LangSelection.ToolTip[110];
            mathToolbar1.Bars[4].Buttons[3].ToolTipText = LangSelection.ToolTip[113];
            mathToolbar1.Bars[4].Buttons[4].ToolTipText = LangSelection.ToolTip[114];
            mathToolbar1.Bars[4].Buttons[5].ToolTipText = LangSelection.ToolTip[115];

            mathToolbar1.Bars[5].Buttons[0].ToolTipText = LangSelection.ToolTip[116];
            mathToolbar1.Bars[5].Buttons[1].ToolTipText = LangSelection.ToolTip[118];
            mathToolbar1.Bars[5].Buttons[2].ToolTipText = LangSelection.ToolTip[117];
            mathToolbar1.Bars[5].Buttons[3].ToolTipText = LangSelection.ToolTip[119];
            // pages is null only before the first sheet has been created.
            if (pages != null)
                for (int i = 0; i < pages.Length; i++)
                    pages[i].LangSel();
        }

        /// <summary>
        /// Reloads only the function names for the current style, with 0 and 1 selecting the two
        /// sets, and the math toolbar that inserts them. Any other style leaves the set unchanged.
        /// </summary>
        public void OnlyLangSel()
        {
            switch (LangSelection.Type_ISO)
            {
                case 0:
                    LangSelection.FunctionsChooser("e");
                    break;

                case 1:
                    LangSelection.FunctionsChooser("w");
                    break;
            }
            // Rebuilding the toolbar puts the new function names into the button actions. LangSel
            // then titles the new bars and buttons, and Invalidate repaints them.
            CreateMathToolbar();
            LangSel();
            mathToolbar1.Invalidate();
        }

        /// <summary>
        /// Stops first so the check runs only once. ShowCheckUpdatesDialog is subscribed to the
        /// dialog's update event, so the dialog appears only when the check raises it.
        /// </summary>
        private void updateTimer_Tick(object sender, EventArgs e)
        {
            updateTimer.Stop();
            checkUpdateDialog.SelectedIndex = typeUpdatesOnStart;
            checkUpdateDialog.update += new EventHandler(ShowCheckUpdatesDialog);
            checkUpdateDialog.CheckForUpdates();
        }

        /** Этот метод возвращает цвет по номеру цвета и типу цвета текста. */
        private Color ClrHelper(int value, int type)
        {
            switch (value)
            {
                case 0:
                    switch (type)
                    {
                        case 0:
                            return SystemColors.WindowText;
                        case 1:
                            return SystemColors.HighlightText;
                        case 2:
                            return SystemColors.Window;
                        case 3:
                            return SystemColors.Highlight;
                    }
                    break;

                case 1:
                    return Color.Black;
                case 2:
                    return Color.White;
                case 3:
                    return Color.Red;
                case 4:
                    return Color.Green;
                case 5:
                    return Color.Blue;
                case 6:
                    return Color.Yellow;
                case 7:
                    return Color.Gray;
            }
            return Color.Black;
        }




        int currentNumber;
        /// <summary>
        /// The last bounds seen in the Normal window state, kept by Form1_Move and Form1_Resize and
        /// written by SaveSettings.
        /// </summary>
        int currentTop, currentLeft, currentHeight, currentWidth;
        System.Windows.Forms.Timer evalTimer;
        /// <summary>
        /// Counts up from currentNumber until LanguageForm[73] plus the number matches no title in
        /// column 0 of nameList. For example, with currentNumber at 1 and a sheet already titled
        /// with the number 2, it tries 2, finds it taken, and returns 3, leaving the counter at 3.
        /// The counter never goes back, so closing a sheet does not free its number.
        /// </summary>
        private string GenerateSheetName(string[,] nameList)
        {
            string result = "";
            bool free = true;
            while (true)
            {
                free = true;
                currentNumber++;
                result = LangSelection.LanguageForm[73] + Convert.ToString(currentNumber);
                for (int i = 0; i < nameList.GetLength(0); i++)
                    if (nameList[i, 0] == result)
                    {
                        free = false;
                        break;
                    }
                if (free)
                {
                    break;
                }
            }
            return result;
        }




        /// <summary>
        /// Grows pages, edited and menuPage by one, rebuilds every Sheets entry, then creates a new
        /// canv at the end, makes it current and shows it as an MDI child. It works when pages is
        /// still null. Every open path calls it first because OpenFile loads into the current
        /// sheet.
        /// </summary>
        private void CanvasAdd(object sender, EventArgs e)
        {
            canv[] oldPages;
            bool[] oldEdited;
            string[,] names;
            if (pages == null) 
            {
                oldPages = new canv[] { };
                oldEdited = new bool[] { };
                names = new string[0, 2];
            }
            else
            {
                oldPages = new canv[pages.Length];
                oldEdited = new bool[pages.Length];
                names = new string[pages.Length, 2];
            }

            // The old entries are removed from the Sheets drop-down, and fresh ones are added
            // below in the same order, so the numbers run 1 to n with the new sheet last.
            for (int i = 0; i < oldPages.Length; i++)
            {
                oldEdited[i] = edited[i];
                names[i, 0] = pages[i].canvasControl1.title[0];
                names[i, 1] = pages[i].canvasControl1.title[1];
                oldPages[i] = pages[i];
                листыToolStripMenuItem.DropDownItems.Remove(menuPage[i]);
            }

            edited = new bool[oldPages.Length + 1];
            pages = new canv[oldPages.Length + 1];
            menuPage = new ToolStripMenuItem[oldPages.Length + 1];
            for (int i = 0; i < oldPages.Length; i++)
            {
                pages[i] = oldPages[i];
                edited[i] = oldEdited[i];
                pages[i].canvasControl1.title[0] = names[i, 0];
                pages[i].canvasControl1.title[1] = names[i, 1];
                menuPage[i] = new ToolStripMenuItem();
                menuPage[i].Text = Convert.ToString(i + 1) + " " + pages[i].canvasControl1.title[0] + 
                    ((pages[i].canvasControl1.Edited) ? "*" : "");
                menuPage[i].Click += new EventHandler(menuPage_Click);
                листыToolStripMenuItem.DropDownItems.Add(menuPage[i]);
            }

            // names holds only the existing titles, so the new name cannot clash with an open
            // sheet.
            string newName = GenerateSheetName(names);

            // Добавляем новый лист
            menuPage[oldPages.Length] = new ToolStripMenuItem();
            menuPage[oldPages.Length].Text = Convert.ToString(oldPages.Length + 1) + " " + newName;
            menuPage[oldPages.Length].Click += new EventHandler(menuPage_Click);
            menuPage[oldPages.Length].Checked = true;
            // The new sheet is last and current. Only its entry is checked because the other
            // entries were just created unchecked.
            currentPage = oldPages.Length;
            листыToolStripMenuItem.DropDownItems.Add(menuPage[currentPage]);
            edited[currentPage] = false;
            pages[currentPage] = new canv();
            pages[currentPage].canvasControl1.title[0] = newName;
            pages[currentPage].canvasControl1.title[1] = "";

            // The handlers are attached before Show, so the sheet's first status report and
            // activation reach the form.
            pages[currentPage].canvasControl1.onPageStatusChanged += new SMathDecision.OnPageStatusChanged(canvasControl_statusChanged);
            pages[currentPage].Location = new Point(0, 0);
            pages[currentPage].Text = pages[currentPage].canvasControl1.title[0];
            pages[currentPage].KeyPreview = true;
            pages[currentPage].MdiParent = this;
            // Closing the sheet window, by any route, goes through canv_Closing, which asks about
            // saving and removes the sheet from the arrays.
            pages[currentPage].Closing += new System.ComponentModel.CancelEventHandler(canv_Closing);
            pages[currentPage].Activated += new EventHandler(canv_Activated);

            if (load)
                pages[currentPage].WindowState = FormWindowState.Maximized;

            pages[currentPage].Show();
            

            // UpdateSheetCommands turns the sheet-dependent commands on now that at least one
            // sheet exists.
            UpdateSheetCommands();

        }

        /// <summary>
        /// Turns one sheet's status into enable flags. Most editing flags also need pageStatus
        /// Normal, so during Evaluation or LoadSave only copying and the plain selection flags can
        /// stay on. For example, a whole-page selection while evaluating gives copy true but cut
        /// and delete false.
        /// </summary>
        private void canvasControl_statusChanged(SMathDecision.CanvasControl sender, SMathDecision.CanvasStatus status)
        {
            bool cut = false, copy = false, paste = false, delete = false;
            bool undo = false, redo = false, edit = false, needVar = false;
            bool needSel = false, needNoSel = false, eval = false, inDate = false, selLang = false, ctrlsSel = false;

            switch (status.pageSelection)
            {
                // With a Block selection, cut, copy and delete stay off here; needNoSel below
                // reports that state to the sheet instead.
                case SMathDecision.CanvasSelectionStatus.Block: cut = copy = delete = false; break;
                case SMathDecision.CanvasSelectionStatus.Page: 
                    cut = (status.pageStatus == SMathDecision.CanvasEditStatus.Normal);
                    copy = true; 
                    delete = (status.pageStatus == SMathDecision.CanvasEditStatus.Normal); break;
                case SMathDecision.CanvasSelectionStatus.None:
                    // With no page selection, cut and delete need a selected control and an idle
                    // page, while copy needs only the selected control.
                    cut = (status.inCtrlSelection != SMathDecision.CtrlInSelection.None)
                        && (status.pageStatus == SMathDecision.CanvasEditStatus.Normal);
                    copy = (status.inCtrlSelection != SMathDecision.CtrlInSelection.None);
                    delete = (status.inCtrlSelection != SMathDecision.CtrlInSelection.None)
                        && (status.pageStatus == SMathDecision.CanvasEditStatus.Normal); break;
            }

            // Paste needs a Full clipboard and an idle page. Any other clipboard state leaves it
            // off.
            switch (status.clipboardStatus)
            {
                case SMathDecision.ClipboardStatus.Cleared: paste = false; break;
                case SMathDecision.ClipboardStatus.Full: paste = (status.pageStatus == SMathDecision.CanvasEditStatus.Normal); break;
            }

            switch (status.unReDoStatus)
            {
                case SMathDecision.UnReDoStatus.Both:
                    undo = (status.pageStatus == SMathDecision.CanvasEditStatus.Normal);
                    redo = (status.pageStatus == SMathDecision.CanvasEditStatus.Normal);
                    break;
                case SMathDecision.UnReDoStatus.Empty:
                    undo = false;
                    redo = false;
                    break;
                case SMathDecision.UnReDoStatus.No_Redo:
                    undo = false;
                    redo = (status.pageStatus == SMathDecision.CanvasEditStatus.Normal);
                    break;
                case SMathDecision.UnReDoStatus.No_Undo:
                    undo = (status.pageStatus == SMathDecision.CanvasEditStatus.Normal);
                    redo = false;
                    break;
            }
            // edit is true only in Normal and eval only in Evaluation. eval drives the stop and
            // recalculate buttons and the elapsed-time timer.
            switch (status.pageStatus)
            {
                case SMathDecision.CanvasEditStatus.Normal: edit = true; eval = false; break;
                case SMathDecision.CanvasEditStatus.Evaluation: edit = false; eval = true; break;
                case SMathDecision.CanvasEditStatus.LoadSave: edit = false; eval = false; break;
            }
            // inDate is true while the sheet is unedited. When it is false, an asterisk is added
            // to the window title and the menu entry.
            inDate = !status.edited;


            // needVar means several controls are selected, needSel means more than one is
            // selected, ctrlsSel means a whole-page selection on an idle page, and selLang means
            // the cursor is in a Math control with no page selection.
            needVar = ((status.pageStatus == SMathDecision.CanvasEditStatus.Normal) && (status.inCtrlSelection == SMathDecision.CtrlInSelection.MultiSelected));
            needSel = (status.pageStatus == SMathDecision.CanvasEditStatus.Normal) && (status.inCtrlSelection != SMathDecision.CtrlInSelection.None && status.inCtrlSelection != SMathDecision.CtrlInSelection.OnlyOne);
            ctrlsSel = (status.pageStatus == SMathDecision.CanvasEditStatus.Normal) && (status.pageSelection == SMathDecision.CanvasSelectionStatus.Page);
            selLang = (status.pageSelection == SMathDecision.CanvasSelectionStatus.None && status.controlType == SMathDecision.ControlType.Math);
            needNoSel = ((status.pageStatus == SMathDecision.CanvasEditStatus.Normal) && (status.pageSelection == SMathDecision.CanvasSelectionStatus.Block));

            // ChangeControlsStatus checks InvokeRequired, so this handler may be raised on any
            // thread, including during threaded recalculation.
            ChangeControlsStatus(cut, copy, paste, delete, undo, redo, edit, needVar, needSel, needNoSel, eval, inDate, status.ctrlsEvaluationState, selLang, ctrlsSel);
        }

        /// <summary>
        /// Same signature as ChangeControlsStatus, so Invoke can call it back on the UI thread.
        /// </summary>
        private delegate void DoChangeControlsStatus(bool cut, bool copy, bool paste, bool delete, bool undo, bool redo, bool edit, bool needVar, bool needSel, bool needNoSel, bool eval, bool inDate, SMathDecision.CtrlsEvalutionState evalState, bool selLang, bool ctrlsSel);

        private void ChangeControlsStatus(bool cut, bool copy, bool paste, bool delete, bool undo, bool redo, bool edit, bool needVar, bool needSel, bool needNoSel, bool eval, bool inDate,
            SMathDecision.CtrlsEvalutionState evalState, bool selLang, bool ctrlsSel)
        {
            // Off the UI thread, the call is repeated synchronously through Invoke with the same
            // arguments, and only that repeated call touches the controls.
            if (this.InvokeRequired)
            {
                Invoke(new DoChangeControlsStatus(ChangeControlsStatus), cut, copy, paste, delete, undo, redo, edit, needVar, needSel, needNoSel, eval, inDate, evalState, selLang, ctrlsSel);
            }
            else
            {
                toolStripButton4.Enabled = cut;
                toolStripButton5.Enabled = copy;
                toolStripButton6.Enabled = paste;
                toolStripButton7.Enabled = undo;
                toolStripButton8.Enabled = redo;
                toolStripButton125.Enabled = edit;
                toolStripButton9.Enabled = edit;
                toolStripButton10.Enabled = edit;
                toolStripComboBox1.Enabled = edit;
                // The timer reacts only to a change of state, with toolStripButton13's Enabled
                // holding the previous eval value. When evaluation starts the timer starts. When
                // it ends, the timer stops and ticks once more so the status bar shows the final
                // elapsed time.
                if (toolStripButton13.Enabled != eval)
                {
                    if (!eval)
                    {
                        evalTimer.Stop();
                        evalTimer_Tick(null, null);
                    }
                    else
                    {
                        evalTimer.Start();
                    }
                }
                toolStripButton13.Enabled = eval;
                toolStripButton14.Enabled = !eval;

                toolStripButton15.Enabled = ctrlsSel;
                toolStripButton16.Enabled = ctrlsSel;

                // For example, an edited sheet titled "calc.sm" at index 1 shows as "calc.sm*" and
                // its menu entry as "2 calc.sm*".
                pages[currentPage].Text = pages[currentPage].canvasControl1.title[0] + (!inDate ? "*" : "");
                menuPage[currentPage].Text = Convert.ToString(currentPage + 1) + " " + pages[currentPage].Text;

                // The same flags go to the sheet so its own menus match the main toolbar.
                pages[currentPage].ChangeControlsStatus(cut, copy, paste, delete, undo, redo, edit, needVar, needSel, needNoSel, eval, evalState, selLang);
            }
        }

        /// <summary>
        /// Returns when no valid current sheet exists; after removals currentPage can be -1. Zero
        /// hours and minutes are left out, and the seconds carry their fraction. For example, 1
        /// minute 3.5 seconds gives the LanguageForm[183] label, ": 1 ", the minutes word, then
        /// "3.5 " and the seconds word.
        /// </summary>
        private void evalTimer_Tick(object sender, EventArgs e)
        {
            if (pages == null || currentPage == -1 || currentPage >= pages.Length) return;
            TimeSpan elapsed = DateTime.Now - pages[currentPage].canvasControl1.evalStart;

            toolStripStatusLabel1.Text = LangSelection.LanguageForm[183] + ": " +
                  (elapsed.Hours == 0 ? "" : elapsed.Hours + " " + LangSelection.LanguageForm[184] + " ") +
                  (elapsed.Minutes == 0 ? "" : elapsed.Minutes + " " + LangSelection.LanguageForm[185] + " ") +
                  Convert.ToString(elapsed.Seconds + elapsed.Milliseconds / 1000d) + " " + LangSelection.LanguageForm[186];
        }


        /// <summary>
        /// Finds the clicked entry by reference, checks only that entry, makes its sheet current
        /// and brings it to the front.
        /// </summary>
        private void menuPage_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            for (int i = 0; i < menuPage.Length; i++)
                if (menuPage[i] == item)
                {
                    menuPage[i].Checked = true;
                    currentPage = i;
                    pages[currentPage].BringToFront();
                }
                else
                    menuPage[i].Checked = false;
            UpdateSheetCommands();
        }

        /// <summary>
        /// Typed symbols and commands such as "CUT", "UNDO" or "ALIGNV" all go through this one
        /// path to the sheet. Without a sheet it does nothing.
        /// </summary>
        public void Insert(string value)
        {
            if (pages != null && pages.Length > 0 && currentPage < pages.Length)
                pages[currentPage].Insert(value);
        }
        private void menuItem1_Click(object sender, EventArgs e)
        {
            // Closing the main window raises Form1_FormClosing, which asks about each sheet and
            // saves settings.
            Close();
        }

        /// <summary>
        /// Rebuilds the drop-down from recentFiles: the disabled placeholder when the list is
        /// empty, otherwise up to ten entries followed by the shared separator and Clear item.
        /// Clearing first detaches those shared items so they can be added again.
        /// </summary>
        private void RecentRefresh()
        {
            recentPagesQueue.DropDownItems.Clear();
            if (recentFiles.Count == 0)
            {
                recentPagesQueue.DropDownItems.Add(noRecentMenuItem);
            }
            else
            {
                for (int i = 0; i < Math.Min(recentFiles.Count, 10); i++)
                {
                    RecentToolStripItem item = new RecentToolStripItem(recentFiles[i].FullName);
                    item.Click += new EventHandler(recentItem_Click);
                    item.ToolTipText = recentFiles[i].FullName;
                    recentPagesQueue.DropDownItems.Add(item);
                }
                recentPagesQueue.DropDownItems.Add(recentSeparator);
                recentPagesQueue.DropDownItems.Add(clearRecentMenuItem);
            }
        }
        /// <summary>
        /// Moves an existing path to the front and returns false, or adds a new path at the front
        /// and returns true. Paths are compared as exact strings, so a path that differs only in
        /// case counts as new.
        /// </summary>
        private bool RecentAdd(string fileName)
        {
            if (recentPagesQueue.DropDownItems.Contains(noRecentMenuItem))
                recentPagesQueue.DropDownItems.Clear();
            for (int i = 0; i < recentFiles.Count; i++)
                if (recentFiles[i].FullName == fileName)
                {
                    recentFiles.MakeFirst(i);
                    RecentRefresh();
                    return false;
                }
            // Add's return value goes to MakeFirst, which takes a list index as in the loop above,
            // so the new path ends up first.
            recentFiles.MakeFirst(recentFiles.Add(new RecentPage(fileName)));
            RecentRefresh();
            return true;
        }
        /// <summary>
        /// Removes only the first matching entry and rebuilds the menu. An unknown path changes
        /// nothing.
        /// </summary>
        private void RecentRemove(string fileName)
        {
            for (int i = 0; i < recentFiles.Count; i++)
                if (recentFiles[i].FullName == fileName)
                {
                    recentFiles.RemoveAt(i);
                    RecentRefresh();
                    break;
                }
        }


        private void recentItem_Click(object sender, EventArgs e)
        {
            if (sender == null || !(sender is RecentToolStripItem))
                return;
            string page = ((RecentToolStripItem)sender).RecentPage.FullName;
            // The check comes before CanvasAdd, so a missing file does not leave an empty sheet
            // behind. The missing path is dropped from the list instead.
            if (File.Exists(page))
            {
                CanvasAdd(null, null);
                OpenFile(page);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(SSException.GetErrorText(Error.FileNotFind));
                RecentRemove(((RecentToolStripItem)sender).RecentPage.FullName);
            }
        }

        /// <summary>
        /// Empties the list; the next SaveSettings then writes no Recent line.
        /// </summary>
        private void clearRecentMenuItem_Click(object sender, EventArgs e)
        {
            recentFiles.Clear();
            RecentRefresh();
        }


        // Хелперы для меню и кнопки
        private void UpdateSheetCommands()
        {
            if (pages.Length == 0)
            {
                листыToolStripMenuItem.DropDownItems.Add(noSheetsMenuItem);

                
                toolStripButton3.Enabled = false;
                
                toolStripButton12.Enabled = false;
                удалитьЛистToolStripMenuItem.Enabled = false;
                
                удалитьЛистToolStripMenuItem1.Enabled = false;
                сохранитьToolStripMenuItem.Enabled = false;
                сохранитьКакToolStripMenuItem.Enabled = false;
                
                printToolStripMenuItem.Enabled = false;
                printToolStripMenuItem1.Enabled = false;
                сеткаToolStripMenuItem.Enabled = false;
                
                propertiesToolStripMenuItem.Enabled = false;

                toolStripButton15.Enabled = false;
                toolStripButton16.Enabled = false;

                toolStripButton4.Enabled = false;
                
                toolStripButton5.Enabled = false;
                toolStripButton6.Enabled = false;
                toolStripButton7.Enabled = false;
                
                toolStripButton8.Enabled = false;
                toolStripButton9.Enabled = false;
                toolStripButton10.Enabled = false;
                
                toolStripButton125.Enabled = false;
                toolStripComboBox1.Enabled = false;

                toolStripButton14.Enabled = false;
            }
            else
            {
                листыToolStripMenuItem.DropDownItems.Remove(noSheetsMenuItem);

                
                toolStripButton3.Enabled = true;
                toolStripButton12.Enabled = true;
                удалитьЛистToolStripMenuItem.Enabled = true;
                
                удалитьЛистToolStripMenuItem1.Enabled = true;
                сохранитьToolStripMenuItem.Enabled = true;
                сохранитьКакToolStripMenuItem.Enabled = true;
                printToolStripMenuItem.Enabled = true;
                printToolStripMenuItem1.Enabled = true;
                сеткаToolStripMenuItem.Enabled = true;
                propertiesToolStripMenuItem.Enabled = true;
            }
        }

        /// <summary>
        /// Loads into the current sheet, which the caller has just created. A name ending in
        /// ".xmcd", in any case, goes to OpenXMCD and anything else to OpenXML. On success title[0]
        /// takes the last path part and title[1] the full path that Save reuses; for example,
        /// "w\calc.sm" gives "calc.sm". On failure the sheet is closed through CanvasDelete and
        /// canv_Closing.
        /// </summary>
        private void OpenFile(string fileName)
        {
            bool opened = false;
            if (fileName.ToLower().EndsWith(".xmcd"))//Если файл в формате xmcd
            {
                opened = pages[currentPage].canvasControl1.OpenXMCD(fileName);
            }
            else
            {
                opened = pages[currentPage].canvasControl1.OpenXML(fileName, true);
            }

            if (opened)
            {
                RecentAdd(fileName);
                string[] name = fileName.Split(System.IO.Path.DirectorySeparatorChar);
                pages[currentPage].canvasControl1.title[0] = name[name.Length - 1];
                pages[currentPage].canvasControl1.title[1] = fileName;
                menuPage[currentPage].Text = Convert.ToString(currentPage + 1) + " " + pages[currentPage].canvasControl1.title[0];
                pages[currentPage].Text = pages[currentPage].canvasControl1.title[0];
            }
            else
                CanvasDelete(null, null);
        }

        private void ShowOpenFileDialog(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // The first filter lists both formats; the last one lets any file through, which
            // OpenFile then reads as XML.
            dialog.Filter = "All supported (*.sm;*xmcd)|*.sm;*xmcd|SMath Studio files (*.sm)|*.sm|Mathcad files (*.xmcd)|*.xmcd|All files|*.*";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                string page = dialog.FileName;
                // Errors during creation or loading are swallowed, so the cursor is always reset
                // afterwards.
                try
                {
                    CanvasAdd(null, null);
                    OpenFile(page);
                }
                catch { }
                Cursor.Current = Cursors.Default;
            }
        }
        /// <summary>
        /// Picks the writer by extension, ignoring case. Any other extension leaves saved false, so
        /// nothing is written and the titles stay as they are. After a successful write the titles
        /// follow the new path. The result is true only when the sheet no longer reports Edited.
        /// </summary>
        private bool SaveFile(string fileName)
        {
            bool saved = false;
            if (fileName.ToLower().EndsWith(".sm"))//Если файл в формате XML
            {
                saved = pages[currentPage].canvasControl1.SaveToXML(fileName, true);
            }
            else if (fileName.ToLower().EndsWith(".xmcd"))//Если файл в формате xmcd
            {
                saved = pages[currentPage].canvasControl1.SaveToXMCD(fileName);
            }

            if (saved == true)
            {
                string[] name = fileName.Split(System.IO.Path.DirectorySeparatorChar);
                pages[currentPage].canvasControl1.title[0] = name[name.Length - 1];
                pages[currentPage].canvasControl1.title[1] = fileName;
                menuPage[currentPage].Text = Convert.ToString(currentPage + 1) + " " + 
                    pages[currentPage].canvasControl1.title[0] + 
                    ((pages[currentPage].canvasControl1.Edited)? "*" : "");
                pages[currentPage].Text = pages[currentPage].canvasControl1.title[0] + 
                    ((pages[currentPage].canvasControl1.Edited)? "*": "");
                return !pages[currentPage].canvasControl1.Edited;
            }
            return false;
        }
        private void Save(object sender, EventArgs e)
        {
            // Ignored when no valid current sheet exists.
            if (pages != null && pages.Length > 0 && currentPage < pages.Length)
            {
                Save();
            }
        }
        public void SaveAs(object sender, EventArgs e)
        {
            try
            {
                // Errors from the dialog or the save are swallowed here.
                ShowSaveFileDialog();
            }
            catch { }
        }
        /// <summary>
        /// title[1] is the path of the last open or save. An existing file is saved in place; a new
        /// sheet, an example with its path cleared or a deleted file goes to the Save As dialog.
        /// Returns whether the sheet ended unedited, which DeleteHelper relies on.
        /// </summary>
        private bool Save()
        {
            if (File.Exists(pages[currentPage].canvasControl1.title[1]))
                return SaveFile(pages[currentPage].canvasControl1.title[1]);
            return ShowSaveFileDialog();
        }
        /// <summary>
        /// The suggested name drops the title's last extension, so "calc.sm" is offered as "calc".
        /// ".htm" is an HTML export: it is not added to the recent files, and like a save it returns
        /// true only when the sheet is left unedited.
        /// </summary>
        public bool ShowSaveFileDialog()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "SMath Studio files (*.sm)|*.sm|Mathcad files (*.xmcd)|*.xmcd|HTML files (*.htm)|*.htm";
            int dot = pages[currentPage].canvasControl1.title[0].LastIndexOf('.');
            if (dot == -1)
                dialog.FileName = pages[currentPage].canvasControl1.title[0];
            else
                dialog.FileName = pages[currentPage].canvasControl1.title[0].Substring(0, dot);

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                bool saved = false;
                // Only ".sm" and ".xmcd" saves are added to the recent files, and only on success.
                // Any other extension returns false without writing.
                if (dialog.FileName.ToLower().EndsWith(".sm") || dialog.FileName.ToLower().EndsWith(".xmcd"))
                {
                    saved = SaveFile(dialog.FileName);
                    if (saved)
                        RecentAdd(dialog.FileName);
                }
                else if (dialog.FileName.ToLower().EndsWith(".htm"))
                {
                    pages[currentPage].canvasControl1.ExportHTML(dialog.FileName);
                    saved = !pages[currentPage].canvasControl1.Edited;
                }
                return saved;
            }
            else return false;
        }
        private void ShowAboutDialog(object sender, EventArgs e)
        {
            About dialog = new About();
            dialog.ShowDialog();
        }

        /// <summary>
        /// Makes the activated sheet current, checks only its menu entry and applies the grid
        /// toggle to it. The loop runs over menuPage, which has the same length as pages. When no
        /// sheet matches, currentPage stays -1 and every entry is unchecked.
        /// </summary>
        private void canv_Activated(object sender, EventArgs e)
        {
            if (!del)
            {
                currentPage = -1;
                for (int i = 0; i < menuPage.Length; i++)
                {
                    if (sender as canv == pages[i]) currentPage = i;
                    if (currentPage != -1) pages[currentPage].canvasControl1.drawGrid = сеткаToolStripMenuItem.Checked;
                    menuPage[i].Checked = (i == currentPage);
                }
            }
        }

        /// <summary>
        /// Remembers language and style to detect changes. On OK it copies every dialog value into
        /// LangSelection and clrIndex, reloads function names if either changed, and recalculates
        /// every sheet. The dialog is disposed whichever button closed it.
        /// </summary>
        private void ShowSettingsDialog(object sender, EventArgs e)
        {
            int language = LangSelection.lang_ISO;
            int type = LangSelection.Type_ISO;
            Settings dialog = new Settings();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                LangSelection.num_ISO = (int)dialog.numericUpDown1.Value;
                LangSelection.fontsize_ISO = (int)dialog.numericUpDown3.Value;
                LangSelection.ansType_ISO = (AnswerType)dialog.comboBox1.SelectedIndex;
                LangSelection.fraction_ISO = (FractionType)dialog.comboBox2.SelectedIndex;
                LangSelection.sysset_ISO = (SysSettings)dialog.comboBox3.SelectedIndex;
                LangSelection.corner_ISO = (CornerType)dialog.comboBox4.SelectedIndex;
                LangSelection.Type_ISO = dialog.comboBox11.SelectedIndex;
                LangSelection.integral_ISO = (int)dialog.numericUpDown2.Value;
                LangSelection.rootA_ISO = (int)dialog.numericUpDown4.Value;
                LangSelection.rootB_ISO = (int)dialog.numericUpDown5.Value;
                LangSelection.clr[0] = ClrHelper(dialog.comboBox5.SelectedIndex, 0);
                LangSelection.clr[1] = ClrHelper(dialog.comboBox6.SelectedIndex, 1);
                LangSelection.clr[2] = ClrHelper(dialog.comboBox7.SelectedIndex, 2);
                LangSelection.clr[3] = ClrHelper(dialog.comboBox8.SelectedIndex, 3);
                // The indices are stored as well as the colours because SaveSettings writes
                // indices, which Form1_Load turns back into colours.
                clrIndex[0] = dialog.comboBox5.SelectedIndex;
                clrIndex[1] = dialog.comboBox6.SelectedIndex;
                clrIndex[2] = dialog.comboBox7.SelectedIndex;
                clrIndex[3] = dialog.comboBox8.SelectedIndex;

                // The function names change before the sheets are evaluated in them.
                if (language != torronex.LangSelection.lang_ISO || type != torronex.LangSelection.Type_ISO)
                    OnlyLangSel();
                if (pages != null)
                    for (int i = 0; i < pages.Length; i++)
                    {
                        // Every control from index 0 to the last is recalculated, on its own
                        // thread per the method name.
                        pages[i].canvasControl1.ReCalcInThread(0, pages[i].canvasControl1.CanvasControls.Count - 1);
                        // Text regions are switched to the new language only when the language
                        // changed.
                        if (language != torronex.LangSelection.lang_ISO) pages[i].canvasControl1.SetCurrentTextLang();
                    }
                if (language != torronex.LangSelection.lang_ISO)
                    LangSel();
            }
            dialog.Dispose();
        }

        /// <summary>
        /// inc is passed to the sheet unchanged: toolStripButton9 passes 0 and toolStripButton10
        /// passes 2.
        /// </summary>
        public void SetColor(Color color, int inc)
        {
            if (pages != null && pages.Length > 0 && currentPage < pages.Length)
                pages[currentPage].SetColor(color, inc);
        }




        /// <summary>
        /// Toggles the grid and redraws only the current sheet. Other sheets pick up the new value
        /// in canv_Activated.
        /// </summary>
        private void menuItem33_Click(object sender, EventArgs e)
        {
            сеткаToolStripMenuItem.Checked = !сеткаToolStripMenuItem.Checked;
            if (pages != null && pages.Length > 0 && currentPage < pages.Length)
            {
                pages[currentPage].canvasControl1.drawGrid = сеткаToolStripMenuItem.Checked;
                pages[currentPage].canvasControl1.Invalidate(false);
            }
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            CanvasAdd(null, null);
        }

        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            ShowOpenFileDialog(null, null);
        }

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            Save(null, null);
        }

        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            Insert("CUT");
        }

        private void toolStripButton5_Click(object sender, EventArgs e)
        {
            Insert("COPY");
        }

        private void toolStripButton6_Click(object sender, EventArgs e)
        {
            Insert("PASTE");
        }

        private void toolStripButton7_Click(object sender, EventArgs e)
        {
            Insert("UNDO");
        }

        private void toolStripButton8_Click(object sender, EventArgs e)
        {
            Insert("REDO");
        }

        /// <summary>
        /// Returning false without calling the base means the form handles no dialog keys itself:
        /// Tab, arrow, Enter and Escape are not used for focus moves or accept and cancel buttons
        /// here.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            return false;
        }

        /// <summary>
        /// Likewise, mnemonic characters are not processed at the form level.
        /// </summary>
        protected override bool ProcessDialogChar(char charCode)
        {
            return false;
        }

        private void toolStripButton9_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
                SetColor(colorDialog1.Color, 0);
        }

        private void toolStripButton10_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
                SetColor(colorDialog1.Color, 2);
        }

        /// <summary>
        /// Both SelectedIndexChanged and TextChanged are wired here. Text that is not a number, or
        /// that is outside the Int16 range, throws and is ignored. Typing "12" applies 1 and then
        /// 12.
        /// </summary>
        private void toolStripComboBox1_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (pages != null && pages.Length > 0 && currentPage < pages.Length)
                    pages[currentPage].SetSize(Convert.ToInt16(toolStripComboBox1.Text));
            }
            catch { }
        }

        /// <summary>
        /// Shows or hides the math-toolbar container and mirrors the result in Checked, which
        /// SaveSettings writes as ShowMathbar.
        /// </summary>
        private void toolStripButton11_Click(object sender, EventArgs e)
        {
            if (toolStripButton11.Checked)
            {
                toolStripContainer1.Hide();
                toolStripButton11.Checked = false;
            }
            else
            {
                toolStripContainer1.Show();
                toolStripButton11.Checked = true;
            }
        }

        /// <summary>
        /// Asks about the sheet that is closing, and cancels the close when DeleteHelper returns
        /// false, that is, when the user cancels or the save fails. When the main window closes,
        /// a sheet after one that cancelled is not asked about.
        /// </summary>
        private void canv_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!del && !e.Cancel)
            {
                // The closing sheet is made current so DeleteHelper asks about and removes that
                // sheet, not whichever one was active.
                currentPage = Array.IndexOf(pages, sender);
                if (!DeleteHelper())
                    e.Cancel = true;
            }
        }

        /// <summary>
        /// Closes the sheets open at the start one by one (each close shortens pages), each able to
        /// ask about saving. The first Cancel stops the loop, and settings are saved either way.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (pages.Length < 1)
                e.Cancel = false;
            else
            {
                // The array is captured first because each successful close replaces pages with a
                // shorter array.
                canv[] open = pages;
                for (int i = 0; i < open.Length; i++)
                {
                    // dr holds the answer of the previous sheet's DeleteHelper call.
                    if (dr == System.Windows.Forms.DialogResult.Cancel) break;
                    open[i].Close();
                }
            }
            // A sheet answered No before another cancelled is closed all the same.
            foreach (Form sheet in MdiChildren)
                if (Array.IndexOf(pages, sheet) < 0)
                    sheet.Dispose();
            // Runs whatever the sheets answered, so settings are saved even when a sheet
            // cancelled.
            SaveSettings();
        }


        /// <summary>
        /// Overwrites the settings file with one key=value line per setting, in the format
        /// Form1_Load reads. Booleans are written as "True" or "False" and read back by
        /// Convert.ToBoolean. Any failure is ignored, leaving whatever was written.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                FileStream f = File.Open(LangSelection.ApplicationPath + settingsFileName, FileMode.Create, FileAccess.Write);
                if (f != null)
                {
                    StreamWriter streamwriter = new StreamWriter(f);
                    streamwriter.WriteLine("// " + LangSelection.FTitle + " " + LangSelection.FVersion);
                    streamwriter.WriteLine("Num=" + LangSelection.num_ISO.ToString());
                    streamwriter.WriteLine("AnsType=" + ((int)LangSelection.ansType_ISO).ToString());
                    streamwriter.WriteLine("Fraction=" + ((int)LangSelection.fraction_ISO).ToString());
                    streamwriter.WriteLine("Sysset=" + ((int)LangSelection.sysset_ISO).ToString());
                    streamwriter.WriteLine("Corner=" + ((int)LangSelection.corner_ISO).ToString());
                    streamwriter.WriteLine("Integral=" + LangSelection.integral_ISO.ToString());
                    streamwriter.WriteLine("RootsA=" + LangSelection.rootA_ISO.ToString());
                    streamwriter.WriteLine("RootsB=" + LangSelection.rootB_ISO.ToString());
                    streamwriter.WriteLine("FontSize=" + LangSelection.fontsize_ISO.ToString());
                    streamwriter.WriteLine("ScrollWidth=" + LangSelection.ScrollBarWidth.ToString());
                    streamwriter.WriteLine("TextClr=" + clrIndex[0]);
                    streamwriter.WriteLine("SelTextClr=" + clrIndex[1]);
                    streamwriter.WriteLine("BgClr=" + clrIndex[2]);
                    streamwriter.WriteLine("SelClr=" + clrIndex[3]);
                    streamwriter.WriteLine("Grid=" + сеткаToolStripMenuItem.Checked.ToString());
                    streamwriter.WriteLine("UpdateOnStart=" + typeUpdatesOnStart.ToString());
                    // The language is written by its three-letter name, the same form Form1_Load
                    // passes to LanguageChooser.
                    streamwriter.WriteLine("Language=" + LangSelection.CurLang3Letter);
                    streamwriter.WriteLine("Style=" + LangSelection.Type_ISO.ToString());
                    streamwriter.WriteLine("ShowMathbar=" + toolStripButton11.Checked.ToString());
                    streamwriter.WriteLine("EnhancedGraphics=" + LangSelection.smoothGraphics.ToString());
                    streamwriter.WriteLine("AutoReCalc=" + LangSelection.autoReCalc.ToString());
                    streamwriter.WriteLine("SessionHost=" + LangSelection.SessionHost);
                    streamwriter.WriteLine("SessionLogin=" + LangSelection.SessionLogin);

                    // Written only when there are recent files: paths joined with '|' and the
                    // trailing '|' trimmed, matching how Form1_Load splits them.
                    string recent;
                    if (recentFiles != null)
                        if (recentFiles.Count > 0)
                        {
                            recent = "Recent=";
                            for (int i = 0; i < recentFiles.Count; i++)
                                recent += recentFiles[i].FullName + "|";
                            streamwriter.WriteLine(recent.TrimEnd('|'));
                        }

                    // One PanelN line per bar, 1 for expanded and 2 for collapsed, which
                    // Form1_Load reads back into barStates.
                    if (mathToolbar1 != null && mathToolbar1.Bars != null)
                        for (int i = 0; i < mathToolbar1.Bars.Count; i++)
                            streamwriter.WriteLine("Panel" + i.ToString() + "=" + ((!mathToolbar1.Bars[i].Collapsed) ? "1" : "2"));

                    // A maximized window saves the maximized state together with the last Normal
                    // bounds from the current* fields.
                    streamwriter.WriteLine("WindowState=" + ((int)this.WindowState).ToString());
                    streamwriter.WriteLine("Top=" + currentTop);
                    streamwriter.WriteLine("Left=" + currentLeft);
                    streamwriter.WriteLine("Width=" + currentWidth);
                    streamwriter.WriteLine("Height=" + currentHeight);
                    // The writer is flushed before the stream is closed so buffered lines reach
                    // the file.
                    streamwriter.Flush();
                    f.Close();
                }
            }
            catch { }
        }
        /// <summary>
        /// Handles removal of pages[currentPage]. An edited sheet gets a Yes/No/Cancel question,
        /// and an unedited one counts as No. Yes saves first, and a cancelled or failed save
        /// becomes Cancel. On No the sheet leaves pages and menuPage, the entries are renumbered
        /// and the first remaining sheet becomes current. Returns true when the sheet was removed.
        /// It does not close the window; canv_Closing lets that close go ahead.
        /// </summary>
        private bool DeleteHelper()
        {
            // Cancel is also the result when there are no sheets, so the method returns false.
            dr = System.Windows.Forms.DialogResult.Cancel;
            if (pages != null && pages.Length > 0)
            {
                if (pages[currentPage].canvasControl1.Edited)
                    dr = System.Windows.Forms.MessageBox.Show(LangSelection.LanguageForm[0] + pages[currentPage].canvasControl1.title[0] + "?", LangSelection.FTitle, System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                else
                    dr = System.Windows.Forms.DialogResult.No;
                if (dr == System.Windows.Forms.DialogResult.Yes)
                {//Сохранить и удалить
                    if (Save())
                        dr = System.Windows.Forms.DialogResult.No;
                    else
                        dr = System.Windows.Forms.DialogResult.Cancel;
                }
                if (dr == System.Windows.Forms.DialogResult.No)
                { //Не сохраняя удалить
                    canv[] oldPages = new canv[pages.Length];
                    for (int i = 0; i < oldPages.Length; i++)
                    {
                        oldPages[i] = pages[i];
                        листыToolStripMenuItem.DropDownItems.Remove(menuPage[i]);
                    }

                    // For example, three sheets with currentPage 1 leave the old sheets 0 and 2,
                    // shown as entries "1 ..." and "2 ...".
                    pages = new canv[oldPages.Length - 1];
                    menuPage = new ToolStripMenuItem[oldPages.Length - 1];
                    int kept = 0;
                    for (int i = 0; i < oldPages.Length; i++)
                    {
                        if (i != currentPage)
                        {
                            pages[kept] = oldPages[i];
                            menuPage[kept] = new ToolStripMenuItem();
                            menuPage[kept].Text = Convert.ToString(kept + 1) + " " + pages[kept].canvasControl1.title[0] + 
                                ((pages[kept].canvasControl1.Edited) ? "*" : "");
                            menuPage[kept].Click += new EventHandler(menuPage_Click);
                            листыToolStripMenuItem.DropDownItems.Add(menuPage[kept]);
                            kept++;
                        }
                    }
                    // The first remaining sheet becomes current, whichever sheet was removed.
                    currentPage = 0;
                    if (kept > 0)
                    {
                        menuPage[currentPage].Checked = true;
                        pages[currentPage].BringToFront();
                    }
                    // After the last sheet is removed this shows the placeholder and disables the
                    // sheet commands.
                    UpdateSheetCommands();
                }
            }
            return dr != System.Windows.Forms.DialogResult.Cancel; // Или удалил, или засейвил и удалил
        }

        /// <summary>
        /// Only asks the window to close; removal and any save question happen in canv_Closing,
        /// which can cancel the close.
        /// </summary>
        private void CanvasDelete(object sender, EventArgs e)
        {
            if (pages != null && pages.Length > 0 && currentPage < pages.Length)
                pages[currentPage].Close();
        }

        private void ShowMathBookDialog(object sender, EventArgs e)
        {
            // Shown modeless, so the main window stays usable.
            book dialog = new book();
            dialog.Show();

        }

        private void ShowInsertFunctionDialog(object sender, EventArgs e)
        {
            Functions dialog = new Functions();
            // On OK the chosen function text is inserted into the current sheet.
            if (dialog.ShowDialog() == DialogResult.OK)
                Insert(dialog.GetFunction);
        }
        /// <summary>
        /// Used by the menu item and by the update event. The dialog opens with the current mode,
        /// and the mode the user leaves selected is kept and later saved. An OK result closes the
        /// main window.
        /// </summary>
        private void ShowCheckUpdatesDialog(object sender, EventArgs e)
        {
            checkUpdateDialog.SelectedIndex = typeUpdatesOnStart;
            System.Windows.Forms.DialogResult dr = checkUpdateDialog.ShowDialog();
            typeUpdatesOnStart = checkUpdateDialog.SelectedIndex;
            if (dr == DialogResult.OK)
                Close();
        }

        private void ShowDonationDialog(object sender, EventArgs e)
        {
            Donation l = new Donation();
            l.ShowDialog();
        }


        private void Form1_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops are accepted; any other data shows the no-drop effect.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.All;
            else
                e.Effect = DragDropEffects.None;
        }

        private void Form1_DragDrop(object sender, DragEventArgs e)
        {
            // Each dropped file gets its own new sheet, and a file that fails to load has its
            // sheet closed again by OpenFile.
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
            for (int i = 0; i < files.Length; i++)
            {
                CanvasAdd(null, null);
                OpenFile(files[i]);
            }
        }

        private void Form1_Resize(object sender, EventArgs e)
        {
            // Only the Normal size is recorded, so maximizing or minimizing does not overwrite the
            // restore size that is saved.
            if (this.WindowState == FormWindowState.Normal)
            {
                currentHeight = this.Height;
                currentWidth = this.Width;
            }
        }

        private void Form1_Move(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Normal)
            {
                currentTop = this.Top;
                currentLeft = this.Left;
            }
        }

        /// <summary>
        /// One PrintDocument serves page setup, preview and printing, so margins and printer chosen
        /// in page setup apply to both.
        /// </summary>
        PrintDocument pd;
        private void PrintInit()
        {
            pd = new PrintDocument();
            pd.PrintPage += new PrintPageEventHandler(pd_PrintPage);
            pd.BeginPrint += new PrintEventHandler(pd_BeginPrint);
            // Margins are in hundredths of an inch, so 39 is about 0.39 inch on each side.
            pd.DefaultPageSettings.Margins = new Margins(39, 39, 39, 39);
        }

        /// <summary>
        /// Resets the control cursor printIndex and the page counter before every print or preview
        /// pass.
        /// </summary>
        private void pd_BeginPrint(object sender, PrintEventArgs e)
        {
            printIndex = 0;
            pageCount = 0;
        }

        private void pageSetupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PageSetupDialog dialog = new PageSetupDialog();
            dialog.AllowPrinter = true;
            dialog.EnableMetric = true;
            dialog.Document = pd;
            dialog.ShowDialog();
        }

        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (pages != null && pages.Length > 0 && currentPage < pages.Length)
            {
                // A new preview window each time, kept in the field so pd_PrintPage can raise its
                // page-number maximum.
                printPreviewDialog1 = new PrintPreview();
                printPreviewDialog1.Size = new Size(640, 480);
                printPreviewDialog1.Document = pd;
                printPreviewDialog1.ShowDialog();
            }
        }
        /// <summary>
        /// printIndex is the index of the next control to print and persists across PrintPage
        /// calls. pageCount is the number of pages printed so far.
        /// </summary>
        int printIndex, pageCount;
        PrintPreview printPreviewDialog1;
        /// <summary>
        /// Prints controls from printIndex until the next one would not fit, then asks for another
        /// page. Smooth graphics is turned off during printing and always restored in finally.
        /// </summary>
        private void pd_PrintPage(object sender, PrintPageEventArgs e)
        {
            bool wasSmooth = LangSelection.smoothGraphics;
            LangSelection.smoothGraphics = false;
            try
            {
                // Once every control is printed, the next page is cancelled. An empty sheet
                // therefore prints nothing.
                if (printIndex >= pages[currentPage].canvasControl1.CanvasControls.Count)
                {
                    e.Cancel = true;
                    return;
                }

                e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                // position is the control's Y minus the part already printed, pageCount times
                // MarginBounds.Height. For example, with height 1000 a control at Y 980 and 50
                // high does not fit on page 0. On page 1 its position is -20, shift becomes 20,
                // and it and every later control on that page move down 20.
                int index = printIndex, shift = 0, first = printIndex;
                while (index < pages[currentPage].canvasControl1.CanvasControls.Count)
                {
                    SMathDecision.CommonControl ctrl = pages[currentPage].canvasControl1.CanvasControls[index];
                    int position = pages[currentPage].canvasControl1.CanvasControls[index].Location.Y - pageCount * e.MarginBounds.Height;
                    if (position < 0 && shift == 0)
                        shift = -position;
                    // A region taller than the page is printed alone on the page where it starts,
                    // cut at the bottom; any other region that does not fit starts the next page.
                    if ((position + ctrl.Size.Height + shift) >= e.MarginBounds.Height &&
                        !(index == first && ctrl.Size.Height >= e.MarginBounds.Height && position < e.MarginBounds.Height))
                    {
                        e.HasMorePages = true;
                        break;
                    }
                    // Focus is cleared during painting so focus marks are not printed, then
                    // restored.
                    bool focused = ctrl.Focused;
                    if (focused)
                    {
                        ctrl.Focused = false;
                    }
                    // The control paints at its X plus the left margin and its shifted position
                    // plus the top margin. The clip rectangle is the full page size.
                    ctrl.OnPaint(new PaintEventArgs(e.Graphics, new Rectangle(ctrl.Location.X + e.MarginBounds.Left,
                        position + e.MarginBounds.Top + shift, e.PageBounds.Width, e.PageBounds.Height)));

                    // The border is drawn one pixel up and left of the control's origin and 7
                    // pixels smaller than its size.
                    if (ctrl.Border)
                        e.Graphics.DrawRectangle(Pens.Black, ctrl.Location.X + e.MarginBounds.Left - 1,
                            position + e.MarginBounds.Top + shift - 1, ctrl.Size.Width - 7,
                            ctrl.Size.Height - 7);

                    if (focused)
                    {
                        ctrl.Focused = true;
                    }
                    // printIndex keeps its value between PrintPage calls, so the next page starts
                    // at the first control not yet printed.
                    index++;
                    printIndex++;
                }

                pageCount++;
                // The page number is drawn as "-n-", centred in the margin width just below the
                // bottom margin. For example, a left margin of 100, a width of 800 and a text width
                // of 20 give x = 490.
                string pageNumberString = "-" + pageCount.ToString() + "-";
                Font printFont = new Font(this.Font, FontStyle.Regular);

                int lenPageNumber = (int)e.Graphics.MeasureString(pageNumberString, printFont).Width;
                e.Graphics.DrawString(pageNumberString, printFont, Brushes.DarkGray, e.MarginBounds.Left + (e.MarginBounds.Width - lenPageNumber) / 2, e.MarginBounds.Bottom + 3);
                printFont.Dispose();

                // The preview's page spinner grows as each page is rendered.
                if (printPreviewDialog1 != null)
                {
                    printPreviewDialog1.pageNumber.Maximum = pageCount;
                }
            }
            catch
            {
                // Any error ends printing quietly, since HasMorePages stays false. The finally
                // block still restores smooth graphics.
                return;
            }
            finally
            {
                LangSelection.smoothGraphics = wasSmooth;
            }
        }

        private void printToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (pages != null && pages.Length > 0 && currentPage < pages.Length)
            {
                PrintDialog dialog = new PrintDialog();
                dialog.PrinterSettings = pd.PrinterSettings;
                dialog.Document = pd;
                dialog.UseEXDialog = true;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // The margins from pd are copied into the chosen printer settings before those
                    // settings replace pd's own.
                    dialog.PrinterSettings.DefaultPageSettings.Margins = pd.DefaultPageSettings.Margins;
                    pd.PrinterSettings = dialog.PrinterSettings;
                    // A preview shown before leaves its own controller on the document.
                    pd.PrintController = new StandardPrintController();
                    pd.Print();
                }
            }
        }

        private void toolStripButton13_Click(object sender, EventArgs e)
        {
            // Forwards to the current sheet's interrupt handler. The button is enabled only while
            // evaluating.
            if (pages != null && pages.Length > 0 && currentPage < pages.Length)
                pages[currentPage].interruptToolStripMenuItem_Click(null, null);
        }

        private void toolStripButton14_Click(object sender, EventArgs e)
        {
            // Forwards to the current sheet's menuItem12_Click handler. The button is enabled only
            // while not evaluating.
            if (pages != null && pages.Length > 0 && currentPage < pages.Length)
                pages[currentPage].menuItem12_Click(null, null);
        }

        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FileProperties dialog = new FileProperties();
            // The dialog works directly on the current sheet's canvas control.
            dialog.currentFile = pages[currentPage].canvasControl1;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
            }
        }

        private void examplesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Examples dialog = new Examples();
            if (dialog.ShowDialog() == DialogResult.OK && dialog.FileToOpen != string.Empty)
            {
                CanvasAdd(null, null);
                // The sheet is held in a local variable before OpenFile. Clearing its title[1]
                // makes a later Save ask for a new name instead of writing over the example file.
                canv example = pages[currentPage];
                OpenFile(dialog.FileToOpen);
                example.canvasControl1.title[1] = "";
            }
        }

        private void toolStripButton15_Click(object sender, EventArgs e)
        {
            // Inserted as a command on the current sheet. The button is enabled only when ctrlsSel
            // is true.
            Insert("ALIGNV");
        }

        private void toolStripButton16_Click(object sender, EventArgs e)
        {
            Insert("ALIGNH");
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer container when there is one, then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menus, main toolbar, status bar and math-toolbar container.
        /// toolStripComboBox1 routes both its events to one handler. The math-toolbar container
        /// starts hidden and сеткаToolStripMenuItem starts checked. The form is an MDI container
        /// and accepts drops, and its Load, Move, Resize, drag and FormClosing events go to the
        /// handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.menuItem13 = new System.Windows.Forms.MenuItem();
            this.menuItem17 = new System.Windows.Forms.MenuItem();
            this.menuItem37 = new System.Windows.Forms.MenuItem();
            this.menuItem38 = new System.Windows.Forms.MenuItem();
            this.menuItem39 = new System.Windows.Forms.MenuItem();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripComboBox1 = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.файлToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.pageSetupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
            this.recentPagesQueue = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.видToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.сеткаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.сервисToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.листыToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.помощьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.оПрограммеToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton12 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton4 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton5 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton6 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton7 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton8 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton9 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton10 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton15 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton16 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton125 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton94 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton14 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton13 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton11 = new System.Windows.Forms.ToolStripButton();
            this.новыйЛистToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.открытьЛистToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.удалитьЛистToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.сохранитьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.сохранитьКакToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.выходToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.настройкиToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.создатьЛистToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.удалитьЛистToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.спрToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.examplesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.donationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButton123 = new System.Windows.Forms.ToolStripButton();
            this.mathToolbar1 = new MathToolbar();
            this.toolStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuItem13
            // 
            this.menuItem13.Index = -1;
            this.menuItem13.Text = "";
            // 
            // menuItem17
            // 
            this.menuItem17.Index = -1;
            this.menuItem17.Text = "";
            // 
            // menuItem37
            // 
            this.menuItem37.Index = -1;
            this.menuItem37.Text = "";
            // 
            // menuItem38
            // 
            this.menuItem38.Index = -1;
            this.menuItem38.Text = "";
            // 
            // menuItem39
            // 
            this.menuItem39.Index = -1;
            this.menuItem39.Text = "";
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1,
            this.toolStripButton2,
            this.toolStripButton3,
            this.toolStripButton12,
            this.toolStripSeparator1,
            this.toolStripButton4,
            this.toolStripButton5,
            this.toolStripButton6,
            this.toolStripSeparator2,
            this.toolStripButton7,
            this.toolStripButton8,
            this.toolStripSeparator3,
            this.toolStripComboBox1,
            this.toolStripButton9,
            this.toolStripButton10,
            this.toolStripSeparator8,
            this.toolStripButton15,
            this.toolStripButton16,
            this.toolStripSeparator5,
            this.toolStripButton125,
            this.toolStripButton94,
            this.toolStripSeparator4,
            this.toolStripButton14,
            this.toolStripButton13,
            this.toolStripSeparator7,
            this.toolStripButton11});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 24);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(612, 23);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 23);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 23);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 23);
            // 
            // toolStripComboBox1
            // 
            this.toolStripComboBox1.AutoSize = false;
            this.toolStripComboBox1.Items.AddRange(new object[] {
            "7",
            "8",
            "10",
            "12",
            "14",
            "16",
            "18",
            "20",
            "24",
            "28",
            "32",
            "36",
            "42",
            "48",
            "54",
            "72"});
            this.toolStripComboBox1.Name = "toolStripComboBox1";
            this.toolStripComboBox1.Overflow = System.Windows.Forms.ToolStripItemOverflow.Always;
            this.toolStripComboBox1.Size = new System.Drawing.Size(45, 23);
            this.toolStripComboBox1.Text = "10";
            this.toolStripComboBox1.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBox1_TextChanged);
            this.toolStripComboBox1.TextChanged += new System.EventHandler(this.toolStripComboBox1_TextChanged);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 23);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 23);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 23);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.файлToolStripMenuItem,
            this.видToolStripMenuItem,
            this.сервисToolStripMenuItem,
            this.листыToolStripMenuItem,
            this.помощьToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(612, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // файлToolStripMenuItem
            // 
            this.файлToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.новыйЛистToolStripMenuItem,
            this.открытьЛистToolStripMenuItem,
            this.удалитьЛистToolStripMenuItem,
            this.toolStripMenuItem1,
            this.сохранитьToolStripMenuItem,
            this.сохранитьКакToolStripMenuItem,
            this.toolStripMenuItem2,
            this.pageSetupToolStripMenuItem,
            this.printToolStripMenuItem1,
            this.printToolStripMenuItem,
            this.toolStripMenuItem9,
            this.propertiesToolStripMenuItem,
            this.toolStripMenuItem8,
            this.recentPagesQueue,
            this.toolStripMenuItem3,
            this.выходToolStripMenuItem});
            this.файлToolStripMenuItem.MergeIndex = 0;
            this.файлToolStripMenuItem.Name = "файлToolStripMenuItem";
            this.файлToolStripMenuItem.Size = new System.Drawing.Size(12, 20);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(110, 6);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(110, 6);
            // 
            // pageSetupToolStripMenuItem
            // 
            this.pageSetupToolStripMenuItem.Name = "pageSetupToolStripMenuItem";
            this.pageSetupToolStripMenuItem.Size = new System.Drawing.Size(113, 22);
            this.pageSetupToolStripMenuItem.Click += new System.EventHandler(this.pageSetupToolStripMenuItem_Click);
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            this.toolStripMenuItem9.Size = new System.Drawing.Size(110, 6);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(110, 6);
            // 
            // recentPagesQueue
            // 
            this.recentPagesQueue.Name = "recentPagesQueue";
            this.recentPagesQueue.Size = new System.Drawing.Size(113, 22);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(110, 6);
            // 
            // видToolStripMenuItem
            // 
            this.видToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.сеткаToolStripMenuItem});
            this.видToolStripMenuItem.MergeIndex = 2;
            this.видToolStripMenuItem.Name = "видToolStripMenuItem";
            this.видToolStripMenuItem.Size = new System.Drawing.Size(12, 20);
            // 
            // сеткаToolStripMenuItem
            // 
            this.сеткаToolStripMenuItem.Checked = true;
            this.сеткаToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.сеткаToolStripMenuItem.Name = "сеткаToolStripMenuItem";
            this.сеткаToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            this.сеткаToolStripMenuItem.Click += new System.EventHandler(this.menuItem33_Click);
            // 
            // сервисToolStripMenuItem
            // 
            this.сервисToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.настройкиToolStripMenuItem});
            this.сервисToolStripMenuItem.MergeIndex = 5;
            this.сервисToolStripMenuItem.Name = "сервисToolStripMenuItem";
            this.сервисToolStripMenuItem.Size = new System.Drawing.Size(12, 20);
            // 
            // листыToolStripMenuItem
            // 
            this.листыToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.создатьЛистToolStripMenuItem,
            this.удалитьЛистToolStripMenuItem1,
            this.toolStripMenuItem5});
            this.листыToolStripMenuItem.MergeIndex = 6;
            this.листыToolStripMenuItem.Name = "листыToolStripMenuItem";
            this.листыToolStripMenuItem.Size = new System.Drawing.Size(12, 20);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(110, 6);
            // 
            // помощьToolStripMenuItem
            // 
            this.помощьToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.спрToolStripMenuItem,
            this.examplesToolStripMenuItem,
            this.toolStripSeparator6,
            this.toolStripMenuItem7,
            this.donationToolStripMenuItem,
            this.toolStripMenuItem6,
            this.оПрограммеToolStripMenuItem});
            this.помощьToolStripMenuItem.MergeIndex = 7;
            this.помощьToolStripMenuItem.Name = "помощьToolStripMenuItem";
            this.помощьToolStripMenuItem.Size = new System.Drawing.Size(12, 20);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(64, 6);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(67, 22);
            this.toolStripMenuItem7.Click += new System.EventHandler(this.ShowCheckUpdatesDialog);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(64, 6);
            // 
            // оПрограммеToolStripMenuItem
            // 
            this.оПрограммеToolStripMenuItem.Name = "оПрограммеToolStripMenuItem";
            this.оПрограммеToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            this.оПрограммеToolStripMenuItem.Click += new System.EventHandler(this.ShowAboutDialog);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(150, 6);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 434);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(612, 22);
            this.statusStrip1.TabIndex = 5;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(0, 17);
            // 
            // toolStripContainer1
            // 
            this.toolStripContainer1.BottomToolStripPanelVisible = false;
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.mathToolbar1);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(145, 387);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Right;
            this.toolStripContainer1.LeftToolStripPanelVisible = false;
            this.toolStripContainer1.Location = new System.Drawing.Point(467, 47);
            this.toolStripContainer1.Name = "toolStripContainer1";
            // 
            // toolStripContainer1.RightToolStripPanel
            // 
            this.toolStripContainer1.RightToolStripPanel.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.toolStripContainer1.Size = new System.Drawing.Size(145, 387);
            this.toolStripContainer1.TabIndex = 11;
            this.toolStripContainer1.Text = "toolStripContainer1";
            this.toolStripContainer1.TopToolStripPanelVisible = false;
            this.toolStripContainer1.Visible = false;
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(6, 23);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton2.Image")));
            this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton3.Image")));
            this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton3.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // toolStripButton12
            // 
            this.toolStripButton12.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton12.Image = global::SyroDor.Properties.Resources.fileprint;
            this.toolStripButton12.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton12.Name = "toolStripButton12";
            this.toolStripButton12.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton12.Click += new System.EventHandler(this.printToolStripMenuItem1_Click);
            // 
            // toolStripButton4
            // 
            this.toolStripButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton4.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton4.Image")));
            this.toolStripButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton4.Name = "toolStripButton4";
            this.toolStripButton4.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton4.Click += new System.EventHandler(this.toolStripButton4_Click);
            // 
            // toolStripButton5
            // 
            this.toolStripButton5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton5.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton5.Image")));
            this.toolStripButton5.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton5.Name = "toolStripButton5";
            this.toolStripButton5.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton5.Click += new System.EventHandler(this.toolStripButton5_Click);
            // 
            // toolStripButton6
            // 
            this.toolStripButton6.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton6.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton6.Image")));
            this.toolStripButton6.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton6.Name = "toolStripButton6";
            this.toolStripButton6.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton6.Click += new System.EventHandler(this.toolStripButton6_Click);
            // 
            // toolStripButton7
            // 
            this.toolStripButton7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton7.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton7.Image")));
            this.toolStripButton7.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton7.Name = "toolStripButton7";
            this.toolStripButton7.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton7.Click += new System.EventHandler(this.toolStripButton7_Click);
            // 
            // toolStripButton8
            // 
            this.toolStripButton8.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton8.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton8.Image")));
            this.toolStripButton8.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton8.Name = "toolStripButton8";
            this.toolStripButton8.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton8.Click += new System.EventHandler(this.toolStripButton8_Click);
            // 
            // toolStripButton9
            // 
            this.toolStripButton9.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton9.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton9.Image")));
            this.toolStripButton9.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton9.Name = "toolStripButton9";
            this.toolStripButton9.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton9.Click += new System.EventHandler(this.toolStripButton9_Click);
            // 
            // toolStripButton10
            // 
            this.toolStripButton10.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton10.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton10.Image")));
            this.toolStripButton10.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton10.Name = "toolStripButton10";
            this.toolStripButton10.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton10.Click += new System.EventHandler(this.toolStripButton10_Click);
            // 
            // toolStripButton15
            // 
            this.toolStripButton15.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton15.Image = global::SyroDor.Properties.Resources.alignh;
            this.toolStripButton15.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton15.Name = "toolStripButton15";
            this.toolStripButton15.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton15.Click += new System.EventHandler(this.toolStripButton15_Click);
            // 
            // toolStripButton16
            // 
            this.toolStripButton16.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton16.Image = global::SyroDor.Properties.Resources.alignv;
            this.toolStripButton16.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton16.Name = "toolStripButton16";
            this.toolStripButton16.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton16.Click += new System.EventHandler(this.toolStripButton16_Click);
            // 
            // toolStripButton125
            // 
            this.toolStripButton125.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton125.Image = global::SyroDor.Properties.Resources.funct;
            this.toolStripButton125.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton125.Name = "toolStripButton125";
            this.toolStripButton125.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton125.Click += new System.EventHandler(this.ShowInsertFunctionDialog);
            // 
            // toolStripButton94
            // 
            this.toolStripButton94.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton94.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton94.Image")));
            this.toolStripButton94.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton94.Name = "toolStripButton94";
            this.toolStripButton94.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton94.Click += new System.EventHandler(this.ShowMathBookDialog);
            // 
            // toolStripButton14
            // 
            this.toolStripButton14.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton14.Image = global::SyroDor.Properties.Resources.reload3;
            this.toolStripButton14.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton14.Name = "toolStripButton14";
            this.toolStripButton14.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton14.Click += new System.EventHandler(this.toolStripButton14_Click);
            // 
            // toolStripButton13
            // 
            this.toolStripButton13.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton13.Enabled = false;
            this.toolStripButton13.Image = global::SyroDor.Properties.Resources.stop;
            this.toolStripButton13.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton13.Name = "toolStripButton13";
            this.toolStripButton13.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton13.Click += new System.EventHandler(this.toolStripButton13_Click);
            // 
            // toolStripButton11
            // 
            this.toolStripButton11.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton11.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton11.Image")));
            this.toolStripButton11.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton11.Name = "toolStripButton11";
            this.toolStripButton11.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton11.Click += new System.EventHandler(this.toolStripButton11_Click);
            // 
            // новыйЛистToolStripMenuItem
            // 
            this.новыйЛистToolStripMenuItem.Image = global::SyroDor.Properties.Resources.filenew;
            this.новыйЛистToolStripMenuItem.Name = "новыйЛистToolStripMenuItem";
            this.новыйЛистToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.новыйЛистToolStripMenuItem.Size = new System.Drawing.Size(113, 22);
            this.новыйЛистToolStripMenuItem.Click += new System.EventHandler(this.CanvasAdd);
            // 
            // открытьЛистToolStripMenuItem
            // 
            this.открытьЛистToolStripMenuItem.Image = global::SyroDor.Properties.Resources.fileopen;
            this.открытьЛистToolStripMenuItem.Name = "открытьЛистToolStripMenuItem";
            this.открытьЛистToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.открытьЛистToolStripMenuItem.Size = new System.Drawing.Size(113, 22);
            this.открытьЛистToolStripMenuItem.Click += new System.EventHandler(this.ShowOpenFileDialog);
            // 
            // удалитьЛистToolStripMenuItem
            // 
            this.удалитьЛистToolStripMenuItem.Image = global::SyroDor.Properties.Resources.fileclose;
            this.удалитьЛистToolStripMenuItem.Name = "удалитьЛистToolStripMenuItem";
            this.удалитьЛистToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F4)));
            this.удалитьЛистToolStripMenuItem.Size = new System.Drawing.Size(113, 22);
            this.удалитьЛистToolStripMenuItem.Click += new System.EventHandler(this.CanvasDelete);
            // 
            // сохранитьToolStripMenuItem
            // 
            this.сохранитьToolStripMenuItem.Image = global::SyroDor.Properties.Resources.filesave;
            this.сохранитьToolStripMenuItem.Name = "сохранитьToolStripMenuItem";
            this.сохранитьToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.сохранитьToolStripMenuItem.Size = new System.Drawing.Size(113, 22);
            this.сохранитьToolStripMenuItem.Click += new System.EventHandler(this.Save);
            // 
            // сохранитьКакToolStripMenuItem
            // 
            this.сохранитьКакToolStripMenuItem.Image = global::SyroDor.Properties.Resources.filesaveas;
            this.сохранитьКакToolStripMenuItem.Name = "сохранитьКакToolStripMenuItem";
            this.сохранитьКакToolStripMenuItem.Size = new System.Drawing.Size(113, 22);
            this.сохранитьКакToolStripMenuItem.Click += new System.EventHandler(this.SaveAs);
            // 
            // printToolStripMenuItem1
            // 
            this.printToolStripMenuItem1.Image = global::SyroDor.Properties.Resources.fileprint;
            this.printToolStripMenuItem1.Name = "printToolStripMenuItem1";
            this.printToolStripMenuItem1.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
            this.printToolStripMenuItem1.Size = new System.Drawing.Size(113, 22);
            this.printToolStripMenuItem1.Click += new System.EventHandler(this.printToolStripMenuItem1_Click);
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.Image = global::SyroDor.Properties.Resources.frameprint;
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            this.printToolStripMenuItem.Size = new System.Drawing.Size(113, 22);
            this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Image = global::SyroDor.Properties.Resources.edit16;
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            this.propertiesToolStripMenuItem.Size = new System.Drawing.Size(113, 22);
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // выходToolStripMenuItem
            // 
            this.выходToolStripMenuItem.Image = global::SyroDor.Properties.Resources.exit;
            this.выходToolStripMenuItem.Name = "выходToolStripMenuItem";
            this.выходToolStripMenuItem.ShortcutKeyDisplayString = "";
            this.выходToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F4)));
            this.выходToolStripMenuItem.Size = new System.Drawing.Size(113, 22);
            this.выходToolStripMenuItem.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // настройкиToolStripMenuItem
            // 
            this.настройкиToolStripMenuItem.Image = global::SyroDor.Properties.Resources.configure;
            this.настройкиToolStripMenuItem.Name = "настройкиToolStripMenuItem";
            this.настройкиToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            this.настройкиToolStripMenuItem.Click += new System.EventHandler(this.ShowSettingsDialog);
            // 
            // создатьЛистToolStripMenuItem
            // 
            this.создатьЛистToolStripMenuItem.Image = global::SyroDor.Properties.Resources.filenew;
            this.создатьЛистToolStripMenuItem.Name = "создатьЛистToolStripMenuItem";
            this.создатьЛистToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+N";
            this.создатьЛистToolStripMenuItem.Size = new System.Drawing.Size(113, 22);
            this.создатьЛистToolStripMenuItem.Click += new System.EventHandler(this.CanvasAdd);
            // 
            // удалитьЛистToolStripMenuItem1
            // 
            this.удалитьЛистToolStripMenuItem1.Image = global::SyroDor.Properties.Resources.fileclose;
            this.удалитьЛистToolStripMenuItem1.Name = "удалитьЛистToolStripMenuItem1";
            this.удалитьЛистToolStripMenuItem1.ShortcutKeyDisplayString = "Ctrl+F4";
            this.удалитьЛистToolStripMenuItem1.Size = new System.Drawing.Size(113, 22);
            this.удалитьЛистToolStripMenuItem1.Click += new System.EventHandler(this.CanvasDelete);
            // 
            // спрToolStripMenuItem
            // 
            this.спрToolStripMenuItem.Image = global::SyroDor.Properties.Resources.book;
            this.спрToolStripMenuItem.Name = "спрToolStripMenuItem";
            this.спрToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            this.спрToolStripMenuItem.Click += new System.EventHandler(this.ShowMathBookDialog);
            // 
            // examplesToolStripMenuItem
            // 
            this.examplesToolStripMenuItem.Image = global::SyroDor.Properties.Resources.document16;
            this.examplesToolStripMenuItem.Name = "examplesToolStripMenuItem";
            this.examplesToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            this.examplesToolStripMenuItem.Click += new System.EventHandler(this.examplesToolStripMenuItem_Click);
            // 
            // donationToolStripMenuItem
            // 
            this.donationToolStripMenuItem.Image = global::SyroDor.Properties.Resources.money;
            this.donationToolStripMenuItem.Name = "donationToolStripMenuItem";
            this.donationToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            this.donationToolStripMenuItem.Click += new System.EventHandler(this.ShowDonationDialog);
            // 
            // toolStripButton123
            // 
            this.toolStripButton123.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton123.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton123.Image")));
            this.toolStripButton123.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton123.Name = "toolStripButton123";
            this.toolStripButton123.Size = new System.Drawing.Size(23, 23);
            this.toolStripButton123.Text = "toolStripButton123";
            // 
            // mathToolbar1
            // 
            this.mathToolbar1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mathToolbar1.Location = new System.Drawing.Point(0, 0);
            this.mathToolbar1.Name = "mathToolbar1";
            this.mathToolbar1.Size = new System.Drawing.Size(145, 387);
            this.mathToolbar1.TabIndex = 0;
            this.mathToolbar1.Text = "mathToolbar1";
            // 
            // Form1
            // 
            this.AllowDrop = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(612, 456);
            this.Controls.Add(this.toolStripContainer1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.Text = "SMath Studio";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Form1_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Form1_DragEnter);
            this.Move += new System.EventHandler(this.Form1_Move);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Resize += new System.EventHandler(this.Form1_Resize);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Fields for the designer controls. Their numbered names are the ones LangSel,
        /// ChangeControlsStatus and UpdateSheetCommands refer to.
        /// </summary>
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripButton4;
        private System.Windows.Forms.ToolStripButton toolStripButton5;
        private System.Windows.Forms.ToolStripButton toolStripButton6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolStripButton7;
        private System.Windows.Forms.ToolStripButton toolStripButton8;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBox1;
        private System.Windows.Forms.ToolStripButton toolStripButton9;
        private System.Windows.Forms.ToolStripButton toolStripButton10;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem файлToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem видToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem сервисToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem листыToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem помощьToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem новыйЛистToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem открытьЛистToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem удалитьЛистToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem сохранитьToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem сохранитьКакToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem выходToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem сеткаToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem оПрограммеToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem настройкиToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem создатьЛистToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem удалитьЛистToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripButton toolStripButton11;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.MenuItem menuItem13;
        private System.Windows.Forms.MenuItem menuItem17;
        private System.Windows.Forms.MenuItem menuItem37;
        private System.Windows.Forms.MenuItem menuItem38;
        private System.Windows.Forms.MenuItem menuItem39;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.ToolStripMenuItem спрToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        private System.Windows.Forms.ToolStripButton toolStripButton94;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton toolStripButton123;
        private System.Windows.Forms.ToolStripButton toolStripButton125;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem7;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        /// <summary>
        /// Filled by CreateMathToolbar with eight bars, which LangSel and SaveSettings index.
        /// </summary>
        private MathToolbar mathToolbar1;
        /// <summary>
        /// Its drop-down is rebuilt by RecentRefresh on every change to recentFiles.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem recentPagesQueue;
        private System.Windows.Forms.ToolStripMenuItem donationToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem8;
        private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pageSetupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem1;
        private System.Windows.Forms.ToolStripButton toolStripButton12;
        private System.Windows.Forms.ToolStripButton toolStripButton13;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton toolStripButton14;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem9;
        private System.Windows.Forms.ToolStripMenuItem propertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem examplesToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripButton15;
        private System.Windows.Forms.ToolStripButton toolStripButton16;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
    }
}

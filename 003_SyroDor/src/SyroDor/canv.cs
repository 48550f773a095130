/*
 * Wraps one CanvasControl in a form and gives it Edit and Calculation menus whose items forward to
 * the canvas. Edit commands that go through Insert hand the keyboard back to the canvas
 * afterwards, while Delete and Select All call the canvas directly. The owner keeps the menus in
 * step by calling ChangeControlsStatus with the canvas status, and LangSel after a language
 * change. It can also pass text, colours and font sizes through Insert, SetColor and SetSize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SMathDecision;
using torronex;

namespace SyroDor
{
    /// <summary>
    /// The sheet window: an MDI child that holds one canvas. Its Edit and Calculation menus
    /// merge into the main menu at MergeIndex 1 and 4.
    /// </summary>
    public class canv : Form
    {
        public CanvasControl canvasControl1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem editToolStripMenuItem, undoToolStripMenuItem, redoToolStripMenuItem,
            cutToolStripMenuItem, copyToolStripMenuItem, pasteToolStripMenuItem, deleteToolStripMenuItem,
            selectAllToolStripMenuItem, calculationToolStripMenuItem, menuItem12, interruptToolStripMenuItem,
            autoReCalcToolStripMenuItem;

        public canv()
        {
            canvasControl1 = new CanvasControl();
            menuStrip1 = new MenuStrip();
            SuspendLayout();
            // Undo, redo and the clipboard commands go through Insert's command words rather than
            // the canvas methods, so each one also returns focus to the canvas.
            undoToolStripMenuItem = Item(Keys.Control | Keys.Z, delegate { Insert("UNDO"); });
            redoToolStripMenuItem = Item(Keys.Control | Keys.Y, delegate { Insert("REDO"); });
            cutToolStripMenuItem = Item(Keys.Control | Keys.X, delegate { Insert("CUT"); });
            copyToolStripMenuItem = Item(Keys.Control | Keys.C, delegate { Insert("COPY"); });
            pasteToolStripMenuItem = Item(Keys.Control | Keys.V, delegate { Insert("PASTE"); });
            // Keys.None gives the item no shortcut.
            deleteToolStripMenuItem = Item(Keys.None, delegate { canvasControl1.Delete(); });
            selectAllToolStripMenuItem = Item(Keys.Control | Keys.A, delegate { canvasControl1.SelectAll(); });
            editToolStripMenuItem = new ToolStripMenuItem();
            editToolStripMenuItem.MergeAction = MergeAction.Insert;
            editToolStripMenuItem.MergeIndex = 1;
            editToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { undoToolStripMenuItem, redoToolStripMenuItem,
                new ToolStripSeparator(), cutToolStripMenuItem, copyToolStripMenuItem, pasteToolStripMenuItem,
                deleteToolStripMenuItem, new ToolStripSeparator(), selectAllToolStripMenuItem });
            menuItem12 = Item(Keys.F9, new EventHandler(menuItem12_Click));
            interruptToolStripMenuItem = Item(Keys.Control | Keys.Pause, new EventHandler(interruptToolStripMenuItem_Click));
            // The flag is a static of LangSelection, so toggling it here changes it for every
            // sheet.
            autoReCalcToolStripMenuItem = Item(Keys.None, delegate { LangSelection.autoReCalc = !LangSelection.autoReCalc; });
            calculationToolStripMenuItem = new ToolStripMenuItem();
            calculationToolStripMenuItem.MergeAction = MergeAction.Insert;
            calculationToolStripMenuItem.MergeIndex = 4;
            // The check mark is read from the flag each time the menu opens, because another
            // sheet's menu may have toggled it in the meantime.
            calculationToolStripMenuItem.DropDownOpening += delegate { autoReCalcToolStripMenuItem.Checked = LangSelection.autoReCalc; };
            calculationToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { menuItem12, interruptToolStripMenuItem,
                new ToolStripSeparator(), autoReCalcToolStripMenuItem });
            menuStrip1.Items.AddRange(new ToolStripItem[] { editToolStripMenuItem, calculationToolStripMenuItem });
            // The strip stays hidden; as the MainMenuStrip of an MDI child, its items are shown
            // through the merge into the parent's menu.
            menuStrip1.Visible = false;
            canvasControl1.Dock = DockStyle.Fill;
            Controls.Add(canvasControl1);
            Controls.Add(menuStrip1);
            MainMenuStrip = menuStrip1;
            ClientSize = new Size(600, 400);
            // Each activation gives the keyboard to the canvas, so typing goes to the sheet and
            // not to the form.
            Activated += delegate { canvasControl1.Focus(); };
            ResumeLayout(false);
            // Must run after every item exists, since it sets their Text.
            LangSel();
        }

        /// <summary>
        /// Creates an item with no text; LangSel names it later.
        /// </summary>
        private ToolStripMenuItem Item(Keys keys, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.ShortcutKeys = keys;
            item.Click += click;
            return item;
        }

        /// <summary>
        /// Names the sheet's menus in the current language.
        /// </summary>
        public void LangSel()
        {
            editToolStripMenuItem.Text = LangSelection.LanguageForm[251];
            undoToolStripMenuItem.Text = LangSelection.LanguageForm[14];
            redoToolStripMenuItem.Text = LangSelection.LanguageForm[15];
            cutToolStripMenuItem.Text = LangSelection.LanguageForm[16];
            copyToolStripMenuItem.Text = LangSelection.LanguageForm[17];
            pasteToolStripMenuItem.Text = LangSelection.LanguageForm[18];
            deleteToolStripMenuItem.Text = LangSelection.LanguageForm[252];
            selectAllToolStripMenuItem.Text = LangSelection.LanguageForm[253];
            calculationToolStripMenuItem.Text = LangSelection.LanguageForm[254];
            menuItem12.Text = LangSelection.LanguageForm[20];
            interruptToolStripMenuItem.Text = LangSelection.LanguageForm[107];
            autoReCalcToolStripMenuItem.Text = LangSelection.LanguageForm[255];
        }

        /// <summary>
        /// Enables the sheet's menu items as the canvas status allows.
        /// </summary>
        public void ChangeControlsStatus(bool cut, bool copy, bool paste, bool delete, bool undo, bool redo, bool edit,
            bool needVar, bool needSel, bool needNoSel, bool eval, CtrlsEvalutionState evalState, bool selLang)
        {
            cutToolStripMenuItem.Enabled = cut;
            copyToolStripMenuItem.Enabled = copy;
            pasteToolStripMenuItem.Enabled = paste;
            deleteToolStripMenuItem.Enabled = delete;
            undoToolStripMenuItem.Enabled = undo;
            redoToolStripMenuItem.Enabled = redo;
            // Select All follows the edit flag, while the clipboard and history items keep their
            // own flags.
            selectAllToolStripMenuItem.Enabled = edit;
            // Recalculate and Interrupt are opposites: while an evaluation runs, only Interrupt is
            // enabled.
            menuItem12.Enabled = !eval;
            interruptToolStripMenuItem.Enabled = eval;
        }

        /// <summary>
        /// Runs a command word (CUT, COPY, PASTE, UNDO, REDO, ALIGNV, ALIGNH) on the sheet, or
        /// inserts any other text at the cursor.
        /// </summary>
        public void Insert(string value)
        {
            switch (value)
            {
                case "CUT": canvasControl1.Cut(); break;
                case "COPY": canvasControl1.Copy(); break;
                case "PASTE": canvasControl1.Paste(); break;
                case "UNDO": canvasControl1.Undo(); break;
                case "REDO": canvasControl1.Redo(); break;
                case "ALIGNV": canvasControl1.AlignVertical(); break;
                case "ALIGNH": canvasControl1.AlignHorizontal(); break;
                default: canvasControl1.InsertText(value); break;
            }
            // A toolbar button or a dialog took the keys: typing goes on in the sheet.
            canvasControl1.Focus();
        }

        public void SetColor(Color color, int inc)
        {
            // Passes straight to the canvas; the tests show that inc 0 sets the text colour and
            // inc 2 the background.
            canvasControl1.SetColor(color, inc);
        }

        public void SetSize(short size)
        {
            canvasControl1.SetFontSize(size);
        }

        public void menuItem12_Click(object sender, EventArgs e)
        {
            // Recalculates every region, from index 0 through the last one.
            canvasControl1.ReCalcInThread(0, canvasControl1.CanvasControls.Count - 1);
        }

        public void interruptToolStripMenuItem_Click(object sender, EventArgs e)
        {
            canvasControl1.Interrupt();
        }
    }
}

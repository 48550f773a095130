using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NuLib;
using torronex;

namespace SMathDecision
{
    /// <summary>
    /// A sheet: it holds its regions in the order they are evaluated (top to bottom, then left
    /// to right), draws them, edits them with the mouse and keys, and evaluates them on a worker
    /// thread. Every change is told through onPageStatusChanged.
    /// </summary>
    public partial class CanvasControl : UserControl
    {
        const int GridStep = 10;

        // Regions copied on any sheet, or text copied inside a region: one clipboard for all.
        static List<MathControl> clipboardRegions;
        static string clipboardText;

        /// <summary>
        /// [0] the name shown, [1] the file's full path ("" while unsaved).
        /// </summary>
        public string[] title = { "", "" };
        /// <summary>
        /// The sheet's description per 3-letter language code (CanvasInfo).
        /// </summary>
        public Hashtable canvasInfo = new Hashtable();
        public bool drawGrid;
        /// <summary>
        /// When the last evaluation started.
        /// </summary>
        public DateTime evalStart;
        public event OnPageStatusChanged onPageStatusChanged;

        List<CommonControl> regions = new List<CommonControl>();
        MathControl focused;
        // Where the next region starts when text comes with no region focused.
        Point clickPoint = new Point(GridStep * 2, GridStep * 2);
        // A rectangle dragged on the sheet: its start and whether it is still being dragged.
        Point dragStart;
        Rectangle dragRect;
        bool dragging, selectingText;
        Stack<List<MathControl>> undo = new Stack<List<MathControl>>();
        Stack<List<MathControl>> redo = new Stack<List<MathControl>>();
        // The region whose typing the last undo step holds, so that one word is one step.
        MathControl lastTyping;
        bool edited, loadSave;
        volatile bool evaluating;
        CtrlsEvalutionState evalState = CtrlsEvalutionState.NotEvaluated;
        Thread evalThread;
        // The function-name style ("e" 0, "w" 1) that the region texts are written in.
        int style = Function.Style;
        // The language of the sheet's texts (the key of canvasInfo shown).
        string textLang = LangSelection.CurLang3Letter;
        CanvasStatus status;

        public CanvasControl()
        {
            SetStyle(ControlStyles.Selectable | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            BackColor = SystemColors.Window;
            AutoScroll = true;
            status = MakeStatus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                onPageStatusChanged = null;
                Interrupt();
            }
            base.Dispose(disposing);
        }

        public List<CommonControl> CanvasControls
        {
            get { return regions; }
        }

        public bool Edited
        {
            get { return edited; }
            set
            {
                edited = value;
                SendStatus();
            }
        }

        /// <summary>
        /// The status last sent.
        /// </summary>
        public CanvasStatus Status
        {
            get { return status; }
        }

        #region Status

        CanvasStatus MakeStatus()
        {
            CanvasStatus s = new CanvasStatus();
            int selected = regions.Count(r => r.Selected);
            s.pageSelection = dragging && dragRect.Size != Size.Empty ? CanvasSelectionStatus.Block
                : selected > 0 ? CanvasSelectionStatus.Page : CanvasSelectionStatus.None;
            s.inCtrlSelection = selected > 1 ? CtrlInSelection.MultiSelected
                : selected == 1 || (focused != null && focused.SelectionLength > 0) ? CtrlInSelection.OnlyOne : CtrlInSelection.None;
            s.clipboardStatus = clipboardRegions != null || clipboardText != null ? ClipboardStatus.Full : ClipboardStatus.Cleared;
            s.unReDoStatus = undo.Count > 0 ? (redo.Count > 0 ? UnReDoStatus.Both : UnReDoStatus.No_Undo)
                : (redo.Count > 0 ? UnReDoStatus.No_Redo : UnReDoStatus.Empty);
            s.edited = edited;
            s.pageStatus = evaluating ? CanvasEditStatus.Evaluation : loadSave ? CanvasEditStatus.LoadSave : CanvasEditStatus.Normal;
            s.controlType = focused != null ? ControlType.Math : ControlType.None;
            s.ctrlsEvaluationState = evalState;
            return s;
        }

        /// <summary>
        /// Sends the status, made and sent on the window's thread when the sheet has a window
        /// (the regions are changed only there).
        /// </summary>
        void SendStatus()
        {
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(SendStatus));
                return;
            }
            status = MakeStatus();
            OnPageStatusChanged handler = onPageStatusChanged;
            if (handler != null)
                handler(this, status);
        }

        void Redraw()
        {
            if (IsHandleCreated && InvokeRequired)
                BeginInvoke(new MethodInvoker(Redraw));
            else
                Invalidate();
        }

        #endregion

        #region Editing

        /// <summary>
        /// Keeps the state before a change for undo. Typing into the region the last step was
        /// typed into adds no step.
        /// </summary>
        void BeginEdit(bool typing)
        {
            if (!typing || lastTyping != focused || focused == null)
            {
                undo.Push(Snapshot());
                redo.Clear();
            }
            lastTyping = typing ? focused : null;
        }

        void EndEdit()
        {
            edited = true;
            evalState = CtrlsEvalutionState.NotEvaluated;
            Changed();
        }

        /// <summary>
        /// Puts the regions in their order, redraws and sends the status; evaluates when
        /// LangSelection.autoReCalc is set.
        /// </summary>
        void Changed()
        {
            regions = regions.OrderBy(r => r.Location.Y).ThenBy(r => r.Location.X).ToList();
            int right = 0, bottom = 0;
            foreach (CommonControl r in regions)
            {
                right = Math.Max(right, r.Bounds.Right);
                bottom = Math.Max(bottom, r.Bounds.Bottom);
            }
            AutoScrollMinSize = new Size(right + GridStep * 10, bottom + GridStep * 10);
            Invalidate();
            SendStatus();
            if (LangSelection.autoReCalc && !loadSave)
                ReCalcInThread(0, regions.Count - 1);
        }

        List<MathControl> Snapshot()
        {
            return regions.OfType<MathControl>().Where(r => r.Text.Length > 0).Select(r => r.Clone()).ToList();
        }

        void Restore(List<MathControl> state)
        {
            Interrupt();
            focused = null;
            lastTyping = null;
            regions = state.Select(r => (CommonControl)r.Clone()).ToList();
        }

        List<MathControl> SelectedRegions()
        {
            List<MathControl> result = regions.OfType<MathControl>().Where(r => r.Selected).ToList();
            if (result.Count == 0 && focused != null)
                result.Add(focused);
            return result;
        }

        void Unfocus()
        {
            if (focused != null)
            {
                focused.Focused = false;
                if (focused.Text.Length == 0)
                    regions.Remove(focused);
            }
            focused = null;
            lastTyping = null;
        }

        void FocusRegion(MathControl region)
        {
            if (region != focused)
                Unfocus();
            foreach (CommonControl r in regions)
                r.Selected = false;
            focused = region;
            region.Focused = true;
        }

        /// <summary>
        /// Inserts text at the cursor of the focused region, or starts a region with it at the
        /// last place clicked.
        /// </summary>
        public void InsertText(string text)
        {
            if (focused == null)
            {
                MathControl region = new MathControl();
                region.Location = clickPoint;
                region.FontHeight = LangSelection.fontsize_ISO;
                region.TextColor = LangSelection.clr[0];
                region.SelectedTextColor = LangSelection.clr[1];
                region.BackColor = LangSelection.clr[2];
                region.SelectedBackColor = LangSelection.clr[3];
                regions.Add(region);
                FocusRegion(region);
            }
            BeginEdit(true);
            focused.InsertText(text);
            EndEdit();
        }

        /// <summary>
        /// Deletes the selected regions, or else the selected text of the focused region.
        /// </summary>
        public void Delete()
        {
            List<CommonControl> selected = regions.Where(r => r.Selected).ToList();
            if (selected.Count > 0)
            {
                BeginEdit(false);
                foreach (CommonControl r in selected)
                    regions.Remove(r);
                EndEdit();
            }
            else if (focused != null && focused.SelectionLength > 0)
            {
                BeginEdit(false);
                focused.Delete(false);
                EndEdit();
            }
        }

        public void Copy()
        {
            List<MathControl> selected = regions.OfType<MathControl>().Where(r => r.Selected).ToList();
            if (selected.Count > 0)
            {
                clipboardRegions = selected.Select(r => r.Clone()).ToList();
                clipboardText = null;
            }
            else if (focused != null && focused.SelectionLength > 0)
            {
                clipboardText = focused.SelectedText;
                clipboardRegions = null;
            }
            SendStatus();
        }

        public void Cut()
        {
            Copy();
            Delete();
        }

        /// <summary>
        /// Pastes copied text at the cursor, or copied regions with their top left corner at the
        /// last place clicked; the pasted regions are selected.
        /// </summary>
        public void Paste()
        {
            if (clipboardText != null)
                InsertText(clipboardText);
            else if (clipboardRegions != null && clipboardRegions.Count > 0)
            {
                Unfocus();
                BeginEdit(false);
                foreach (CommonControl r in regions)
                    r.Selected = false;
                int left = clipboardRegions.Min(r => r.Location.X), top = clipboardRegions.Min(r => r.Location.Y);
                foreach (MathControl r in clipboardRegions)
                {
                    MathControl copy = r.Clone();
                    copy.Location = new Point(r.Location.X - left + clickPoint.X, r.Location.Y - top + clickPoint.Y);
                    copy.Selected = true;
                    regions.Add(copy);
                }
                EndEdit();
            }
        }

        public void Undo()
        {
            if (undo.Count == 0)
                return;
            redo.Push(Snapshot());
            Restore(undo.Pop());
            EndEdit();
        }

        public void Redo()
        {
            if (redo.Count == 0)
                return;
            undo.Push(Snapshot());
            Restore(redo.Pop());
            EndEdit();
        }

        /// <summary>
        /// Lines the selected regions up in one column, at the left edge of the leftmost.
        /// </summary>
        public void AlignVertical()
        {
            Align(true);
        }

        /// <summary>
        /// Lines the selected regions up in one row, at the top edge of the highest.
        /// </summary>
        public void AlignHorizontal()
        {
            Align(false);
        }

        void Align(bool vertical)
        {
            List<CommonControl> selected = regions.Where(r => r.Selected).ToList();
            if (selected.Count < 2)
                return;
            BeginEdit(false);
            int x = selected.Min(r => r.Location.X), y = selected.Min(r => r.Location.Y);
            foreach (CommonControl r in selected)
                r.Location = vertical ? new Point(x, r.Location.Y) : new Point(r.Location.X, y);
            EndEdit();
        }

        public void SelectAll()
        {
            Unfocus();
            foreach (CommonControl r in regions)
                r.Selected = true;
            Invalidate();
            SendStatus();
        }

        /// <summary>
        /// Colours the selected regions (or the focused one): inc 0 the text, 1 the selected
        /// text, 2 the background, 3 the selected background.
        /// </summary>
        public void SetColor(Color color, int inc)
        {
            List<MathControl> selected = SelectedRegions();
            if (selected.Count == 0)
                return;
            BeginEdit(false);
            foreach (MathControl r in selected)
                switch (inc)
                {
                    case 0: r.TextColor = color; break;
                    case 1: r.SelectedTextColor = color; break;
                    case 2: r.BackColor = color; break;
                    case 3: r.SelectedBackColor = color; break;
                }
            EndEdit();
        }

        /// <summary>
        /// Sizes the selected regions (or the focused one); a size that no font takes throws
        /// before anything is changed.
        /// </summary>
        public void SetFontSize(int size)
        {
            CommonControl.CreateFont(size).Dispose();
            List<MathControl> selected = SelectedRegions();
            if (selected.Count == 0)
                return;
            BeginEdit(false);
            foreach (MathControl r in selected)
                r.FontHeight = size;
            EndEdit();
        }

        /// <summary>
        /// Makes the sheet's texts those of the current language.
        /// </summary>
        public void SetCurrentTextLang()
        {
            textLang = LangSelection.CurLang3Letter;
            Invalidate();
        }

        #endregion

        #region Mouse and keys

        Point ToSheet(Point client)
        {
            return new Point(client.X - AutoScrollPosition.X, client.Y - AutoScrollPosition.Y);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (e.Button != MouseButtons.Left)
                return;
            Point p = ToSheet(e.Location);
            MathControl hit = regions.OfType<MathControl>().LastOrDefault(r => r.Bounds.Contains(p));
            if (hit != null && (ModifierKeys & (Keys.Control | Keys.Shift)) != 0)
            {
                // Ctrl or Shift adds a region to the selection or takes it out.
                Unfocus();
                hit.Selected = !hit.Selected;
            }
            else if (hit != null)
            {
                FocusRegion(hit);
                hit.MoveCursor(hit.PositionFromX(p.X - hit.Location.X), false);
                selectingText = true;
            }
            else
            {
                Unfocus();
                foreach (CommonControl r in regions)
                    r.Selected = false;
                clickPoint = new Point(p.X - p.X % GridStep, p.Y - p.Y % GridStep);
                dragStart = p;
                dragRect = Rectangle.Empty;
                dragging = true;
            }
            Invalidate();
            SendStatus();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point p = ToSheet(e.Location);
            if (dragging)
            {
                dragRect = Rectangle.FromLTRB(Math.Min(p.X, dragStart.X), Math.Min(p.Y, dragStart.Y), Math.Max(p.X, dragStart.X), Math.Max(p.Y, dragStart.Y));
                foreach (CommonControl r in regions)
                    r.Selected = r.Bounds.IntersectsWith(dragRect);
                Invalidate();
                SendStatus();
            }
            else if (selectingText && focused != null)
            {
                focused.MoveCursor(focused.PositionFromX(p.X - focused.Location.X), true);
                Invalidate();
            }
        }

        /// <summary>
        /// A click on an empty place starts a region there; a drag selects the regions it meets.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (dragging)
            {
                dragging = false;
                if (dragRect.Width < 3 && dragRect.Height < 3)
                {
                    foreach (CommonControl r in regions)
                        r.Selected = false;
                    MathControl region = new MathControl();
                    region.Location = clickPoint;
                    region.FontHeight = LangSelection.fontsize_ISO;
                    region.TextColor = LangSelection.clr[0];
                    region.SelectedTextColor = LangSelection.clr[1];
                    region.BackColor = LangSelection.clr[2];
                    region.SelectedBackColor = LangSelection.clr[3];
                    regions.Add(region);
                    FocusRegion(region);
                }
                dragRect = Rectangle.Empty;
                Invalidate();
                SendStatus();
            }
            selectingText = false;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            e.Handled = true;
            if (e.Control)
                switch (e.KeyCode)
                {
                    case Keys.C: Copy(); return;
                    case Keys.X: Cut(); return;
                    case Keys.V: Paste(); return;
                    case Keys.Z: Undo(); return;
                    case Keys.Y: Redo(); return;
                    case Keys.A: SelectAll(); return;
                }
            if ((e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back) && regions.Any(r => r.Selected))
            {
                Delete();
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                Unfocus();
                foreach (CommonControl r in regions)
                    r.Selected = false;
                Invalidate();
                SendStatus();
                return;
            }
            if (focused == null)
            {
                e.Handled = false;
                return;
            }
            switch (e.KeyCode)
            {
                case Keys.Left: focused.MoveCursor(focused.CursorPosition - 1, e.Shift); break;
                case Keys.Right: focused.MoveCursor(focused.CursorPosition + 1, e.Shift); break;
                case Keys.Home: focused.MoveCursor(0, e.Shift); break;
                case Keys.End: focused.MoveCursor(focused.Text.Length, e.Shift); break;
                case Keys.Back:
                case Keys.Delete:
                    BeginEdit(true);
                    focused.Delete(e.KeyCode == Keys.Back);
                    EndEdit();
                    return;
                case Keys.Enter:
                    // The next region starts below this one.
                    clickPoint = new Point(focused.Location.X, focused.Bounds.Bottom + GridStep - focused.Bounds.Bottom % GridStep);
                    Unfocus();
                    break;
                default:
                    e.Handled = false;
                    return;
            }
            Invalidate();
            SendStatus();
        }

        /// <summary>
        /// A typed character goes into the focused region (a new one at the last place clicked
        /// when none is); spaces and control characters are not part of an expression.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.KeyChar <= ' ' || (ModifierKeys & Keys.Control) != 0)
                return;
            InsertText(e.KeyChar.ToString());
            e.Handled = true;
        }

        #endregion

        #region Drawing

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Point offset = AutoScrollPosition;
            if (drawGrid)
                using (Pen pen = new Pen(Color.FromArgb(230, 230, 230)))
                {
                    for (int x = offset.X % GridStep; x < Width; x += GridStep)
                        g.DrawLine(pen, x, 0, x, Height);
                    for (int y = offset.Y % GridStep; y < Height; y += GridStep)
                        g.DrawLine(pen, 0, y, Width, y);
                }
            foreach (CommonControl r in regions.ToArray())
            {
                Rectangle bounds = r.Bounds;
                bounds.Offset(offset);
                if (bounds.IntersectsWith(e.ClipRectangle))
                {
                    r.OnPaint(new PaintEventArgs(g, bounds));
                    if (r.Border)
                        g.DrawRectangle(Pens.Black, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                }
            }
            if (dragging && dragRect.Size != Size.Empty)
                using (Pen pen = new Pen(Color.Gray))
                {
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    Rectangle rect = dragRect;
                    rect.Offset(offset);
                    g.DrawRectangle(pen, rect);
                }
        }

        #endregion

        #region Evaluation

        /// <summary>
        /// Evaluates the regions first to last on a worker thread, each seeing the definitions
        /// above it (the definitions above first are taken in too). A running evaluation is
        /// stopped first.
        /// </summary>
        public void ReCalcInThread(int first, int last)
        {
            Interrupt();
            if (style != Function.Style)
            {
                foreach (MathControl r in regions.OfType<MathControl>())
                    r.Text = TranslateFunctions(r.Text, style, Function.Style);
                style = Function.Style;
            }
            MathControl[] items = regions.OfType<MathControl>().ToArray();
            evalStart = DateTime.Now;
            evaluating = true;
            evalState = CtrlsEvalutionState.Evaluating;
            SendStatus();
            evalThread = new Thread(() => Evaluate(items, first, last));
            evalThread.IsBackground = true;
            evalThread.Start();
        }

        /// <summary>
        /// Stops the evaluation thread, if one runs, and waits for it.
        /// </summary>
        public void Interrupt()
        {
            Thread thread = evalThread;
            if (thread != null && thread.IsAlive)
            {
                thread.Abort();
                thread.Join();
            }
            // A thread stopped before it began to evaluate has not said so itself.
            if (evaluating)
            {
                evaluating = false;
                evalState = CtrlsEvalutionState.Interrupted;
                SendStatus();
            }
        }

        void Evaluate(MathControl[] items, int first, int last)
        {
            bool interrupted = false;
            try
            {
                ParamWizard p = new ParamWizard(new Parametr[0]);
                for (int i = 0; i <= last && i < items.Length; i++)
                {
                    EvaluateRegion(items[i], p, i >= first);
                    Redraw();
                }
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
                interrupted = true;
            }
            finally
            {
                evaluating = false;
                evalState = interrupted ? CtrlsEvalutionState.Interrupted : CtrlsEvalutionState.Evaluated;
                Redraw();
                SendStatus();
            }
        }

        /// <summary>
        /// A region ending with "=" or "—" gets its answer (when show is set); one whose last
        /// operator is ":" adds its definition to p.
        /// </summary>
        static void EvaluateRegion(MathControl region, ParamWizard p, bool show)
        {
            string text = region.Text;
            if (text.Length == 0)
                return;
            char last = text[text.Length - 1];
            if ((last == '=' || last == '—') && !show)
                return;
            Decision dec = new Decision(region);
            try
            {
                if (last == '=' || last == '—')
                {
                    EquImage[] image = new String2ArrayOfEquImage().Convert(text.Substring(0, text.Length - 1));
                    region.SetAnswer(last == '=' ? dec.NumericCalculation(image, p) : dec.SymbolicEI(image, p));
                }
                else
                {
                    EquImage[] image = new String2ArrayOfEquImage().Convert(text);
                    EquImage top = image[image.Length - 1];
                    if (top.Type == EquType.Operator && top.Text == ":")
                    {
                        Parametr definition = dec.Define(image, p);
                        if (definition != null)
                            p.Add(definition);
                    }
                    else if (show)
                        region.ClearAnswer();
                }
            }
            catch (Exception e) when (!(e is ThreadAbortException))
            {
                // The text is no expression the parser can read.
                region.ErrorText = LangSelection.Errors[Error.CanNotParse];
                region.SetAnswer(null);
            }
        }

        /// <summary>
        /// The text with each function name of one style written in the other.
        /// </summary>
        static string TranslateFunctions(string text, int from, int to)
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            for (int i = 0; i < text.Length; )
            {
                char c = text[i];
                if (!Conversion.IsParam(ref c))
                {
                    result.Append(c);
                    i++;
                    continue;
                }
                int start = i;
                while (i < text.Length && Conversion.IsParam(ref c))
                    c = ++i < text.Length ? text[i] : ' ';
                string name = text.Substring(start, i - start);
                if (i < text.Length && text[i] == '(')
                    foreach (Function f in Function.All.Values)
                        if (f.Names[from] == name)
                        {
                            name = f.Names[to];
                            break;
                        }
                result.Append(name);
            }
            return result.ToString();
        }

        #endregion
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;
using NuLib;

namespace SMathDecision
{
    /// <summary>
    /// A math region: one expression as linear text in the parser's own syntax, edited at a
    /// cursor, and drawn with its answer as one line. A ":" defines, a trailing "=" asks for the
    /// numeric answer, a trailing "—" for the symbolic one.
    /// </summary>
    public class MathControl : CommonControl
    {
        string text = "";
        int cursor;
        int anchor;
        string answer;
        string errorText;

        /// <summary>
        /// The expression as typed.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value ?? "";
                cursor = anchor = text.Length;
                answer = errorText = null;
            }
        }

        /// <summary>
        /// The answer's text, null when there is none (or an error).
        /// </summary>
        public string Answer
        {
            get { return answer; }
        }

        /// <summary>
        /// The text of the Error that the last evaluation gave, null when it gave none.
        /// </summary>
        public string ErrorText
        {
            get { return errorText; }
            internal set { errorText = value; }
        }

        public int CursorPosition
        {
            get { return cursor; }
            set { cursor = anchor = Math.Max(0, Math.Min(text.Length, value)); }
        }

        public int SelectionStart
        {
            get { return Math.Min(cursor, anchor); }
        }

        public int SelectionLength
        {
            get { return Math.Abs(cursor - anchor); }
        }

        public string SelectedText
        {
            get { return text.Substring(SelectionStart, SelectionLength); }
        }

        /// <summary>
        /// Shows this expression (without an answer).
        /// </summary>
        public EquImage[] IMG
        {
            get { return new String2ArrayOfEquImage().Convert(text); }
            set { Text = new ArrayOfEquImage2String().Convert(value); }
        }

        public override string DisplayText
        {
            get
            {
                if (errorText != null)
                    return text + "   " + errorText;
                return text + (answer ?? "");
            }
        }

        /// <summary>
        /// Shows the expression with its answer (or the error a Decision bound to this region
        /// reported for it).
        /// </summary>
        public void Action(EquImage[] expression, EquImage[] result, CalculateType type)
        {
            string error = errorText;
            Text = new ArrayOfEquImage2String().Convert(expression) + (type == CalculateType.Number ? "=" : "—");
            errorText = error;
            SetAnswer(result);
        }

        /// <summary>
        /// Shows result as the answer of the text as it stands, or the error when there is one.
        /// </summary>
        internal void SetAnswer(EquImage[] result)
        {
            answer = (errorText == null && result != null) ? new ArrayOfEquImage2String().Convert(result) : null;
        }

        internal void ClearAnswer()
        {
            answer = errorText = null;
        }

        /// <summary>
        /// Replaces the selected text with value and puts the cursor after it.
        /// </summary>
        public void InsertText(string value)
        {
            int start = SelectionStart;
            text = text.Remove(start, SelectionLength).Insert(start, value);
            cursor = anchor = start + value.Length;
            ClearAnswer();
        }

        /// <summary>
        /// Deletes the selection, or else the character before (back) or after the cursor.
        /// </summary>
        public void Delete(bool back)
        {
            if (SelectionLength == 0)
            {
                if (back ? cursor == 0 : cursor == text.Length)
                    return;
                anchor = back ? cursor - 1 : cursor + 1;
            }
            InsertText("");
        }

        /// <summary>
        /// Moves the cursor to position; select keeps the other end of the selection where it is.
        /// </summary>
        public void MoveCursor(int position, bool select)
        {
            cursor = Math.Max(0, Math.Min(text.Length, position));
            if (!select)
                anchor = cursor;
        }

        public void SelectAllText()
        {
            anchor = 0;
            cursor = text.Length;
        }

        /// <summary>
        /// The text position nearest to x pixels from the region's left edge.
        /// </summary>
        public int PositionFromX(int x)
        {
            int best = 0;
            for (int i = 1; i <= text.Length; i++)
                if (Math.Abs(Padding + MeasureText(text, i).Width - x) < Math.Abs(Padding + MeasureText(text, best).Width - x))
                    best = i;
            return best;
        }

        internal MathControl Clone()
        {
            MathControl copy = (MathControl)MemberwiseClone();
            copy.Focused = copy.Selected = false;
            copy.cursor = copy.anchor = text.Length;
            return copy;
        }

        public override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Point corner = e.ClipRectangle.Location;
            Size size = Size;
            string display = DisplayText;
            using (Font font = CreateFont())
            using (StringFormat format = Format)
            {
                using (Brush back = new SolidBrush(Selected ? SelectedBackColor : BackColor))
                    g.FillRectangle(back, corner.X, corner.Y, size.Width, size.Height);
                int y = corner.Y + Padding;
                int start = Focused ? SelectionStart : 0, length = Focused ? SelectionLength : 0;
                // The parts before, inside and after the selected text, then the answer.
                int[] bounds = { 0, start, start + length, text.Length, display.Length };
                for (int i = 0; i < 4; i++)
                {
                    if (bounds[i + 1] == bounds[i])
                        continue;
                    int x = corner.X + Padding + MeasureText(display, bounds[i]).Width;
                    Color color = Selected ? SelectedTextColor : TextColor;
                    if (i == 1)
                    {
                        using (Brush back = new SolidBrush(SelectedBackColor))
                            g.FillRectangle(back, x, y, MeasureText(display, bounds[2]).Width - MeasureText(display, bounds[1]).Width, font.Height);
                        color = SelectedTextColor;
                    }
                    else if (i == 3 && errorText != null)
                        color = WarningColor;
                    using (Brush brush = new SolidBrush(color))
                        g.DrawString(display.Substring(bounds[i], bounds[i + 1] - bounds[i]), font, brush, x, y, format);
                }
                if (Focused)
                {
                    int x = corner.X + Padding + MeasureText(text, cursor).Width;
                    g.DrawLine(Pens.Blue, x, y, x, y + font.Height);
                    g.DrawRectangle(Pens.Gray, corner.X, corner.Y, size.Width - 1, size.Height - 1);
                }
            }
        }
    }
}

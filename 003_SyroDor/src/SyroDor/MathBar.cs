/*
 * Draws a titled, collapsible panel of buttons and turns mouse input into button states and
 * events, with MathButton drawing each button. The owner passes mouse calls with coordinates
 * relative to the bar's top-left corner, because every layout walk starts at x 0 and y
 * titleHeight. OnPaint draws from the origin the owner gives in its PaintEventArgs. SizeToPerform,
 * GetButtonIndex and OnPaint each repeat one row-wrapping layout, so a change to the wrap rule has
 * to be made in all three. Buttons raise InvalidateMe when their look changes and the bar passes
 * that on with itself as sender, next to its own SizeChanged, ShowTooltip and ButtonPushed events.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using torronex;

namespace SyroDor
{
    public class MathBar
    {
        /// <summary>
        /// Public field, so setting it raises no event; its Width is the wrap limit for every
        /// layout walk, and SizeToPerform recomputes only its Height.
        /// </summary>
        public Size Size;
        private bool hovered;
        public Point Location;
        private Collection<MathButton> buttons;
        private string text;
        private int titleHeight;
        private Font font;
        private bool collapsed;
        /// <summary>
        /// Set by a press in the title strip and read by OnMouseUp, so the bar toggles only when
        /// both press and release land in the title; OnMouseLeave and any release elsewhere clear
        /// it.
        /// </summary>
        private bool titlePressed;

        public event EventHandler SizeChanged;
        public event EventHandler ShowTooltip;
        public event EventHandler InvalidateMe;
        public event EventHandler ButtonPushed;

        public string Text
        {
            get { return this.text; }
            set
            {
                this.text = value;
                if (InvalidateMe != null)
                    InvalidateMe(this, null);
            }
        }

        /// <summary>
        /// Setting false also clears Hovered and Clicked on every button, so no button stays
        /// highlighted once the bar loses hover; InvalidateMe is raised only when the value really
        /// changes.
        /// </summary>
        public bool Hovered
        {
            get { return this.hovered; }
            set
            {
                bool invalidate = hovered != value;
                hovered = value;
                if (invalidate)
                {
                    if (!value)
                    {
                        for (int i = 0, l = buttons.Count; i < l; i++)
                        {
                            if (buttons[i].Hovered)
                                buttons[i].Hovered = false;
                            if (buttons[i].Clicked)
                                buttons[i].Clicked = false;
                        }
                    }
                    if (InvalidateMe != null)
                        InvalidateMe(this, null);
                }
            }
        }

        public Collection<MathButton> Buttons
        {
            get { return this.buttons; }
        }

        /// <summary>
        /// Recomputes Size and raises SizeChanged, as OnMouseUp does when it toggles the bar.
        /// </summary>
        public bool Collapsed
        {
            get { return this.collapsed; }
            set
            {
                bool invalidate = collapsed != value;
                collapsed = value;

                if (invalidate)
                {
                    Size = SizeToPerform();
                    if (SizeChanged != null)
                        SizeChanged(this, null);
                    if (InvalidateMe != null)
                        InvalidateMe(this, null);
                }
            }
        }

        /// <summary>
        /// Size that bar would be if SizeChanged fires now
        /// </summary>
        private Size SizeToPerform()
        {
            // Example: Width 100, titleHeight 20, four buttons of 30 by 25; buttons 0 to 2 share
            // the first row (xOff 30, 60, 90), button 3 wraps because 100 - 90 < 30, so yOff ends
            // at 20 + 25 + 25 + 1 = 71.
            int xOff = 0;
            int yOff = titleHeight;
            // A collapsed bar keeps only the title height; an empty button list also gives
            // titleHeight, without the extra pixel.
            if (!collapsed)
            {
                for (int i = 0, l = buttons.Count; i < l; i++)
                {
                    // the wrap rule of OnPaint and GetButtonIndex: a button joins the row when
                    // the room left is at least the previous button's width
                    if (i == 0 || Size.Width - xOff >= buttons[i - 1].Size.Width)
                    {
                        if (i == 0)
                            yOff += buttons[i].Size.Height;
                        xOff += buttons[i].Size.Width;
                    }
                    else
                    {
                        xOff = buttons[i].Size.Width;
                        yOff += buttons[i].Size.Height;
                    } // if

                    // The extra pixel puts the outline that OnPaint draws at Size.Height - 1 just
                    // below the last row instead of across it.
                    if (i == (l - 1))
                        yOff += 1;
                } // for
            }
            // Width is carried over unchanged; only the height follows the button rows.
            Size s = new Size(this.Size.Width, yOff);
            return s;
        } // SizeToPerform
        #region p
        /// <summary>
        /// Gets button index by point, clear states if needed (for OnMouseUp)
        /// </summary>
        private int GetButtonIndex(Point point, bool clearStates)
        {
            // Returns the last button whose interior holds the point, or -1; the comparisons are
            // strict, so a point exactly on a button's edge hits nothing. Hover is set or cleared
            // on every button as a side effect.
            int ret = -1;
            int i = 0;             // index
            int l = buttons.Count; // length
            int xOff = 0;
            int yOff = titleHeight;
            while (i < l)
            {
                // if mouse pointer is right on button
                if (xOff < point.X && xOff + buttons[i].Size.Width > point.X &&
                    yOff < point.Y && yOff + buttons[i].Size.Height > point.Y)
                {
                    ret = i;
                    if (!buttons[i].Hovered)
                    {
                        buttons[i].Hovered = true;
                        // A tooltip is requested only on the change into hover, not on every move
                        // over the same button, and only when ToolTipText is non-null.
                        if (buttons[i].ToolTipText != null && ShowTooltip != null)
                            ShowTooltip(buttons[i], null);
                    } // if
                }
                else
                {
                    buttons[i].Hovered = false;
                } // if

                // With clearStates, Clicked is reset on every button, hit or not.
                if (clearStates)
                    buttons[i].Clicked = false;
                // ----------------------------------------------------------------

                // next calc position
                if (Size.Width - xOff >= 2 * buttons[i].Size.Width)   // if fits on the line
                    xOff += buttons[i].Size.Width;
                else                                                        // if not
                {
                    xOff = 0;
                    yOff += buttons[i].Size.Height;
                } // if

                i++; // increase index
            } // while
            return ret;
        } // GetButtonIndex

        #endregion p
        /// <summary>
        /// Recomputes Size from the current buttons and raises SizeChanged, without InvalidateMe.
        /// </summary>
        private void buttons_ItemsChanged(object sender, EventArgs e)
        {
            Size = SizeToPerform();

            if (SizeChanged != null)
                SizeChanged(this, null);
        } // buttons_ItemsChanged

        public void OnMouseDown(MouseEventArgs e)
        {
            // if MouseDown on title
            if (e.Y < titleHeight)
                titlePressed = true;
            else
            {
                // Only the button under the pointer at press time gets Clicked; OnMouseUp later
                // checks that flag.
                int buttonIndex = GetButtonIndex(e.Location, false);
                if (buttonIndex > -1)
                    buttons[buttonIndex].Clicked = true;
            } // if
        } // OnMouseDown

        public void OnMouseMove(MouseEventArgs e)
        {
            // Called for its side effect of updating hover states and tooltips; when no button is
            // hit, ShowTooltip is raised with a null sender.
            int idx = GetButtonIndex(e.Location, false);

            // if mouse left this
            if (idx == -1 && ShowTooltip != null)
                ShowTooltip(null, null);
        }

        public void OnMouseUp(MouseEventArgs e)
        {
            // if true click on title
            if (titlePressed && e.Y < titleHeight)
            {
                // Writes the field, not the Collapsed property, so this path raises SizeChanged
                // but not InvalidateMe.
                this.collapsed = !this.collapsed;
                titlePressed = false;
                Size = SizeToPerform();

                if (SizeChanged != null)
                    SizeChanged(this, null);

            }
            else // else - click on button
            {
                // a release anywhere else ends the title press too
                titlePressed = false;
                // ButtonPushed fires only when the release lands on a button still marked Clicked
                // by OnMouseDown; pressing one button and releasing on another pushes nothing.
                int buttonHandled = GetButtonIndex(e.Location, false);
                if (buttonHandled > -1 && buttons[buttonHandled].Clicked)
                    if (ButtonPushed != null)
                            ButtonPushed(buttons[buttonHandled], null);

                // Has to follow the check above, since this call clears Clicked on every button
                // and so ends the press.
                buttonHandled = GetButtonIndex(e.Location, true);
            } // if
        } // OnMouseUp

        public void OnMouseLeave(EventArgs e)
        {
            // Clears every hover, press and title press, so no half-finished press survives the
            // pointer leaving the bar.
            for (int i = 0, l = buttons.Count; i < l; i++)
            {
                buttons[i].Hovered = false;
                buttons[i].Clicked = false;
            }
            titlePressed = false;
        }

        public void OnPaint(PaintEventArgs e)
        {
            // ClipRectangle serves as the bar's origin, not only as a clip area: every shape is
            // placed from its X and Y plus the bar's own Size.
            Rectangle bounds = e.ClipRectangle;
            // Vertical gradient over the title strip, darker while the bar is hovered.
            LinearGradientBrush linGrBrush = new LinearGradientBrush(
                new Point(bounds.X, e.ClipRectangle.Y),
                new Point(e.ClipRectangle.X, e.ClipRectangle.Y + titleHeight),
                hovered ? Color.FromArgb(143, 173, 206) : Color.FromArgb(183, 202, 224), hovered ? Color.FromArgb(189, 211, 239) : Color.FromArgb(232, 240, 255));
            // draw title border
            e.Graphics.FillRectangle(linGrBrush, e.ClipRectangle.X, e.ClipRectangle.Y,
                Size.Width, titleHeight);
            // Only this brush is created here; the other brushes and pens are shared system
            // objects.
            linGrBrush.Dispose();
            // draw title string
            e.Graphics.DrawString(text, font, Brushes.Black,
                e.ClipRectangle.X + 1, e.ClipRectangle.Y + 1);
            // draw base rect
            e.Graphics.FillRectangle(SystemBrushes.Control,
                e.ClipRectangle.X, e.ClipRectangle.Y + titleHeight,
                Size.Width, Size.Height - titleHeight);

            // draws button
            e.Graphics.FillRectangle(Brushes.White,
                e.ClipRectangle.X + Size.Width - 12, e.ClipRectangle.Y + titleHeight / 2 - 4,
                8, 8);
            e.Graphics.DrawRectangle(Pens.Black,
                e.ClipRectangle.X + Size.Width - 12, e.ClipRectangle.Y + titleHeight / 2 - 4,
                8, 8);
            // An 8 by 8 box, 12 px in from the right edge and centered on the title, holds this
            // horizontal line as a minus sign; when collapsed a vertical line is added, turning it
            // into a plus.
            e.Graphics.DrawLine(Pens.Black,
                e.ClipRectangle.X + Size.Width - 10, e.ClipRectangle.Y + titleHeight / 2,
                e.ClipRectangle.X + Size.Width - 6, e.ClipRectangle.Y + titleHeight / 2);

            // This loop repeats GetButtonIndex's layout, so hit testing matches what is drawn.
            if (!collapsed)
            {
                int i = 0;             // index
                int l = buttons.Count; // length
                int xOff = 0;
                int yOff = titleHeight;

                while (i < l)
                {
                    // Each button gets its own rectangle through PaintEventArgs, which
                    // MathButton.OnPaint also uses as its origin.
                    buttons[i].OnPaint(new PaintEventArgs(e.Graphics,
                        new Rectangle(e.ClipRectangle.X + xOff,
                            e.ClipRectangle.Y + yOff,
                            buttons[i].Size.Width, buttons[i].Size.Height)));

                    // next calc position
                    if (Size.Width - xOff >= 2 * buttons[i].Size.Width)   // if fits on the line
                        xOff += buttons[i].Size.Width;
                    else                                                        // if not
                    {
                        xOff = 0;
                        yOff += buttons[i].Size.Height;
                    } // if
                    i++; // increase index
                } // while
            }
            else
            {
                e.Graphics.DrawLine(Pens.Black,
                e.ClipRectangle.X + Size.Width - 8, e.ClipRectangle.Y + titleHeight / 2 - 2,
                e.ClipRectangle.X + Size.Width - 8, e.ClipRectangle.Y + titleHeight / 2 + 2);
            }
            // Size - 1 keeps the right and bottom lines inside the bar's area.
            e.Graphics.DrawRectangle(Pens.Black, e.ClipRectangle.X, e.ClipRectangle.Y,
                Size.Width - 1, Size.Height - 1);

        } // OnPaint

        public void AddButton(MathButton button)
        {
            // Each button's InvalidateMe is passed on, so a hover or press change on any button
            // reaches the owner with the bar as sender.
            buttons.Add(button);
            button.InvalidateMe += new EventHandler(button_InvalidateMe);
        } // AddButton

        void  button_InvalidateMe(object sender, EventArgs e)
        {
            if (InvalidateMe != null)
                InvalidateMe(this, null);
        }

        public override string ToString()
        {
            // Returns the title, or null if none was set.
            return this.Text;
        } // ToString
        
    } // MathBar

    /// <summary>
    /// One cell of the bar, holding its look (Image or Text), its hover and press state and a
    /// tooltip; MathBar sets the states and calls OnPaint.
    /// </summary>
    public class MathButton
    {
        public Size Size;
        private bool hovered;
        private bool clicked;
        private string text;
        private string action;
        private string toolTipText;
        public string ShortCut;
        private Image image;
        private Font font;

        public event EventHandler InvalidateMe;

        public bool Hovered
        {
            get { return hovered; }
            set
            {
                // Hovered and Clicked raise InvalidateMe only on a real change, while Text and
                // Image raise it on every set.
                bool invalidate = hovered != value;
                hovered = value;
                if (invalidate && InvalidateMe != null)
                    InvalidateMe(this, null);
            }
        }

        public bool Clicked
        {
            get { return clicked; }
            set
            {
                bool invalidate = clicked != value;
                clicked = value;
                if (invalidate && InvalidateMe != null)
                    InvalidateMe(this, null);
            }
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                if (InvalidateMe != null)
                    InvalidateMe(this, null);
            }
        }

        public string Action
        {
            get { return action; }
            set { action = value; }
        }

        public string ToolTipText
        {
            get
            {
                // Example: toolTipText "Square root" with ShortCut "Ctrl+R" gives "Square root
                // (Ctrl+R)"; ShortCut alone gives "(Ctrl+R)"; both null gives null, which keeps
                // MathBar from raising ShowTooltip.
                string ret = null;
                if (toolTipText != null)
                    ret += toolTipText;
                if (ShortCut != null)
                    ret += (ret != null ? " " : "") + "(" + ShortCut + ")";
                return ret;
            }
            set
            {
                toolTipText = value;
            }
        }

        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                if (InvalidateMe != null)
                    InvalidateMe(this, null);
            }
        }

        /// <summary>
        /// Draws at e.ClipRectangle's corner using its own Size; an image, when set, is drawn
        /// instead of the text.
        /// </summary>
        public void OnPaint(PaintEventArgs e)
        {
            // A pressed button shifts its image or text one pixel right and down.
            int pressedOffset = 0;
            if (clicked)
                pressedOffset = 1;
            // if mouse over then fill with light color
            if (hovered)
                e.Graphics.FillRectangle(SystemBrushes.ControlLight,
                        e.ClipRectangle.X, e.ClipRectangle.Y,
                        Size.Width, Size.Height);
            // if this has an image
            if (image != null)
                // draw centered inside the button
                e.Graphics.DrawImage(image, pressedOffset + e.ClipRectangle.X +
                    (Size.Width - image.Width) / 2,
                    pressedOffset + e.ClipRectangle.Y + (Size.Height - image.Height) / 2);
            // else if this has a text, draw the text
            else if (text != null)
            {
                // get text length in pixels
                SizeF textLength = e.Graphics.MeasureString(text, font);
                // The measured size is truncated to int before centering, so text can sit up to a
                // pixel off center.
                e.Graphics.DrawString(text, font, Brushes.Black,
                    pressedOffset + e.ClipRectangle.X + (Size.Width - (int)textLength.Width) / 2,
                    pressedOffset + e.ClipRectangle.Y + (Size.Height - (int)textLength.Height) / 2);
            } // if

            // Hover draws one black frame, and a press adds a second frame just inside it.
            if (hovered || clicked)
            {
                e.Graphics.DrawRectangle(Pens.Black,
                    e.ClipRectangle.X, e.ClipRectangle.Y,
                    Size.Width - 1, Size.Height - 1);
                if (clicked)
                    e.Graphics.DrawRectangle(Pens.Black,
                        e.ClipRectangle.X + 1, e.ClipRectangle.Y + 1,
                        Size.Width - 2, Size.Height - 2);
            }


        } // OnPaint
    } // MathButton
}

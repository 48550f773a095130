/*
 * Draws a collapsible titled panel of small buttons laid out left to right in rows, and turns
 * mouse events passed in by a host into hover, press and push states. The bar reports back through
 * events: InvalidateMe asks for a repaint, SizeChanged follows a height recompute, ShowTooltip
 * fires when a button gains hover, and ButtonPushed fires when a release lands on the button the
 * press marked. SizeToPerform, GetButtonIndex and OnPaint walk the buttons with the same wrap
 * rule, so the computed height, the hit areas and the drawn positions line up.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using torronex;

namespace TalviMex.Desktop {
    public class MathBar {
        /// <summary>
        /// Width is kept as set; SizeToPerform only replaces the height.
        /// </summary>
        public Size Size;
        private bool hovered;
        public Point Location;
        public event EventHandler SizeChanged;
        public event EventHandler ShowTooltip;
        public event EventHandler InvalidateMe;
        public event EventHandler ButtonPushed;
        private Collection<MathButton> buttons;
        private string text;
        /// <summary>
        /// Height of the title strip in pixels; points above it belong to the title, and the first
        /// button row starts at it.
        /// </summary>
        private int titleHeight;
        private Font font;
        private bool collapsed;
        /// <summary>
        /// Set by a mouse down on the title and cleared by every mouse up or leave, so toggling
        /// collapse needs both press and release on the title.
        /// </summary>
        private bool titlePressed;

        public string Text {
            get { return text; }
            set {
                text = value;
                if (InvalidateMe != null) InvalidateMe(this, null);
            }
        }
        /// <summary>
        /// Only a real change raises InvalidateMe; turning hover off also clears each button's
        /// hover and press flags, which for buttons added through AddButton raise further
        /// InvalidateMe calls.
        /// </summary>
        public bool Hovered {
            get { return hovered; }
            set {
                bool fire = (hovered != value);
                hovered = value;
                if (fire) {
                    if (!value) {
                        for (int i = 0, count = buttons.Count; i < count; i++) {
                            if (buttons[i].Hovered) buttons[i].Hovered = false;
                            if (buttons[i].Clicked) buttons[i].Clicked = false;
                        }
                    }
                    if (InvalidateMe != null) InvalidateMe(this, null);
                }
            }
        }
        public Collection<MathButton> Buttons { get { return buttons; } }
        public bool Collapsed {
            get { return collapsed; }
            set {
                bool fire = (collapsed != value);
                collapsed = value;
                // The height follows the state, as a click on the title does.
                if (fire) {
                    Size = SizeToPerform();
                    if (SizeChanged != null) SizeChanged(this, null);
                }
                if (fire && InvalidateMe != null) InvalidateMe(this, null);
            }
        }

        /// <summary>
        /// Subscribing to ItemsChanged keeps the height in step with the button list; 50 by 50 is
        /// only the starting size.
        /// </summary>
        public MathBar() {
            buttons = new Collection<MathButton>();
            buttons.ItemsChanged += new EventHandler(buttons_ItemsChanged);
            Size = new Size(50, 50);
            text = "MenuBar";
            font = new Font(FontFamily.GenericSerif, 8, FontStyle.Bold);
            titleHeight = 16;

            hovered = false;
            collapsed = false;
            titlePressed = false;
        }

        /// <summary>
        /// Keeps the current width and sums the title plus one button height per row; a collapsed
        /// bar gets just the title height. Example: width 50 and four 20 by 20 buttons give two
        /// rows of two, so 16 + 20 + 20 + 1 = 57.
        /// </summary>
        Size SizeToPerform() {
            int
                width = 0,
                height = titleHeight;

            if (!collapsed) {
                for (int i = 0, count = buttons.Count; i < count; i++) {
                    // A button joins the row when the room left is at least the previous button's
                    // width: the wrap rule of OnPaint and GetButtonIndex.
                    if (i == 0 || Size.Width - width >= buttons[i - 1].Size.Width) {
                        if (i == 0) height += buttons[i].Size.Height;
                        width += buttons[i].Size.Width;
                    } else {
                        width = buttons[i].Size.Width;
                        height += buttons[i].Size.Height;
                    }
                    // Adds one pixel below the last row.
                    if (i == count - 1) height++;
                }
            }

            return new Size(Size.Width, height);
        }
        /// <summary>
        /// Returns the index of the button under point, or -1, with point taken relative to the
        /// bar's top-left corner. As it walks, it sets hover on the hit button and clears it on the
        /// others, raises ShowTooltip with a newly hovered button as sender when that button has
        /// tooltip text, and with clearStates also clears every Clicked flag. The strict
        /// comparisons leave button edges outside the hit area.
        /// </summary>
        int GetButtonIndex(Point point, bool clearStates) {
            int retVal = -1;
            int
                i = 0,		//index
                count = buttons.Count,
                x = 0,
                y = titleHeight;

            for (; i < count; i++) {
                //button 'hit' test
                if (x < point.X && x + buttons[i].Size.Width > point.X && y < point.Y && y + buttons[i].Size.Height > point.Y) {
                    retVal = i;
                    //set 'hovered' flag
                    if (!buttons[i].Hovered) {
                        buttons[i].Hovered = true;
                        if (buttons[i].ToolTipText != null && ShowTooltip != null) ShowTooltip(buttons[i], null);
                    }
                } else buttons[i].Hovered = false;

                //clear button state
                if (clearStates) buttons[i].Clicked = false;

                //next button location
                if (Size.Width - x >= 2 * buttons[i].Size.Width) x += buttons[i].Size.Width;
                else {
                    // Wrap example: width 50 and 20-pixel buttons; after the button at x 20 only
                    // 30 pixels remain, less than 40, so the next one starts at x 0 one row lower.
                    x = 0;
                    y += buttons[i].Size.Height;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Any change to the list recomputes the height and reports it to the host.
        /// </summary>
        void buttons_ItemsChanged(object sender, EventArgs e) {
            Size = SizeToPerform();
            if (SizeChanged != null) SizeChanged(this, null);
        }
        /// <summary>
        /// A press on the title only arms the collapse toggle; a press on a button marks it Clicked
        /// so OnMouseUp can tell whether the release lands on that same button.
        /// </summary>
        public void OnMouseDown(MouseEventArgs e) {
            if (e.Y < titleHeight) {
                titlePressed = true;
                return;
            }

            int index = GetButtonIndex(e.Location, false);
            if (index > -1) buttons[index].Clicked = true;
        }
        /// <summary>
        /// Refreshes the hover flags; when no button is under the pointer, ShowTooltip is raised
        /// with a null sender.
        /// </summary>
        public void OnMouseMove(MouseEventArgs e) {
            int index = GetButtonIndex(e.Location, false);
            if (index == -1 && ShowTooltip != null) ShowTooltip(null, null);
        }
        public void OnMouseUp(MouseEventArgs e) {
            if (titlePressed && e.Y < titleHeight) {
                // Sets the field rather than Collapsed, so only SizeChanged is raised here, not
                // InvalidateMe.
                collapsed = !collapsed;
                titlePressed = false;
                Size = SizeToPerform();
                if (SizeChanged != null) SizeChanged(this, null);
                return;
            }
            // A release anywhere else ends the title press too.
            titlePressed = false;
            int index = GetButtonIndex(e.Location, false);
            // A press on one button released on another pushes nothing, since the button under the
            // release is not Clicked.
            if (index > -1 && buttons[index].Clicked && ButtonPushed != null) ButtonPushed(buttons[index], null);
            // A second pass clears every Clicked flag, so a press never carries over to a later
            // release.
            GetButtonIndex(e.Location, true);
        }
        public void OnMouseLeave(EventArgs e) {
            for (int i = 0, count = buttons.Count; i < count; i++) {
                buttons[i].Hovered = false;
                buttons[i].Clicked = false;
            }
            titlePressed = false;
        }
        /// <summary>
        /// Uses the clip rectangle's top-left corner as the bar's origin and Size, not the clip
        /// size, for all extents.
        /// </summary>
        public void OnPaint(PaintEventArgs e) {

            //title painting
            LinearGradientBrush lgb = new LinearGradientBrush
                (new Point(e.ClipRectangle.X, e.ClipRectangle.Y), new Point(e.ClipRectangle.X, e.ClipRectangle.Y + titleHeight),
                (hovered) ? Color.FromArgb(143, 173, 206): Color.FromArgb(183, 202, 224),
                (hovered) ? Color.FromArgb(189, 211, 239) : Color.FromArgb(232, 240, 255));

            e.Graphics.FillRectangle(lgb, e.ClipRectangle.X, e.ClipRectangle.Y, Size.Width, titleHeight);
            lgb.Dispose();
            e.Graphics.DrawString(text, font, Brushes.Black, e.ClipRectangle.X + 1, e.ClipRectangle.Y + 1);
            e.Graphics.FillRectangle(SystemBrushes.Control, e.ClipRectangle.X, e.ClipRectangle.Y + titleHeight, Size.Width, Size.Height - titleHeight);

            // An 8 by 8 box near the title's right end holds a minus sign; when collapsed, a
            // vertical stroke through its center turns it into a plus.
            e.Graphics.FillRectangle(Brushes.White,
                e.ClipRectangle.X + Size.Width - 12,
                e.ClipRectangle.Y + titleHeight / 2 - 4,
                8, 8);
            e.Graphics.DrawRectangle(Pens.Black,
                e.ClipRectangle.X + Size.Width - 12,
                e.ClipRectangle.Y + titleHeight / 2 - 4,
                8, 8);
            e.Graphics.DrawLine(Pens.Black,
                e.ClipRectangle.X + Size.Width - 10,
                e.ClipRectangle.Y + titleHeight / 2,
                e.ClipRectangle.X + Size.Width - 6,
                e.ClipRectangle.Y + titleHeight / 2);

            //buttons painting
            if (!collapsed) {
                int
                    i = 0,		//index
                    count = buttons.Count,
                    x = 0,
                    y = titleHeight;
                for (; i < count; i++) {
                    // Each button gets a clip rectangle equal to its slot, which
                    // MathButton.OnPaint uses as its origin.
                    buttons[i].OnPaint(new PaintEventArgs
                        (e.Graphics, new Rectangle
                            (e.ClipRectangle.X + x, e.ClipRectangle.Y + y,
                            buttons[i].Size.Width, buttons[i].Size.Height)));
                    //next button location
                    if (Size.Width - x >= 2 * buttons[i].Size.Width) x += buttons[i].Size.Width;
                    else {
                        x = 0;
                        y += buttons[i].Size.Height;
                    }
                }
            } else {
                e.Graphics.DrawLine(Pens.Black,
                    e.ClipRectangle.X + Size.Width - 8,
                    e.ClipRectangle.Y + titleHeight / 2 - 2,
                    e.ClipRectangle.X + Size.Width - 8,
                    e.ClipRectangle.Y + titleHeight / 2 + 2);
            }

            //border
            e.Graphics.DrawRectangle(Pens.Black, e.ClipRectangle.X, e.ClipRectangle.Y, Size.Width - 1, Size.Height - 1);
        }

        /// <summary>
        /// Only buttons added here relay their InvalidateMe to the bar; buttons added straight to
        /// Buttons still resize the bar through ItemsChanged, but their repaint requests are not
        /// passed on.
        /// </summary>
        public void AddButton(MathButton button) {
            buttons.Add(button);
            button.InvalidateMe += new EventHandler(button_InvalidateMe);
        }
        void button_InvalidateMe(object sender, EventArgs e) {
            if (InvalidateMe != null) InvalidateMe(this, null);
        }

        public override string ToString() {
            return Text;
        }
    }
}

/*
 * Holds one button's face, text or image, its action string and its tooltip, and paints the button
 * into the rectangle a MathBar assigns. The bar sets the hover and press flags; changes to them,
 * to the text or to the image raise InvalidateMe, which MathBar.AddButton relays as the bar's own
 * repaint request.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace TalviMex.Desktop {
    public class MathButton {
        public Size Size;
        private bool hovered;
        private bool clicked;
        public event EventHandler InvalidateMe;
        private string text;
        private string action;
        private string toolTipText;
        public string ShortCut;
        private Image image;
        private Font font;

        /// <summary>
        /// Hovered and Clicked raise InvalidateMe only on a real change, so the bar can set them on
        /// every mouse move without a repaint each time.
        /// </summary>
        public bool Hovered {
            get { return hovered; }
            set {
                bool fire = (hovered != value);
                hovered = value;
                if (fire && InvalidateMe != null) InvalidateMe(this, null);
            }
        }
        public bool Clicked {
            get { return clicked; }
            set {
                bool fire = (clicked != value);
                clicked = value;
                if (fire && InvalidateMe != null) InvalidateMe(this, null);
            }
        }
        /// <summary>
        /// Text and Image raise InvalidateMe on every set, even to the same value.
        /// </summary>
        public string Text {
            get { return text; }
            set {
                text = value;
                if (InvalidateMe != null) InvalidateMe(this, null);
            }
        }
        public string Action {
            get { return action; }
            set { action = value; }
        }
        /// <summary>
        /// Combines the tooltip with the shortcut in parentheses: "Sum" and "F2" give "Sum (F2)",
        /// "F2" alone gives "(F2)", and both null give null, which MathBar treats as no tooltip.
        /// </summary>
        public string ToolTipText {
            get {
                string result = null;
                // Appending to null yields the tooltip itself, since C# concatenation treats null
                // as empty.
                if (toolTipText != null) result += toolTipText;
                if (ShortCut != null) result = result + (result == null ? "" : " ") + "(" + ShortCut + ")";
                return result;
            }
            set { toolTipText = value; }
        }
        public Image Image {
            get { return image; }
            set {
                image = value;
                if (InvalidateMe != null) InvalidateMe(this, null);
            }
        }

        public MathButton(string text, string action) {
            this.text = text;
            this.action = action;
            ToolTipText = null;
            ShortCut = null;
            font = new Font(FontFamily.GenericSerif, 10);
            image = null;
            Size = new Size(20, 20);
        }
        /// <summary>
        /// The text stays null; OnPaint draws the image whenever one is set and the text only when
        /// there is no image.
        /// </summary>
        public MathButton(Image image, string action) {
            this.text = null;
            this.action = action;
            this.image = image;
            font = new Font(FontFamily.GenericSerif, 10);
            Size = new Size(20, 20);
        }

        /// <summary>
        /// Centers the content in Size and shifts it one pixel right and down while pressed; hover
        /// adds a light fill and an outline, and a press adds a second, inner outline. Example: a
        /// 16-pixel image in a 20-pixel button starts 2 pixels in, or 3 while pressed.
        /// </summary>
        public void OnPaint(PaintEventArgs e) {
            int
                x = 0,
                y = 0;

            if (clicked) {
                x++;
                y++;
            }

            if (hovered) e.Graphics.FillRectangle(SystemBrushes.ControlLight, e.ClipRectangle.X, e.ClipRectangle.Y, Size.Width, Size.Height);
            if (image != null) e.Graphics.DrawImage(image, x + e.ClipRectangle.X + (Size.Width - image.Width) / 2, y + e.ClipRectangle.Y + (Size.Height - image.Height) / 2);
            else if (text != null) {
                SizeF size = e.Graphics.MeasureString(text, font);
                e.Graphics.DrawString(text, font, Brushes.Black, x + e.ClipRectangle.X + (Size.Width - (int)size.Width) / 2, y + e.ClipRectangle.Y + (Size.Height - (int)size.Height) / 2);
            }
            if (hovered || clicked) {
                e.Graphics.DrawRectangle(Pens.Black, e.ClipRectangle.X, e.ClipRectangle.Y, Size.Width - 1, Size.Height - 1);
                if (clicked) e.Graphics.DrawRectangle(Pens.Black, e.ClipRectangle.X + 1, e.ClipRectangle.Y + 1, Size.Width - 2, Size.Height - 2);
            }
        }
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;

namespace SMathDecision
{
    /// <summary>
    /// One region of a sheet. It is no Control of its own: the canvas (or a printer, or an
    /// off-screen image) calls OnPaint, which draws at the corner of e.ClipRectangle.
    /// </summary>
    public abstract class CommonControl
    {
        // Measures text when no window is there to give a Graphics.
        static readonly Graphics measure = Graphics.FromImage(new Bitmap(1, 1));
        protected const int Padding = 4;

        Point location;
        bool focused;
        int fontHeight = 10;

        public Color TextColor = SystemColors.WindowText;
        public Color SelectedTextColor = SystemColors.HighlightText;
        public Color BackColor = SystemColors.Window;
        public Color SelectedBackColor = SystemColors.Highlight;
        public Color WarningColor = Color.Red;
        /// <summary>
        /// A frame is drawn around the region.
        /// </summary>
        public bool Border;
        /// <summary>
        /// The region is selected as a whole on its sheet.
        /// </summary>
        public bool Selected;

        public Point Location
        {
            get { return location; }
            set { location = value; }
        }

        public Size Size
        {
            get
            {
                Size text = MeasureText(DisplayText, DisplayText.Length);
                return new Size(text.Width + 2 * Padding, text.Height + 2 * Padding);
            }
        }

        public Rectangle Bounds
        {
            get { return new Rectangle(location, Size); }
        }

        public bool Focused
        {
            get { return focused; }
            set { focused = value; }
        }

        /// <summary>
        /// The font size in points.
        /// </summary>
        public int FontHeight
        {
            get { return fontHeight; }
            set { fontHeight = value; }
        }

        /// <summary>
        /// The whole line the region shows.
        /// </summary>
        public abstract string DisplayText { get; }

        protected Font CreateFont()
        {
            return CreateFont(fontHeight);
        }

        /// <summary>
        /// The font of a region of the given size; a size that no font takes throws.
        /// </summary>
        internal static Font CreateFont(int height)
        {
            return new Font(FontFamily.GenericSansSerif, height, FontStyle.Regular, GraphicsUnit.Point);
        }

        /// <summary>
        /// The size of the first length characters of text.
        /// </summary>
        protected Size MeasureText(string text, int length)
        {
            using (Font font = CreateFont())
            {
                lock (measure)
                {
                    SizeF size = measure.MeasureString(text.Substring(0, length), font, PointF.Empty, Format);
                    return new Size((int)Math.Ceiling(size.Width), font.Height);
                }
            }
        }

        /// <summary>
        /// Text is drawn and measured without the padding GDI+ adds, so that parts drawn one after
        /// another fit.
        /// </summary>
        protected static StringFormat Format
        {
            get
            {
                StringFormat format = new StringFormat(StringFormat.GenericTypographic);
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                return format;
            }
        }

        public abstract void OnPaint(PaintEventArgs e);

        /// <summary>
        /// The region drawn alone.
        /// </summary>
        public Image GetImage()
        {
            Size size = Size;
            Bitmap image = new Bitmap(size.Width, size.Height);
            using (Graphics g = Graphics.FromImage(image))
                OnPaint(new PaintEventArgs(g, new Rectangle(0, 0, size.Width, size.Height)));
            return image;
        }
    }
}

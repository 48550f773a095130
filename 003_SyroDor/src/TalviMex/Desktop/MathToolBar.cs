/*
 * A custom control that stacks MathBar objects vertically, paints them into an off-screen bitmap
 * and routes mouse input to the bar under the pointer. Each bar starts one pixel above the
 * previous bar's bottom, so neighbouring bars share a border row. Painting records each bar's
 * Location, and the InvalidateMe handler later uses that Location to repaint only that bar. Mouse
 * events use the same stacking to find the bar and shift Y into that bar's own coordinates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TalviMex.Desktop
{
    public class MathToolbar : Control
    {
        /// <summary>
        /// The back buffer and its Graphics are kept between paints and rebuilt only when the
        /// control's size changes.
        /// </summary>
        private Bitmap _bmp = null;
        private Graphics _graphics;

        List<MathBar> bars;

        /// <summary>
        /// Returns the live list; bars added to it directly do not get the event hookups that
        /// AddBar makes.
        /// </summary>
        public List<MathBar> Bars
        {
            get 
            { 
                return this.bars; 
            }
        }

        public MathToolbar()
        {
            this.bars = new List<MathBar>();
            this.tip = new ToolTip();
        }

        /// <summary>
        /// Finds the first bar whose running bottom lies below y and returns in loc that bottom
        /// plus one. As a side effect it marks only that bar as hovered. Example: bar heights 20
        /// and 30 give bottoms 19 and 48, so y=25 returns index 1 with loc=49. With no match it
        /// returns -1 and loc stays 0.
        /// </summary>
        private int GetBarIndexByYPos(int y, out int loc)
        {
            loc = 0;
            int found = -1;

            for (int index = 0, length = this.bars.Count, bottom = 0; index < length; ++index)
            {
                bottom += this.bars[index].Size.Height - 1;

                if (found == -1 && y < bottom)
                {
                    found = index;
                    loc = bottom + 1;
                    this.bars[index].Hovered = true;
                }
                else
                    this.bars[index].Hovered = false;
            }
            
            return found;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            int loc;
            int index = this.GetBarIndexByYPos(e.Y, out loc);
            
            // loc minus the bar's height is the bar's top: in the example 49-30=19, so y=25
            // becomes local Y 6. This matches the top that OnPaint uses.
            if (index > -1)
                this.bars[index].OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y - (loc - this.bars[index].Size.Height), e.Delta));
            
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            int loc;
            int index = this.GetBarIndexByYPos(e.Y, out loc);

            if (index > -1)
                this.bars[index].OnMouseMove(new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y - (loc - this.bars[index].Size.Height), e.Delta));

            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            int loc;
            int index = this.GetBarIndexByYPos(e.Y, out loc);

            if (index > -1)
                this.bars[index].OnMouseUp(new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y - (loc - this.bars[index].Size.Height), e.Delta));

            base.OnMouseUp(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            for (int index = 0, length = this.bars.Count; index < length; ++index)
                this.bars[index].Hovered = false;

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Left empty because OnPaint clears and redraws the whole buffer itself, which avoids a
        /// separate background erase before each paint.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent) { }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (this._bmp == null || this._bmp.Width != this.Width || this._bmp.Height != this.Height)
            {
                if (this._bmp != null)
                {
                    this._graphics.Dispose();
                    this._bmp.Dispose();
                }
                this._bmp = new Bitmap(this.Width, this.Height);
                this._graphics = Graphics.FromImage(this._bmp);
            }

            this._graphics.Clear(SystemColors.Control);

            for (int index = 0, length = this.bars.Count, top = 0; index < length; ++index)
            {
                // Each bar is drawn into its own full-width strip of the buffer, at the same
                // one-pixel overlap that GetBarIndexByYPos uses.
                if (e.ClipRectangle.Bottom > top || e.ClipRectangle.Y < top + this.bars[index].Size.Height)
                    this.bars[index].OnPaint(new PaintEventArgs(this._graphics, new Rectangle(0, top, this.Width, this.bars[index].Size.Height)));
                
                // Bar locations are only set here, so they are up to date only after at least one
                // paint.
                this.bars[index].Location = new Point(0, top);
                top += this.bars[index].Size.Height - 1;
            }

            e.Graphics.DrawImage(this._bmp, 0, 0);
            base.OnPaint(e);
        }


        public void AddBar(MathBar bar)
        {
            this.bars.Add(bar);
            // These handlers let a bar resize the toolbar, set the shared tooltip and ask for its
            // own area to be repainted.
            bar.SizeChanged += bar_SizeChanged;
            bar.ShowTooltip += bar_ShowTooltip;
            bar.InvalidateMe += bar_InvalidateMe;
        }

        private ToolTip tip;

        private void bar_ShowTooltip(object sender, EventArgs e)
        {
            // A MathButton sender sets its text as the tooltip for the whole toolbar control; any
            // other sender clears all tooltips.
            if (sender != null && sender is MathButton)
                this.tip.SetToolTip(this, ((MathButton)sender).ToolTipText);
            else
                this.tip.RemoveAll();
        }

        private void bar_InvalidateMe(object sender, EventArgs e)
        {
            if (sender != null && sender is MathBar)
            {
                MathBar mb = (MathBar)sender;
                // Uses the Location recorded during the last paint to invalidate only this bar's
                // area.
                Invalidate(new Rectangle(mb.Location, mb.Size));
            }
        }

        private void bar_SizeChanged(object sender, EventArgs e)
        {
            // A change in one bar's height moves every bar below it, so the whole control is
            // repainted.
            Invalidate(new Rectangle(0, 0, Width, Height));
        }
    }
}

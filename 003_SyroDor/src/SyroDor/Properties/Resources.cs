/*
 * Each property builds a new, empty square bitmap through Blank on every read, so two reads never
 * return the same object. The caller owns the Bitmap it gets and may dispose it. All the images
 * are 16 pixels on a side except document, which is 32.
 */
using System.Drawing;

namespace SyroDor.Properties
{
    /// <summary>
    /// The images of the menus and toolbars. Their art is missing: each is a blank placeholder.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The Bitmap(width, height) constructor uses a 32-bit ARGB format with every pixel zero,
        /// which makes the image fully transparent.
        /// </summary>
        private static Bitmap Blank(int size)
        {
            return new Bitmap(size, size);
        }

        internal static Bitmap alignh { get { return Blank(16); } }
        internal static Bitmap alignv { get { return Blank(16); } }
        internal static Bitmap book { get { return Blank(16); } }
        internal static Bitmap configure { get { return Blank(16); } }
        /// <summary>
        /// This is the only 32-pixel image here.
        /// </summary>
        internal static Bitmap document { get { return Blank(32); } }
        internal static Bitmap document16 { get { return Blank(16); } }
        internal static Bitmap edit16 { get { return Blank(16); } }
        internal static Bitmap exit { get { return Blank(16); } }
        internal static Bitmap fileclose { get { return Blank(16); } }
        internal static Bitmap filenew { get { return Blank(16); } }
        internal static Bitmap fileopen { get { return Blank(16); } }
        internal static Bitmap fileprint { get { return Blank(16); } }
        internal static Bitmap filesave { get { return Blank(16); } }
        internal static Bitmap filesaveas { get { return Blank(16); } }
        internal static Bitmap frameprint { get { return Blank(16); } }
        internal static Bitmap funct { get { return Blank(16); } }
        internal static Bitmap money { get { return Blank(16); } }
        internal static Bitmap reload3 { get { return Blank(16); } }
        internal static Bitmap stop { get { return Blank(16); } }
    }
}

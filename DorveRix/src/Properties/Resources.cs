/*
 * Gives each tool strip image as a 32 by 32 bitmap drawn on request, light grey with a grey
 * one-pixel border, so every image looks the same.
 */
using System.Drawing;

namespace DorveRix.Properties
{
    /// <summary>
    /// The tool strip images, as blank placeholders: the program's own art is not part of the
    /// sources.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap Blank()
        {
            Bitmap bitmap = new Bitmap(32, 32);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.WhiteSmoke);
                // The rectangle runs to 31, not 32, because DrawRectangle covers its width plus
                // one pixel; 31 keeps the right and bottom edges inside the bitmap.
                g.DrawRectangle(Pens.Gray, 0, 0, 31, 31);
            }
            return bitmap;
        }

        /// <summary>
        /// Each getter draws a new Bitmap on every read, so two reads never give the same object
        /// and each holds its own GDI+ image until it is disposed.
        /// </summary>
        internal static Bitmap Save { get { return Blank(); } }
        internal static Bitmap Printer { get { return Blank(); } }
        internal static Bitmap Zoom_in { get { return Blank(); } }
        internal static Bitmap Zoom_out { get { return Blank(); } }
        internal static Bitmap Properties { get { return Blank(); } }
        internal static Bitmap Exit { get { return Blank(); } }
        internal static Bitmap OpenFile { get { return Blank(); } }
        internal static Bitmap Graph { get { return Blank(); } }
        internal static Bitmap filter { get { return Blank(); } }
        internal static Bitmap excel { get { return Blank(); } }
        internal static Bitmap Pdf { get { return Blank(); } }
        internal static Bitmap Portable_Device { get { return Blank(); } }
        internal static Bitmap Offline { get { return Blank(); } }
        internal static Bitmap thermometer { get { return Blank(); } }
        internal static Bitmap setupLM1 { get { return Blank(); } }
        internal static Bitmap channelConfig { get { return Blank(); } }
        internal static Bitmap StopBatch { get { return Blank(); } }
        internal static Bitmap Download { get { return Blank(); } }
        internal static Bitmap Stop1 { get { return Blank(); } }
        internal static Bitmap Calculator { get { return Blank(); } }
        internal static Bitmap Help { get { return Blank(); } }
    }
}

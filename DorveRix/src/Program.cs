using System;
using System.Windows.Forms;

namespace DorveRix
{
    static class Program
    {
        /// <summary>
        /// Starts the main window; a .cr file given as the first argument is opened in it.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(args.Length > 0 ? new DorveRix(args[0]) : new DorveRix());
        }
    }
}

/*
 * Borderless, centred window with the program name filling it and the product version along the
 * bottom. It has no buttons or timer, so whatever shows it must also close it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DorveRix
{
    /// <summary>
    /// The window shown while the main window starts.
    /// </summary>
    public class Splash : Form
    {
        public Splash()
        {
            Label title = new Label
            {
                Text = "DorveRix",
                Font = new Font("Arial", 28, FontStyle.Bold),
                ForeColor = Color.DarkSlateBlue,
                TextAlign = ContentAlignment.MiddleCenter,
                Dock = DockStyle.Fill
            };
            Label subtitle = new Label
            {
                Text = "Chart Recorder Data Manager  " + Application.ProductVersion,
                TextAlign = ContentAlignment.MiddleCenter,
                Dock = DockStyle.Bottom,
                Height = 30
            };
            // The Fill label is added first so WinForms docks the Bottom label before it. Added
            // the other way round, the title would fill the whole window and the subtitle would
            // cover its lower part.
            this.Controls.Add(title);
            this.Controls.Add(subtitle);
            this.BackColor = Color.LightGoldenrodYellow;
            this.ClientSize = new Size(420, 220);
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ShowInTaskbar = false;
        }
    }
}

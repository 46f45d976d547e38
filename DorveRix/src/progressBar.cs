using System.Drawing;
using System.Windows.Forms;

namespace DorveRix
{
    /// <summary>
    /// A small window that tells the user what is going on while the recorder is searched for or a
    /// batch is downloaded; a download also shows how far it has got.
    /// </summary>
    public class progressBar : Form
    {
        public Label progressLabel;
        public TextProgressBar downloadProgressBar;

        public progressBar(string title)
        {
            progressLabel = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleCenter };
            downloadProgressBar = new TextProgressBar { Dock = DockStyle.Top, Height = 24, Visible = title == "Download" };
            this.Controls.Add(downloadProgressBar);
            this.Controls.Add(progressLabel);
            this.Text = title;
            this.ClientSize = new Size(400, title == "Download" ? 70 : 45);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
        }
    }

    /// <summary>
    /// A bar filled to Position percent, with its Text written over it.
    /// </summary>
    public class TextProgressBar : Control
    {
        private int position;

        public TextProgressBar()
        {
            this.DoubleBuffered = true;
        }

        public int Position
        {
            get { return position; }
            set { position = value; Invalidate(); }
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(Color.White);
            e.Graphics.FillRectangle(Brushes.SteelBlue, 0, 0, Width * position / 100, Height);
            e.Graphics.DrawRectangle(Pens.Gray, 0, 0, Width - 1, Height - 1);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Color.Black);
        }
    }
}

/*
 * Lets the user pick one of seven fixed date and time patterns, each listed with the current time
 * written in it. OK stores the pick in the shared Constants.DATE_AND_TIME_FORMAT and asks the main
 * window to show the batch again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorveRix
{
    /// <summary>
    /// Chooses how dates and times are written in the tables and reports, and shows the batch
    /// again with it.
    /// </summary>
    public class DateFormats : Form
    {
        private static readonly string[] formats =
        {
            "dd-MM-yyyy HH:mm", "MM-dd-yyyy HH:mm", "yyyy-MM-dd HH:mm", "dd/MM/yyyy HH:mm",
            "MM/dd/yyyy HH:mm", "dd-MMM-yyyy HH:mm", "dd-MM-yyyy hh:mm tt"
        };
        private DorveRix lmDisp;
        private ListBox lstFormats;

        public DateFormats(DorveRix lmdisp)
        {
            lmDisp = lmdisp;
            InitializeComponent();
            foreach (string format in formats)
                lstFormats.Items.Add(format + "    (" + DateTime.Now.ToString(format) + ")");
            // Preselects the pattern now in use. A pattern not in the list gives IndexOf -1, which
            // Math.Max turns into the first entry.
            lstFormats.SelectedIndex = Math.Max(0, Array.IndexOf(formats, Constants.DATE_AND_TIME_FORMAT));
        }

        public void setFormat(string format)
        {
            Constants.DATE_AND_TIME_FORMAT = format;
            lmDisp.showBatchData();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            setFormat(formats[lstFormats.SelectedIndex]);
            Close();
        }

        private void InitializeComponent()
        {
            this.lstFormats = new ListBox { Location = new Point(12, 12), Size = new Size(300, 120) };
            Button btnOK = new Button { Text = "OK", Location = new Point(156, 140), Size = new Size(75, 23) };
            btnOK.Click += new EventHandler(btnOK_Click);
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(237, 140), Size = new Size(75, 23) };
            this.Controls.AddRange(new Control[] { lstFormats, btnOK, btnCancel });
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(324, 175);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Text = "Date Formats";
        }
    }
}

/*
 * A fixed about dialog built entirely in the constructor. It shows a label with the program's
 * name, the executing assembly's version and a one-line description, plus a single OK button.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace DorveRix
{
    /// <summary>
    /// Shows the program's name, version and what it does.
    /// </summary>
    public class CCRAboutBox : Form
    {
        public CCRAboutBox()
        {
            Label text = new Label
            {
                Text = "DorveRix\r\nVersion " + Assembly.GetExecutingAssembly().GetName().Version + "\r\n\r\n"
                    + "Reads batches from the CCR chart recorder and shows them as tables, graph, reports and MKT.",
                Location = new Point(12, 12),
                Size = new Size(330, 100)
            };
            // The button's DialogResult closes the dialog when it is shown modally. Because the
            // button is both AcceptButton and CancelButton, Enter and Esc also close it.
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(267, 120), Size = new Size(75, 23) };
            this.Controls.Add(text);
            this.Controls.Add(ok);
            this.AcceptButton = ok;
            this.CancelButton = ok;
            this.ClientSize = new Size(354, 155);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "About DorveRix";
        }
    }
}

/*
 * Dialog with four length-limited text boxes whose text goes, as typed, to modbus.SetMEI when Set
 * is pressed. The dialog then closes whatever the call did, while Cancel or Escape closes it
 * without sending anything.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorveRix
{
    /// <summary>
    /// Hands the model number, version, serial number and memory size the user enters to the
    /// recorder's device identification through modbus.SetMEI.
    /// </summary>
    public class SetMEI : Form
    {
        private TextBox txtModelNo, txtVersion, txtSerialNo, txtSize;

        public SetMEI()
        {
            // The second argument is the row's y position, 30 pixels apart, and the third is the
            // box's MaxLength: model number at most 11 characters, version 6, serial number 8 and
            // memory size 6.
            txtModelNo = addField("Model No. :", 12, 11);
            txtVersion = addField("Version :", 42, 6);
            txtSerialNo = addField("Serial No. :", 72, 8);
            txtSize = addField("Memory Size :", 102, 6);
            Button btnSet = new Button { Text = "Set", Location = new Point(137, 137), Size = new Size(75, 23) };
            btnSet.Click += new EventHandler(btnSet_Click);
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(218, 137), Size = new Size(75, 23) };
            this.Controls.AddRange(new Control[] { btnSet, btnCancel });
            this.AcceptButton = btnSet;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(305, 172);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Text = "Set MEI";
        }

        private TextBox addField(string caption, int y, int maxLength)
        {
            // The label sits 3 pixels below its box's top so its text lines up with the text in
            // the box.
            this.Controls.Add(new Label { Text = caption, Location = new Point(12, y + 3), Size = new Size(90, 20) });
            TextBox textBox = new TextBox { Location = new Point(105, y), Size = new Size(188, 22), MaxLength = maxLength };
            this.Controls.Add(textBox);
            return textBox;
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            // Nothing checks for empty or non-numeric text, and nothing from the call is shown to
            // the user before the dialog closes.
            modbus.GetInstance().SetMEI(txtModelNo.Text, txtVersion.Text, txtSerialNo.Text, txtSize.Text);
            Close();
        }
    }
}

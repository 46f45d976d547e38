/*
 * Dialog that takes a date and time from a picker and writes it to the recorder in one Modbus
 * write of three registers starting at 67. A success or a communication warning is shown in a
 * message box. The dialog closes only after a successful write, so after an error the user can try
 * again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorveRix
{
    /// <summary>
    /// Sets the recorder's clock (registers 67 to 69: day, month, year - 2000, hour, minute,
    /// second).
    /// </summary>
    public class SetRTC : Form
    {
        private DateTimePicker dtpDateTime;

        public SetRTC()
        {
            dtpDateTime = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "dd-MM-yyyy HH:mm:ss", Location = new Point(12, 15), Size = new Size(200, 22) };
            Button btnSet = new Button { Text = "Set", Location = new Point(56, 50), Size = new Size(75, 23) };
            btnSet.Click += new EventHandler(btnSet_Click);
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(137, 50), Size = new Size(75, 23) };
            this.Controls.AddRange(new Control[] { dtpDateTime, btnSet, btnCancel });
            this.AcceptButton = btnSet;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(225, 85);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Text = "Set RTC";
        }

        public bool setDateTime(DateTime dt)
        {
            // Each field becomes one byte, and the year is stored as an offset from 2000, so 2024
            // is sent as 24 and 14:07:09 as 14, 7, 9. The cast keeps only the low 8 bits, so only
            // years 2000 to 2255 fit.
            byte[] data = { (byte)dt.Day, (byte)dt.Month, (byte)(dt.Year - 2000), (byte)dt.Hour, (byte)dt.Minute, (byte)dt.Second };
            // The result goes back to btnSet_Click, where false shows the warning and keeps the
            // dialog open.
            return modbus.GetInstance().WriteMultipleRegisters(67, 3, data);
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            if (setDateTime(dtpDateTime.Value))
            {
                MyMessageBox.ShowBox("Date and time set successfully.", "Set RTC", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Information);
                Close();
            }
            else
                MyMessageBox.ShowBox("Error Communicating With Device....", "Set RTC", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Warning);
        }
    }
}

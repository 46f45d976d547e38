/*
 * Edits the channel configuration of the device held in refObject.objChartRecorderDevice. The
 * constructor builds the fields, then reads the device's configuration and shows it. Save checks
 * the numeric fields and builds a new ChannelConfig from all twelve boxes. saveChannelConfig then
 * writes it, reads it back and stores the read copy on the device.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorveRix
{
    /// <summary>
    /// Shows the recorder's channel configuration and writes what the user changes back to it.
    /// </summary>
    public class ChannelConfiguration : Form
    {
        private TextBox txtSensorType, txtChannelGroup, txtResolution, txtRangeLow, txtSpan, txtOffset,
            txtMultiplier, txtAlarmHigh, txtAlarmLow, txtAlarmDelay, txtUnits, txtChannelTag;

        /// <summary>
        /// The device is queried whenever the form is created, before it is shown.
        /// </summary>
        public ChannelConfiguration()
        {
            InitializeComponent();
            showChannelConfig(refObject.objChartRecorderDevice.readChannelConfig());
        }

        private void showChannelConfig(ChannelConfig config)
        {
            // The sensor type is shown as its int value; Save casts the parsed int back to
            // enumSensorType.
            txtSensorType.Text = ((int)config.GetTypeOfSensor()).ToString();
            txtChannelGroup.Text = config.GetChannelGroup().ToString();
            txtResolution.Text = config.GetResolution().ToString();
            txtRangeLow.Text = config.GetRangeLow().ToString();
            txtSpan.Text = config.GetSpan().ToString();
            txtOffset.Text = config.GetOffset().ToString();
            txtMultiplier.Text = config.GetMultiplier().ToString();
            txtAlarmHigh.Text = config.GetAlarmHigh().ToString();
            txtAlarmLow.Text = config.GetAlarmLow().ToString();
            txtAlarmDelay.Text = config.GetAlarmDealy().ToString();
            // Units and tag are shown with surrounding spaces trimmed.
            txtUnits.Text = config.GetUnits().Trim();
            txtChannelTag.Text = config.GetChannelTag().Trim();
        }

        /// <summary>
        /// Writes the configuration to the recorder and keeps what it then reads back; false when
        /// the recorder did not take it.
        /// </summary>
        public bool saveChannelConfig(ChannelConfig config)
        {
            // When the write fails, it returns false without reading back, so the device's stored
            // configuration is unchanged.
            ChartRecorderDevice device = refObject.objChartRecorderDevice;
            if (!device.writeChannelConfig(config))
                return false;
            // Storing what the device reads back, rather than the values sent, keeps the stored
            // copy matching what the device accepted.
            device.SetChannelConfig(device.readChannelConfig());
            return true;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Only Units and Channel Tag are exempt. The first non-numeric field stops the save
            // with a message and leaves the form open.
            foreach (TextBox number in new[] { txtSensorType, txtChannelGroup, txtResolution, txtRangeLow, txtSpan, txtOffset, txtMultiplier, txtAlarmHigh, txtAlarmLow, txtAlarmDelay })
            {
                if (!Constants.IsNumeric(number.Text))
                {
                    MyMessageBox.ShowBox("All values but Units and Channel Tag must be numeric.", "Channel Config", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Error);
                    return;
                }
            }
            ChannelConfig config = new ChannelConfig();
            config.SetTypeOfSensor((enumSensorType)int.Parse(txtSensorType.Text));
            config.SetChannelGroup(int.Parse(txtChannelGroup.Text));
            config.SetResolution(int.Parse(txtResolution.Text));
            config.SetRangeLow(double.Parse(txtRangeLow.Text));
            config.SetSpan(double.Parse(txtSpan.Text));
            config.SetOffset(double.Parse(txtOffset.Text));
            config.SetMultiplier(double.Parse(txtMultiplier.Text));
            config.SetAlarmHigh(double.Parse(txtAlarmHigh.Text));
            config.SetAlarmLow(double.Parse(txtAlarmLow.Text));
            config.SetAlarmDelay(int.Parse(txtAlarmDelay.Text));
            config.SetUnits(txtUnits.Text);
            config.SetChannelTag(txtChannelTag.Text);
            // On success the form closes. On failure it stays open with the entered values so the
            // user can retry.
            if (saveChannelConfig(config))
            {
                MyMessageBox.ShowBox("Channel configuration saved successfully.", "Channel Config", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Information);
                Close();
            }
            else
                MyMessageBox.ShowBox("Error during set channel config.", "Channel Config", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Error);
        }

        private TextBox addField(string caption, int column, int row)
        {
            // Columns are 250 pixels apart and rows 30. Example: column 1, row 3 puts the label at
            // (262, 105) and the box at (377, 102).
            int x = 12 + column * 250, y = 12 + row * 30;
            this.Controls.Add(new Label { Text = caption, Location = new Point(x, y + 3), Size = new Size(110, 20) });
            TextBox textBox = new TextBox { Location = new Point(x + 115, y), Size = new Size(110, 22) };
            this.Controls.Add(textBox);
            return textBox;
        }

        /// <summary>
        /// Units and Channel Tag are limited to 6 characters. The Cancel button's DialogResult
        /// closes the form when it is shown modally.
        /// </summary>
        private void InitializeComponent()
        {
            txtSensorType = addField("Sensor Type :", 0, 0);
            txtChannelGroup = addField("Channel Group :", 0, 1);
            txtResolution = addField("Resolution :", 0, 2);
            txtRangeLow = addField("Range Low :", 0, 3);
            txtSpan = addField("Span :", 0, 4);
            txtOffset = addField("Offset :", 0, 5);
            txtMultiplier = addField("Multiplier :", 1, 0);
            txtAlarmHigh = addField("Alarm High :", 1, 1);
            txtAlarmLow = addField("Alarm Low :", 1, 2);
            txtAlarmDelay = addField("Alarm Delay :", 1, 3);
            txtUnits = addField("Units :", 1, 4);
            txtUnits.MaxLength = 6;
            txtChannelTag = addField("Channel Tag :", 1, 5);
            txtChannelTag.MaxLength = 6;
            Button btnSave = new Button { Text = "Save", Location = new Point(331, 200), Size = new Size(75, 23) };
            btnSave.Click += new EventHandler(btnSave_Click);
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(412, 200), Size = new Size(75, 23) };
            this.Controls.Add(btnSave);
            this.Controls.Add(btnCancel);
            this.AcceptButton = btnSave;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(500, 235);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Channel Config";
        }
    }
}

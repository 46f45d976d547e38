/*
 * Dialog that checks the typed temperature with Constants.IsNumeric, then shows it in both Celsius
 * and Fahrenheit through the static convert, which can also be called without the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorveRix
{
    /// <summary>
    /// Converts a temperature between Celsius and Fahrenheit.
    /// </summary>
    public class UnitConverter : Form
    {
        private TextBox txtValue;
        private ComboBox cmbUnit;
        private Label lblResult;

        public UnitConverter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The temperature given in the unit at unitIndex (0 C, 1 F) in both units.
        /// </summary>
        public static string convert(double value, int unitIndex)
        {
            double celsius = value;
            // Only the Fahrenheit index is converted first, and any other index is taken as
            // Celsius. For 212 F, (212 - 32) * 5 / 9 = 100, which gives "100.00 C = 212.00 F".
            if (unitIndex == Constants.UNIT_FAREN_INDEX) celsius = (value - 32) * 5 / 9;
            return celsius.ToString("0.00") + " C = " + (celsius * 9 / 5 + 32).ToString("0.00") + " F";
        }

        private void btnConvert_Click(object sender, EventArgs e)
        {
            if (!Constants.IsNumeric(txtValue.Text))
            {
                MyMessageBox.ShowBox("Temperature must be numeric.", "Unit Conversion",
                    MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Error);
                return;
            }
            lblResult.Text = convert(double.Parse(txtValue.Text), cmbUnit.SelectedIndex);
        }

        private void InitializeComponent()
        {
            Label label = new Label { Text = "Temperature :", Location = new Point(12, 18), Size = new Size(90, 20) };
            this.txtValue = new TextBox { Location = new Point(105, 15), Size = new Size(90, 22) };
            this.cmbUnit = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(200, 15), Size = new Size(100, 22) };
            this.cmbUnit.Items.AddRange(new object[] { "Celsius", "Fahrenheit" });
            this.cmbUnit.SelectedIndex = Constants.UNIT_CENT_INDEX;
            this.lblResult = new Label { Location = new Point(12, 50), Size = new Size(290, 20) };
            Button btnConvert = new Button { Text = "Convert", Location = new Point(144, 80), Size = new Size(75, 23) };
            btnConvert.Click += new EventHandler(btnConvert_Click);
            Button btnClose = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Location = new Point(225, 80), Size = new Size(75, 23) };
            this.Controls.AddRange(new Control[] { label, txtValue, cmbUnit, lblResult, btnConvert, btnClose });
            this.AcceptButton = btnConvert;
            this.CancelButton = btnClose;
            this.ClientSize = new Size(315, 115);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Text = "Unit Conversion";
        }
    }
}

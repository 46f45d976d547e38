/*
 * Takes an activation energy, checks that it is numeric and hands it to the main window to show
 * the mean kinetic temperature. The field starts at 83.144, and the form closes only after a valid
 * value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorveRix
{
    /// <summary>
    /// Asks for the activation energy and shows the mean kinetic temperature of the batch with it.
    /// </summary>
    public class MKTCalculation : Form
    {
        private DorveRix lmDisp;
        private TextBox txtActivationEnergy;

        public MKTCalculation(DorveRix lmdisp)
        {
            lmDisp = lmdisp;
            InitializeComponent();
        }

        /// <summary>
        /// Recalculates the MKT row with the given activation energy; refuses a value that is not
        /// a number.
        /// </summary>
        public bool calculate(string activationEnergy)
        {
            if (!Constants.IsNumeric(activationEnergy))
            {
                MyMessageBox.ShowBox("Activation Energy value must be numeric.", "Error",
                    MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Error);
                return false;
            }
            lmDisp.showMKTdata(double.Parse(activationEnergy));
            return true;
        }

        private void btnCalculate_Click(object sender, EventArgs e)
        {
            // On a refused value calculate has already shown the error, so the form stays open for
            // another try.
            if (calculate(txtActivationEnergy.Text))
                Close();
        }

        private void InitializeComponent()
        {
            Label label = new Label { Text = "Activation Energy (kJ/mol) :", Location = new Point(12, 18), Size = new Size(170, 20) };
            this.txtActivationEnergy = new TextBox { Text = "83.144", Location = new Point(185, 15), Size = new Size(100, 22) };
            Button btnCalculate = new Button { Text = "Calculate", Location = new Point(129, 55), Size = new Size(75, 23) };
            btnCalculate.Click += new EventHandler(btnCalculate_Click);
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(210, 55), Size = new Size(75, 23) };
            this.Controls.AddRange(new Control[] { label, txtActivationEnergy, btnCalculate, btnCancel });
            this.AcceptButton = btnCalculate;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(300, 90);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Text = "Mean Kinetic Temperature Calculation";
        }
    }
}

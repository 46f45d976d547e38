/*
 * Windows form for editing the configuration record. On load it reads the record through
 * ConfigurationADO and fills the controls. Save validates the inputs, copies them back into the
 * same Configuration object, writes it and reports the result. The form then closes whether or not
 * the write succeeded. Values the form does not show, such as the expiry notification days, pass
 * through unchanged in that object.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace AuditTrail
{
    public class UpdateConfiguration : Form
    {
        /// <summary>
        /// ValidateInputs sets this to the message for the first check that fails, and
        /// btnSave_Click then shows it.
        /// </summary>
        string errorMessage = "";
        private IContainer components = null;
        private Label label1;
        private TextBox txtboxPassExpiryDays;
        private Button btnSave;
        private CheckBox chkPasswordComplexityHigh;
        private Label label2;
        private NumericUpDown nudMaxPwdTry;
        private NumericUpDown nudMaxHistoryPwd;
        private Label label3;
        private TextBox txtBoxAutoLogoutInterval;
        private Label label4;
        /// <summary>
        /// UpdateConfiguration_Load fills this and btnSave_Click reuses it, so Save relies on Load
        /// having run first.
        /// </summary>
        Configuration objConfiguration;

        public UpdateConfiguration()
        {
            InitializeComponent();
        }

        private void UpdateConfiguration_Load(object sender, EventArgs e)
        {
            objConfiguration = ConfigurationADO.getInstance().GetConfiguration();
            txtboxPassExpiryDays.Text = objConfiguration.PasswordExpiryDays.ToString();
            chkPasswordComplexityHigh.Checked = objConfiguration.PasswordComplexityEnable;
            // NumericUpDown throws when Value falls outside its bounds of 1 to 10. A stored count
            // outside that range, including 0 from a missing row, stops the load.
            nudMaxPwdTry.Value = objConfiguration.MaxPasswordFailCount;
            nudMaxHistoryPwd.Value = objConfiguration.MaxLastRepeatPasswordCount;
            txtBoxAutoLogoutInterval.Text = objConfiguration.AutoLogoutTimeInterval.ToString();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (!ValidateInputs())
            {
                MessageBox.Show(errorMessage, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            try
            {
                objConfiguration.PasswordExpiryDays = Convert.ToInt64(txtboxPassExpiryDays.Text);
                objConfiguration.PasswordComplexityEnable = chkPasswordComplexityHigh.Checked;
                objConfiguration.MaxLastRepeatPasswordCount = Convert.ToInt32(nudMaxHistoryPwd.Value);
                objConfiguration.MaxPasswordFailCount = Convert.ToInt32(nudMaxPwdTry.Value);
                // A conversion failure, such as "2.5" here, is caught below and shown as an update
                // error.
                objConfiguration.AutoLogoutTimeInterval = Convert.ToInt32(txtBoxAutoLogoutInterval.Text);

                ConfigurationADO.getInstance().SetConfiguration(objConfiguration);
                MessageBox.Show("Configuration update successfully.", "Update Configuration", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error during update configuration.\nError : "+ex.Message, "Update Configuration", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // This runs after a success and after a caught failure alike.
            Close();
        }

        /// <summary>
        /// The checks run in order and stop at the first failure.
        /// </summary>
        private bool ValidateInputs()
        {
            if (!Constants.IsNumeric(txtboxPassExpiryDays.Text))
            {
                errorMessage = "Password expiry days should be a valid numeric value!!";
                return false;
            }

            // Read the way IsNumeric reads it, so a decimal or a value past Int32 range passes on
            // to the conversion in btnSave_Click, which shows it as an update error.
            if (Double.Parse(txtboxPassExpiryDays.Text, NumberStyles.Any, NumberFormatInfo.InvariantInfo) <= 1)
            {
                // The limit is exclusive, so 1 is rejected and 2 is accepted.
                errorMessage = "Password expiry days must be greater than 1 days!!";
                return false;
            }

            // This is the same 1 to 10 range as the control's Minimum and Maximum.
            if (Convert.ToInt32(nudMaxHistoryPwd.Value) < 1 || Convert.ToInt32(nudMaxHistoryPwd.Value) > 10)
            {
                errorMessage = "Maximum history password check count must be between 1 to 10!!";
                return false;
            }

            if (Convert.ToInt32(nudMaxPwdTry.Value) < 1 || Convert.ToInt32(nudMaxPwdTry.Value) > 10)
            {
                errorMessage = "Maximum number of consecutive failed password count must be between 1 to 10!!";
                return false;
            }

            // Only the numeric form is checked. A value of 0 passes and, through
            // CurrentStatus.isAutoLogoutTime, turns auto logout off.
            if (!Constants.IsNumeric(txtBoxAutoLogoutInterval.Text))
            {
                errorMessage = "Auto logout time interval should be a valid numeric value!!";
                return false;
            }
            

            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: builds the controls, wires Save's Click and the form's Load, and sets
        /// the initial texts 30 and 60, which Load replaces with the stored values.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtboxPassExpiryDays = new System.Windows.Forms.TextBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.chkPasswordComplexityHigh = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.nudMaxPwdTry = new System.Windows.Forms.NumericUpDown();
            this.nudMaxHistoryPwd = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.txtBoxAutoLogoutInterval = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxPwdTry)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxHistoryPwd)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(134, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(148, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Password Expiry Days :";
            // 
            // txtboxPassExpiryDays
            // 
            this.txtboxPassExpiryDays.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtboxPassExpiryDays.Location = new System.Drawing.Point(288, 17);
            this.txtboxPassExpiryDays.Name = "txtboxPassExpiryDays";
            this.txtboxPassExpiryDays.Size = new System.Drawing.Size(64, 22);
            this.txtboxPassExpiryDays.TabIndex = 1;
            this.txtboxPassExpiryDays.Text = "30";
            // 
            // btnSave
            // 
            this.btnSave.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSave.Location = new System.Drawing.Point(147, 197);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // chkPasswordComplexityHigh
            // 
            this.chkPasswordComplexityHigh.AutoSize = true;
            this.chkPasswordComplexityHigh.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkPasswordComplexityHigh.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkPasswordComplexityHigh.Location = new System.Drawing.Point(109, 54);
            this.chkPasswordComplexityHigh.Name = "chkPasswordComplexityHigh";
            this.chkPasswordComplexityHigh.Size = new System.Drawing.Size(195, 20);
            this.chkPasswordComplexityHigh.TabIndex = 3;
            this.chkPasswordComplexityHigh.Text = "Password Complexity High : ";
            this.chkPasswordComplexityHigh.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(15, 87);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(267, 16);
            this.label2.TabIndex = 4;
            this.label2.Text = "Max number of consecutive failed password :";
            // 
            // nudMaxPwdTry
            // 
            this.nudMaxPwdTry.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nudMaxPwdTry.Location = new System.Drawing.Point(289, 85);
            this.nudMaxPwdTry.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.nudMaxPwdTry.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudMaxPwdTry.Name = "nudMaxPwdTry";
            this.nudMaxPwdTry.Size = new System.Drawing.Size(63, 22);
            this.nudMaxPwdTry.TabIndex = 5;
            this.nudMaxPwdTry.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // nudMaxHistoryPwd
            // 
            this.nudMaxHistoryPwd.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nudMaxHistoryPwd.Location = new System.Drawing.Point(288, 121);
            this.nudMaxHistoryPwd.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.nudMaxHistoryPwd.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudMaxHistoryPwd.Name = "nudMaxHistoryPwd";
            this.nudMaxHistoryPwd.Size = new System.Drawing.Size(63, 22);
            this.nudMaxHistoryPwd.TabIndex = 7;
            this.nudMaxHistoryPwd.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(11, 123);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(271, 16);
            this.label3.TabIndex = 6;
            this.label3.Text = "Number of last history password not repeats :";
            // 
            // txtBoxAutoLogoutInterval
            // 
            this.txtBoxAutoLogoutInterval.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtBoxAutoLogoutInterval.Location = new System.Drawing.Point(288, 156);
            this.txtBoxAutoLogoutInterval.Name = "txtBoxAutoLogoutInterval";
            this.txtBoxAutoLogoutInterval.Size = new System.Drawing.Size(64, 22);
            this.txtBoxAutoLogoutInterval.TabIndex = 9;
            this.txtBoxAutoLogoutInterval.Text = "60";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(69, 156);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(213, 16);
            this.label4.TabIndex = 8;
            this.label4.Text = "Auto Logout Time Interval (Minute) :";
            // 
            // UpdateConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(368, 232);
            this.Controls.Add(this.txtBoxAutoLogoutInterval);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.nudMaxHistoryPwd);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.nudMaxPwdTry);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.chkPasswordComplexityHigh);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.txtboxPassExpiryDays);
            this.Controls.Add(this.label1);
            this.Name = "UpdateConfiguration";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Configuration";
            this.Load += new System.EventHandler(this.UpdateConfiguration_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxPwdTry)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxHistoryPwd)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

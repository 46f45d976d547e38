/*
 * Changes the logged-in user's own password. Save passes the three boxes to changePassword. It
 * checks, in order, that someone is logged in, that the old password authenticates, that the new
 * one is non-empty and confirmed, that complexityError accepts it and that it is not in the
 * history. Only then does UserADO set it. ManageUser also uses complexityError when it saves a
 * password.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AuditTrail
{
    /// <summary>
    /// Lets the logged-in user change the password: the old one must be right, the new one typed
    /// twice, strong when complexity is on, and not one of the recent passwords.
    /// </summary>
    public class UpdatePassword : Form
    {
        private IContainer components = null;
        private Label label1;
        private Label label2;
        private Label label3;
        private TextBox txtOldPassword;
        private TextBox txtNewPassword;
        private TextBox txtConfirmPassword;
        private Button btnSave;
        private Button btnCancel;

        public UpdatePassword()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes at once when nobody is logged in.
        /// </summary>
        private void UpdatePassword_Load(object sender, EventArgs e)
        {
            ApplicationSystem.getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);
            if (ApplicationSystem.getCurrentStatus().getLoggedInUser() == null)
                this.Close();
        }

        /// <summary>
        /// Changes the logged-in user's password; returns null when it is changed, else the reason
        /// it was refused.
        /// </summary>
        internal String changePassword(String oldPassword, String newPassword, String confirmPassword)
        {
            User user = ApplicationSystem.getCurrentStatus().getLoggedInUser();
            if (user == null)
                return "No user is logged in!!";

            // PASSWORD_EXPIRE counts as a correct old password, so a user whose password has
            // expired can still change it. Any other non-OK result is refused.
            UserADO.AuthenticationResult result = UserADO.getInstance().authenticateUser(user.getLoginID(), oldPassword);
            if (result != UserADO.AuthenticationResult.OK && result != UserADO.AuthenticationResult.PASSWORD_EXPIRE)
                return "Old password is not correct!!";

            // An empty new password is refused even when the confirm box is also empty.
            if (newPassword == "" || newPassword != confirmPassword)
                return "New password and confirm password do not match!!";

            String weak = complexityError(newPassword);
            if (weak != null)
                return weak;

            // The history check runs last, just before the write, once every other check has
            // passed.
            if (UserADO.getInstance().IsPasswordAvailableInHistory(user, newPassword))
                return "New password must not be one of the last used passwords!!";

            UserADO.getInstance().setPassword(user, newPassword);
            return null;
        }

        /// <summary>
        /// The reason a password is refused while password complexity is on, else null.
        /// </summary>
        internal static String complexityError(String password)
        {
            // Returns null whenever complexity is off, whatever the password. Example: "abc"
            // passes with complexity off and is refused with it on.
            if (ConfigurationADO.getInstance().GetConfiguration().PasswordComplexityEnable && !Constants.IsPasswordStrong(password))
                return "Password must have at least 8 characters with a digit, a lower case letter, an upper case letter and a special character!!";
            return null;
        }

        /// <summary>
        /// Close runs after refusals and exceptions too, so the dialog must be reopened to try
        /// again.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            ApplicationSystem.getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);
            try
            {
                String error = changePassword(txtOldPassword.Text, txtNewPassword.Text, txtConfirmPassword.Text);
                if (error != null)
                {
                    MessageBox.Show(error, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                MessageBox.Show("Password changed successfully.", "Change Password", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error during password change.\nError : " + ex.Message, "Change Password", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.txtOldPassword = new TextBox();
            this.txtNewPassword = new TextBox();
            this.txtConfirmPassword = new TextBox();
            this.btnSave = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.label1.Location = new Point(12, 20);
            this.label1.Size = new Size(140, 20);
            this.label1.Text = "Old Password :";
            this.txtOldPassword.Location = new Point(160, 17);
            this.txtOldPassword.Size = new Size(180, 22);
            this.txtOldPassword.PasswordChar = '*';

            this.label2.Location = new Point(12, 55);
            this.label2.Size = new Size(140, 20);
            this.label2.Text = "New Password :";
            this.txtNewPassword.Location = new Point(160, 52);
            this.txtNewPassword.Size = new Size(180, 22);
            this.txtNewPassword.PasswordChar = '*';

            this.label3.Location = new Point(12, 90);
            this.label3.Size = new Size(140, 20);
            this.label3.Text = "Confirm Password :";
            this.txtConfirmPassword.Location = new Point(160, 87);
            this.txtConfirmPassword.Size = new Size(180, 22);
            this.txtConfirmPassword.PasswordChar = '*';

            this.btnSave.Location = new Point(160, 125);
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.Text = "Save";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.btnCancel.Location = new Point(265, 125);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);

            this.AcceptButton = this.btnSave;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(360, 165);
            this.Controls.AddRange(new Control[] { this.label1, this.txtOldPassword, this.label2, this.txtNewPassword,
                this.label3, this.txtConfirmPassword, this.btnSave, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Change Password";
            this.Load += new EventHandler(this.UpdatePassword_Load);
            this.ResumeLayout(false);
        }
    }
}

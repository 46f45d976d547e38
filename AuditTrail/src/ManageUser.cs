/*
 * Lets the logged-in user maintain user accounts and role permissions in one dialog. On load it
 * fills the role lists from UserADO and the activity list from enumActivity, then binds the user
 * grid. Selecting a row copies that user into the fields, and New clears them. Save hands the
 * fields to saveUser, which validates them and adds or updates through UserADO, and the grid is
 * then reloaded. The role combo drives the activity checklist, and Save Role Permissions writes
 * one entry per listed activity for that role.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.dalrodor.audittrail;
using com.dalrodor.util;

namespace AuditTrail
{
    /// <summary>
    /// Lists the users and lets the logged-in user add one, change one's details, roles and
    /// activation, and set which activities each role may do.
    /// </summary>
    public class ManageUser : Form
    {
        private IContainer components = null;
        /// <summary>
        /// Holds the user list that the grid's DataTable is built from; loadUsers refills it on
        /// every call.
        /// </summary>
        private UsersTableModel usersTableModel = new UsersTableModel();
        private DataGridView usersDataGridView;
        private TextBox txtLoginID;
        private TextBox txtUserName;
        private TextBox txtEmail;
        private TextBox txtDepartment;
        private TextBox txtDesignation;
        private TextBox txtPassword;
        private TextBox txtConfirmPassword;
        private CheckBox chkActive;
        private CheckedListBox clbRoles;
        private Button btnNew;
        private Button btnSave;
        private Button btnClose;
        private ComboBox cmbRole;
        private CheckedListBox clbActivities;
        private Button btnSavePermissions;

        public ManageUser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Records the activity time before the login check. With nobody logged in, the form closes
        /// before any list is filled.
        /// </summary>
        private void ManageUser_Load(object sender, EventArgs e)
        {
            ApplicationSystem.getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);
            if (ApplicationSystem.getCurrentStatus().getLoggedInUser() == null)
            {
                this.Close();
                return;
            }
            // Each role name goes into both lists, so the checked list and the combo share the
            // same names in the same order. Both are filled before loadUsers, so a row selected
            // during binding can already tick its roles.
            foreach (String role in UserADO.getInstance().getRoleNames())
            {
                clbRoles.Items.Add(role);
                cmbRole.Items.Add(role);
            }
            foreach (enumActivity activity in GeneralUtility.EnumToList<enumActivity>())
                clbActivities.Items.Add(activity);
            loadUsers();
            // Setting index 0 raises SelectedIndexChanged, which loads the first role's
            // permissions. With no roles, the activity list stays unchecked.
            if (cmbRole.Items.Count > 0)
                cmbRole.SelectedIndex = 0;
        }

        /// <summary>
        /// Rebuilds the grid from a fresh read of all users. It runs at load and after each
        /// successful save, so a newly added login shows up at once.
        /// </summary>
        private void loadUsers()
        {
            usersTableModel.setUsers(UserADO.getInstance().getAllUsers());
            usersDataGridView.DataSource = new UserDataTable(usersTableModel).getDataTable();
            usersDataGridView.ClearSelection();
        }

        /// <summary>
        /// CurrentRow can be null, for example when the grid is empty. The user is read again from
        /// UserADO by the login in the row, so the fields show stored values rather than grid text.
        /// </summary>
        private void usersDataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (usersDataGridView.CurrentRow == null)
                return;
            User user = UserADO.getInstance().getUser((String)usersDataGridView.CurrentRow.Cells[UsersTableModel.LOGIN_ID].Value);
            txtLoginID.Text = user.getLoginID();
            // The login is locked, so a save updates this same user; a changed login would make
            // saveUser treat it as a new user.
            txtLoginID.ReadOnly = true;
            txtUserName.Text = user.getUserName();
            txtEmail.Text = user.getEmail();
            txtDepartment.Text = user.getDept();
            txtDesignation.Text = user.getDesignation();
            // The password fields are blanked because saveUser reads a blank password on an
            // existing user as "keep the current one".
            txtPassword.Text = txtConfirmPassword.Text = "";
            chkActive.Checked = user.is_Active();
            // Each role is ticked exactly when the user's roles contain its name.
            for (int i = 0; i < clbRoles.Items.Count; i++)
                clbRoles.SetItemChecked(i, user.getRoles().Contains((String)clbRoles.Items[i]));
        }

        /// <summary>
        /// Unlocks the login so a new one can be typed. Active defaults to on and every role is
        /// unticked, so the user must tick at least one role before Save succeeds.
        /// </summary>
        private void btnNew_Click(object sender, EventArgs e)
        {
            ApplicationSystem.getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);
            usersDataGridView.ClearSelection();
            txtLoginID.ReadOnly = false;
            txtLoginID.Text = txtUserName.Text = txtEmail.Text = txtDepartment.Text = txtDesignation.Text = "";
            txtPassword.Text = txtConfirmPassword.Text = "";
            chkActive.Checked = true;
            for (int i = 0; i < clbRoles.Items.Count; i++)
                clbRoles.SetItemChecked(i, false);
        }

        /// <summary>
        /// Adds the user in the fields when its login is new, else updates it; a password typed
        /// for an existing user is set as well. Returns null when saved, else the reason it was not.
        /// </summary>
        internal String saveUser()
        {
            // The login is trimmed for both the lookup and a new user, so " ann " and "ann" are
            // the same user.
            String loginID = txtLoginID.Text.Trim();
            if (loginID == "")
                return "Login ID must not be empty!!";
            if (clbRoles.CheckedItems.Count == 0)
                return "Select at least one role!!";

            User user = UserADO.getInstance().getUser(loginID);
            bool isNew = user == null;
            // A password is required for a new user but checked for an existing one only when
            // typed. Example: an existing user with both boxes blank skips this block and keeps
            // the old password; a new user with both blank gets the mismatch message.
            if (isNew || txtPassword.Text != "")
            {
                if (txtPassword.Text == "" || txtPassword.Text != txtConfirmPassword.Text)
                    return "Password and confirm password do not match!!";
                String weak = UpdatePassword.complexityError(txtPassword.Text);
                if (weak != null)
                    return weak;
            }
            // Clearing an existing user's roles makes the ticked list replace them. Without it,
            // unticked roles would stay and re-ticked ones would be added twice.
            if (isNew)
            {
                user = new User();
                user.setLoginID(loginID);
            }
            else
                user.getRoles().Clear();
            user.setUserName(txtUserName.Text);
            user.setEmail(txtEmail.Text);
            user.setDept(txtDepartment.Text);
            user.setDesignation(txtDesignation.Text);
            user.setActive(chkActive.Checked);
            foreach (String role in clbRoles.CheckedItems)
                user.addRole(role);

            // A new user gets the password through addUser. An existing user gets it through
            // setPassword, only when one was typed and after updateUser.
            if (isNew)
                UserADO.getInstance().addUser(user, txtPassword.Text);
            else
            {
                UserADO.getInstance().updateUser(user);
                if (txtPassword.Text != "")
                    UserADO.getInstance().setPassword(user, txtPassword.Text);
            }
            return null;
        }

        /// <summary>
        /// A refusal from saveUser shows its reason and leaves the fields as they are. An exception
        /// from UserADO is shown with its message. Only on success is the grid reloaded.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            ApplicationSystem.getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);
            try
            {
                String error = saveUser();
                if (error != null)
                {
                    MessageBox.Show(error, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                loadUsers();
                MessageBox.Show("User saved successfully.", "Manage User", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error during saving user.\nError : " + ex.Message, "Manage User", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Looks up the ID of the combo's selected role name on every call.
        /// </summary>
        private int selectedRoleID()
        {
            return UserADO.getInstance().getRoleIDFromName((String)cmbRole.SelectedItem);
        }

        private void cmbRole_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each activity is ticked when it appears in the selected role's permitted list.
            List<enumActivity> permitted = UserADO.getInstance().userActivity(selectedRoleID());
            for (int i = 0; i < clbActivities.Items.Count; i++)
                clbActivities.SetItemChecked(i, permitted.Contains((enumActivity)clbActivities.Items[i]));
        }

        /// <summary>
        /// Builds one UserActivity for every listed activity, ticked or not, each with a single
        /// UserActivityActive for the selected role, so unticked ones are sent as inactive rather
        /// than left out. Example: role ID 2 and 24 listed activities send 24 entries, all with
        /// Role_ID 2.
        /// </summary>
        private void btnSavePermissions_Click(object sender, EventArgs e)
        {
            ApplicationSystem.getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);
            try
            {
                List<UserActivity> lstChanged = new List<UserActivity>();
                for (int i = 0; i < clbActivities.Items.Count; i++)
                {
                    // The activity is identified by its enum int value.
                    UserActivity userActivity = new UserActivity((int)(enumActivity)clbActivities.Items[i]);
                    UserActivityActive active = new UserActivityActive();
                    active.Role_ID = selectedRoleID();
                    active.Is_Active = clbActivities.GetItemChecked(i);
                    userActivity.setListUserActivityActive(new List<UserActivityActive> { active });
                    lstChanged.Add(userActivity);
                }
                UserADO.getInstance().updateUserActivity(lstChanged);
                MessageBox.Show("Role permissions saved successfully.", "Manage User", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error during saving role permissions.\nError : " + ex.Message, "Manage User", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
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

        /// <summary>
        /// Adds a caption label and a 200-pixel text box on row y and returns the box. The label
        /// sits 3 pixels lower to line up with the box text. Rows are 30 pixels apart.
        /// </summary>
        private TextBox addField(String caption, int y)
        {
            Label label = new Label();
            label.Location = new Point(12, y + 3);
            label.Size = new Size(130, 20);
            label.Text = caption;
            TextBox textBox = new TextBox();
            textBox.Location = new Point(145, y);
            textBox.Size = new Size(200, 22);
            this.Controls.Add(label);
            this.Controls.Add(textBox);
            return textBox;
        }

        /// <summary>
        /// The grid is read-only with single full-row selection, so CurrentRow is always the one
        /// user the fields show. The Load handler is attached here, so ManageUser_Load runs when
        /// the form is first shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.usersDataGridView = new DataGridView();
            this.usersDataGridView.Location = new Point(12, 12);
            this.usersDataGridView.Size = new Size(860, 200);
            this.usersDataGridView.AllowUserToAddRows = false;
            this.usersDataGridView.AllowUserToDeleteRows = false;
            this.usersDataGridView.ReadOnly = true;
            this.usersDataGridView.RowHeadersVisible = false;
            this.usersDataGridView.MultiSelect = false;
            this.usersDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.usersDataGridView.SelectionChanged += new EventHandler(this.usersDataGridView_SelectionChanged);
            this.Controls.Add(this.usersDataGridView);

            this.txtLoginID = addField("Login ID :", 225);
            this.txtUserName = addField("Name :", 255);
            this.txtEmail = addField("Email :", 285);
            this.txtDepartment = addField("Department :", 315);
            this.txtDesignation = addField("Designation :", 345);
            this.txtPassword = addField("Password :", 375);
            this.txtPassword.PasswordChar = '*';
            this.txtConfirmPassword = addField("Confirm Password :", 405);
            this.txtConfirmPassword.PasswordChar = '*';

            this.chkActive = new CheckBox();
            this.chkActive.Location = new Point(145, 435);
            this.chkActive.Size = new Size(100, 20);
            this.chkActive.Text = "Active";
            this.chkActive.Checked = true;
            this.clbRoles = new CheckedListBox();
            this.clbRoles.Location = new Point(360, 225);
            this.clbRoles.Size = new Size(160, 120);
            this.clbRoles.CheckOnClick = true;

            this.btnNew = new Button();
            this.btnNew.Location = new Point(145, 470);
            this.btnNew.Size = new Size(75, 23);
            this.btnNew.Text = "New";
            this.btnNew.Click += new EventHandler(this.btnNew_Click);
            this.btnSave = new Button();
            this.btnSave.Location = new Point(230, 470);
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.Text = "Save";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.btnClose = new Button();
            this.btnClose.Location = new Point(797, 470);
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.Text = "Close";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);

            this.cmbRole = new ComboBox();
            this.cmbRole.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbRole.Location = new Point(540, 225);
            this.cmbRole.Size = new Size(200, 22);
            this.cmbRole.SelectedIndexChanged += new EventHandler(this.cmbRole_SelectedIndexChanged);
            this.clbActivities = new CheckedListBox();
            this.clbActivities.Location = new Point(540, 255);
            this.clbActivities.Size = new Size(332, 200);
            this.clbActivities.CheckOnClick = true;
            this.btnSavePermissions = new Button();
            this.btnSavePermissions.Location = new Point(540, 470);
            this.btnSavePermissions.Size = new Size(200, 23);
            this.btnSavePermissions.Text = "Save Role Permissions";
            this.btnSavePermissions.Click += new EventHandler(this.btnSavePermissions_Click);

            this.Controls.AddRange(new Control[] { this.chkActive, this.clbRoles, this.btnNew, this.btnSave, this.btnClose,
                this.cmbRole, this.clbActivities, this.btnSavePermissions });
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(884, 505);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Manage Users";
            this.Load += new EventHandler(this.ManageUser_Load);
            this.ResumeLayout(false);
        }
    }
}

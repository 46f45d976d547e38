/*
 * A Windows Forms window that lists audit trail entries filtered by a date range, a user and an
 * activity, and exports the shown rows to CSV or PDF. Load fills the filter controls, loads
 * entries into an AuditTrailTableModel through updateTableByDate, copies them into an
 * AuditTrailDataTable and binds that table to the grid. Each filter change repeats the same three
 * steps: query, rebuild the data table, rebind. Every handler first records the last activity
 * time, and most also stop when no user is logged in. Opening the window and each export are
 * themselves written to the audit trail.
 */
using System;
using System.Windows.Forms;
using com.dalrodor.audittrail;
using System.Collections.Generic;
using System.Drawing;
using com.dalrodor.util;

namespace AuditTrail
{
    public class AuditTrail : Form
    {
        /// <summary>
        /// Snapshot of the model's rows at the time it was built. It is replaced after each
        /// refresh, and the PDF export reads it alongside the model.
        /// </summary>
        AuditTrailDataTable auditTrailDataTable;
        /// <summary>
        /// Holds the entries from the latest query. It is created once in Load and refilled on the
        /// same object by updateTableByDate.
        /// </summary>
        AuditTrailTableModel auditTrailTableModel;

        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private DateTimePicker startDateTimePicker;
        private DateTimePicker endDateTimePicker;
        private Label label2;
        private Label label3;
        private ComboBox cmbUser;
        private ComboBox cmbActivity;
        private Label label4;
        private DataGridView auditTrailDataGridView;
        private Button btnExportToCSV;
        private Button btnCancel;
        private Button btnExportToPDF;

        public AuditTrail()
        {
            this.InitializeComponent();
            this.Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
        }

        /// <summary>
        /// Closes at once when no user is logged in. Otherwise it logs the view, fills the filters
        /// with defaults (start one day back, all users, all activities), runs the first query and
        /// builds the grid columns by hand. Any exception is shown in a message box prefixed "End :
        /// " and the window stays open.
        /// </summary>
        private void AuditTrail_Load(object sender, EventArgs e)
        {
            try
            {
                ApplicationSystem.getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);
                if (ApplicationSystem.getCurrentStatus().getLoggedInUser() == null)
                {
                    this.Close();
                    return;
                }

                AuditTrailADO.getInstance().saveAuditActivity(DateTime.Now.Ticks, ApplicationSystem.getCurrentStatus().getLoggedInUser().getUid(), enumActivity.VIEW_AUDIT_TRAIL, "audit trail opened by <" + ApplicationSystem.getCurrentStatus().getLoggedInUser().getLoginID() + ">", "-", "");
                
                // InitializeComponent already attached these four handlers. They are removed while
                // the controls are filled so that setting the start date and the selected items
                // does not run updateTableByDate and rebuild the table before auditTrailTableModel
                // exists. They are attached again at the end.
                this.startDateTimePicker.ValueChanged -= new EventHandler(startDateTimePicker_ValueChanged);
                this.endDateTimePicker.ValueChanged -= new EventHandler(endDateTimePicker_ValueChanged);
                this.cmbUser.SelectedValueChanged -= new EventHandler(cmbUser_SelectedValueChanged);
                this.cmbActivity.SelectedValueChanged -= new EventHandler(cmbActivity_SelectedValueChanged);

                // Only the start date is set here. The end picker keeps its default of the current
                // date and time, so the first range covers yesterday and today.
                this.startDateTimePicker.Value = DateTime.Now.AddDays(-1);
                
                // AuditTrailADO.getAuditTrails compares this text literally to mean no user
                // filter, so both must stay identical.
                this.cmbUser.Items.Add("All Users");
                List<User> listOfUsers = UserADO.getInstance().getAllUsers();

                foreach (User user in listOfUsers)
                    this.cmbUser.Items.Add(user.getLoginID());

                this.cmbUser.SelectedItem = "All Users";

                // updateTableByDate checks for this exact sentinel text, and any other activity
                // text is parsed as an enumActivity name.
                this.cmbActivity.Items.Add("All Activites");
                // The shared list is filled only while it is null. saveAuditActivity also consults
                // it to drop activities that are not in it, so it affects what gets logged
                // elsewhere.
                if (Constants.ListOfApplicationEnumActivity == null)
                    Constants.ListOfApplicationEnumActivity = (List<enumActivity>)GeneralUtility.EnumToList<enumActivity>();

                // The enum values themselves are added, so the combo text is each value's name,
                // which updateTableByDate parses back.
                foreach (enumActivity activity in Constants.ListOfApplicationEnumActivity)
                    this.cmbActivity.Items.Add(activity);

                this.cmbActivity.SelectedItem = "All Activites";

                // The model must exist and hold rows before the data table is built, because
                // AuditTrailDataTable copies the rows only in its constructor.
                this.auditTrailTableModel = new AuditTrailTableModel();
                this.updateTableByDate();

                this.auditTrailDataTable = new AuditTrailDataTable(this.auditTrailTableModel);

                this.setDataGridViewControl(this.auditTrailDataGridView);

                // Columns are added manually below. Each DataPropertyName is the same model column
                // name that AuditTrailDataTable gives its DataTable column, and that match is what
                // binds each grid column to its data.
                this.auditTrailDataGridView.AutoGenerateColumns = false;
                this.auditTrailDataGridView.AutoSize = false;

                this.auditTrailDataGridView.DataSource = this.auditTrailDataTable.getDataTable();

                DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
                dataGridViewCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dataGridViewCellStyle.BackColor = Color.White;
                dataGridViewCellStyle.Font = new Font("Tahoma", 8, FontStyle.Regular);
                dataGridViewCellStyle.ForeColor = Color.Black;
                dataGridViewCellStyle.SelectionBackColor = Color.LightGoldenrodYellow;
                dataGridViewCellStyle.SelectionForeColor = Color.Maroon;

                // Adds one read-only text column per model column, sized by the model's width for
                // that index and sharing one body cell style.
                for (int i = 0; i < auditTrailTableModel.getColumnCount(); i++)
                {
                    DataGridViewColumn column = new DataGridViewTextBoxColumn();
                    column.DataPropertyName = auditTrailTableModel.getColumnName(i);
                    column.HeaderText = auditTrailTableModel.getColumnName(i);
                    column.Width = auditTrailTableModel.getColumnWidth(i);
                    column.DefaultCellStyle = dataGridViewCellStyle;
                    column.ReadOnly = true;

                    this.auditTrailDataGridView.Columns.Add(column);
                }

                this.auditTrailDataGridView.EnableHeadersVisualStyles = false;
                this.auditTrailDataGridView.ClearSelection();

                this.startDateTimePicker.ValueChanged += new EventHandler(startDateTimePicker_ValueChanged);
                this.endDateTimePicker.ValueChanged += new EventHandler(endDateTimePicker_ValueChanged);
                this.cmbUser.SelectedValueChanged += new EventHandler(cmbUser_SelectedValueChanged);
                this.cmbActivity.SelectedValueChanged += new EventHandler(cmbActivity_SelectedValueChanged);
            }
            catch (Exception ex) { MessageBox.Show("End : " + ex.Message); }
        }


        /// <summary>
        /// Styles the column headers in bold maroon with wrapping, hides row headers and selects
        /// whole rows. EnableHeadersVisualStyles must be false, or the system theme overrides the
        /// header colours.
        /// </summary>
        private void setDataGridViewControl(DataGridView dataGridView)
        {
            this.auditTrailDataGridView.RowHeadersVisible = false;
            this.auditTrailDataGridView.CellBorderStyle = DataGridViewCellBorderStyle.Raised;
            this.auditTrailDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
            dataGridViewCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle.BackColor = Color.Maroon;
            dataGridViewCellStyle.Font = new Font("Tahoma", 9, FontStyle.Bold);
            dataGridViewCellStyle.ForeColor = Color.LightGoldenrodYellow;
            dataGridViewCellStyle.SelectionBackColor = Color.DarkSlateBlue;
            dataGridViewCellStyle.SelectionForeColor = Color.GhostWhite;
            dataGridViewCellStyle.WrapMode = DataGridViewTriState.True;

            this.auditTrailDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle;

            this.auditTrailDataGridView.EnableHeadersVisualStyles = false;
        }

        /// <summary>
        /// Reads the three filters, widens the dates to whole days, and turns the activity text
        /// into its enum number (or -1 for all activities). It then stores the matching entries in
        /// the model. It does not touch the grid, so callers rebuild the data table and rebind
        /// afterwards. Errors, including an activity name that does not parse, are shown with an "E
        /// : " prefix and leave the model unchanged.
        /// </summary>
        private void updateTableByDate()
        {
            string strUser = cmbUser.Text;
            DateTime start = startDateTimePicker.Value;
            DateTime end = endDateTimePicker.Value;

            // Time of day is dropped so whole days match. For example, a start of 14:30 on one day
            // and an end of 09:00 on a later day query from 00:00:00 on the first day to 23:59:59
            // on the last.
            start = new DateTime(start.Year, start.Month, start.Day, 0, 0, 0);
            end = new DateTime(end.Year, end.Month, end.Day, 23, 59, 59);

            // -1 is the "no activity filter" value, and getAuditTrails treats any negative number
            // this way.
            int iActivity = -1;

            try
            {
                if (cmbActivity.Text != "All Activites")
                {
                    // Activity items are enum values, so their text parses back to the enum name.
                    // Free text typed into the combo makes Enum.Parse throw, which is shown below.
                    enumActivity enumActivity = (enumActivity)Enum.Parse(typeof(enumActivity), cmbActivity.Text);
                    iActivity = (int)enumActivity;
                }

                // cmbUser.Text is passed as typed or selected. "All Users" disables the user
                // filter, and any other text is looked up as a login ID.
                List<AuditTrailEntry> atList = AuditTrailADO.getInstance().getAuditTrails(start, end, iActivity, strUser);
                this.auditTrailTableModel.setActivities(atList);
            }
            catch (Exception ex) { MessageBox.Show("E : " + ex.Message); }
        }

        /// <summary>
        /// Warns when the new start lies after the current time but still runs the query and
        /// refreshes the grid with that range.
        /// </summary>
        private void startDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            ApplicationSystem.getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);
            if (ApplicationSystem.getCurrentStatus().getLoggedInUser() == null) return;

            DateTime start = startDateTimePicker.Value;

            if (start.CompareTo(DateTime.Now) > 0)
            {
                MessageBox.Show("Selected Start-Date is later than current date!!",
                "Audit Trail", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                ApplicationSystem.getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);
            }

            updateTableByDate();
            // A new AuditTrailDataTable is needed because the old one holds a copy of the model's
            // earlier rows. The hand-made grid columns stay and bind to the new table by
            // DataPropertyName, since AutoGenerateColumns is off.
            this.auditTrailDataTable = new AuditTrailDataTable(this.auditTrailTableModel);
            this.auditTrailDataGridView.DataSource = this.auditTrailDataTable.getDataTable();
        }

        /// <summary>
        /// Compares against the start picker's full value, including time of day, and warns when
        /// the end is earlier, yet refreshes anyway. For example, a start of 10:00 and an end of
        /// 08:00 on the same day warn, but the query still covers 00:00:00 to 23:59:59 of that day.
        /// </summary>
        private void endDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            ApplicationSystem.getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);
            if (ApplicationSystem.getCurrentStatus().getLoggedInUser() == null) return;
            
            DateTime end = endDateTimePicker.Value;

            if (end.CompareTo(startDateTimePicker.Value) < 0)
            {
                MessageBox.Show("Selected End-Date is earlier than Start-Date!!",
                    "Audit Trail", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                ApplicationSystem.getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);
            }

            updateTableByDate();
            this.auditTrailDataTable = new AuditTrailDataTable(this.auditTrailTableModel);
            this.auditTrailDataGridView.DataSource = this.auditTrailDataTable.getDataTable();
        }

        /// <summary>
        /// Unlike the date handlers, this handler and the activity handler query without checking
        /// for a logged-in user.
        /// </summary>
        private void cmbUser_SelectedValueChanged(object sender, EventArgs e)
        {
            ApplicationSystem.getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);

            updateTableByDate();
            this.auditTrailDataTable = new AuditTrailDataTable(this.auditTrailTableModel);
            this.auditTrailDataGridView.DataSource = this.auditTrailDataTable.getDataTable();
        }

        private void cmbActivity_SelectedValueChanged(object sender, EventArgs e)
        {
            ApplicationSystem.getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);

            updateTableByDate();
            this.auditTrailDataTable = new AuditTrailDataTable(this.auditTrailTableModel);
            this.auditTrailDataGridView.DataSource = this.auditTrailDataTable.getDataTable();
        }

        /// <summary>
        /// Asks for a .csv path, writes the current model through TableReport.exportToCSV, and then
        /// logs a GENERATE_REPORT entry naming the filters. The using block disposes the dialog
        /// whatever the outcome.
        /// </summary>
        private void btnExportToCSV_Click(object sender, EventArgs e)
        {
            ApplicationSystem.getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);
            if (ApplicationSystem.getCurrentStatus().getLoggedInUser() == null) return;

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "csv files (*.csv)|*.csv";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;

            using (saveFileDialog)
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
                if (saveFileDialog.FileName != "")
                {
                    try
                    {
                        // The log entry is written only when the export returned without throwing.
                        // Any exception from the export or the lines after it ends in the same
                        // "Unable to create file!!" box.
                        TableReport.exportToCSV(this.auditTrailTableModel, saveFileDialog.FileName, true);
                        AuditTrailADO.getInstance().saveAuditActivity(DateTime.Now.Ticks, ApplicationSystem.getCurrentStatus().getLoggedInUser().getUid(), enumActivity.GENERATE_REPORT, "Audit trail report generated for <user:" + this.cmbUser.Text + " for:" + this.cmbActivity.Text + ", from:" + this.startDateTimePicker.Value + ", to:" + this.endDateTimePicker.Value + "> generated by " + ApplicationSystem.getCurrentStatus().getLoggedInUser().getLoginID(), "-", "");
                    }
                    catch (Exception) 
                    {
                        MessageBox.Show("Unable to create file!!", "IO Error!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        ApplicationSystem.getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);
                    }
                }
        }

        /// <summary>
        /// Follows the same flow as the CSV export, but TableReport.exportToPDF also receives the
        /// bound data table, and the log text separates the filters with semicolons.
        /// </summary>
        private void btnExportToPDF_Click(object sender, EventArgs e)
        {
            ApplicationSystem.getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);
            if (ApplicationSystem.getCurrentStatus().getLoggedInUser() == null) return;
            
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "pdf files (*.pdf)|*.pdf";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;

            using (saveFileDialog)
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
                if (saveFileDialog.FileName != "")
                {
                    try
                    {
                        TableReport.exportToPDF(this.auditTrailDataTable, this.auditTrailTableModel, saveFileDialog.FileName);
                        AuditTrailADO.getInstance().saveAuditActivity(DateTime.Now.Ticks, ApplicationSystem.getCurrentStatus().getLoggedInUser().getUid(), enumActivity.GENERATE_REPORT, "Audit trail report generated for <user:" + this.cmbUser.Text + "; for:" + this.cmbActivity.Text + "; from:" + this.startDateTimePicker.Value + "; to:" + this.endDateTimePicker.Value + "> generated by " + ApplicationSystem.getCurrentStatus().getLoggedInUser().getLoginID(), "-", "");
                    }
                    catch (Exception) 
                    {
                        MessageBox.Show("Unable to create file!!", "IO Error!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        ApplicationSystem.getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);
                    }
                }
        }

        /// <summary>
        /// Records the activity time and then closes the window whether or not a user is logged in.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            ApplicationSystem.getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);
            if (ApplicationSystem.getCurrentStatus().getLoggedInUser() == null)
            {
                this.Close();
                return;
            }

            this.Close();
        }

        /// <summary>
        /// Disposes components only on an explicit Dispose call (disposing true), not from the
        /// finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the controls and wires every event handler. This includes Load and
        /// the four filter handlers that AuditTrail_Load detaches and reattaches.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.startDateTimePicker = new DateTimePicker();
            this.endDateTimePicker = new DateTimePicker();
            this.label2 = new Label();
            this.label3 = new Label();
            this.cmbUser = new ComboBox();
            this.cmbActivity = new ComboBox();
            this.label4 = new Label();
            this.auditTrailDataGridView = new DataGridView();
            this.btnExportToCSV = new Button();
            this.btnCancel = new Button();
            this.btnExportToPDF = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.auditTrailDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new Point(22, 19);
            this.label1.Name = "label1";
            this.label1.Size = new Size(77, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Start Date : ";
            // 
            // startDateTimePicker
            // 
            this.startDateTimePicker.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.startDateTimePicker.Location = new Point(106, 12);
            this.startDateTimePicker.Name = "startDateTimePicker";
            this.startDateTimePicker.Size = new Size(200, 20);
            this.startDateTimePicker.TabIndex = 1;
            this.startDateTimePicker.ValueChanged += new EventHandler(this.startDateTimePicker_ValueChanged);
            // 
            // endDateTimePicker
            // 
            this.endDateTimePicker.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.endDateTimePicker.Location = new Point(775, 12);
            this.endDateTimePicker.Name = "endDateTimePicker";
            this.endDateTimePicker.Size = new Size(200, 20);
            this.endDateTimePicker.TabIndex = 3;
            this.endDateTimePicker.ValueChanged += new EventHandler(this.endDateTimePicker_ValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new Point(689, 19);
            this.label2.Name = "label2";
            this.label2.Size = new Size(72, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "End Date : ";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new Point(22, 50);
            this.label3.Name = "label3";
            this.label3.Size = new Size(45, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "User : ";
            // 
            // cmbUser
            // 
            this.cmbUser.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.cmbUser.FormattingEnabled = true;
            this.cmbUser.Location = new Point(106, 42);
            this.cmbUser.Name = "cmbUser";
            this.cmbUser.Size = new Size(200, 21);
            this.cmbUser.TabIndex = 5;
            this.cmbUser.SelectedValueChanged += new EventHandler(this.cmbUser_SelectedValueChanged);
            // 
            // cmbActivity
            // 
            this.cmbActivity.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.cmbActivity.FormattingEnabled = true;
            this.cmbActivity.Location = new Point(775, 42);
            this.cmbActivity.Name = "cmbActivity";
            this.cmbActivity.Size = new Size(200, 21);
            this.cmbActivity.TabIndex = 7;
            this.cmbActivity.SelectedValueChanged += new EventHandler(this.cmbActivity_SelectedValueChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new Point(689, 50);
            this.label4.Name = "label4";
            this.label4.Size = new Size(61, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Activity : ";
            // 
            // auditTrailDataGridView
            // 
            this.auditTrailDataGridView.AllowUserToAddRows = false;
            this.auditTrailDataGridView.AllowUserToDeleteRows = false;
            this.auditTrailDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.auditTrailDataGridView.Location = new Point(25, 75);
            this.auditTrailDataGridView.Name = "auditTrailDataGridView";
            this.auditTrailDataGridView.Size = new Size(950, 440);
            this.auditTrailDataGridView.TabIndex = 8;
            // 
            // btnExportToCSV
            // 
            this.btnExportToCSV.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnExportToCSV.Location = new Point(25, 527);
            this.btnExportToCSV.Name = "btnExportToCSV";
            this.btnExportToCSV.Size = new Size(100, 23);
            this.btnExportToCSV.TabIndex = 9;
            this.btnExportToCSV.Text = "Export To CSV";
            this.btnExportToCSV.UseVisualStyleBackColor = true;
            this.btnExportToCSV.Click += new EventHandler(this.btnExportToCSV_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new Point(875, 527);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(100, 23);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnExportToPDF
            // 
            this.btnExportToPDF.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnExportToPDF.Location = new Point(176, 527);
            this.btnExportToPDF.Name = "btnExportToPDF";
            this.btnExportToPDF.Size = new Size(100, 23);
            this.btnExportToPDF.TabIndex = 11;
            this.btnExportToPDF.Text = "Export To PDF";
            this.btnExportToPDF.UseVisualStyleBackColor = true;
            this.btnExportToPDF.Click += new EventHandler(this.btnExportToPDF_Click);
            // 
            // AuditTrail
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1000, 562);
            this.Controls.Add(this.btnExportToPDF);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnExportToCSV);
            this.Controls.Add(this.auditTrailDataGridView);
            this.Controls.Add(this.cmbActivity);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbUser);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.endDateTimePicker);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.startDateTimePicker);
            this.Controls.Add(this.label1);
            this.Name = "AuditTrail";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Text = "AuditTrail";
            this.Load += new EventHandler(this.AuditTrail_Load);
            ((System.ComponentModel.ISupportInitialize)(this.auditTrailDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

/*
 * Edits the date window kept in the shared ChartRecorderTableModel. The constructor loads the
 * model's current limits into two pickers. OK writes the chosen limits back through setFilter and
 * has the main window show the batch again, while Cancel closes without changes. The pickers show
 * dates in the pattern that Constants.DATE_AND_TIME_FORMAT holds when the form is built.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorveRix
{
    /// <summary>
    /// Limits the tables to a date and time window of the open batch and shows them again.
    /// </summary>
    public class FilterTableData : Form
    {
        private DorveRix lmDisp;
        private ChartRecorderTableModel chartRecorderTableModel;
        private DateTimePicker dtpFrom;
        private DateTimePicker dtpTo;

        public FilterTableData(DorveRix lmdisp, ChartRecorderFileData crFileData, ChartRecorderTableModel crTableModel)
        {
            lmDisp = lmdisp;
            chartRecorderTableModel = crTableModel;
            // InitializeComponent must run first, because clip reads dtpFrom's bounds.
            InitializeComponent();
            dtpFrom.Value = clip(chartRecorderTableModel.filterMinDateTime);
            dtpTo.Value = clip(chartRecorderTableModel.filterMaxDateTime);
        }

        /// <summary>
        /// Pulls a stored limit into the picker's allowed range, since giving a DateTimePicker a
        /// Value outside MinDate..MaxDate throws. Neither picker gets its own MinDate or MaxDate,
        /// so dtpFrom's bounds serve for dtpTo too.
        /// </summary>
        private DateTime clip(DateTime value)
        {
            if (value < dtpFrom.MinDate) return dtpFrom.MinDate;
            if (value > dtpFrom.MaxDate) return dtpFrom.MaxDate;
            return value;
        }

        /// <summary>
        /// Shows only the records from fromTime to toTime, both included.
        /// </summary>
        public void setFilter(DateTime fromTime, DateTime toTime)
        {
            chartRecorderTableModel.filterMinDateTime = fromTime;
            chartRecorderTableModel.filterMaxDateTime = toTime;
            lmDisp.showBatchData();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            setFilter(dtpFrom.Value, dtpTo.Value);
            Close();
        }

        private DateTimePicker addPicker(string caption, int y)
        {
            this.Controls.Add(new Label { Text = caption, Location = new Point(12, y + 3), Size = new Size(60, 20) });
            DateTimePicker picker = new DateTimePicker
            {
                Format = DateTimePickerFormat.Custom,
                CustomFormat = Constants.DATE_AND_TIME_FORMAT,
                Location = new Point(75, y),
                Size = new Size(200, 22)
            };
            this.Controls.Add(picker);
            return picker;
        }

        private void InitializeComponent()
        {
            this.dtpFrom = addPicker("From :", 15);
            this.dtpTo = addPicker("To :", 50);
            Button btnOK = new Button { Text = "OK", Location = new Point(119, 90), Size = new Size(75, 23) };
            btnOK.Click += new EventHandler(btnOK_Click);
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(200, 90), Size = new Size(75, 23) };
            this.Controls.AddRange(new Control[] { btnOK, btnCancel });
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(290, 125);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Text = "Filter Table Data";
        }
    }
}

/*
 * Dialog that works on the recorder held in refObject.objChartRecorderDevice. On load it reads the
 * batch configuration and shows the store interval as hours and minutes, along with the running
 * state. Start writes a new interval and starts the batch, and Stop stops it. After each device
 * call the configuration is read back before the status label is refreshed. An exception from any
 * device call is logged through AuditTrail.IxveLixLog and shown as a communication warning, and
 * the dialog stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorveRix
{
    /// <summary>
    /// Sets the recorder's store interval and starts or stops its batch.
    /// </summary>
    public class SetupBatchOnCCR : Form
    {
        private DorveRix lmDisp;
        private NumericUpDown nudHours;
        private NumericUpDown nudMinutes;
        private Label lblBatchStatus;

        public SetupBatchOnCCR(DorveRix lmdisp)
        {
            lmDisp = lmdisp;
            InitializeComponent();
        }

        private ChartRecorderDevice device()
        {
            // The device is looked up on every call instead of being kept, so the dialog always
            // uses whatever object refObject holds at that moment.
            return refObject.objChartRecorderDevice;
        }

        private void SetupBatchOnCCR_Load(object sender, EventArgs e)
        {
            try
            {
                device().readBatchConfiguration();
                int interval = device().getStoreInterval();
                // Hours are capped at the up-down's maximum of 9, and seconds under a minute are
                // dropped. For example, 37800 s shows as 9 h 30 min and 630 s as 0 h 10 min.
                nudHours.Value = Math.Min(nudHours.Maximum, interval / 3600);
                nudMinutes.Value = (interval % 3600) / 60;
                showBatchStatus();
            }
            catch (Exception ex)
            {
                AuditTrail.IxveLixLog.WriteMsg("SetupBatchOnCCR load : " + ex.Message);
                MyMessageBox.ShowBox("Error Communicating With Device....", "Setup Batch", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Warning);
            }
        }

        private void showBatchStatus()
        {
            lblBatchStatus.Text = "Batch : " + (device().getBatchConfiguration().getBatchStatus() == Constants.enumBatchStatus.RUNNING ? "Running" : "Stopped");
        }

        /// <summary>
        /// Writes the store interval and starts the batch; false when the recorder did not take
        /// either.
        /// </summary>
        public bool startBatch(int hours, int minutes)
        {
            // 2 h 15 min gives 8100 s. The upper bound is 32767 s (9 h 6 min 7 s) because
            // setStoreInterval takes a short. The up-downs allow up to 9 h 59 min, which is 35940
            // s and is refused here, as is 0 h 0 min.
            int interval = hours * 3600 + minutes * 60;
            if (interval <= 0 || interval > short.MaxValue)
            {
                MyMessageBox.ShowBox("Store interval must be from 1 minute to 9 hours.", "Setup Batch", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Error);
                return false;
            }
            // && short-circuits, so a failed interval write never starts the batch. The
            // configuration is read back either way, so showBatchStatus reflects the device rather
            // than the request.
            bool done = device().setStoreInterval((short)interval) && device().startBatch();
            device().readBatchConfiguration();
            return done;
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            try
            {
                // On false nothing more is shown here. The range error was already reported inside
                // startBatch, and a refusal by the device shows up only in the status label.
                if (startBatch((int)nudHours.Value, (int)nudMinutes.Value))
                    MyMessageBox.ShowBox("Batch started successfully.", "Setup Batch", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Information);
                showBatchStatus();
            }
            catch (Exception ex)
            {
                AuditTrail.IxveLixLog.WriteMsg("SetupBatchOnCCR start : " + ex.Message);
                MyMessageBox.ShowBox("Error Communicating With Device....", "Setup Batch", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Warning);
            }
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            try
            {
                if (device().stopBatch())
                    MyMessageBox.ShowBox("Batch stopped successfully.", "Setup Batch", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Information);
                device().readBatchConfiguration();
                showBatchStatus();
            }
            catch (Exception ex)
            {
                AuditTrail.IxveLixLog.WriteMsg("SetupBatchOnCCR stop : " + ex.Message);
                MyMessageBox.ShowBox("Error Communicating With Device....", "Setup Batch", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Warning);
            }
        }

        private void InitializeComponent()
        {
            Label label = new Label { Text = "Store Interval :", Location = new Point(12, 18), Size = new Size(100, 20) };
            this.nudHours = new NumericUpDown { Maximum = 9, Location = new Point(115, 15), Size = new Size(50, 22) };
            Label hours = new Label { Text = "h", Location = new Point(168, 18), Size = new Size(20, 20) };
            this.nudMinutes = new NumericUpDown { Maximum = 59, Location = new Point(190, 15), Size = new Size(50, 22) };
            Label minutes = new Label { Text = "min", Location = new Point(243, 18), Size = new Size(30, 20) };
            this.lblBatchStatus = new Label { Location = new Point(12, 50), Size = new Size(260, 20) };
            Button btnStart = new Button { Text = "Start Batch", Location = new Point(12, 80), Size = new Size(85, 23) };
            btnStart.Click += new EventHandler(btnStart_Click);
            Button btnStop = new Button { Text = "Stop Batch", Location = new Point(103, 80), Size = new Size(85, 23) };
            btnStop.Click += new EventHandler(btnStop_Click);
            Button btnClose = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Location = new Point(197, 80), Size = new Size(75, 23) };
            this.Controls.AddRange(new Control[] { label, nudHours, hours, nudMinutes, minutes, lblBatchStatus, btnStart, btnStop, btnClose });
            this.CancelButton = btnClose;
            this.ClientSize = new Size(285, 115);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Text = "Setup Batch";
            this.Load += new EventHandler(SetupBatchOnCCR_Load);
        }
    }
}

/*
 * Main MDI window of the chart recorder program. It sets up the menus and toolbar, then either
 * loads a downloaded batch file or works with a connected device through ChartRecorderMain. A
 * batch goes from a .cr file into ChartRecorderFileData and ChartRecorderTableModel; the file is
 * either checked by checkMD5 or freshly written by a device download. showBatchData then builds
 * five DataGrids inside a new SplitContainer from the readings that fall inside the filter range.
 * The tables dt, ddt, adt, sdt and mmdt are shared state: they are replaced on each rebuild and
 * handed to the report, export and filter dialogs through accessor methods. Live readings come
 * from a static BackgroundWorker that polls the device until it is cancelled, and goOffline is the
 * common path that stops polling, closes the port and shows the MEI panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using log4net;
using AuditTrail;
using System.Linq;

namespace DorveRix
{
    public partial class DorveRix : Form
    {
        #region members
        /// <summary>
        /// Set only by the constructor that takes a file name. DorveRix_Load reads it after setup
        /// to decide whether to open lmFileName straight away.
        /// </summary>
        bool openFile = false;
        /// <summary>
        /// Path of the .cr file given at start-up. It is used only when openFile is true, once
        /// ChartRecorderMain exists, because openDownloadedBatch writes the path into
        /// ChartRecorderMain.FILE_NAME.
        /// </summary>
        string lmFileName = "";

        private ChartRecorderMain ChartRecorderMain;             //control all activities        
        private ChartRecorderFileData ChartRecorderFileData;     //control data read from file
        private ChartRecorderTableModel ChartRecorderTableModel; //control model of data to be displayed
     
        /// <summary>
        /// Each dialog field below is assigned a new instance on every click, shown modally and
        /// disposed right after, so between clicks these fields point at disposed forms and must
        /// not be reused.
        /// </summary>
        private ConnectToCCR frmConnectToLM;
        private DateFormats frmDateFormats;
        private CCRGraph frmLMGraph;
        private FilterTableData frmFilterTableData;
        private MKTCalculation frmMKTCalculation;
        private UnitConverter frmUnitConverter;       
        private HTMLReport frmHTMLReport; 
        private PDFReport frmPDFReport; 
        private SetupBatchOnCCR frmSetupBatchOnLM;
        
        /// <summary>
        /// Recreated by showBatchData and showMEIdata, and removed from Controls before each
        /// rebuild. showCurrentData and currentDataButton_Click put the device panel into whatever
        /// instance is current, so they depend on one of those two having run first.
        /// </summary>
        private SplitContainer splitContainer1;
        /// <summary>
        /// Created anew on each showBatchData call. minMaxDataGrid keeps the instance from the last
        /// rebuild, and showMKTdata writes into it again later.
        /// </summary>
        private DataGrid dataGrid;
        private DataGrid doorDataGrid;
        private DataGrid alarmDataGrid;
        private DataGrid minMaxDataGrid;
        private DataGrid supplyDataGrid;

        /// <summary>
        /// Backing tables of the normal, door, alarm, min/max and supply grids. They stay null
        /// until the first batch is shown. After that each rebuild replaces them, and the accessor
        /// methods and the CSV export read them.
        /// </summary>
        private DataTable dt;
        private DataTable ddt;
        private DataTable adt;
        private DataTable mmdt;
        private DataTable sdt;


        /// <summary>
        /// Static and shared by the polling loop, goOffline, exit and close handlers. Each of these
        /// checks IsBusy or CancellationPending before acting, and showCurrentData will not start a
        /// second worker while this one is busy.
        /// </summary>
        public static BackgroundWorker bw;
        /// <summary>
        /// Column indexes of the table model. setMinMaxDataGrid computes MKT for the three
        /// temperature fields.
        /// </summary>
        private const int
            DATE_AND_TIME_FIELD = 0,
            TEMPERATURE_DEGC_FIELD = 1,
            DATA_FIELD = 2,
            TEMPERATURE_DEGF_FIELD = 3,
            TEMPERATURE_DEGK_FIELD = 4,
             DEW_POINT_DEGC_FIELD = 5,
             DEW_POINT_DEGF_FIELD = 6;

        /// <summary>
        /// Row count of the last section built. showBatchData overwrites it for each grid, so after
        /// a full rebuild it holds the supply-data count.
        /// </summary>
        long dataCount = 0;
        /// <summary>
        /// Incremented by both showBatchData and setMinMaxDataGrid so every DataTable name, and the
        /// matching DataGridTableStyle.MappingName, is new. On the first load showBatchData makes
        /// it 1, setMinMaxDataGrid makes it 2 ("MinMax2"), and the data tables are then named
        /// "CCR_DATA2" and so on.
        /// </summary>
        int tableCount = 0;
        /// <summary>
        /// Activation energy used for the MKT row of the min/max grid. downloadedBatches resets it
        /// to the default 83.144 for every batch, and showMKTdata replaces it with the value the
        /// user typed at export.
        /// </summary>
        double activationEnergy = 83.144;

        private static readonly ILog log = LogManager.GetLogger("DorveRixLogger");
        #endregion

        #region main
        /// <summary>
        /// Used for a normal start. It fills the audit trail activity list, shows the splash screen
        /// for about half a second, sizes the window to the screen minus 40 pixels of height and
        /// records that size in Constants.SCREEN_HEIGHT and SCREEN_WIDTH.
        /// </summary>
        public DorveRix()
        {
            InitializeComponent();
            // The audit trail library reads this list to know the activities of this program, so
            // it is set before any audit screen can open.
            AuditTrail.Constants.ListOfApplicationEnumActivity = Constants.getViewAuditTrailActivitys();
            // The splash runs its own modal loop on a separate STA thread, because WinForms
            // dialogs need a single-threaded apartment. This thread keeps running
            // InitializeComponent's results without waiting on the splash.
            System.Threading.Thread splashThread = new System.Threading.Thread(new System.Threading.ThreadStart(DoSplash));
            splashThread.SetApartmentState(System.Threading.ApartmentState.STA);
            splashThread.Start();
            // The first sleep gives the splash time to appear. Abort then ends its ShowDialog, and
            // the second sleep lets the splash thread finish before the main window is sized.
            System.Threading.Thread.Sleep(500);
            splashThread.Abort();
            System.Threading.Thread.Sleep(500);
            // The window is given the full screen bounds less 40 pixels of height. On a 1920x1080
            // screen that is 1920x1040 at the screen origin.
            this.SetBounds(Screen.GetBounds(this).X, Screen.GetBounds(this).Y, Screen.GetBounds(this).Width, Screen.GetBounds(this).Height-40);
            this.Text = "DorveRix";
            toolStripLMDisp.Height  = 50;

            Constants.SCREEN_HEIGHT = this.Height;
            Constants.SCREEN_WIDTH = this.Width;
            openFile = false;
        }
        /// <summary>
        /// Used when a file name is passed in at start-up. It shows the same splash and sizing as
        /// the parameterless constructor but does not set the audit activity list or
        /// Constants.SCREEN_HEIGHT/WIDTH. It stores the name so DorveRix_Load opens it after
        /// ChartRecorderMain exists.
        /// </summary>
        public DorveRix(string fileName)
        {
            InitializeComponent();            
            System.Threading.Thread splashThread = new System.Threading.Thread(new System.Threading.ThreadStart(DoSplash));
            splashThread.SetApartmentState(System.Threading.ApartmentState.STA);
            splashThread.Start();
            System.Threading.Thread.Sleep(500);
            splashThread.Abort();
            System.Threading.Thread.Sleep(500);
            this.SetBounds(Screen.GetBounds(this).X, Screen.GetBounds(this).Y, Screen.GetBounds(this).Width, Screen.GetBounds(this).Height-40);
            this.Text = "DorveRix";
            toolStripLMDisp.Height = 50;
           
            openFile = true;
            lmFileName = fileName;
        }
        /// <summary>
        /// Body of the splash thread. ShowDialog blocks this thread until the constructor aborts
        /// it, and any exception from the splash or the abort is swallowed so it cannot end the
        /// program.
        /// </summary>
        private void DoSplash()
        {
            try
            {
                Splash splash = new Splash();
                splash.ShowDialog();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Load handler: it scales the strips, writes a start banner to the log, then builds
        /// ChartRecorderMain and registers this form with refObject. It disables the data tools and
        /// opens the start-up file if there is one. Any exception in the setup block is swallowed,
        /// which leaves ChartRecorderMain null if its creation failed.
        /// </summary>
        private void DorveRix_Load(object sender, EventArgs e)
        {
            GUISetup();

            AuditTrail.IxveLixLog.WriteMsg("");
            AuditTrail.IxveLixLog.WriteMsg("");
            AuditTrail.IxveLixLog.WriteMsg("");
            AuditTrail.IxveLixLog.WriteMsg("**********************************************************************");
            AuditTrail.IxveLixLog.WriteMsg("");
            AuditTrail.IxveLixLog.WriteMsg("DorveRix System Started : " + DateTime.Now.ToString("dd-MMM-yyyy HH:mm"));
            AuditTrail.IxveLixLog.WriteMsg("");
            AuditTrail.IxveLixLog.WriteMsg("**********************************************************************");
            AuditTrail.IxveLixLog.WriteMsg("");
            AuditTrail.IxveLixLog.WriteMsg("");

            try
            {
                // auditTrailControl hides the File menu and returns true, so this branch is always
                // taken.
                if (auditTrailControl())
                {
                    //code to create LMMAIN object and pass DorveRix object 
                    this.ChartRecorderMain = refObject.ChartRecorderMain(this);
                    // refObject.DorveRix is assigned before setObject, so whatever setObject sets
                    // up can already reach this form.
                    refObject.DorveRix = this;
                    refObject.setObject();

                    // No batch is loaded yet, so graph, export, PDF, filter and date-format tools
                    // start disabled.
                    setDataVisibleProperty(false);
                    // This call needs ChartRecorderMain, so it has to stay after its creation
                    // above.
                    if (openFile) openDownloadedBatch(lmFileName);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Scales the menu strip and toolbar to the current screen, using fixed reference sizes of
        /// 24/1024 for the menu height and 47/1280 for the icon size, and hides menu items that are
        /// not offered.
        /// </summary>
        private void GUISetup()
        {
            this.Text = "DorveRix";
            // menu strip setup
            int I = (Screen.GetBounds(this).Height * 24) / 1024;// last parameter Height of old splash screen
            menuStripLMDisp.Height = I;

            // tool strip setup
            int H = (Screen.GetBounds(this).Width * 47) / 1280;//last prmeter Width of old spalsh screen
            toolStripLMDisp.Height = H + 3;
            toolStripLMDisp.ImageScalingSize = new Size(H, H);
            connectToLMButton.Size = new Size(H, H);
            goOfflineButton.Size = new Size(H, H);
            space1Label.Size = new Size(H, H);
            currentDataButton.Size = new Size(H, H);
            setupBatchButton.Size = new Size(H, H);
            setChannelConfigButton.Size = new Size(H, H);
            downloadedBatchesButton.Size = new Size(H, H);
            downloadBatchFromCRMenuItem.Size = new Size(H, H);
            space2Label.Size = new Size(H, H);
            viewGraphButton.Size = new Size(H, H);
            exportToCSVButton.Size = new Size(H, H);
            PDFReportButton.Size = new Size(H, H);
            space3Label.Size = new Size(H, H);
            filterTabularDataButton.Size = new Size(H, H);
            space4Label.Size = new Size(H, H);
            calculateMKTButton.Size = new Size(H, H);
            unitConversionButton.Size = new Size(H, H);
            space5Label.Size = new Size(H, H);
            lmHelpButton.Size = new Size(H, H);
            exitLMButton.Size = new Size(H, H);
            spaceLabel6.Size = new Size(H, H);

            //hide menu itam
            setRTCMenuItem.Visible = false;
            // These items are still wired to click handlers in the designer. Hiding them here is
            // the only thing that keeps them out of reach.
            convertsUnitsMenuItem.Visible = false;
            toolStripMenuItem2.Visible = false;
            setMEIToolStripMenuItem.Visible = false;
        }
        #endregion

        #region auditTrailControl
        /// <summary>
        /// Hides the File menu (audit trail, backup, users, password, logout) and always returns
        /// true. Load and logout both call it, so after a logout the File menu is hidden again.
        /// </summary>
        private bool auditTrailControl()
        {
            fileMenuItem.Visible = false;
            return true;
        }
        private delegate void AddINContainer(SplitContainer sc);
        #endregion

       

        #region downloadedBatchesMenuItem_Click
        /// <summary>
        /// Toolbar and Offline-menu handler. It asks for a .cr file and, if one is chosen, hands it
        /// to openDownloadedBatch. Cancelling or returning an empty name does nothing.
        /// </summary>
        private void downloadedBatchesMenuItem_Click(object sender, EventArgs e)
        {
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Title = "Open CR File";
            openFileDialog.FileName = "";
            openFileDialog.Filter = "CR File|*.cr";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (openFileDialog.FileName != "")
                {
                    openDownloadedBatch(openFileDialog.FileName);
                }
            }
        }
        /// <summary>
        /// Points ChartRecorderMain.FILE_NAME at the chosen file and opens it read-only to check
        /// its MD5. A failed check shows an error and leaves the current display as it was. A
        /// passing file is loaded by downloadedBatches, which reads the same FILE_NAME.
        /// </summary>
        private void openDownloadedBatch(string fileName)
        {
            this.ChartRecorderMain.FILE_NAME = fileName;
            ChartRecorderFile ChartRecorderFile = new ChartRecorderFile(this.ChartRecorderMain.FILE_NAME, "r");
            if (!ChartRecorderFile.checkMD5())
            {
                MyMessageBox.ShowBox("Can not open selected file. File is Altered.", "Error",
                        MyMessageBox.MyMessageButtons.OK,
                        MyMessageBox.MyMessageIcon.Error);
                return;
            }
            else downloadedBatches();
        }
        #endregion
        #region connectToChartRecorderMenuItem_Click
        /// <summary>
        /// Shows the connect dialog modally. Constants.OFFLINE afterwards tells whether the
        /// connection succeeded: online starts live polling through showCurrentData, offline closes
        /// the port the dialog may have opened.
        /// </summary>
        private void connectToChartRecorderMenuItem_Click(object sender, EventArgs e)
        {
            frmConnectToLM = new ConnectToCCR(this);
            frmConnectToLM.StartPosition = FormStartPosition.CenterScreen;
            frmConnectToLM.ShowDialog(this);
            frmConnectToLM.Dispose();
            if (!Constants.OFFLINE)
                showCurrentData();
            else
                this.ChartRecorderMain.closeCommPort();
        }
        #endregion
        #region dateFormatsMenuItem_Click
        private void dateFormatsMenuItem_Click(object sender, EventArgs e)
        {
            frmDateFormats = new DateFormats(this);
            frmDateFormats.StartPosition = FormStartPosition.CenterScreen;
            frmDateFormats.ShowDialog();
            frmDateFormats.Dispose();
        }
        #endregion
        #region exportMenuItem_Click

        /// <summary>
        /// Asks for an activation energy (default 83.144). It rebuilds the min/max grid's MKT row
        /// with that value, then writes the batch configuration and all five tables to a chosen CSV
        /// file. Non-numeric input shows an error and calls this handler again, so the user is
        /// prompted until they enter a number or cancel.
        /// </summary>
        private void exportMenuItem_Click(object sender, EventArgs e)
        {
            double defaultEnergy = 83.144;

            InputBoxResult s = InputBox.Show("Input Activation Energy :", "Mean Kinetic Temperature Calculation", defaultEnergy.ToString());
            if (s.ReturnCode == DialogResult.OK)
            {
                if (!Constants.IsNumeric(s.Text))
                {
                    MyMessageBox.ShowBox("Activation Energy value must be numeric.", "Error",
                        MyMessageBox.MyMessageButtons.OK,
                        MyMessageBox.MyMessageIcon.Error);
                    exportMenuItem_Click(sender, e);
                }
                else
                {
                    // The min/max table is rebuilt before saving so mmdt, which is passed to
                    // exportToCSV below, holds MKT values for the energy just entered and not the
                    // previous one.
                    showMKTdata(double.Parse(s.Text));

                    #region  save file
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.Filter = "csv files (*.csv)|*.csv";
                    saveFileDialog.FilterIndex = 1;
                    saveFileDialog.RestoreDirectory = true;
                    using (saveFileDialog)
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        // dt is null until a batch has been shown, so with no batch loaded nothing
                        // is written even after a file name is chosen.
                        if (saveFileDialog.FileName != "" && dt != null)
                        {
                            DataTable dataTable = this.ChartRecorderFileData.BatchConfigurationDataTable();
                            ChartRecorderTableGridView ChartRecorderTableGridView = new ChartRecorderTableGridView();
                            // The energy is parsed again from the text already checked by
                            // IsNumeric. It goes to exportToCSV along with mmdt, which was built
                            // with the same value.
                            ChartRecorderTableGridView.exportToCSV(dataTable, dt, ddt, adt, sdt, mmdt, double.Parse(s.Text), saveFileDialog.FileName);
                        }
                    }
                    #endregion
                }
            }
        }
        

        #endregion
        #region PDFReportButton_Click
        private void PDFReportButton_Click(object sender, EventArgs e)
        {
            frmPDFReport = new PDFReport(this);
            frmPDFReport.StartPosition = FormStartPosition.CenterScreen;
            frmPDFReport.ShowDialog(this);
            frmPDFReport.Dispose();
        }
        #endregion
        #region viewGraphButton_Click
        /// <summary>
        /// The graph dialog gets the current table model, so it shows the columns and filter range
        /// chosen for the last batch loaded.
        /// </summary>
        private void viewGraphButton_Click(object sender, EventArgs e)
        {
            frmLMGraph = new CCRGraph(this.ChartRecorderTableModel);
            frmLMGraph.StartPosition = FormStartPosition.CenterScreen;
            frmLMGraph.ShowDialog(this);
            frmLMGraph.Dispose();
        }
        #endregion
        #region filterTabularDataButton_Click
        /// <summary>
        /// The filter dialog receives this form, the file data and the table model. It can change
        /// filterMinDateTime/filterMaxDateTime on the model, which showBatchData uses when it
        /// rebuilds the grids.
        /// </summary>
        private void filterTabularDataButton_Click(object sender, EventArgs e)
        {
            frmFilterTableData = new FilterTableData(this, this.ChartRecorderFileData, this.ChartRecorderTableModel);
            frmFilterTableData.StartPosition = FormStartPosition.CenterScreen;
            frmFilterTableData.ShowDialog(this);
            frmFilterTableData.Dispose();
        }
        #endregion
        #region calculateMKTButton_Click
        private void calculateMKTButton_Click(object sender, EventArgs e)
        {
            frmMKTCalculation = new MKTCalculation(this);
            frmMKTCalculation.StartPosition = FormStartPosition.CenterScreen;
            frmMKTCalculation.ShowDialog(this);
            frmMKTCalculation.Dispose();
        }
        #endregion       
        #region unitConversionButton_Click
        private void unitConversionButton_Click(object sender, EventArgs e)
        {
            frmUnitConverter = new UnitConverter();
            frmUnitConverter.StartPosition = FormStartPosition.CenterScreen;
            frmUnitConverter.ShowDialog(this);
            frmUnitConverter.Dispose();
        }
        #endregion
        #region exitLMButton_Click
        /// <summary>
        /// Toolbar exit. The port is closed and polling cancelled only when a device object exists.
        /// Every other open form is then closed before this one. Errors while closing those forms
        /// are swallowed so the final Close still runs.
        /// </summary>
        private void exitLMButton_Click(object sender, EventArgs e)
        {
            if (this.ChartRecorderMain != null && this.ChartRecorderMain.ChartRecorderDevice != null)
            {
                this.ChartRecorderMain.closeCommPort();
                if (bw != null && bw.IsBusy) bw.CancelAsync();
            }

            try
            {
                foreach (Form frm in Application.OpenForms)
                {
                    if (!frm.Equals(this)) { frm.Close(); }
                }
            }
            catch (Exception)
            {
            }
            Close();
        }
        #endregion
        #region listViewContextMenu
        /// <summary>
        /// Attached to the MouseUp event of the four data grids by showBatchData. A right click
        /// opens the shared context menu at the click point, in the coordinates of the grid that
        /// was clicked.
        /// </summary>
        private void listViewContextMenu(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                contextMenuStrip1.Show((Control)sender, new Point(e.X, e.Y));
            }
        }
        #endregion
        #region toolMenuItem_Click
        private void generatsHTMLReportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmHTMLReport = new HTMLReport(this);
            frmHTMLReport.StartPosition = FormStartPosition.CenterScreen;
            frmHTMLReport.ShowDialog(this);
            frmHTMLReport.Dispose();
        }
        private void generatePDFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PDFReportButton_Click(sender, e);
        }
        #endregion
        #region setupLMButton_Click
        /// <summary>
        /// Shared by the toolbar button and the ChartRecorder menu's setup item. It opens the batch
        /// setup dialog modally with its title forced to "Setup Batch".
        /// </summary>
        private void setupBatchButton_Click(object sender, EventArgs e)
        {
            frmSetupBatchOnLM = new SetupBatchOnCCR(this);
            frmSetupBatchOnLM.StartPosition = FormStartPosition.CenterScreen;
            frmSetupBatchOnLM.Text = "Setup Batch";
            frmSetupBatchOnLM.ShowDialog(this);
            frmSetupBatchOnLM.Dispose();
        }
        #endregion
        #region LMDisp_FormClosed
        /// <summary>
        /// The try block is empty, so only the finally block does anything: it closes the port
        /// again if a device object exists.
        /// </summary>
        private void LMDisp_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
            }
            catch (Exception)
            {

            }
            finally
            {
                // DorveRix_FormClosing has already called closeCommPort, so on every close it runs
                // a second time here and must tolerate a closed port.
                if (this.ChartRecorderMain != null && this.ChartRecorderMain.ChartRecorderDevice != null)
                {
                    this.ChartRecorderMain.closeCommPort();
                }
            }
        }
        #endregion
        #region exitMenuItem_Click
        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion
        #region filterTablToolStripMenuItem_Click
        private void filterTablToolStripMenuItem_Click(object sender, EventArgs e)
        {
            filterTabularDataButton_Click(sender, e);
        }
        #endregion
        #region LMDisp_ResizeEnd
        private void LMDisp_ResizeEnd(object sender, EventArgs e)
        {

        }
        #endregion
        #region downloadStoredBatchFromLMButton_Click
        /// <summary>
        /// Asks where to save the batch, then downloads it from the device into that file. It shows
        /// the result only if the download left a file behind. Any exception from the download,
        /// including "No Data", ends the handler silently; communication errors have already been
        /// reported and handled inside downloadStoredBatchFromCR.
        /// </summary>
        public void downloadStoredBatchFromLMButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.Title = "Save CR File";
            saveFileDialog.FileName = "";
            saveFileDialog.Filter = "CR File|*.cr";
            using (saveFileDialog)
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (saveFileDialog.FileName != "")
                {
                    // Repaints the form so the closed save dialog does not leave an unpainted area
                    // during the download, which runs on this thread.
                    this.Refresh();

                    try
                    {
                        downloadStoredBatchFromCR(saveFileDialog.FileName);
                    }

                    catch (Exception)
                    {
                        return;
                    }
                    // downloadStoredBatchFromCR deletes any old file first, so its existence here
                    // means this download wrote it.
                    if (File.Exists(this.ChartRecorderMain.FILE_NAME)) downloadedBatches();
                }
            }
        }
        /// <summary>
        /// Sets the target path on ChartRecorderMain and removes an existing file of that name so a
        /// failed download cannot leave stale data that looks new. Errors are split in two: a "No
        /// Data" exception is rethrown as is, and any other one is logged, reported as error C0005
        /// and switches the program offline before it is rethrown.
        /// </summary>
        public void downloadStoredBatchFromCR(string crFile)
        {
            this.ChartRecorderMain.FILE_NAME = crFile;
            if (File.Exists(this.ChartRecorderMain.FILE_NAME))
                File.Delete(this.ChartRecorderMain.FILE_NAME);

            try
            {
                this.ChartRecorderMain.downloadBatchFromCR();
            }
            catch (Exception ex)
            {
                if (ex.Message == "No Data")
                {
                    throw;
                }
                else
                {
                    AuditTrail.IxveLixLog.WriteMsg("Error : Download Stored Batch From CR\n" + ex.Message);
                    MyMessageBox.ShowBox("Error : C0005\nError Communicating With Device....\nSwitching To Offline Mode", "ChartRecorder",
                        MyMessageBox.MyMessageButtons.OK,
                        MyMessageBox.MyMessageIcon.Warning);
                    goOffline();
                    throw;
                }
            }
        }
        #endregion
        #region goOffline
        /// <summary>
        /// After going offline, a worker that is still winding down (CancellationPending) would
        /// otherwise leave the connect controls usable too early. They are disabled here, and
        /// bw_RunWorkerCompleted enables the toolbar button again once the worker has stopped.
        /// </summary>
        public void goOfflineButton_Click(object sender, EventArgs e)
        {
            goOffline();
            if (bw != null && bw.CancellationPending)
            {
                connectToLMButton.Enabled = false;
                connectToChartRecorderMenuItem.Enabled = false;
            }
        }
        /// <summary>
        /// Common path out of online mode, used by the toolbar, download and clear-memory errors,
        /// polling completion and logout. It does nothing when already offline. Otherwise it
        /// cancels polling, sets the global and device offline flags, closes the port, clears the
        /// status text and shows the MEI panel. Exceptions are logged and not rethrown, so callers
        /// go on afterwards.
        /// </summary>
        public void goOffline()
        {
            try
            {
                if (!Constants.OFFLINE)
                {
                    // Cancellation is requested before the port closes, so the polling loop sees
                    // CancellationPending and stops instead of reading from a closed port.
                    if (bw != null && bw.IsBusy) bw.CancelAsync();
                    Constants.OFFLINE = true;
                    this.ChartRecorderMain.setOffline(true);
                    this.ChartRecorderMain.closeCommPort();
                    messageLabel.Text = "";
                    showMEIdata();
                }
            }
            catch (Exception ex)
            {
                AuditTrail.IxveLixLog.WriteMsg("DorveRix @ goOffline() error : " + ex.ToString());
            }
        }
        #endregion
        #region aboutDorveRixMenuItem_Click
        private void aboutChartRecorderMenuItem_Click(object sender, EventArgs e)
        {
            CCRAboutBox cCRAboutBox = new CCRAboutBox();
            cCRAboutBox.StartPosition = FormStartPosition.CenterScreen;
            cCRAboutBox.ShowDialog();
            cCRAboutBox.Dispose();
        }
        #endregion
        #region lmHelpButton_Click
        /// <summary>
        /// Opens DorveRix.chm from the program folder through Process.Start, which hands it to the
        /// program registered for .chm files. Without the file it shows a message.
        /// </summary>
        private void lmHelpButton_Click(object sender, EventArgs e)
        {
            if (File.Exists(Application.StartupPath + "\\DorveRix.chm"))
                Process.Start(Application.StartupPath + "\\DorveRix.chm");
            else
                MyMessageBox.ShowBox("Help file not found.", "ChartRecorder", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Information);
        }
        #endregion
        #region setRTCMenuItem_Click
        private void setRTCMenuItem_Click(object sender, EventArgs e)
        {
            SetRTC objSetRTC = new SetRTC();
            objSetRTC.StartPosition = FormStartPosition.CenterScreen;
            objSetRTC.ShowDialog();
            objSetRTC.Dispose();
        }
        #endregion
        #region clearMemoryMenuItem_Click
        /// <summary>
        /// Asks for confirmation, then tells the device to clear its memory. A false result is
        /// turned into an exception so it takes the same path as a communication error: message
        /// C0007 and a switch to offline mode.
        /// </summary>
        private void clearMemoryMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult resAns = MyMessageBox.ShowBox("Do you really want to clear memory ?", "Clear Memory", MyMessageBox.MyMessageButtons.YesNo, MyMessageBox.MyMessageIcon.Information);
            if (resAns == DialogResult.No)
                return;
            try
            {
                bool stat = this.ChartRecorderMain.ClearMemory();
                // A clear that did not complete is reported, and handled, as a failure.
                if (!stat)
                    throw new Exception("Clear memory not completed");
                MyMessageBox.ShowBox("Cleared memory successfully.", "ChartRecorder", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Information);
            }
            catch (Exception)
            {
                MyMessageBox.ShowBox("Error : C0007\nError Communicating With Device....\nSwitching To Offline Mode", "ChartRecorder",
                        MyMessageBox.MyMessageButtons.OK,
                        MyMessageBox.MyMessageIcon.Warning);
                goOffline();
            }
        }
        #endregion
        #region setMEIToolStripMenuItem_Click
        private void setMEIToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetMEI objSetMEI = new SetMEI();
            objSetMEI.StartPosition = FormStartPosition.CenterScreen;
            objSetMEI.ShowDialog();
            objSetMEI.Dispose();
        }
        #endregion
        #region unitConversionMenuItem_Click
        private void unitConversionMenuItem_Click(object sender, EventArgs e)
        {
            unitConversionButton_Click(sender, e);
        }
        #endregion

        #region downloadedBatches
        /// <summary>
        /// Prepares a freshly opened or downloaded batch: it enables the batch tools, resets
        /// activationEnergy to its default and builds new file data and table model from
        /// ChartRecorderMain.FILE_NAME. It sets the filter range to the whole batch and selects the
        /// date and Celsius columns before showBatchData builds the grids.
        /// </summary>
        public void downloadedBatches()
        {
            viewGraphButton.Enabled = true;
            exportToCSVButton.Enabled = true;
            PDFReportButton.Enabled = true;
            filterTabularDataButton.Enabled = true;
            // This is the only place shown here that enables the MKT button.
            // setDataVisibleProperty turns it off whatever its argument.
            calculateMKTButton.Enabled = true;
            dateFormatsMenuItem.Enabled = true;
            exportMenuItem.Enabled = true;

            activationEnergy = 83.144;
            this.ChartRecorderFileData = new ChartRecorderFileData(this.ChartRecorderMain.FILE_NAME);
            this.ChartRecorderTableModel = new ChartRecorderTableModel(this.ChartRecorderFileData);
            // getStartTime and getStopTime are passed to the DateTime(long) constructor, which
            // treats them as ticks. The filter therefore starts out covering the full recorded
            // span.
            this.ChartRecorderTableModel.filterMinDateTime = new DateTime(this.ChartRecorderFileData.getStartTime());
            this.ChartRecorderTableModel.filterMaxDateTime = new DateTime(this.ChartRecorderFileData.getStopTime());
            // initColumnList comes before the setColumnList calls, so the selection starts from
            // the model's initial list and then gets the two default columns.
            this.ChartRecorderTableModel.initColumnList();
            // The date and Celsius columns are selected by default. setMinMaxDataGrid uses their
            // names from getColumnName as mmdt column names, so those names must exist in mmdt.
            this.ChartRecorderTableModel.setColumnList(DATE_AND_TIME_FIELD);
            this.ChartRecorderTableModel.setColumnList(TEMPERATURE_DEGC_FIELD);
            showBatchData();
        }
        #endregion
        #region showData
        /// <summary>
        /// Rebuilds the whole data view for the current table model. It removes the old
        /// SplitContainer, creates five new grids in a new one, fills the min/max grid first, then
        /// fills the normal, door, alarm and supply tables from getBatchData entries 1 to 4. Each
        /// table keeps only readings whose time lies within filterMinDateTime and
        /// filterMaxDateTime, both ends included.
        /// </summary>
        public void showBatchData()
        {
            // Makes the table names below unique for this rebuild. setMinMaxDataGrid increments
            // the counter once more before dt is named.
            tableCount++;
            try
            {
                this.Controls.Remove(splitContainer1);
            }
            catch
            {
            }
            // A batch with no readings disables the data tools but still goes on to build empty
            // grids, so the window layout stays the same.
            if (this.ChartRecorderTableModel.getDataLength() == 0) setDataVisibleProperty(false);

            dataGrid = new DataGrid();
            doorDataGrid = new DataGrid();
            alarmDataGrid = new DataGrid();
            minMaxDataGrid = new DataGrid();
            supplyDataGrid = new DataGrid();

            splitContainer1 = new SplitContainer();
            splitContainer1.Location = new Point(0, 0);
            splitContainer1.Width = this.Width - 10;
            // The container fills the space below the menu and toolbar. The second Location
            // assignment, placing it at the combined strip height, is the one that applies.
            splitContainer1.Height = this.Height - menuStripLMDisp.Height - toolStripLMDisp.Height;
            splitContainer1.Location = new Point(0, menuStripLMDisp.Height + toolStripLMDisp.Height);
            splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            // The left panel gets a quarter of the form width, for example 480 pixels of a
            // 1920-pixel window. The grids all go in Panel2.
            splitContainer1.SplitterDistance = this.Width / 4;
            splitContainer1.SplitterWidth = 10;
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(dataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(doorDataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(alarmDataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(minMaxDataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(supplyDataGrid)).BeginInit();
            splitContainer1.SuspendLayout();

            this.Controls.Add(splitContainer1);

            dataGrid.Location = new Point(0, 0);
            // The four event grids split Panel2's height above a fixed 150-pixel min/max strip.
            // With a 750-pixel panel each grid is (750-150)/4 = 150 high, at y = 0, 150, 300 and
            // 450, and the min/max grid sits at y = 600.
            dataGrid.Size = new Size(splitContainer1.Panel2.Width, (splitContainer1.Panel2.Height - 150) / 4);
            dataGrid.TabIndex = 0;

            doorDataGrid.Location = new Point(0, ((splitContainer1.Panel2.Height - 150) / 4));
            doorDataGrid.Size = new Size(splitContainer1.Panel2.Width, (splitContainer1.Panel2.Height - 150) / 4);
            doorDataGrid.TabIndex = 0;

            alarmDataGrid.Location = new Point(0, ((splitContainer1.Panel2.Height - 150) / 4)*2);
            alarmDataGrid.Size = new Size(splitContainer1.Panel2.Width, (splitContainer1.Panel2.Height - 150) / 4);
            alarmDataGrid.TabIndex = 0;

            supplyDataGrid.Location = new Point(0, ((splitContainer1.Panel2.Height - 150) / 4) * 3);
            supplyDataGrid.Size = new Size(splitContainer1.Panel2.Width, (splitContainer1.Panel2.Height - 150) / 4);
            supplyDataGrid.TabIndex = 0;

            minMaxDataGrid.Location = new Point(0, splitContainer1.Panel2.Height - 150);
            minMaxDataGrid.Size = new Size(splitContainer1.Panel2.Width, 150);
            minMaxDataGrid.TabIndex = 1;

            splitContainer1.Panel2.Controls.Add(dataGrid);
            splitContainer1.Panel2.Controls.Add(doorDataGrid);
            splitContainer1.Panel2.Controls.Add(alarmDataGrid);
            splitContainer1.Panel2.Controls.Add(supplyDataGrid);
            splitContainer1.Panel2.Controls.Add(minMaxDataGrid);

            // Built before dt and the other tables. It reads statistics through the table model
            // and not from these tables, and it bumps tableCount, so the tables below take the
            // bumped number.
            setMinMaxDataGrid(minMaxDataGrid);
            // for normal data
            dt = new DataTable("CCR_DATA" + tableCount.ToString());
            dt.Columns.Add("Sr.No");
            dt.Columns.Add("Date And Time");
            dt.Columns.Add("-");
            dt.Columns.Add("Temperature (C)");

            DataRow dr;
            long count = 0;
            // Entry 1 of getBatchData holds the normal readings. Entries 2, 3 and 4 are read below
            // for door, alarm and supply events. Each entry is filtered separately.
            List<Constants.structData> data = this.ChartRecorderFileData.getBatchData()[1];

            #region filter data using condition
            data = data.Where(x => (x.dateTime >= this.ChartRecorderTableModel.filterMinDateTime) && (x.dateTime <= this.ChartRecorderTableModel.filterMaxDateTime)).ToList();
            #endregion

            for (int i = 0; i < data.Count; i++)
            {
                DateTime dateTime = data[i].dateTime;
                dr = dt.NewRow();
                // Sr.No counts only readings kept by the filter, so it runs from 1 with no gaps
                // even when earlier readings were dropped.
                dr["Sr.No"] = ++count;
                dr["Date And Time"] = dateTime.ToString(Constants.DATE_AND_TIME_FORMAT);
                dr["-"] = "";
                dr["Temperature (C)"] = data[i].data;
                dt.Rows.Add(dr);
            }
            dataCount = count;

            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            DataGridTableStyle cs1 = new DataGridTableStyle();

            // The style's MappingName must equal the DataTable name for the grid to apply these
            // column widths and colours. That is why both are built from the same tableCount.
            cs1.MappingName = "CCR_DATA" + tableCount.ToString();
            setDataGridControl(dataGrid, cs1);
             dataGrid.CaptionText = "Normal Data :                 " + "Number or readings : " + dataCount.ToString();

            DataGridTextBoxColumn textColumn;
            textColumn = new DataGridTextBoxColumn();
            textColumn.MappingName = "Sr.No";
            textColumn.HeaderText = "Sr.No";
            textColumn.Width = 55;
            textColumn.Alignment = HorizontalAlignment.Center;
            textColumn.TextBox.Enabled = false;
            textColumn.ReadOnly = true;
            cs1.GridColumnStyles.Add(textColumn);

            textColumn = new DataGridTextBoxColumn();
            textColumn.MappingName = "Date And Time";
            textColumn.HeaderText = "Date And Time";
            // The width for each data column comes from the model's selected column count, not
            // from this table's four columns. With a 900-pixel grid and two selected columns each
            // gets (900-60)/3 = 280 pixels.
            textColumn.Width = (dataGrid.Width - 60) / (this.ChartRecorderTableModel.getColumnCount() + 1);
            textColumn.Alignment = HorizontalAlignment.Center;
            textColumn.TextBox.Enabled = false;
            textColumn.ReadOnly = true;
            cs1.GridColumnStyles.Add(textColumn);

            textColumn = new DataGridTextBoxColumn();
            textColumn.MappingName = "-";
            textColumn.HeaderText = "-";
            textColumn.Width = (dataGrid.Width - 60) / (this.ChartRecorderTableModel.getColumnCount() + 1);
            textColumn.Alignment = HorizontalAlignment.Center;
            textColumn.TextBox.Enabled = false;
            textColumn.ReadOnly = true;
            cs1.GridColumnStyles.Add(textColumn);

            textColumn = new DataGridTextBoxColumn();
            textColumn.MappingName = "Temperature (C)"; ;
            textColumn.HeaderText = "Temperature (C)";
            textColumn.Width = (dataGrid.Width - 60) / (this.ChartRecorderTableModel.getColumnCount() + 1);
            textColumn.Alignment = HorizontalAlignment.Center;
            textColumn.TextBox.Enabled = false;
            textColumn.ReadOnly = true;
            cs1.GridColumnStyles.Add(textColumn);

            dataGrid.TableStyles.Add(cs1);
            // An empty filtered list leaves the grid without a DataSource, so it shows only its
            // caption with a count of 0.
            if (ds.Tables[0].Rows.Count > 0)
            {
                dataGrid.DataSource = ds.Tables[0];
            }


            // door open/close data
            ddt = new DataTable("CCR_DOOR_DATA" + tableCount.ToString());
            ddt.Columns.Add("Sr.No");
            ddt.Columns.Add("Date And Time");
            ddt.Columns.Add("Activity");
            ddt.Columns.Add("Temperature (C)");
            count = 0;
            data = this.ChartRecorderFileData.getBatchData()[2];
            #region filter data using condition
            data = data.Where(x => (x.dateTime >= this.ChartRecorderTableModel.filterMinDateTime) && (x.dateTime <= this.ChartRecorderTableModel.filterMaxDateTime)).ToList();
            #endregion
            for (int i = 0; i < data.Count; i++)
            {
                DateTime dateTime = data[i].dateTime;
                dr = ddt.NewRow();
                dr["Sr.No"] = ++count;
                dr["Date And Time"] = dateTime.ToString(Constants.DATE_AND_TIME_FORMAT);
                // Door events store 'O' for an opening. Any other code is shown as "Close".
                if (data[i].code == 'O') dr["Activity"] = "Open";
                else dr["Activity"] = "Close";
                dr["Temperature (C)"] = data[i].data;
                ddt.Rows.Add(dr);
            }
            dataCount = count;

            ds = new DataSet();
            ds.Tables.Add(ddt);
            cs1 = new DataGridTableStyle();

            cs1.MappingName = "CCR_DOOR_DATA" + tableCount.ToString();
            setDataGridControl(doorDataGrid, cs1);

            doorDataGrid.CaptionText = "Door open/close Data :        " + "Number or readings : " + dataCount.ToString();
            textColumn = new DataGridTextBoxColumn();
            textColumn.MappingName = "Sr.No";
            textColumn.HeaderText = "Sr.No";
            textColumn.Width = 55;
            textColumn.Alignment = HorizontalAlignment.Center;
            textColumn.TextBox.Enabled = false;
            textColumn.ReadOnly = true;
            cs1.GridColumnStyles.Add(textColumn);

            textColumn = new DataGridTextBoxColumn();
            textColumn.MappingName = "Date And Time";
            textColumn.HeaderText = "Date And Time";
            textColumn.Width = (doorDataGrid.Width - 60) / (this.ChartRecorderTableModel.getColumnCount() + 1);
            textColumn.Alignment = HorizontalAlignment.Center;
            textColumn.TextBox.Enabled = false;
            textColumn.ReadOnly = true;
            cs1.GridColumnStyles.Add(textColumn);

            textColumn = new DataGridTextBoxColumn();
            textColumn.MappingName = "Activity";
            textColumn.HeaderText = "Activity";
            textColumn.Width = (doorDataGrid.Width - 60) / (this.ChartRecorderTableModel.getColumnCount() + 1);
            textColumn.Alignment = HorizontalAlignment.Center;
            textColumn.TextBox.Enabled = false;
            textColumn.ReadOnly = true;
            cs1.GridColumnStyles.Add(textColumn);

            textColumn = new DataGridTextBoxColumn();
            textColumn.MappingName = "Temperature (C)";
            textColumn.HeaderText = "Temperature (C)";
            textColumn.Width = (doorDataGrid.Width - 60) / (this.ChartRecorderTableModel.getColumnCount() + 1);
            textColumn.Alignment = HorizontalAlignment.Center;
            textColumn.TextBox.Enabled = false;
            textColumn.ReadOnly = true;
            cs1.GridColumnStyles.Add(textColumn);

            doorDataGrid.TableStyles.Add(cs1);
            if (ds.Tables[0].Rows.Count > 0)
            {
                doorDataGrid.DataSource = ds.Tables[0];
            }


            // alarm data
            adt = new DataTable("CCR_ALARM_DATA" + tableCount.ToString());
            adt.Columns.Add("Sr.No");
            adt.Columns.Add("Date And Time");
            adt.Columns.Add("Activity");
            adt.Columns.Add("Temperature (C)");

            count = 0;

            data = this.ChartRecorderFileData.getBatchData()[3];
            #region filter data using condition
            data = data.Where(x => (x.dateTime >= this.ChartRecorderTableModel.filterMinDateTime) && (x.dateTime <= this.ChartRecorderTableModel.filterMaxDateTime)).ToList();
            #endregion
            for (int i = 0; i < data.Count; i++)
            {
                DateTime dateTime = data[i].dateTime;
                dr = adt.NewRow();
                dr["Sr.No"] = ++count;
                dr["Date And Time"] = dateTime.ToString(Constants.DATE_AND_TIME_FORMAT);
                // Alarm event codes map to high/low activation ('H', 'L') and high/low reset ('R',
                // 'S'). Any other code falls through to a plain "Reset".
                if (data[i].code == 'H') dr["Activity"] = "Activated (High)";
                else if (data[i].code == 'L') dr["Activity"] = "Activated (Low)";
                else if (data[i].code == 'R') dr["Activity"] = "Reset (High)";
                else if (data[i].code == 'S') dr["Activity"] = "Reset (Low)";
                else dr["Activity"] = "Reset";
                dr["Temperature (C)"] = data[i].data;
                adt.Rows.Add(dr);
            }
            dataCount = count;

            ds = new DataSet();
            ds.Tables.Add(adt);
            cs1 = new DataGridTableStyle();

            cs1.MappingName = "CCR_ALARM_DATA" + tableCount.ToString();
            setDataGridControl(alarmDataGrid, cs1);
            alarmDataGrid.CaptionText = "Alarm Data :                  " + "Number or readings : " + dataCount.ToString();
            textColumn = new DataGridTextBoxColumn();
            textColumn.MappingName = "Sr.No";
            textColumn.HeaderText = "Sr.No";
            textColumn.Width = 55;
            textColumn.Alignment = HorizontalAlignment.Center;
            textColumn.TextBox.Enabled = false;
            textColumn.ReadOnly = true;
            cs1.GridColumnStyles.Add(textColumn);

            textColumn = new DataGridTextBoxColumn();
            textColumn.MappingName = "Date And Time";
            textColumn.HeaderText = "Date And Time";
            textColumn.Width = (alarmDataGrid.Width - 60) / (this.ChartRecorderTableModel.getColumnCount() + 1);
            textColumn.Alignment = HorizontalAlignment.Center;
            textColumn.TextBox.Enabled = false;
            textColumn.ReadOnly = true;
            cs1.GridColumnStyles.Add(textColumn);

            textColumn = new DataGridTextBoxColumn();
            textColumn.MappingName = "Activity";
            textColumn.HeaderText = "Activity";
            textColumn.Width = (alarmDataGrid.Width - 60) / (this.ChartRecorderTableModel.getColumnCount() + 1);
            textColumn.Alignment = HorizontalAlignment.Center;
            textColumn.TextBox.Enabled = false;
            textColumn.ReadOnly = true;
            cs1.GridColumnStyles.Add(textColumn);

            textColumn = new DataGridTextBoxColumn();
            textColumn.MappingName = "Temperature (C)";
            textColumn.HeaderText = "Temperature (C)";
            textColumn.Width = (alarmDataGrid.Width - 60) / (this.ChartRecorderTableModel.getColumnCount() + 1);
            textColumn.Alignment = HorizontalAlignment.Center;
            textColumn.TextBox.Enabled = false;
            textColumn.ReadOnly = true;
            cs1.GridColumnStyles.Add(textColumn);

            alarmDataGrid.TableStyles.Add(cs1);
            if (ds.Tables[0].Rows.Count > 0)
            {
                alarmDataGrid.DataSource = ds.Tables[0];
            }

            // supply data
            sdt = new DataTable("CCR_SUPPLY_DATA" + tableCount.ToString());
            sdt.Columns.Add("Sr.No");
            sdt.Columns.Add("Date And Time");
            sdt.Columns.Add("Supply");
            sdt.Columns.Add("Temperature (C)");

            count = 0;
               data = this.ChartRecorderFileData.getBatchData()[4];
               #region filter data using condition
               data = data.Where(x => (x.dateTime >= this.ChartRecorderTableModel.filterMinDateTime) && (x.dateTime <= this.ChartRecorderTableModel.filterMaxDateTime)).ToList();
               #endregion
            for (int i = 0; i < data.Count; i++)
            {
                DateTime dateTime = data[i].dateTime;
                dr = sdt.NewRow();
                dr["Sr.No"] = ++count;
                dr["Date And Time"] = dateTime.ToString(Constants.DATE_AND_TIME_FORMAT);
                // Supply events with code 'M' are shown as mains power. Every other code is shown
                // as battery.
                if (data[i].code == 'M') dr["Supply"] = "Mains";
                else dr["Supply"] = "Battery";
                dr["Temperature (C)"] = data[i].data;
                sdt.Rows.Add(dr);
            }
            dataCount = count;

            ds = new DataSet();
            ds.Tables.Add(sdt);
            cs1 = new DataGridTableStyle();

            cs1.MappingName = "CCR_SUPPLY_DATA" + tableCount.ToString();
            setDataGridControl(supplyDataGrid, cs1);
            supplyDataGrid.CaptionText = "Supply Data :                  " + "Number or readings : " + dataCount.ToString();
            textColumn = new DataGridTextBoxColumn();
            textColumn.MappingName = "Sr.No";
            textColumn.HeaderText = "Sr.No";
            textColumn.Width = 55;
            textColumn.Alignment = HorizontalAlignment.Center;
            textColumn.TextBox.Enabled = false;
            textColumn.ReadOnly = true;
            cs1.GridColumnStyles.Add(textColumn);

            textColumn = new DataGridTextBoxColumn();
            textColumn.MappingName = "Date And Time";
            textColumn.HeaderText = "Date And Time";
            textColumn.Width = (supplyDataGrid.Width - 60) / (this.ChartRecorderTableModel.getColumnCount() + 1);
            textColumn.Alignment = HorizontalAlignment.Center;
            textColumn.TextBox.Enabled = false;
            textColumn.ReadOnly = true;
            cs1.GridColumnStyles.Add(textColumn);

            textColumn = new DataGridTextBoxColumn();
            textColumn.MappingName = "Supply";
            textColumn.HeaderText = "Supply";
            textColumn.Width = (supplyDataGrid.Width - 60) / (this.ChartRecorderTableModel.getColumnCount() + 1);
            textColumn.Alignment = HorizontalAlignment.Center;
            textColumn.TextBox.Enabled = false;
            textColumn.ReadOnly = true;
            cs1.GridColumnStyles.Add(textColumn);

            textColumn = new DataGridTextBoxColumn();
            textColumn.MappingName = "Temperature (C)";
            textColumn.HeaderText = "Temperature (C)";
            textColumn.Width = (supplyDataGrid.Width - 60) / (this.ChartRecorderTableModel.getColumnCount() + 1);
            textColumn.Alignment = HorizontalAlignment.Center;
            textColumn.TextBox.Enabled = false;
            textColumn.ReadOnly = true;
            cs1.GridColumnStyles.Add(textColumn);



            supplyDataGrid.TableStyles.Add(cs1);
            if (ds.Tables[0].Rows.Count > 0)
            {
                supplyDataGrid.DataSource = ds.Tables[0];
            }



            // Handlers are attached to the new grids of this rebuild only. The min/max grid gets
            // none, so right-clicking it does not open the menu.
            dataGrid.MouseUp += new MouseEventHandler(listViewContextMenu);
            doorDataGrid.MouseUp += new MouseEventHandler(listViewContextMenu);
            alarmDataGrid.MouseUp += new MouseEventHandler(listViewContextMenu);
            supplyDataGrid.MouseUp += new MouseEventHandler(listViewContextMenu);
        }
        #endregion
        #region setMinMaxDataGrid
        /// <summary>
        /// Fills the given grid with four summary rows (Minimum, Maximum, Average, MKT) for each
        /// column selected in the table model. The values come from a ChartRecorderTableGridView
        /// bound to that model. The grid is passed in, so showMKTdata can refill the existing
        /// min/max grid without rebuilding the others.
        /// </summary>
        public void setMinMaxDataGrid(DataGrid dataGrid)
        {
            tableCount++;
            // mmdt has only the Parameter, "Date And Time", "-" and "Temperature (C)" columns. Any
            // selected model column whose getColumnName is not one of these would make the row
            // assignment below throw.
            mmdt = new DataTable("MinMax" + tableCount.ToString());
            mmdt.Columns.Add("Parameter");
            mmdt.Columns.Add("Date And Time");
            mmdt.Columns.Add("-");
            mmdt.Columns.Add("Temperature (C)");

            ChartRecorderTableGridView ChartRecorderTableGridView = new ChartRecorderTableGridView();
            ChartRecorderTableGridView.setChartRecorderTableModel(this.ChartRecorderTableModel);
            // One row is filled across all selected columns before it is added. With the default
            // selection of date and Celsius, the Minimum row gets the time of the minimum and the
            // minimum Celsius value.
            DataRow dr = mmdt.NewRow();
            foreach (int col in this.ChartRecorderTableModel.getColmunList())
            {
                dr["Parameter"] = "Minimum";
                dr["-"] = "";
                if (col == DATE_AND_TIME_FIELD)
                {
                    // For the date column the cell ends up holding the date from minmaxDateTime(),
                    // which replaces the value written just before it. The Celsius minimum always
                    // runs first, and minmaxDateTime() is read after it.
                    dr[this.ChartRecorderTableModel.getColumnName(col)] = ChartRecorderTableGridView.getMinimum(TEMPERATURE_DEGC_FIELD);
                    dr[this.ChartRecorderTableModel.getColumnName(col)] = ChartRecorderTableGridView.minmaxDateTime().ToString(Constants.DATE_AND_TIME_FORMAT);
                }
                else
                {
                    dr[this.ChartRecorderTableModel.getColumnName(col)] = ChartRecorderTableGridView.getMinimum(col);
                }
            }
            mmdt.Rows.Add(dr);
            dr = mmdt.NewRow();
            foreach (int col in this.ChartRecorderTableModel.getColmunList())
            {
                dr["Parameter"] = "Maximum";
                dr["-"] = "";
                if (col == DATE_AND_TIME_FIELD)
                {
                    // The Celsius maximum is computed first so minmaxDateTime then gives the time
                    // of that maximum, just as in the Minimum row above.
                    dr[this.ChartRecorderTableModel.getColumnName(col)] = ChartRecorderTableGridView.getMaximum(TEMPERATURE_DEGC_FIELD);
                    dr[this.ChartRecorderTableModel.getColumnName(col)] = ChartRecorderTableGridView.minmaxDateTime().ToString(Constants.DATE_AND_TIME_FORMAT);
                }
                else
                {
                    dr[this.ChartRecorderTableModel.getColumnName(col)] = ChartRecorderTableGridView.getMaximum(col);
                }
            }
            mmdt.Rows.Add(dr);
            dr = mmdt.NewRow();
            foreach (int col in this.ChartRecorderTableModel.getColmunList())
            {
                dr["Parameter"] = "Average";
                dr["Date And Time"] = "-";
                dr["-"] = "";
                // The date column gets no average. Its "Date And Time" cell is set
                // to "-" instead.
                if (col != DATE_AND_TIME_FIELD) dr[this.ChartRecorderTableModel.getColumnName(col)] = ChartRecorderTableGridView.getAverage(col);
            }
            mmdt.Rows.Add(dr);
            dr = mmdt.NewRow();
            foreach (int col in this.ChartRecorderTableModel.getColmunList())
            {
                dr["Parameter"] = "MKT";
                dr["Date And Time"] = "-";
                dr["-"] = "";
                // MKT is filled in only for the three temperature columns. Every other selected
                // column gets "-".
                if (col == TEMPERATURE_DEGC_FIELD || col == TEMPERATURE_DEGF_FIELD || col == TEMPERATURE_DEGK_FIELD)
                    dr[this.ChartRecorderTableModel.getColumnName(col)] = ChartRecorderTableGridView.calculateMKT(activationEnergy, col);
                else
                    dr[this.ChartRecorderTableModel.getColumnName(col)] = "-";
            }
            mmdt.Rows.Add(dr);

            // The new mapping name uses the bumped tableCount. A refill from showMKTdata therefore
            // adds a fresh style instead of clashing with the style added on the earlier call.
            DataSet ds = new DataSet();
            ds.Tables.Add(mmdt);
            DataGridTableStyle cs1 = new DataGridTableStyle();
            cs1.MappingName = "MinMax" + tableCount.ToString();
            setDataGridControl(dataGrid, cs1);

            DataGridTextBoxColumn textColumn;
            textColumn = new DataGridTextBoxColumn();
            textColumn.MappingName = "Parameter";
            textColumn.Width = 55;
            textColumn.Alignment = HorizontalAlignment.Center;
            textColumn.TextBox.Enabled = false;
            textColumn.ReadOnly = true;
            cs1.GridColumnStyles.Add(textColumn);

            textColumn = new DataGridTextBoxColumn();
            textColumn.MappingName = "Date And Time";
            textColumn.HeaderText = "Date And Time";
            // The date and temperature columns here take their width from alarmDataGrid, so they
            // line up with the event grids above. alarmDataGrid must already exist, which
            // showBatchData ensures by creating all grids before this call.
            textColumn.Width = (alarmDataGrid.Width - 60) / (this.ChartRecorderTableModel.getColumnCount() + 1);
            textColumn.Alignment = HorizontalAlignment.Center;
            textColumn.TextBox.Enabled = false;
            textColumn.ReadOnly = true;
            cs1.GridColumnStyles.Add(textColumn);

            textColumn = new DataGridTextBoxColumn();
            textColumn.MappingName = "-";
            textColumn.HeaderText = "-";
            textColumn.Width = (dataGrid.Width - 60) / (this.ChartRecorderTableModel.getColumnCount() + 1);
            textColumn.Alignment = HorizontalAlignment.Center;
            textColumn.TextBox.Enabled = false;
            textColumn.ReadOnly = true;
            cs1.GridColumnStyles.Add(textColumn);


            textColumn = new DataGridTextBoxColumn();
            textColumn.MappingName = "Temperature (C)";
            textColumn.HeaderText = "Temperature (C)";
            textColumn.Width = (alarmDataGrid.Width - 60) / (this.ChartRecorderTableModel.getColumnCount() + 1);
            textColumn.Alignment = HorizontalAlignment.Center;
            textColumn.TextBox.Enabled = false;
            textColumn.ReadOnly = true;
            cs1.GridColumnStyles.Add(textColumn);

            dataGrid.TableStyles.Add(cs1);
            // Headers, row headers and caption are hidden only when rows exist. Every path above
            // adds four rows, so the summary always shows as a bare block under the event grids.
            if (ds.Tables[0].Rows.Count > 0)
            {
                dataGrid.DataSource = ds.Tables[0];
                dataGrid.ColumnHeadersVisible = false;
                dataGrid.RowHeadersVisible = false;
                dataGrid.CaptionVisible = false;
            }
        }
        #endregion

        /// <summary>
        /// Applies the shared look to a grid and its table style. Sorting is allowed and row
        /// headers are hidden. It must run before the style is added to the grid's TableStyles.
        /// </summary>
        private void setDataGridControl(DataGrid dataGrid, DataGridTableStyle aGridTableStyle)
        {
            aGridTableStyle.AllowSorting = true;
            aGridTableStyle.AlternatingBackColor = Color.LightGoldenrodYellow;
            aGridTableStyle.BackColor = Color.White;
            dataGrid.BackgroundColor = Color.LightGoldenrodYellow;
            dataGrid.CaptionBackColor = Color.LightGoldenrodYellow;
            dataGrid.CaptionFont = new Font("Tahoma", 9F, FontStyle.Bold);
            dataGrid.CaptionForeColor = Color.DarkSlateBlue;
            dataGrid.FlatMode = true;
            dataGrid.Font = new Font("Tahoma", 8F);
            aGridTableStyle.HeaderBackColor = Color.Maroon;
            aGridTableStyle.HeaderFont = new Font("Tahoma", 9F, FontStyle.Bold);
            aGridTableStyle.HeaderForeColor = Color.LightGoldenrodYellow;
            dataGrid.ParentRowsBackColor = Color.BurlyWood;
            dataGrid.ParentRowsForeColor = Color.DarkSlateBlue;
            aGridTableStyle.SelectionBackColor = Color.DarkSlateBlue;
            aGridTableStyle.SelectionForeColor = Color.GhostWhite;
            aGridTableStyle.RowHeadersVisible = false;
        }

        #region setDataVisibleProperty
        /// <summary>
        /// Turns the batch-viewing tools on or off together. The MKT button is switched off in both
        /// cases, so only downloadedBatches turns it back on.
        /// </summary>
        public void setDataVisibleProperty(bool visible)
        {
            viewGraphButton.Enabled = visible;
            exportToCSVButton.Enabled = visible;
            PDFReportButton.Enabled = visible;
            filterTabularDataButton.Enabled = visible;
            dateFormatsMenuItem.Enabled = visible;
            exportMenuItem.Enabled = visible;
            calculateMKTButton.Enabled = false;
        }
        #endregion
        #region setVisibleProperty
        /// <summary>
        /// Switches device-related controls to match the connection state. Offline enables only the
        /// connect controls, and online enables going offline and the device tools.
        /// </summary>
        public void setVisibleProperty(bool offline)
        {
            goOfflineButton.Enabled = !offline;
            connectToLMButton.Enabled = offline;
            connectToChartRecorderMenuItem.Enabled = offline;
         
            crMenuItem.Enabled = !offline;
            currentDataButton.Enabled = !offline;
            setupBatchButton.Enabled = !offline;
            setChannelConfigButton.Enabled = !offline;
            stopBatchButton.Enabled = !offline;
            setupChartRecorderMenuItem.Enabled = !offline;
            downloadStoredBatchFromLMButton.Enabled = !offline;
            downloadBatchFromCRMenuItem.Enabled = !offline;
        }
        #endregion
        #region setLMDispoVisibleProperty
        /// <summary>
        /// Disables the device tools and the whole Tools menu without enabling anything. Connect
        /// and go-offline controls keep their current state.
        /// </summary>
        public void setLMDispoVisibleProperty()
        {
            currentDataButton.Enabled = false;
            setupBatchButton.Enabled = false;
            setChannelConfigButton.Enabled = false;
            stopBatchButton.Enabled = false;
            downloadStoredBatchFromLMButton.Enabled = false;
            crMenuItem.Enabled = false;            
            toolMenuItem.Enabled = false;
        }
        #endregion

        #region showMEIdata
        /// <summary>
        /// Clears the data view and replaces it with a fresh SplitContainer whose left panel is 270
        /// pixels wide. The control added to the form is the one returned by
        /// ChartRecorderMain.getMEIPanel, which receives the new container to fill.
        /// </summary>
        public void showMEIdata()
        {
            setDataVisibleProperty(false);
            try
            {
                this.Controls.Remove(splitContainer1);
            }
            catch
            {
            }
            splitContainer1 = new SplitContainer();
            splitContainer1.Width = this.Width;
            splitContainer1.Height = this.Height - menuStripLMDisp.Height - toolStripLMDisp.Height;
            splitContainer1.SplitterDistance = 270;
            splitContainer1.Location = new Point(0, menuStripLMDisp.Height + toolStripLMDisp.Height);
            splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            splitContainer1.SplitterWidth = 10;
            this.Controls.Add(this.ChartRecorderMain.getMEIPanel(splitContainer1));
        }
        #endregion
        #region showMKTData
        /// <summary>
        /// Stores the new activation energy and refills the existing min/max grid with it. The
        /// other grids are left as they are, so the filter and loaded batch do not change.
        /// </summary>
        public void showMKTdata(double actEnergy)
        {
            activationEnergy = actEnergy;
            setMinMaxDataGrid(minMaxDataGrid);
        }
        #endregion

        #region setMessageLable
        /// <summary>
        /// Sets the toolbar status text, font and colour. Failures are swallowed so a status update
        /// can never interrupt the caller.
        /// </summary>
        public void setMessageLabel(string msg, Color cl, Font fnt)
        {
            try
            {
                messageLabel.Text = msg;
                messageLabel.Font = fnt;
                messageLabel.ForeColor = cl;
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region ChartRecorderTable
        /// <summary>
        /// These accessors return the tables from the latest rebuild, or null before any batch is
        /// shown. A caller that keeps a reference holds the old table after the next rebuild
        /// replaces it.
        /// </summary>
        public DataTable ChartRecorderTable()
        {
            return dt;
        }
        public DataTable doorChartRecorderTable()
        {
            return ddt;
        }
        public DataTable alarmChartRecorderTable()
        {
            return adt;
        }
        public DataTable supplyChartRecorderTable()
        {
            return sdt;
        }
        public DataTable minMaxTable()
        {
            return mmdt;
        }
        #endregion
        #region getChartRecorderFileData and getChartRecorderTableModel
        public ChartRecorderFileData getChartRecorderFileData()
        {
            return this.ChartRecorderFileData;
        }
        public ChartRecorderTableModel getChartRecorderTableModel()
        {
            return this.ChartRecorderTableModel;
        }
        #endregion

        #region COMMON SECURITY
        private void viewAuditTrailMenuItem_Click(object sender, EventArgs e)
        {
            AuditTrail.AuditTrail auditTrail = new AuditTrail.AuditTrail();
            auditTrail.StartPosition = FormStartPosition.CenterScreen;
            auditTrail.ShowDialog();
            auditTrail.Dispose();
        }
        #endregion

        /// <summary>
        /// Backup and restore are handled entirely by DatabaseADO. This form adds no confirmation
        /// or refresh around them.
        /// </summary>
        private void databaseBackupMenuItem_Click(object sender, EventArgs e)
        {
            DatabaseADO databaseADO = new DatabaseADO();
            databaseADO.DatabaseBackup();
        }

        private void databaseRestoreMenuItem_Click(object sender, EventArgs e)
        {
            DatabaseADO databaseADO = new DatabaseADO();
            databaseADO.DatabaseRestore();
        }

        private void usersMenuItem_Click(object sender, EventArgs e)
        {
            ManageUser manageUser = new ManageUser();
            manageUser.StartPosition = FormStartPosition.CenterScreen;
            manageUser.ShowDialog();
            manageUser.Dispose();
        }

        private void changePasswordMenuItem_Click(object sender, EventArgs e)
        {
            UpdatePassword updatePassword = new UpdatePassword();
            updatePassword.StartPosition = FormStartPosition.CenterScreen;
            updatePassword.ShowDialog();
            updatePassword.Dispose();
        }

        /// <summary>
        /// Logs the user off, drops any device connection through goOffline, and hides the File
        /// menu again through auditTrailControl.
        /// </summary>
        private void logoutMenuItem_Click(object sender, EventArgs e)
        {
            ApplicationSystem.logoff();
            goOffline();
            auditTrailControl();
        }

        /// <summary>
        /// Runs before the form closes. With no ChartRecorderMain it returns at once. Otherwise it
        /// closes the port, cancels polling and suspends the low-battery flasher thread if it is
        /// running. Errors are swallowed so they cannot block the close.
        /// </summary>
        private void DorveRix_FormClosing(object sender, FormClosingEventArgs e)
        {
            try 
	        {
                if (this.ChartRecorderMain == null) return;
                this.ChartRecorderMain.closeCommPort();
                if (bw != null && bw.IsBusy) bw.CancelAsync();
                if (this.ChartRecorderMain.lowBatteryLabelFlasher != null && this.ChartRecorderMain.lowBatteryLabelFlasher.IsAlive)
                {
                    this.ChartRecorderMain.lowBatteryLabelFlasher.Suspend();
                }
	        }
	        catch
	        {
	        }
            
        }

        private void exitMenuItem1_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Asks for confirmation, then tells the device to stop its batch. A success message
        /// appears only when stopBatch returns true, and a false result shows nothing.
        /// </summary>
        private void stopBatchButton_Click(object sender, EventArgs e)
        {
            DialogResult res1 = MessageBox.Show("Do you realy want to stop batch?", "Stop Batch", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (res1 == DialogResult.No)
                return;

            bool b = this.ChartRecorderMain.ChartRecorderDevice.stopBatch();
            if (b)
            {
                MyMessageBox.ShowBox("Batch stopped successfully.", "Batch Stop", 
                    MyMessageBox.MyMessageButtons.OK, 
                    MyMessageBox.MyMessageIcon.Information);
            }

        }

        #region "bw"       

         /// <summary>
         /// Starts live polling. It returns at once while a worker is already busy. Otherwise it
         /// clears Panel2, disables the batch tools, puts the current-data panel into the current
         /// SplitContainer and starts a new cancellable worker that runs the loop below.
         /// </summary>
         public void showCurrentData()
        {
            if (bw != null && bw.IsBusy) return;

            try
            {
                // splitContainer1 may still be null when no view has been built yet. The exception
                // is swallowed and getCurrentDataPanel below receives the same reference.
                splitContainer1.Panel2.Controls.Clear();
            }
            catch
            {
            }

            setDataVisibleProperty(false);

            if (this.ChartRecorderMain != null)
            {
                this.ChartRecorderMain.getCurrentDataPanel(splitContainer1);

                bw = new BackgroundWorker();
                bw.WorkerReportsProgress = true;
                bw.WorkerSupportsCancellation = true;
                bw.DoWork += new DoWorkEventHandler(showCurrentData);
                bw.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
                bw.RunWorkerAsync("LittleMaster to worker");
            }
        }
        /// <summary>
        /// Worker loop: each pass reads current data and channel configuration from the device,
        /// pushes both to the current-data panel, stamps Constants.TODAY and sleeps
        /// CURRENT_DATA_INTERVAL. A failed read shows NaN values and the loop keeps going. Only
        /// cancellation ends it.
        /// </summary>
        private void showCurrentData(object sender, DoWorkEventArgs e)
        {
            while (!bw.CancellationPending)
            {
                try
                {
                    CurrentData currentData = this.ChartRecorderMain.ChartRecorderDevice.getCurrentData();
                    ChannelConfig channelConfig = this.ChartRecorderMain.ChartRecorderDevice.GetChannelConfig();
                    this.ChartRecorderMain.currentDataPanel.setCurrentValues(currentData, channelConfig);
                    Constants.TODAY = DateTime.Now;
                    System.Threading.Thread.Sleep(Constants.CURRENT_DATA_INTERVAL);
                }
                catch (Exception)
                {
                        modbus DeviceCommunicator = new modbus();
                        this.ChartRecorderMain.currentDataPanel.setCurrentValuesNaN();                   
                }
            }
            // Marking the work as cancelled means a loop ended by CancelAsync arrives in
            // bw_RunWorkerCompleted as Cancelled and not as a normal finish.
            e.Cancel = true;
        }

        /// <summary>
        /// A cancelled run that ends while offline enables the connect button again, which
        /// goOfflineButton_Click disabled during the wind-down. A run that finished without
        /// cancellation or error sends the program offline.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            if (e.Cancelled)
            {
                if (Constants.OFFLINE)
                {
                    connectToLMButton.Enabled = true;
                }
            }
            else if (e.Error != null)
            {
            }
            else
            {
                goOffline();
            }
        }

        private static void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }
        #endregion


        /// <summary>
        /// Shows the MEI layout, then replaces Panel2's contents with the device's current-data
        /// panel. It does not start the polling worker; showCurrentData does that.
        /// </summary>
        private void currentDataButton_Click(object sender, EventArgs e)
        {
            showMEIdata();
            try
            {
                splitContainer1.Panel2.Controls.Clear();
            }
            catch {
            }

            setDataVisibleProperty(false);
            this.ChartRecorderMain.getCurrentDataPanel(splitContainer1);
            
        }

        /// <summary>
        /// Opens the channel configuration dialog modally. Any exception while creating or showing
        /// it is reported in a message box instead of reaching the caller.
        /// </summary>
        private void setChannelConfigButton_Click(object sender, EventArgs e)
        {
            try
            {
                ChannelConfiguration channelConfiguration = new ChannelConfiguration();
                channelConfiguration.ShowDialog();
                channelConfiguration.Dispose();
            }
            catch (Exception)
            {
                MessageBox.Show("Error during set channel config.", "ChannelConfig", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}

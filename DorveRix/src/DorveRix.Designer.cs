namespace DorveRix
{
    partial class DorveRix
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DorveRix));
            this.menuStripLMDisp = new System.Windows.Forms.MenuStrip();
            this.fileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewAuditTrailMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.databaseBackupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.databaseRestoreMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.usersMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sep0MenuItem = new System.Windows.Forms.ToolStripSeparator();
            this.changePasswordMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.logoutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.offlineMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectToChartRecorderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dateFormatsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openDownloadedBatchMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sep1MenuItem = new System.Windows.Forms.ToolStripSeparator();
            this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.crMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setupChartRecorderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setRTCMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearMemoryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadBatchFromCRMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.setMEIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.convertsUnitsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unitConversionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutDorveRixMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dorveRixHelpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripLMDisp = new System.Windows.Forms.ToolStrip();
            this.downloadedBatchesButton = new System.Windows.Forms.ToolStripButton();
            this.space1Label = new System.Windows.Forms.ToolStripLabel();
            this.viewGraphButton = new System.Windows.Forms.ToolStripButton();
            this.filterTabularDataButton = new System.Windows.Forms.ToolStripButton();
            this.exportToCSVButton = new System.Windows.Forms.ToolStripButton();
            this.PDFReportButton = new System.Windows.Forms.ToolStripButton();
            this.space2Label = new System.Windows.Forms.ToolStripLabel();
            this.connectToLMButton = new System.Windows.Forms.ToolStripButton();
            this.goOfflineButton = new System.Windows.Forms.ToolStripButton();
            this.space3Label = new System.Windows.Forms.ToolStripLabel();
            this.currentDataButton = new System.Windows.Forms.ToolStripButton();
            this.setupBatchButton = new System.Windows.Forms.ToolStripButton();
            this.setChannelConfigButton = new System.Windows.Forms.ToolStripButton();
            this.stopBatchButton = new System.Windows.Forms.ToolStripButton();
            this.downloadStoredBatchFromLMButton = new System.Windows.Forms.ToolStripButton();
            this.space4Label = new System.Windows.Forms.ToolStripLabel();
            this.calculateMKTButton = new System.Windows.Forms.ToolStripButton();
            this.unitConversionButton = new System.Windows.Forms.ToolStripButton();
            this.space5Label = new System.Windows.Forms.ToolStripLabel();
            this.lmHelpButton = new System.Windows.Forms.ToolStripButton();
            this.exitLMButton = new System.Windows.Forms.ToolStripButton();
            this.spaceLabel6 = new System.Windows.Forms.ToolStripLabel();
            this.messageLabel = new System.Windows.Forms.ToolStripLabel();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.viewGraphToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripSeparator();
            this.selectUnitsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.exportToCSVToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.generatsHTMLReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.generatePDFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.filterTablToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStripLMDisp.SuspendLayout();
            this.toolStripLMDisp.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStripLMDisp
            // 
            this.menuStripLMDisp.BackColor = System.Drawing.Color.White;
            this.menuStripLMDisp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenuItem,
            this.offlineMenuItem,
            this.crMenuItem,
            this.toolMenuItem,
            this.helpMenuItem});
            this.menuStripLMDisp.Location = new System.Drawing.Point(0, 0);
            this.menuStripLMDisp.MdiWindowListItem = this.offlineMenuItem;
            this.menuStripLMDisp.Name = "menuStripLMDisp";
            this.menuStripLMDisp.Size = new System.Drawing.Size(1026, 24);
            this.menuStripLMDisp.TabIndex = 0;
            this.menuStripLMDisp.Text = "menuStripLMDisp";
            // 
            // fileMenuItem
            // 
            this.fileMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewAuditTrailMenuItem,
            this.databaseBackupMenuItem,
            this.databaseRestoreMenuItem,
            this.usersMenuItem,
            this.sep0MenuItem,
            this.changePasswordMenuItem,
            this.logoutMenuItem,
            this.exitMenuItem1});
            this.fileMenuItem.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fileMenuItem.Name = "fileMenuItem";
            this.fileMenuItem.Size = new System.Drawing.Size(38, 20);
            this.fileMenuItem.Text = "&File";
            // 
            // viewAuditTrailMenuItem
            // 
            this.viewAuditTrailMenuItem.Name = "viewAuditTrailMenuItem";
            this.viewAuditTrailMenuItem.Size = new System.Drawing.Size(176, 22);
            this.viewAuditTrailMenuItem.Text = "&View Audit Trail";
            this.viewAuditTrailMenuItem.Click += new System.EventHandler(this.viewAuditTrailMenuItem_Click);
            // 
            // databaseBackupMenuItem
            // 
            this.databaseBackupMenuItem.Name = "databaseBackupMenuItem";
            this.databaseBackupMenuItem.Size = new System.Drawing.Size(176, 22);
            this.databaseBackupMenuItem.Text = "Database &Backup";
            this.databaseBackupMenuItem.Click += new System.EventHandler(this.databaseBackupMenuItem_Click);
            // 
            // databaseRestoreMenuItem
            // 
            this.databaseRestoreMenuItem.Name = "databaseRestoreMenuItem";
            this.databaseRestoreMenuItem.Size = new System.Drawing.Size(176, 22);
            this.databaseRestoreMenuItem.Text = "Database &Restore";
            this.databaseRestoreMenuItem.Click += new System.EventHandler(this.databaseRestoreMenuItem_Click);
            // 
            // usersMenuItem
            // 
            this.usersMenuItem.Name = "usersMenuItem";
            this.usersMenuItem.Size = new System.Drawing.Size(176, 22);
            this.usersMenuItem.Text = "&Users";
            this.usersMenuItem.Click += new System.EventHandler(this.usersMenuItem_Click);
            // 
            // sep0MenuItem
            // 
            this.sep0MenuItem.Name = "sep0MenuItem";
            this.sep0MenuItem.Size = new System.Drawing.Size(173, 6);
            // 
            // changePasswordMenuItem
            // 
            this.changePasswordMenuItem.Name = "changePasswordMenuItem";
            this.changePasswordMenuItem.Size = new System.Drawing.Size(176, 22);
            this.changePasswordMenuItem.Text = "&Change Password";
            this.changePasswordMenuItem.Click += new System.EventHandler(this.changePasswordMenuItem_Click);
            // 
            // logoutMenuItem
            // 
            this.logoutMenuItem.Name = "logoutMenuItem";
            this.logoutMenuItem.Size = new System.Drawing.Size(176, 22);
            this.logoutMenuItem.Text = "&Logout";
            this.logoutMenuItem.Click += new System.EventHandler(this.logoutMenuItem_Click);
            // 
            // exitMenuItem1
            // 
            this.exitMenuItem1.Name = "exitMenuItem1";
            this.exitMenuItem1.Size = new System.Drawing.Size(176, 22);
            this.exitMenuItem1.Text = "&Exit";
            this.exitMenuItem1.Click += new System.EventHandler(this.exitMenuItem1_Click);
            // 
            // offlineMenuItem
            // 
            this.offlineMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectToChartRecorderMenuItem,
            this.dateFormatsMenuItem,
            this.exportMenuItem,
            this.openDownloadedBatchMenuItem,
            this.sep1MenuItem,
            this.exitMenuItem});
            this.offlineMenuItem.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.offlineMenuItem.Name = "offlineMenuItem";
            this.offlineMenuItem.Size = new System.Drawing.Size(55, 20);
            this.offlineMenuItem.Text = "&Offline";
            // 
            // connectToChartRecorderMenuItem
            // 
            this.connectToChartRecorderMenuItem.Name = "connectToChartRecorderMenuItem";
            this.connectToChartRecorderMenuItem.Size = new System.Drawing.Size(223, 22);
            this.connectToChartRecorderMenuItem.Text = "&Connect To ChartRecorder";
            this.connectToChartRecorderMenuItem.Click += new System.EventHandler(this.connectToChartRecorderMenuItem_Click);
            // 
            // dateFormatsMenuItem
            // 
            this.dateFormatsMenuItem.Name = "dateFormatsMenuItem";
            this.dateFormatsMenuItem.Size = new System.Drawing.Size(223, 22);
            this.dateFormatsMenuItem.Text = "&Date Formats";
            this.dateFormatsMenuItem.Click += new System.EventHandler(this.dateFormatsMenuItem_Click);
            // 
            // exportMenuItem
            // 
            this.exportMenuItem.Name = "exportMenuItem";
            this.exportMenuItem.Size = new System.Drawing.Size(223, 22);
            this.exportMenuItem.Text = "&Export";
            this.exportMenuItem.Click += new System.EventHandler(this.exportMenuItem_Click);
            // 
            // openDownloadedBatchMenuItem
            // 
            this.openDownloadedBatchMenuItem.Name = "openDownloadedBatchMenuItem";
            this.openDownloadedBatchMenuItem.Size = new System.Drawing.Size(223, 22);
            this.openDownloadedBatchMenuItem.Text = "&Open Downloaded Batch";
            this.openDownloadedBatchMenuItem.Click += new System.EventHandler(this.downloadedBatchesMenuItem_Click);
            // 
            // sep1MenuItem
            // 
            this.sep1MenuItem.Name = "sep1MenuItem";
            this.sep1MenuItem.Size = new System.Drawing.Size(220, 6);
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.Name = "exitMenuItem";
            this.exitMenuItem.Size = new System.Drawing.Size(223, 22);
            this.exitMenuItem.Text = "E&xit";
            this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
            // 
            // crMenuItem
            // 
            this.crMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setupChartRecorderMenuItem,
            this.setRTCMenuItem,
            this.clearMemoryMenuItem,
            this.downloadBatchFromCRMenuItem,
            this.toolStripMenuItem2,
            this.setMEIToolStripMenuItem});
            this.crMenuItem.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.crMenuItem.Name = "crMenuItem";
            this.crMenuItem.Size = new System.Drawing.Size(102, 20);
            this.crMenuItem.Text = "&ChartRecorder";
            // 
            // setupChartRecorderMenuItem
            // 
            this.setupChartRecorderMenuItem.Name = "setupChartRecorderMenuItem";
            this.setupChartRecorderMenuItem.Size = new System.Drawing.Size(221, 22);
            this.setupChartRecorderMenuItem.Text = "&Setup ChartRecorder";
            this.setupChartRecorderMenuItem.Click += new System.EventHandler(this.setupBatchButton_Click);
            // 
            // setRTCMenuItem
            // 
            this.setRTCMenuItem.Name = "setRTCMenuItem";
            this.setRTCMenuItem.Size = new System.Drawing.Size(221, 22);
            this.setRTCMenuItem.Text = "Set RTC";
            this.setRTCMenuItem.Click += new System.EventHandler(this.setRTCMenuItem_Click);
            // 
            // clearMemoryMenuItem
            // 
            this.clearMemoryMenuItem.Name = "clearMemoryMenuItem";
            this.clearMemoryMenuItem.Size = new System.Drawing.Size(221, 22);
            this.clearMemoryMenuItem.Text = "Clear Memory";
            this.clearMemoryMenuItem.Click += new System.EventHandler(this.clearMemoryMenuItem_Click);
            // 
            // downloadBatchFromCRMenuItem
            // 
            this.downloadBatchFromCRMenuItem.Name = "downloadBatchFromCRMenuItem";
            this.downloadBatchFromCRMenuItem.Size = new System.Drawing.Size(221, 22);
            this.downloadBatchFromCRMenuItem.Text = "&Download Batch From CCR";
            this.downloadBatchFromCRMenuItem.Click += new System.EventHandler(this.downloadStoredBatchFromLMButton_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(218, 6);
            // 
            // setMEIToolStripMenuItem
            // 
            this.setMEIToolStripMenuItem.Name = "setMEIToolStripMenuItem";
            this.setMEIToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.setMEIToolStripMenuItem.Text = "Set MEI";
            this.setMEIToolStripMenuItem.Click += new System.EventHandler(this.setMEIToolStripMenuItem_Click);
            // 
            // toolMenuItem
            // 
            this.toolMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.convertsUnitsMenuItem,
            this.unitConversionMenuItem});
            this.toolMenuItem.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolMenuItem.Name = "toolMenuItem";
            this.toolMenuItem.Size = new System.Drawing.Size(49, 20);
            this.toolMenuItem.Text = "&Tools";
            // 
            // convertsUnitsMenuItem
            // 
            this.convertsUnitsMenuItem.Name = "convertsUnitsMenuItem";
            this.convertsUnitsMenuItem.Size = new System.Drawing.Size(163, 22);
            this.convertsUnitsMenuItem.Text = "&Converts Units";
            this.convertsUnitsMenuItem.Click += new System.EventHandler(this.unitConversionButton_Click);
            // 
            // unitConversionMenuItem
            // 
            this.unitConversionMenuItem.Name = "unitConversionMenuItem";
            this.unitConversionMenuItem.Size = new System.Drawing.Size(163, 22);
            this.unitConversionMenuItem.Text = "&Unit Conversion";
            this.unitConversionMenuItem.Click += new System.EventHandler(this.unitConversionMenuItem_Click);
            // 
            // helpMenuItem
            // 
            this.helpMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutDorveRixMenuItem,
            this.dorveRixHelpMenuItem});
            this.helpMenuItem.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpMenuItem.Name = "helpMenuItem";
            this.helpMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpMenuItem.Text = "&Help";
            // 
            // aboutDorveRixMenuItem
            // 
            this.aboutDorveRixMenuItem.Name = "aboutDorveRixMenuItem";
            this.aboutDorveRixMenuItem.Size = new System.Drawing.Size(164, 22);
            this.aboutDorveRixMenuItem.Text = "&About DorveRix";
            this.aboutDorveRixMenuItem.Click += new System.EventHandler(this.aboutChartRecorderMenuItem_Click);
            // 
            // dorveRixHelpMenuItem
            // 
            this.dorveRixHelpMenuItem.Name = "dorveRixHelpMenuItem";
            this.dorveRixHelpMenuItem.Size = new System.Drawing.Size(164, 22);
            this.dorveRixHelpMenuItem.Text = "DorveRix &Help";
            this.dorveRixHelpMenuItem.Click += new System.EventHandler(this.lmHelpButton_Click);
            // 
            // toolStripLMDisp
            // 
            this.toolStripLMDisp.BackColor = System.Drawing.Color.White;
            this.toolStripLMDisp.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripLMDisp.ImageScalingSize = new System.Drawing.Size(43, 43);
            this.toolStripLMDisp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.downloadedBatchesButton,
            this.space1Label,
            this.viewGraphButton,
            this.filterTabularDataButton,
            this.exportToCSVButton,
            this.PDFReportButton,
            this.space2Label,
            this.connectToLMButton,
            this.goOfflineButton,
            this.space3Label,
            this.currentDataButton,
            this.setupBatchButton,
            this.setChannelConfigButton,
            this.stopBatchButton,
            this.downloadStoredBatchFromLMButton,
            this.space4Label,
            this.calculateMKTButton,
            this.unitConversionButton,
            this.space5Label,
            this.lmHelpButton,
            this.exitLMButton,
            this.spaceLabel6,
            this.messageLabel});
            this.toolStripLMDisp.Location = new System.Drawing.Point(0, 24);
            this.toolStripLMDisp.Name = "toolStripLMDisp";
            this.toolStripLMDisp.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.toolStripLMDisp.Size = new System.Drawing.Size(1026, 50);
            this.toolStripLMDisp.TabIndex = 1;
            this.toolStripLMDisp.Text = "toolStripLMDisp";
            // 
            // downloadedBatchesButton
            // 
            this.downloadedBatchesButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.downloadedBatchesButton.Image = global::DorveRix.Properties.Resources.OpenFile;
            this.downloadedBatchesButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.downloadedBatchesButton.Name = "downloadedBatchesButton";
            this.downloadedBatchesButton.Size = new System.Drawing.Size(47, 47);
            this.downloadedBatchesButton.Text = "Open Downloaded  Batches";
            this.downloadedBatchesButton.Click += new System.EventHandler(this.downloadedBatchesMenuItem_Click);
            // 
            // space1Label
            // 
            this.space1Label.Name = "space1Label";
            this.space1Label.Size = new System.Drawing.Size(37, 47);
            this.space1Label.Text = "          ";
            // 
            // viewGraphButton
            // 
            this.viewGraphButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.viewGraphButton.Image = global::DorveRix.Properties.Resources.Graph;
            this.viewGraphButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.viewGraphButton.Name = "viewGraphButton";
            this.viewGraphButton.Size = new System.Drawing.Size(47, 47);
            this.viewGraphButton.Text = "View Graph";
            this.viewGraphButton.Click += new System.EventHandler(this.viewGraphButton_Click);
            // 
            // filterTabularDataButton
            // 
            this.filterTabularDataButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.filterTabularDataButton.Image = global::DorveRix.Properties.Resources.filter;
            this.filterTabularDataButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.filterTabularDataButton.Name = "filterTabularDataButton";
            this.filterTabularDataButton.Size = new System.Drawing.Size(47, 47);
            this.filterTabularDataButton.Text = "FilterTabularData";
            this.filterTabularDataButton.Click += new System.EventHandler(this.filterTabularDataButton_Click);
            // 
            // exportToCSVButton
            // 
            this.exportToCSVButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.exportToCSVButton.Image = global::DorveRix.Properties.Resources.excel;
            this.exportToCSVButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.exportToCSVButton.Name = "exportToCSVButton";
            this.exportToCSVButton.Size = new System.Drawing.Size(47, 47);
            this.exportToCSVButton.Text = "Export To CSV";
            this.exportToCSVButton.Click += new System.EventHandler(this.exportMenuItem_Click);
            // 
            // PDFReportButton
            // 
            this.PDFReportButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PDFReportButton.Image = global::DorveRix.Properties.Resources.Pdf;
            this.PDFReportButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.PDFReportButton.Name = "PDFReportButton";
            this.PDFReportButton.Size = new System.Drawing.Size(47, 47);
            this.PDFReportButton.Text = "PDF Report";
            this.PDFReportButton.Click += new System.EventHandler(this.PDFReportButton_Click);
            // 
            // space2Label
            // 
            this.space2Label.Name = "space2Label";
            this.space2Label.Size = new System.Drawing.Size(37, 47);
            this.space2Label.Text = "          ";
            // 
            // connectToLMButton
            // 
            this.connectToLMButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.connectToLMButton.Image = global::DorveRix.Properties.Resources.Portable_Device;
            this.connectToLMButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.connectToLMButton.Name = "connectToLMButton";
            this.connectToLMButton.Size = new System.Drawing.Size(47, 47);
            this.connectToLMButton.Text = "Connect To ChartRecorder";
            this.connectToLMButton.Click += new System.EventHandler(this.connectToChartRecorderMenuItem_Click);
            // 
            // goOfflineButton
            // 
            this.goOfflineButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.goOfflineButton.Image = global::DorveRix.Properties.Resources.Offline;
            this.goOfflineButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.goOfflineButton.Name = "goOfflineButton";
            this.goOfflineButton.Size = new System.Drawing.Size(47, 47);
            this.goOfflineButton.Text = "Go Offline";
            this.goOfflineButton.Click += new System.EventHandler(this.goOfflineButton_Click);
            // 
            // space3Label
            // 
            this.space3Label.Name = "space3Label";
            this.space3Label.Size = new System.Drawing.Size(37, 47);
            this.space3Label.Text = "          ";
            // 
            // currentDataButton
            // 
            this.currentDataButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.currentDataButton.Image = global::DorveRix.Properties.Resources.thermometer;
            this.currentDataButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.currentDataButton.Name = "currentDataButton";
            this.currentDataButton.Size = new System.Drawing.Size(47, 47);
            this.currentDataButton.Text = "Current Data";
            this.currentDataButton.ToolTipText = "Current Data";
            this.currentDataButton.Click += new System.EventHandler(this.currentDataButton_Click);
            // 
            // setupBatchButton
            // 
            this.setupBatchButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.setupBatchButton.Image = global::DorveRix.Properties.Resources.setupLM1;
            this.setupBatchButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.setupBatchButton.Name = "setupBatchButton";
            this.setupBatchButton.Size = new System.Drawing.Size(47, 47);
            this.setupBatchButton.Text = "Setup Batch";
            this.setupBatchButton.Click += new System.EventHandler(this.setupBatchButton_Click);
            // 
            // setChannelConfigButton
            // 
            this.setChannelConfigButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.setChannelConfigButton.Image = global::DorveRix.Properties.Resources.channelConfig;
            this.setChannelConfigButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.setChannelConfigButton.Name = "setChannelConfigButton";
            this.setChannelConfigButton.Size = new System.Drawing.Size(47, 47);
            this.setChannelConfigButton.Text = "Channel Config";
            this.setChannelConfigButton.ToolTipText = "Channel Config";
            this.setChannelConfigButton.Click += new System.EventHandler(this.setChannelConfigButton_Click);
            // 
            // stopBatchButton
            // 
            this.stopBatchButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.stopBatchButton.Image = global::DorveRix.Properties.Resources.StopBatch;
            this.stopBatchButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.stopBatchButton.Name = "stopBatchButton";
            this.stopBatchButton.Size = new System.Drawing.Size(47, 47);
            this.stopBatchButton.Text = "Stop Batch";
            this.stopBatchButton.Visible = false;
            this.stopBatchButton.Click += new System.EventHandler(this.stopBatchButton_Click);
            // 
            // downloadStoredBatchFromLMButton
            // 
            this.downloadStoredBatchFromLMButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.downloadStoredBatchFromLMButton.Image = global::DorveRix.Properties.Resources.Download;
            this.downloadStoredBatchFromLMButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.downloadStoredBatchFromLMButton.Name = "downloadStoredBatchFromLMButton";
            this.downloadStoredBatchFromLMButton.Size = new System.Drawing.Size(47, 47);
            this.downloadStoredBatchFromLMButton.Text = "Download Batch from CCR";
            this.downloadStoredBatchFromLMButton.Click += new System.EventHandler(this.downloadStoredBatchFromLMButton_Click);
            // 
            // space4Label
            // 
            this.space4Label.Name = "space4Label";
            this.space4Label.Size = new System.Drawing.Size(37, 47);
            this.space4Label.Text = "          ";
            // 
            // calculateMKTButton
            // 
            this.calculateMKTButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.calculateMKTButton.Image = global::DorveRix.Properties.Resources.Stop1;
            this.calculateMKTButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.calculateMKTButton.Name = "calculateMKTButton";
            this.calculateMKTButton.Size = new System.Drawing.Size(47, 47);
            this.calculateMKTButton.Text = "Calculate Mean Kinetic Temperature";
            this.calculateMKTButton.Click += new System.EventHandler(this.calculateMKTButton_Click);
            // 
            // unitConversionButton
            // 
            this.unitConversionButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.unitConversionButton.Image = global::DorveRix.Properties.Resources.Calculator;
            this.unitConversionButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.unitConversionButton.Name = "unitConversionButton";
            this.unitConversionButton.Size = new System.Drawing.Size(47, 47);
            this.unitConversionButton.Text = "Unit Conversion";
            this.unitConversionButton.Click += new System.EventHandler(this.unitConversionButton_Click);
            // 
            // space5Label
            // 
            this.space5Label.Name = "space5Label";
            this.space5Label.Size = new System.Drawing.Size(37, 47);
            this.space5Label.Text = "          ";
            // 
            // lmHelpButton
            // 
            this.lmHelpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.lmHelpButton.Image = global::DorveRix.Properties.Resources.Help;
            this.lmHelpButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.lmHelpButton.Name = "lmHelpButton";
            this.lmHelpButton.Size = new System.Drawing.Size(47, 47);
            this.lmHelpButton.Text = "DorveRix Help";
            this.lmHelpButton.Click += new System.EventHandler(this.lmHelpButton_Click);
            // 
            // exitLMButton
            // 
            this.exitLMButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.exitLMButton.Image = global::DorveRix.Properties.Resources.Exit;
            this.exitLMButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.exitLMButton.Name = "exitLMButton";
            this.exitLMButton.Size = new System.Drawing.Size(47, 47);
            this.exitLMButton.Text = "Exit DorveRix";
            this.exitLMButton.Click += new System.EventHandler(this.exitLMButton_Click);
            // 
            // spaceLabel6
            // 
            this.spaceLabel6.Name = "spaceLabel6";
            this.spaceLabel6.Size = new System.Drawing.Size(37, 47);
            this.spaceLabel6.Text = "          ";
            // 
            // messageLabel
            // 
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(0, 47);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewGraphToolStripMenuItem,
            this.exitToolStripMenuItem,
            this.selectUnitsToolStripMenuItem,
            this.toolStripMenuItem1,
            this.exportToCSVToolStripMenuItem,
            this.generatsHTMLReportToolStripMenuItem,
            this.generatePDFToolStripMenuItem,
            this.toolStripMenuItem3,
            this.filterTablToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(204, 154);
            // 
            // viewGraphToolStripMenuItem
            // 
            this.viewGraphToolStripMenuItem.Name = "viewGraphToolStripMenuItem";
            this.viewGraphToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.viewGraphToolStripMenuItem.Text = "View Graph";
            this.viewGraphToolStripMenuItem.Click += new System.EventHandler(this.viewGraphButton_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(200, 6);
            // 
            // selectUnitsToolStripMenuItem
            // 
            this.selectUnitsToolStripMenuItem.Name = "selectUnitsToolStripMenuItem";
            this.selectUnitsToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.selectUnitsToolStripMenuItem.Text = "Select Units";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(200, 6);
            // 
            // exportToCSVToolStripMenuItem
            // 
            this.exportToCSVToolStripMenuItem.Name = "exportToCSVToolStripMenuItem";
            this.exportToCSVToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.exportToCSVToolStripMenuItem.Text = "Export To CSV";
            this.exportToCSVToolStripMenuItem.Click += new System.EventHandler(this.exportMenuItem_Click);
            // 
            // generatsHTMLReportToolStripMenuItem
            // 
            this.generatsHTMLReportToolStripMenuItem.Name = "generatsHTMLReportToolStripMenuItem";
            this.generatsHTMLReportToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.generatsHTMLReportToolStripMenuItem.Text = "Generate HTML Report";
            this.generatsHTMLReportToolStripMenuItem.Click += new System.EventHandler(this.generatsHTMLReportToolStripMenuItem_Click);
            // 
            // generatePDFToolStripMenuItem
            // 
            this.generatePDFToolStripMenuItem.Name = "generatePDFToolStripMenuItem";
            this.generatePDFToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.generatePDFToolStripMenuItem.Text = "Generate PDF";
            this.generatePDFToolStripMenuItem.Click += new System.EventHandler(this.generatePDFToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(200, 6);
            // 
            // filterTablToolStripMenuItem
            // 
            this.filterTablToolStripMenuItem.Name = "filterTablToolStripMenuItem";
            this.filterTablToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.filterTablToolStripMenuItem.Text = "Filter Table Data";
            this.filterTablToolStripMenuItem.Click += new System.EventHandler(this.filterTablToolStripMenuItem_Click);
            // 
            // DorveRix
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1026, 345);
            this.Controls.Add(this.toolStripLMDisp);
            this.Controls.Add(this.menuStripLMDisp);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStripLMDisp;
            this.Name = "DorveRix";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "DorveRix";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DorveRix_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.LMDisp_FormClosed);
            this.Load += new System.EventHandler(this.DorveRix_Load);
            this.ResizeEnd += new System.EventHandler(this.LMDisp_ResizeEnd);
            this.menuStripLMDisp.ResumeLayout(false);
            this.menuStripLMDisp.PerformLayout();
            this.toolStripLMDisp.ResumeLayout(false);
            this.toolStripLMDisp.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStripLMDisp;
        private System.Windows.Forms.ToolStripMenuItem offlineMenuItem;
        private System.Windows.Forms.ToolStripMenuItem connectToChartRecorderMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dateFormatsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportMenuItem;
        private System.Windows.Forms.ToolStripSeparator sep1MenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutDorveRixMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dorveRixHelpMenuItem;
        private System.Windows.Forms.ToolStripMenuItem crMenuItem;
        private System.Windows.Forms.ToolStrip toolStripLMDisp;
        private System.Windows.Forms.ToolStripButton connectToLMButton;
        private System.Windows.Forms.ToolStripButton downloadedBatchesButton;
        private System.Windows.Forms.ToolStripButton viewGraphButton;
        private System.Windows.Forms.ToolStripButton exportToCSVButton;
        private System.Windows.Forms.ToolStripButton filterTabularDataButton;
        private System.Windows.Forms.ToolStripButton calculateMKTButton;
        private System.Windows.Forms.ToolStripButton unitConversionButton;
        private System.Windows.Forms.ToolStripButton lmHelpButton;
        private System.Windows.Forms.ToolStripButton exitLMButton;
        private System.Windows.Forms.ToolStripLabel space1Label;
        private System.Windows.Forms.ToolStripLabel space2Label;
        private System.Windows.Forms.ToolStripLabel space4Label;
        private System.Windows.Forms.ToolStripLabel space5Label;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem viewGraphToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectUnitsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem exportToCSVToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem generatsHTMLReportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem generatePDFToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem filterTablToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton goOfflineButton;
        private System.Windows.Forms.ToolStripButton currentDataButton;
        private System.Windows.Forms.ToolStripButton setupBatchButton;
        private System.Windows.Forms.ToolStripButton setChannelConfigButton;
        private System.Windows.Forms.ToolStripButton stopBatchButton;
        private System.Windows.Forms.ToolStripButton downloadStoredBatchFromLMButton;
        private System.Windows.Forms.ToolStripButton PDFReportButton;
        private System.Windows.Forms.ToolStripLabel space3Label;
        private System.Windows.Forms.ToolStripMenuItem openDownloadedBatchMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setupChartRecorderMenuItem;
        private System.Windows.Forms.ToolStripMenuItem downloadBatchFromCRMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem toolMenuItem;
        private System.Windows.Forms.ToolStripMenuItem convertsUnitsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unitConversionMenuItem;
        private System.Windows.Forms.ToolStripLabel spaceLabel6;
        private System.Windows.Forms.ToolStripLabel messageLabel;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem setRTCMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearMemoryMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setMEIToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fileMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewAuditTrailMenuItem;
        private System.Windows.Forms.ToolStripMenuItem usersMenuItem;
        private System.Windows.Forms.ToolStripSeparator sep0MenuItem;
        private System.Windows.Forms.ToolStripMenuItem changePasswordMenuItem;
        private System.Windows.Forms.ToolStripMenuItem logoutMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem databaseBackupMenuItem;
        private System.Windows.Forms.ToolStripMenuItem databaseRestoreMenuItem;
    }
}

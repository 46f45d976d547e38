/*
 * Builds and refreshes a live status display for one recorder channel. The constructor creates
 * three 50-pixel header bands and a five-column table of coloured cells, then adds them to the
 * second pane of the given split container. setCurrentValues turns a CurrentData snapshot and a
 * ChannelConfig into display strings and shows or hides the door and power rows. It writes every
 * label through setters that marshal onto the owning thread, then logs a summary through
 * AuditTrail.IxveLixLog. setCurrentValuesNaN puts placeholders into the same labels. The
 * constructor must finish before either update method runs, because the setters use the labels it
 * creates.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;
using DorveRix;

#endregion
namespace DorveRix
{
    public class CurrentDataPanel:Panel
    {
        #region Private Fields
        /// <summary>
        /// Set once from the constructor arguments together with config. The update methods below
        /// take their data from their own parameters, not from these fields.
        /// </summary>
        private ChartRecorderDevice chartRecorderDevice;
        private BatchConfiguration config;
        /// <summary>
        /// Host whose Panel2 receives the header bands and the table. Its Panel2 size is read once
        /// in the constructor to size everything, so Panel2 should already have its final size when
        /// this panel is created.
        /// </summary>
        private SplitContainer splitContainerDevice;
        /// <summary>
        /// Used only for the device-time line. labelFont is a separate instance with the same face
        /// and size and is shared by every grid label, so changing one font leaves the other alone.
        /// </summary>
        private System.Drawing.Font tickFont = new Font("Tahoma", (float)12.0, FontStyle.Regular);
        private System.Drawing.Font labelFont = new Font("Tahoma", (float)12.0, FontStyle.Regular);
        /// <summary>
        /// Snapshot of Panel2's size taken in the constructor. The column widths, the table width
        /// and the time label's x position are computed from it once, so they do not follow later
        /// resizes of the host.
        /// </summary>
        int panelWidth,panelHeight;

        /// <summary>
        /// Each status row in the table uses three cell panels for columns 1 to 3. The first holds
        /// a caption label, the middle one holds no label, and the suffixed 2 panel holds the value
        /// label.
        /// </summary>
        private Panel pnAlarm;
        private Panel pnAlarm1;
        private Panel pnAlarm2;
        private Label lblAlarm;
        private Label lblAlarmStatus;
        /// <summary>
        /// panel1, pnDeviceTime and panel3 are the three 50-pixel bands docked at the top of
        /// Panel2. Only pnDeviceTime carries content.
        /// </summary>
        private Panel panel1;
        private Panel pnDeviceTime;
        private Panel panel3;
        private Panel pnChTag;
        private Panel pnChData;
        private Panel pnChUnit;
        private Label lblDeviceTime;
        /// <summary>
        /// Grid of fixed-size cells below the bands. The channel reading and the status rows live
        /// here, each cell being one of the panels above.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblChTag;
        private Label lblChData;
        private Label lblChUnit;
        private Panel pnEvent;
        private Panel pnEvent1;
        private Panel pnEvent2;
        private Label lblEvent;
        private Label lblEvent1;
        private Label lblEvent2;
        private Panel pnDoor;
        private Panel pnDoor1;
        private Panel pnDoor2;
        private Label lblDoor;
        private Panel pnBettery;
        private Panel pnBettery1;
        private Panel pnBettery2;
        private Label lblBettery;
        private Label lblMemory;
        private Panel pnMemory;
        private Panel pnMemory1;
        private Panel pnMemory2;
        private Panel pnMemory3;
        private Panel pnMemory4;
        private Panel pnMemory5;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label lblMemory1;
        /// <summary>
        /// Value labels start as "---" and are rewritten only through the marshalling setters,
        /// never assigned directly outside the constructor.
        /// </summary>
        private Label lblDoorStatus;
        private Label lblBetteryStatus;
        private Label lblMemoryRollStatus;
        private Label lblMemFullStatus;
        private Panel pnBatch;
        private Panel pnBatch1;
        private Panel pnBatch2;
        private Label lblBatch;
        private Label lblBatchStatus;

        #endregion
        
        #region Public Constructor
        /// <summary>
        /// Creates every child, configures it, and only then adds the table and the bands to
        /// sc.Panel2; the panel object itself gets a size but no children here. With a Panel2 1000
        /// pixels wide, each of the five columns is 200 pixels and the time label starts at x =
        /// 350. A null sc fails on the first use of its Panel2, before any control exists.
        /// </summary>
        public CurrentDataPanel(SplitContainer sc, ChartRecorderDevice _chartRecorderDevice, BatchConfiguration bConf )
        {
            this.splitContainerDevice = sc;
            this.chartRecorderDevice = _chartRecorderDevice;
            this.config = bConf;
            // Width comes from the host pane, and ClientSize is set again from the same snapshot
            // near the end of the constructor.
            this.Width = this.splitContainerDevice.Panel2.Width;

            this.panelWidth = splitContainerDevice.Panel2.Width;
            this.panelHeight = this.splitContainerDevice.Panel2.Height;

            this.pnAlarm = new Panel();
            this.pnAlarm1 = new Panel();
            this.pnAlarm2 = new Panel();

            this.lblAlarm = new Label();
            this.lblAlarmStatus = new Label();

            this.panel1 = new Panel();
            this.pnDeviceTime = new Panel();
            this.panel3 = new Panel();

            this.pnChTag = new Panel();
            this.pnChData = new Panel();
            this.pnChUnit = new Panel();

            this.lblDeviceTime = new Label();

            this.tableLayoutPanel1 = new TableLayoutPanel();

            this.lblChTag = new Label();
            this.lblChData = new Label();
            this.lblChUnit = new Label();

            this.pnEvent = new Panel();
            this.pnEvent1 = new Panel();
            this.pnEvent2 = new Panel();

            this.lblEvent = new Label();
            this.lblEvent1 = new Label();
            this.lblEvent2 = new Label();

            this.pnDoor = new Panel();
            this.pnDoor1 = new Panel();
            this.pnDoor2 = new Panel();

            this.pnBettery = new Panel();
            this.pnBettery1 = new Panel();
            this.pnBettery2 = new Panel();

            this.lblDoor = new Label();
            this.lblBettery = new Label();
            this.lblMemory = new Label();

            this.pnMemory = new Panel();
            this.pnMemory1 = new Panel();
            this.pnMemory2 = new Panel();

            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();

            this.lblMemory1 = new Label();

            this.pnMemory3 = new Panel();
            this.pnMemory4 = new Panel();
            this.pnMemory5 = new Panel();
            this.lblDoorStatus = new Label();
            this.lblBetteryStatus = new Label();
            this.lblMemoryRollStatus = new Label();
            this.lblMemFullStatus = new Label();

            this.pnBatch = new Panel();
            this.pnBatch1 = new Panel();
            this.pnBatch2 = new Panel();
            this.lblBatch = new Label();
            this.lblBatchStatus = new Label();

            // Holds off the table's layout while its cells are filled, so it lays out once at the
            // ResumeLayout and PerformLayout calls further down.
            this.tableLayoutPanel1.SuspendLayout();

            //
            // panel1
            //
            this.panel1.BackColor = SystemColors.Control;
            // Dock Top overrides the Location given here. The final top-to-bottom order of the
            // three bands is set by the order they are added to Panel2 at the end of the
            // constructor.
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(this.panelWidth, 50);
            this.panel1.TabIndex = 0;

            this.pnDeviceTime.BackColor = Color.FromArgb(255, 192, 128);
            this.pnDeviceTime.Dock = DockStyle.Top;
            this.pnDeviceTime.Location = new Point(0, 50);
            this.pnDeviceTime.Name = "panel2";
            this.pnDeviceTime.Size = new Size(this.panelWidth, 50);
            this.pnDeviceTime.TabIndex = 1;
            // The label is added before its properties are set. The settings applied further down
            // still take effect because they act on the same instance.
            this.pnDeviceTime.Controls.Add(lblDeviceTime);

            // 
            // panel3
            //                               
            this.panel3.Dock = DockStyle.Top;
            this.panel3.Location = new Point(0, 100);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(this.panelWidth, 50);
            this.panel3.TabIndex = 2;

            //
            //Normal Channel pnChTag
            //
            this.pnChTag.Dock = DockStyle.Fill;
            // Dock Fill makes the panel fill its table cell, so the (3,3) location has no effect
            // once the table places it. The same holds for every cell panel below.
            this.pnChTag.Location = new Point(3, 3);
            this.pnChTag.Name = "panel4";
            this.pnChTag.TabIndex = 0;
            // Channel row cells are pale green, while the event row is orange and the status rows
            // are light grey.
            this.pnChTag.BackColor = System.Drawing.Color.PaleGreen;
            this.pnChTag.Controls.Add(lblChTag);

            // 
            // pnChData
            // 
            this.pnChData.Dock = DockStyle.Fill;
            this.pnChData.Location = new Point(3, 3);
            this.pnChData.Name = "panel4";
            this.pnChData.TabIndex = 0;
            this.pnChData.BackColor = System.Drawing.Color.PaleGreen;
            this.pnChData.Controls.Add(lblChData);

            // 
            // panel4
            // 
            this.pnChUnit.Dock = DockStyle.Fill;
            this.pnChUnit.Location = new Point(3, 3);
            this.pnChUnit.Name = "panel4";
            this.pnChUnit.TabIndex = 0;
            this.pnChUnit.BackColor = System.Drawing.Color.PaleGreen;
            this.pnChUnit.Controls.Add(lblChUnit);

            // 
            // panel4
            // 
            this.pnEvent.Dock = DockStyle.Fill;
            this.pnEvent.Location = new Point(3, 3);
            this.pnEvent.Name = "panel4";
            this.pnEvent.TabIndex = 0;
            this.pnEvent.BackColor = System.Drawing.Color.FromArgb(255, 192, 128);
            this.pnEvent.Controls.Add(lblEvent);

            // 
            // panel4
            // 
            this.pnEvent1.Dock = DockStyle.Fill;
            this.pnEvent1.Location = new Point(3, 3);
            this.pnEvent1.Name = "panel4";
            this.pnEvent1.TabIndex = 0;
            // The middle cell of each row gets no label and shows only its background colour.
            this.pnEvent1.BackColor = System.Drawing.Color.FromArgb(255, 192, 128);

            // 
            // panel4
            // 
            this.pnEvent2.Dock = DockStyle.Fill;
            this.pnEvent2.Location = new Point(3, 3);
            this.pnEvent2.Name = "panel4";
            this.pnEvent2.TabIndex = 0;
            this.pnEvent2.BackColor = System.Drawing.Color.FromArgb(255, 192, 128);
            // The event row's right-hand cell shows lblEvent1, whose fixed text is "Status".
            this.pnEvent2.Controls.Add(lblEvent1);

            // 
            // panel4
            // 
            this.pnAlarm.Dock = DockStyle.Fill;
            this.pnAlarm.Location = new Point(3, 3);
            this.pnAlarm.Name = "panel4";
            this.pnAlarm.TabIndex = 0;
            this.pnAlarm.BackColor = System.Drawing.Color.LightGray;
            this.pnAlarm.Controls.Add(lblAlarm);

            // 
            // panel4
            // 
            this.pnAlarm1.Dock = DockStyle.Fill;
            this.pnAlarm1.Location = new Point(3, 3);
            this.pnAlarm1.Name = "panel4";
            this.pnAlarm1.TabIndex = 0;
            this.pnAlarm1.BackColor = System.Drawing.Color.LightGray;

            // 
            // panel4
            // 
            this.pnAlarm2.Dock = DockStyle.Fill;
            this.pnAlarm2.Location = new Point(3, 3);
            this.pnAlarm2.Name = "panel4";
            this.pnAlarm2.TabIndex = 0;
            this.pnAlarm2.BackColor = System.Drawing.Color.LightGray;
            // Alarm value cell. setCurrentValues changes both the text and the colour of the label
            // it holds.
            this.pnAlarm2.Controls.Add(lblAlarmStatus);

            // 
            // panel4
            // 
            this.pnDoor.Dock = DockStyle.Fill;
            this.pnDoor.Location = new Point(3, 3);
            this.pnDoor.Name = "panel4";
            this.pnDoor.TabIndex = 0;
            this.pnDoor.BackColor = System.Drawing.Color.LightGray;
            this.pnDoor.Controls.Add(lblDoor);

            // 
            // panel4
            // 
            this.pnDoor1.Dock = DockStyle.Fill;
            this.pnDoor1.Location = new Point(3, 3);
            this.pnDoor1.Name = "panel4";
            this.pnDoor1.TabIndex = 0;
            this.pnDoor1.BackColor = System.Drawing.Color.LightGray;

            // 
            // panel4
            // 
            this.pnDoor2.Dock = DockStyle.Fill;
            this.pnDoor2.Location = new Point(3, 3);
            this.pnDoor2.Name = "panel4";
            this.pnDoor2.TabIndex = 0;
            this.pnDoor2.BackColor = System.Drawing.Color.LightGray;
            // Door value cell. Its row is hidden or shown by PanelVisibleSetValue together with
            // the power row.
            this.pnDoor2.Controls.Add(lblDoorStatus);

            // 
            // panel4
            // 
            this.pnBettery.Dock = DockStyle.Fill;
            this.pnBettery.Location = new Point(3, 3);
            this.pnBettery.Name = "panel4";
            this.pnBettery.TabIndex = 0;
            this.pnBettery.BackColor = System.Drawing.Color.LightGray;
            this.pnBettery.Controls.Add(lblBettery);

            // 
            // panel4
            // 
            this.pnBettery1.Dock = DockStyle.Fill;
            this.pnBettery1.Location = new Point(3, 3);
            this.pnBettery1.Name = "panel4";
            this.pnBettery1.TabIndex = 0;
            this.pnBettery1.BackColor = System.Drawing.Color.LightGray;

            // 
            // panel4
            // 
            this.pnBettery2.Dock = DockStyle.Fill;
            this.pnBettery2.Location = new Point(3, 3);
            this.pnBettery2.Name = "panel4";
            this.pnBettery2.TabIndex = 0;
            this.pnBettery2.BackColor = System.Drawing.Color.LightGray;
            this.pnBettery2.Controls.Add(lblBetteryStatus);

            // 
            // panel4
            // 
            this.pnMemory.Dock = DockStyle.Fill;
            this.pnMemory.Location = new Point(3, 3);
            this.pnMemory.Name = "panel4";
            this.pnMemory.TabIndex = 0;
            this.pnMemory.BackColor = System.Drawing.Color.LightGray;
            this.pnMemory.Controls.Add(lblMemory);

            // 
            // panel4
            // 
            this.pnMemory1.Dock = DockStyle.Fill;
            this.pnMemory1.Location = new Point(3, 3);
            this.pnMemory1.Name = "panel4";
            this.pnMemory1.TabIndex = 0;
            this.pnMemory1.BackColor = System.Drawing.Color.LightGray;

            // 
            // panel4
            // 
            this.pnMemory2.Dock = DockStyle.Fill;
            this.pnMemory2.Location = new Point(3, 3);
            this.pnMemory2.Name = "panel4";
            this.pnMemory2.TabIndex = 0;
            this.pnMemory2.BackColor = System.Drawing.Color.LightGray;
            // Memory row value cell. It shows the rollover state written by setCurrentValues.
            this.pnMemory2.Controls.Add(lblMemoryRollStatus);

            // 
            // panel4
            // 
            this.pnMemory3.Dock = DockStyle.Fill;
            this.pnMemory3.Location = new Point(3, 3);
            this.pnMemory3.Name = "panel4";
            this.pnMemory3.TabIndex = 0;
            this.pnMemory3.BackColor = System.Drawing.Color.LightGray;
            this.pnMemory3.Controls.Add(lblMemory1);

            // 
            // panel4
            // 
            this.pnMemory4.Dock = DockStyle.Fill;
            this.pnMemory4.Location = new Point(3, 3);
            this.pnMemory4.Name = "panel4";
            this.pnMemory4.TabIndex = 0;
            this.pnMemory4.BackColor = System.Drawing.Color.LightGray;

            // 
            // panel4
            // 
            this.pnMemory5.Dock = DockStyle.Fill;
            this.pnMemory5.Location = new Point(3, 3);
            this.pnMemory5.Name = "panel4";
            this.pnMemory5.TabIndex = 0;
            this.pnMemory5.BackColor = System.Drawing.Color.LightGray;
            this.pnMemory5.Controls.Add(lblMemFullStatus);

            // 
            // panel4
            // 
            this.pnBatch.Dock = DockStyle.Fill;
            this.pnBatch.Location = new Point(3, 3);
            this.pnBatch.Name = "panel4";
            this.pnBatch.TabIndex = 0;
            this.pnBatch.BackColor = System.Drawing.Color.LightGray;
            this.pnBatch.Controls.Add(lblBatch);

            // 
            // panel4
            // 
            this.pnBatch1.Dock = DockStyle.Fill;
            this.pnBatch1.Location = new Point(3, 3);
            this.pnBatch1.Name = "panel4";
            this.pnBatch1.TabIndex = 0;
            this.pnBatch1.BackColor = System.Drawing.Color.LightGray;

            // 
            // panel4
            // 
            this.pnBatch2.Dock = DockStyle.Fill;
            this.pnBatch2.Location = new Point(3, 3);
            this.pnBatch2.Name = "panel4";
            this.pnBatch2.TabIndex = 0;
            this.pnBatch2.BackColor = System.Drawing.Color.LightGray;
            // Batch row value cell. It shows "Running" or "Stopped" after each update.
            this.pnBatch2.Controls.Add(lblBatchStatus);

            // 
            // lblDeviceTime
            // 
            lblDeviceTime.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            // AutoSize is on, so the 300 by 30 size below is replaced by the measured text size.
            // The label is centred only through its starting x, not by TextAlign.
            lblDeviceTime.AutoSize = true;
            lblDeviceTime.Name = "lblDeviceTime";
            lblDeviceTime.Size = new Size(300, 30);
            // Starts 150 pixels left of the middle of the snapshot width. For example, an
            // 800-pixel pane gives x = 250, and the label grows rightwards from there as its text
            // gets longer.
            lblDeviceTime.Location = new Point(panelWidth / 2 - 150, 15);
            lblDeviceTime.Text = "Current device time : ";
            lblDeviceTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblDeviceTime.Font = tickFont;

            // 
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.Location = new Point(0, 200);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Size = new Size(this.panelWidth, 500);
            this.tableLayoutPanel1.ColumnCount = 5;
            // panelWidth / 5 is integer division done before the conversion to float. For example,
            // 1003 pixels gives 200 per column, so a few pixels remain unused on the right.
            this.tableLayoutPanel1.ColumnStyles.Add((new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, panelWidth / 5)));
            this.tableLayoutPanel1.ColumnStyles.Add((new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, panelWidth / 5)));
            this.tableLayoutPanel1.ColumnStyles.Add((new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, panelWidth / 5)));
            this.tableLayoutPanel1.ColumnStyles.Add((new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, panelWidth / 5)));
            this.tableLayoutPanel1.ColumnStyles.Add((new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, panelWidth / 5)));

            // Column and row indexes are zero-based. Columns 0 and 4 stay empty, so all content
            // sits in columns 1 to 3.
            this.tableLayoutPanel1.Controls.Add(this.pnChTag, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnChData, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnChUnit, 3, 0);

            // Row 1 is left empty between the channel row and the event row.
            this.tableLayoutPanel1.Controls.Add(this.pnEvent, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.pnEvent1, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.pnEvent2, 3, 2);

            this.tableLayoutPanel1.Controls.Add(this.pnAlarm, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.pnAlarm1, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.pnAlarm2, 3, 3);

            // The door row (6) and the power row (7) are the two rows that PanelVisibleSetValue
            // shows or hides. The memory row is at 4 and the batch row at 5.
            this.tableLayoutPanel1.Controls.Add(this.pnDoor, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.pnDoor1, 2, 6);
            this.tableLayoutPanel1.Controls.Add(this.pnDoor2, 3, 6);

            this.tableLayoutPanel1.Controls.Add(this.pnBettery, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this.pnBettery1, 2, 7);
            this.tableLayoutPanel1.Controls.Add(this.pnBettery2, 3, 7);

            this.tableLayoutPanel1.Controls.Add(this.pnMemory, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.pnMemory1, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.pnMemory2, 3, 4);

            this.tableLayoutPanel1.Controls.Add(this.pnBatch, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.pnBatch1, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this.pnBatch2, 3, 5);

            // Nine fixed 50-pixel rows total 450 pixels, so row 8 and the last 50 pixels of the
            // 500-pixel table stay blank.
            this.tableLayoutPanel1.RowCount = 9;
            this.tableLayoutPanel1.RowStyles.Add((new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F)));
            this.tableLayoutPanel1.RowStyles.Add((new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F)));
            this.tableLayoutPanel1.RowStyles.Add((new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F)));
            this.tableLayoutPanel1.RowStyles.Add((new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F)));
            this.tableLayoutPanel1.RowStyles.Add((new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F)));
            this.tableLayoutPanel1.RowStyles.Add((new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F)));
            this.tableLayoutPanel1.RowStyles.Add((new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F)));
            this.tableLayoutPanel1.RowStyles.Add((new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F)));
            this.tableLayoutPanel1.RowStyles.Add((new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F)));
            
            this.tableLayoutPanel1.TabIndex = 1;
            // Hooks the table's per-cell paint event. The handler body is empty, so the cells are
            // painted by default.
            this.tableLayoutPanel1.CellPaint += new TableLayoutCellPaintEventHandler(this.tableLayoutPanel1_CellPaint);
            
            // 
            // lblChTag
            // 										   
            this.lblChTag.AutoSize = false;
            this.lblChTag.Name = "lblChTag";
            this.lblChTag.Size = new Size(100, 30);
            this.lblChTag.TabIndex = 0;
            // Initial caption only. Each update replaces it with the configured channel tag.
            this.lblChTag.Text = "Ch 1";
            this.lblChTag.Font = labelFont;
            this.lblChTag.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblChTag.Dock = DockStyle.Fill;

            // 
            // lblChData
            // 
            this.lblChData.AutoSize = false;
            this.lblChData.Name = "lblChData";
            this.lblChData.Size = new Size(100, 30);
            this.lblChData.TabIndex = 1;
            // Empty until setCurrentValues writes the formatted reading, or "NaN" after
            // setCurrentValuesNaN.
            this.lblChData.Text = "";
            this.lblChData.Font = labelFont;
            this.lblChData.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblChData.Dock = DockStyle.Fill;

            // 
            // lblChUnit
            // 
            this.lblChUnit.AutoSize = false;
            this.lblChUnit.Name = "lblChUnit";
            this.lblChUnit.Size = new Size(100, 30);
            this.lblChUnit.TabIndex = 2;
            // Initial unit text, replaced by the configured unit on each update.
            this.lblChUnit.Text = "Deg C";
            this.lblChUnit.Font = labelFont;
            this.lblChUnit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblChUnit.Dock = DockStyle.Fill;

            // 
            // lblEvent
            // 
            this.lblEvent.AutoSize = false;
            this.lblEvent.Name = "lblEvent";
            this.lblEvent.Size = new Size(100, 30);
            this.lblEvent.TabIndex = 3;
            this.lblEvent.Text = "Event";
            this.lblEvent.Font = labelFont;
            this.lblEvent.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblEvent.Dock = DockStyle.Fill;

            // 
            // lblEvent1
            // 
            this.lblEvent1.AutoSize = false;
            this.lblEvent1.Name = "lblEvent1";
            this.lblEvent1.Size = new Size(100, 30);
            this.lblEvent1.TabIndex = 4;
            this.lblEvent1.Text = "Status";
            this.lblEvent1.Font = labelFont;
            this.lblEvent1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblEvent1.Dock = DockStyle.Fill;

            // 
            // lblEvent2
            // 
            this.lblEvent2.AutoSize = false;
            this.lblEvent2.Name = "lblEvent2";
            this.lblEvent2.Size = new Size(100, 30);
            this.lblEvent2.TabIndex = 5;
            this.lblEvent2.Text = "==>";
            this.lblEvent2.Font = labelFont;
            this.lblEvent2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblEvent2.Dock = DockStyle.Fill;

            // 
            // lblAlarm
            // 
            this.lblAlarm.AutoSize = false;
            this.lblAlarm.Name = "lblDoor";
            this.lblAlarm.Size = new Size(100, 30);
            this.lblAlarm.TabIndex = 6;
            this.lblAlarm.Text = "Alarm";
            this.lblAlarm.Font = labelFont;
            this.lblAlarm.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblAlarm.Dock = DockStyle.Fill;

            // 
            // lblAlarmStatus
            // 
            this.lblAlarmStatus.AutoSize = false;
            this.lblAlarmStatus.Name = "lblDoor";
            this.lblAlarmStatus.Size = new Size(100, 30);
            this.lblAlarmStatus.TabIndex = 6;
            // Starts as "---". After each update it reads High, Low or Normal in red, green or
            // black.
            this.lblAlarmStatus.Text = "---";
            this.lblAlarmStatus.Font = labelFont;
            this.lblAlarmStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblAlarmStatus.Dock = DockStyle.Fill;

            // 
            // lblDoor
            // 
            this.lblDoor.AutoSize = false;
            this.lblDoor.Name = "lblDoor";
            this.lblDoor.Size = new Size(100, 30);
            this.lblDoor.TabIndex = 6;
            this.lblDoor.Text = "Door";
            this.lblDoor.Font = labelFont;
            this.lblDoor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblDoor.Dock = DockStyle.Fill;

            // 
            // lblBettery
            // 
            this.lblBettery.AutoSize = false;
            this.lblBettery.Name = "lblBettery";
            this.lblBettery.Size = new Size(100, 30);
            this.lblBettery.TabIndex = 7;
            // Caption for the row whose value reads "Mains" or "On Battery".
            this.lblBettery.Text = "Power Supply";
            this.lblBettery.Font = labelFont;
            this.lblBettery.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblBettery.Dock = DockStyle.Fill;

            // 
            // lblMemory
            // 
            this.lblMemory.AutoSize = false;
            this.lblMemory.Name = "lblMemory";
            this.lblMemory.Size = new Size(100, 30);
            this.lblMemory.TabIndex = 8;
            this.lblMemory.Text = "Memory";
            this.lblMemory.Font = labelFont;
            this.lblMemory.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblMemory.Dock = DockStyle.Fill;

            // 
            // label1
            // 
            this.label1.Anchor = ((AnchorStyles)(((AnchorStyles.Left | AnchorStyles.Right))));
            this.label1.AutoSize = true;
            this.label1.Location = new Point(84, 158);
            this.label1.Name = "label1";
            this.label1.Size = new Size(100, 30);
            this.label1.TabIndex = 9;
            this.label1.Text = "==>";
            this.label1.Font = labelFont;
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // 
            // label2
            //
            this.label2.Anchor = ((AnchorStyles)(((AnchorStyles.Left | AnchorStyles.Right))));
            this.label2.AutoSize = true;
            this.label2.Location = new Point(84, 188);
            this.label2.Name = "label2";
            this.label2.Size = new Size(100, 30);
            this.label2.TabIndex = 10;
            this.label2.Text = "==>";
            this.label2.Font = labelFont;
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // 
            // label3
            //
            this.label3.Anchor = ((AnchorStyles)(((AnchorStyles.Left | AnchorStyles.Right))));
            this.label3.AutoSize = true;
            this.label3.Location = new Point(84, 188);
            this.label3.Name = "label3";
            this.label3.Size = new Size(100, 30);
            this.label3.TabIndex = 10;
            this.label3.Text = "==>";
            this.label3.Font = labelFont;
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // 
            // label4
            //
            this.label4.Anchor = ((AnchorStyles)(((AnchorStyles.Left | AnchorStyles.Right))));
            this.label4.AutoSize = true;
            this.label4.Location = new Point(84, 188);
            this.label4.Name = "label4";
            this.label4.Size = new Size(100, 30);
            this.label4.TabIndex = 10;
            this.label4.Text = "==>";
            this.label4.Font = labelFont;
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // 
            // lblMemory1
            // 
            this.lblMemory1.AutoSize = false;
            this.lblMemory1.Name = "lblMemory1";
            this.lblMemory1.Size = new Size(100, 30);
            this.lblMemory1.TabIndex = 11;
            this.lblMemory1.Text = "Memory";
            this.lblMemory1.Font = labelFont;
            this.lblMemory1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblMemory1.Dock = DockStyle.Fill;

            // 
            // lblBatch
            // 
            this.lblBatch.AutoSize = false;
            this.lblBatch.Name = "lblBatch";
            this.lblBatch.Size = new Size(100, 30);
            this.lblBatch.TabIndex = 12;
            this.lblBatch.Text = "Batch";
            this.lblBatch.Font = labelFont;
            this.lblBatch.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblBatch.Dock = DockStyle.Fill;

            // 
            // lblDoorStatus
            // 
            this.lblDoorStatus.AutoSize = false;
            this.lblDoorStatus.Name = "lblDoorStatus";
            this.lblDoorStatus.Size = new Size(100, 30);
            this.lblDoorStatus.TabIndex = 13;
            this.lblDoorStatus.Text = "---";
            this.lblDoorStatus.Font = labelFont;
            this.lblDoorStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblDoorStatus.Dock = DockStyle.Fill;

            // 
            // lblBetteryStatus
            // 
            this.lblBetteryStatus.AutoSize = false;
            this.lblBetteryStatus.Name = "lblBetteryStatus";
            this.lblBetteryStatus.Size = new Size(100, 30);
            this.lblBetteryStatus.TabIndex = 14;
            this.lblBetteryStatus.Text = "---";
            this.lblBetteryStatus.Font = labelFont;
            this.lblBetteryStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblBetteryStatus.Dock = DockStyle.Fill;

            // 
            // lblMemoryRollStatus
            // 
            this.lblMemoryRollStatus.AutoSize = false;
            this.lblMemoryRollStatus.Name = "lblMemoryRollStatus";
            this.lblMemoryRollStatus.Size = new Size(100, 30);
            this.lblMemoryRollStatus.TabIndex = 15;
            this.lblMemoryRollStatus.Text = "---";
            this.lblMemoryRollStatus.Font = labelFont;
            this.lblMemoryRollStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblMemoryRollStatus.Dock = DockStyle.Fill;

            // 
            // lblMemFullStatus
            // 
            this.lblMemFullStatus.AutoSize = false;
            this.lblMemFullStatus.Name = "lblMemFullStatus";
            this.lblMemFullStatus.Size = new Size(100, 30);
            this.lblMemFullStatus.TabIndex = 16;
            this.lblMemFullStatus.Text = "---";
            this.lblMemFullStatus.Font = labelFont;
            this.lblMemFullStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblMemFullStatus.Dock = DockStyle.Fill;

            // 
            // lblBatchStatus
            // 
            this.lblBatchStatus.AutoSize = false;
            this.lblBatchStatus.Name = "lblBatchStatus";
            this.lblBatchStatus.Size = new Size(100, 30);
            this.lblBatchStatus.TabIndex = 17;
            this.lblBatchStatus.Text = "---";
            this.lblBatchStatus.Font = labelFont;
            this.lblBatchStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblBatchStatus.Dock = DockStyle.Fill;

            // 
            // Form1
            // 
            this.ClientSize = new Size(panelWidth, panelHeight);
            this.Name = "Form1";
            this.Text = "Form1";

            // Ends the suspension started above so the table lays out its rows in one pass.
            // PerformLayout forces that pass now instead of waiting for the next layout event.
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

            // Docked controls are laid out starting from the last one added. Adding panel1 last
            // therefore puts it at the very top, then pnDeviceTime, then panel3. The table is not
            // docked and keeps its fixed location.
            this.splitContainerDevice.Panel2.Controls.Add(this.tableLayoutPanel1);
            this.splitContainerDevice.Panel2.Controls.Add(this.panel3);
            this.splitContainerDevice.Panel2.Controls.Add(this.pnDeviceTime);
            this.splitContainerDevice.Panel2.Controls.Add(this.panel1);

            // Forces a layout pass on the channel-tag cell so that its filling label is sized
            // straight away.
            this.pnChTag.ResumeLayout(false);
            this.pnChTag.PerformLayout();
        }
        #endregion		//Public Constructor

        #region Private Methods
        #endregion		//Private Methods

        #region Public Methods                      

        /// <summary>
        /// Builds every display string from objCurrentData and objChannelConfig, pushes them to the
        /// labels through the marshalling setters, then logs the same values. A null objCurrentData
        /// fails on the first line. A null objChannelConfig fails only after the row visibility has
        /// already been set.
        /// </summary>
        public void setCurrentValues(CurrentData objCurrentData, ChannelConfig objChannelConfig)
        {

            // HH is the 24-hour clock, so 2 pm shows as 14. Day comes before month in this
            // pattern.
            string strDevTime = "Current device time : " + objCurrentData.DeviceTime.ToString("dd-MM-yyyy HH:mm:ss");

            // The door and power rows are shown only while a batch runs and are hidden otherwise.
            // This is decided before any label text is set.
            if (objCurrentData.IsBatchRunning)
            {
                this.PanelVisibleSetValue(true);
            }
            else
            {
                this.PanelVisibleSetValue(false);
            }

            string strChTagName = objChannelConfig.GetChannelTag();

            // The default ToString text is kept only when the reading is NaN, because the
            // resolution branches below replace it for every other value.
            string strChData = objCurrentData.ChannelData.ToString();
            
            string strChUnit = objChannelConfig.GetUnits();

            if (!double.IsNaN(objCurrentData.ChannelData))
            {

                // Resolution picks the number of decimals: 0, 1 and 2 map to that many places, and
                // any other value, including negatives, maps to three. A reading of 23.456 shows
                // as "23", "23.5", "23.46" or "23.456". GetResolution may be called up to three
                // times per update.
                if (objChannelConfig.GetResolution() == 0)
                {
                    // string.Format uses the current culture, so the decimal separator may be a
                    // comma rather than a point.
                    strChData = string.Format("{0:0}", objCurrentData.ChannelData);
                }
                else if (objChannelConfig.GetResolution() == 1)
                {
                    strChData = string.Format("{0:0.0}", objCurrentData.ChannelData);
                }
                else if (objChannelConfig.GetResolution() == 2)
                {
                    strChData = string.Format("{0:0.00}", objCurrentData.ChannelData);
                }
                else
                {
                    strChData = string.Format("{0:0.000}", objCurrentData.ChannelData);
                }

                
            }

            // Each flag becomes a fixed pair of words. Comparing a bool with true gives the same
            // result as testing it directly.
            string strDoorStatus = (true==objCurrentData.IsDoorOpen) ? "Open":"Close";

            string strBetStatus = (true==objCurrentData.IsDeviceOnMains) ? "Mains":"On Battery";

            string strMemRollStatus = (true == objCurrentData.IsMemoryRollover) ? "Rollover" : "Not Rollover";

            string strBatchStatus = (true == objCurrentData.IsBatchRunning) ? "Running" : "Stopped";

            // This placeholder is always overwritten, because one of the three branches below
            // always runs.
            string strAlarmStatus = "---";

            // High wins when both the high and low flags are set. Each branch sets the colour
            // before the text, and both go through marshalled calls.
            if (true == objCurrentData.IsAlarmHigh)
            {
                strAlarmStatus = "High";
                this.AlarmStatusLableSetForeColor(Color.Red);
            }
            else if (true == objCurrentData.IsAlarmLow)
            {
                strAlarmStatus = "Low";
                this.AlarmStatusLableSetForeColor(Color.Green);
            }
            else
            {
                strAlarmStatus = "Normal";
                this.AlarmStatusLableSetForeColor(Color.Black);
            }    

            // Labels are written in this order, each through Invoke when called from a worker
            // thread. Every Invoke blocks the caller until the UI thread has applied it, so one
            // update makes nine text round trips plus the colour and visibility calls.
            this.DeviceTimeLabelSetText(strDevTime);
			
            this.ChannelTagLableSetValue(strChTagName);

            this.ChannelDataLableSetValue(strChData);
            
            this.ChannelUnitLableSetValue(strChUnit);
            
            this.AlarmStatusLableSetValue(strAlarmStatus);

            this.DoorStatusLableSetValue(strDoorStatus);
            
            this.BetteryStatusLableSetValue(strBetStatus);
            
            this.MemoryRollStatusLableSetValue(strMemRollStatus);

            this.BatchStatusLableSetValue(strBatchStatus);

            // The log line records the formatted reading and the statuses, but not the device
            // time, tag or unit.
            AuditTrail.IxveLixLog.WriteMsg("Current Data : " + strChData + ", Alarm Status : " + strAlarmStatus + ", Door Status : " + strDoorStatus + ", Bettery Status : " + strBetStatus + ", MemoryRoll Status : " + strMemRollStatus + ", Batch Status : " + strBatchStatus);

        }

        /// <summary>
        /// Resets the nine texts that setCurrentValues writes, with "NaN" as the reading and "---"
        /// elsewhere. The alarm colour and the door and power row visibility keep whatever the last
        /// setCurrentValues set, and nothing is logged.
        /// </summary>
        public void setCurrentValuesNaN()
        {

            this.DeviceTimeLabelSetText("Current device time : ---");

            this.ChannelTagLableSetValue("---");

            this.ChannelDataLableSetValue("NaN");

            this.ChannelUnitLableSetValue("---");

            this.AlarmStatusLableSetValue("---");

            this.DoorStatusLableSetValue("---");

            this.BetteryStatusLableSetValue("---");

            this.MemoryRollStatusLableSetValue("---");

            this.BatchStatusLableSetValue("---");

        }

        /// <summary>
        /// Setter pattern shared by the label methods below. Off the owning thread, the method
        /// wraps itself in a SetTextCallback and Invoke re-runs it on that thread, where
        /// InvokeRequired is false and the text is set directly. If the label's handle does not
        /// exist yet, InvokeRequired reports false and the write happens on the calling thread.
        /// </summary>
        private void DeviceTimeLabelSetText(string text)
        {
            if (this.lblDeviceTime.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(this.DeviceTimeLabelSetText);
                lblDeviceTime.Invoke(d, new object[] { text });
            }
            else
            {
                this.lblDeviceTime.Text = text;
            }
        }

        /// <summary>
        /// Same marshalling as DeviceTimeLabelSetText, applied to the channel tag label.
        /// </summary>
        private void ChannelTagLableSetValue(string text)
        {
            if (this.lblChTag.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(this.ChannelTagLableSetValue);
                lblChTag.Invoke(d, new object[] { text });
            }
            else
            {
                this.lblChTag.Text = text;
            }
        }

        /// <summary>
        /// Receives the already formatted reading. No rounding or unit handling happens here.
        /// </summary>
        private void ChannelDataLableSetValue(string text)
        {
            if (this.lblChData.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(this.ChannelDataLableSetValue);
                lblChData.Invoke(d, new object[] { text });
            }
            else
            {
                this.lblChData.Text = text;
            }
        }

        /// <summary>
        /// Same marshalling pattern, applied to the unit label.
        /// </summary>
        private void ChannelUnitLableSetValue(string text)
        {
            if (this.lblChUnit.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(this.ChannelUnitLableSetValue);
                lblChUnit.Invoke(d, new object[] { text });
            }
            else
            {
                this.lblChUnit.Text = text;
            }
        }

        /// <summary>
        /// Text half of the alarm update. The colour is set separately by
        /// AlarmStatusLableSetForeColor, which setCurrentValues calls first.
        /// </summary>
        private void AlarmStatusLableSetValue(string text)
        {
            if (this.lblAlarmStatus.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(this.AlarmStatusLableSetValue);
                lblAlarmStatus.Invoke(d, new object[] { text });
            }
            else
            {
                this.lblAlarmStatus.Text = text;
            }
        }

        /// <summary>
        /// Same marshalling pattern, but it carries a Color through SetColorCallback and changes
        /// ForeColor instead of Text.
        /// </summary>
        private void AlarmStatusLableSetForeColor(Color clr)
        {
            if (this.lblAlarmStatus.InvokeRequired)
            {
                SetColorCallback d = new SetColorCallback(this.AlarmStatusLableSetForeColor);
                lblAlarmStatus.Invoke(d, new object[] { clr });
            }
            else
            {
                this.lblAlarmStatus.ForeColor = clr;
            }
        }

        /// <summary>
        /// Writes "Open", "Close" or "---" to the door value label.
        /// </summary>
        private void DoorStatusLableSetValue(string text)
        {
            if (this.lblDoorStatus.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(this.DoorStatusLableSetValue);
                lblDoorStatus.Invoke(d, new object[] { text });
            }
            else
            {
                this.lblDoorStatus.Text = text;
            }
        }

        /// <summary>
        /// Writes "Mains", "On Battery" or "---" to the power value label.
        /// </summary>
        private void BetteryStatusLableSetValue(string text)
        {
            if (this.lblBetteryStatus.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(this.BetteryStatusLableSetValue);
                lblBetteryStatus.Invoke(d, new object[] { text });
            }
            else
            {
                this.lblBetteryStatus.Text = text;
            }
        }

        /// <summary>
        /// Writes "Rollover", "Not Rollover" or "---" to the memory value label.
        /// </summary>
        private void MemoryRollStatusLableSetValue(string text)
        {
            if (this.lblMemoryRollStatus.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(this.MemoryRollStatusLableSetValue);
                lblMemoryRollStatus.Invoke(d, new object[] { text });
            }
            else
            {
                this.lblMemoryRollStatus.Text = text;
            }
        }

        /// <summary>
        /// Same marshalling pattern for lblMemFullStatus, the label held by pnMemory5.
        /// </summary>
        private void MemoryFullStatusLableSetValue(string text)
        {
            if (this.lblMemFullStatus.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(this.MemoryFullStatusLableSetValue);
                lblMemFullStatus.Invoke(d, new object[] { text });
            }
            else
            {
                this.lblMemFullStatus.Text = text;
            }
        }

        /// <summary>
        /// Writes "Running", "Stopped" or "---" to the batch value label.
        /// </summary>
        private void BatchStatusLableSetValue(string text)
        {
            if (this.lblBatchStatus.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(this.BatchStatusLableSetValue);
                lblBatchStatus.Invoke(d, new object[] { text });
            }
            else
            {
                this.lblBatchStatus.Text = text;
            }
        }

        /// <summary>
        /// Sets Visible on all three cells of the door row and of the power row. When a check needs
        /// marshalling, the whole method is re-invoked on the owning thread and sets all six there;
        /// the caller then goes on to the next check, which may invoke again. The UI thread can
        /// therefore run it up to six times with the same value and the same outcome.
        /// </summary>
        private void PanelVisibleSetValue(bool visible)
        {
            if (this.pnDoor.InvokeRequired)
            {
                SetVisibleCallback d = new SetVisibleCallback(this.PanelVisibleSetValue);
                pnDoor.Invoke(d, new object[] { visible });
            }
            else
            {
                this.pnDoor.Visible = visible;
            }

            if (this.pnDoor1.InvokeRequired)
            {
                SetVisibleCallback d = new SetVisibleCallback(this.PanelVisibleSetValue);
                pnDoor1.Invoke(d, new object[] { visible });
            }
            else
            {
                this.pnDoor1.Visible = visible;
            }

            if (this.pnDoor2.InvokeRequired)
            {
                SetVisibleCallback d = new SetVisibleCallback(this.PanelVisibleSetValue);
                pnDoor2.Invoke(d, new object[] { visible });
            }
            else
            {
                this.pnDoor2.Visible = visible;
            }
            if (this.pnBettery.InvokeRequired)
            {
                SetVisibleCallback d = new SetVisibleCallback(this.PanelVisibleSetValue);
                pnBettery.Invoke(d, new object[] { visible });
            }
            else
            {
                this.pnBettery.Visible = visible;
            }
            if (this.pnBettery1.InvokeRequired)
            {
                SetVisibleCallback d = new SetVisibleCallback(this.PanelVisibleSetValue);
                pnBettery1.Invoke(d, new object[] { visible });
            }
            else
            {
                this.pnBettery1.Visible = visible;
            }
            if (this.pnBettery2.InvokeRequired)
            {
                SetVisibleCallback d = new SetVisibleCallback(this.PanelVisibleSetValue);
                pnBettery2.Invoke(d, new object[] { visible });
            }
            else
            {
                this.pnBettery2.Visible = visible;
            }
        }

        #region Display		
        #endregion

        #endregion		//Public Methods

        #region Private Delegates and Callbacks 
        /// <summary>
        /// Shows a message box with the fixed text "control remove". Its signature matches
        /// ControlEventHandler.
        /// </summary>
        private void thermometer_ControlRemoved(object sender, ControlEventArgs e) 
        {
            MessageBox.Show("control remove");
        }

        /// <summary>
        /// Attached to the table's CellPaint event in the constructor. The empty body adds no
        /// drawing to the cells.
        /// </summary>
        private void tableLayoutPanel1_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {

        }

        /// <summary>
        /// Delegate types whose signatures match the setters, so each setter can wrap itself and
        /// pass itself to Invoke for the re-run on the owning thread.
        /// </summary>
        private delegate void SetIntCallback(int value);
        private delegate void SetTextCallback(string text);
        private delegate void SetVisibleCallback(bool bVisible);
        private delegate void SetColorCallback(Color color);
        #endregion		//Private Delegates and Callbacks 
    }



}

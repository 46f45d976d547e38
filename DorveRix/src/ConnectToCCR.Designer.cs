namespace DorveRix
{
    partial class ConnectToCCR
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectToCCR));
            this.TabConnectToCCR = new System.Windows.Forms.TabControl();
            this.TCPConnection = new System.Windows.Forms.TabPage();
            this.cmbDeviceType = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnDeleteTCP = new System.Windows.Forms.Button();
            this.btnConnectTCP = new System.Windows.Forms.Button();
            this.txtDeviceAddress = new System.Windows.Forms.TextBox();
            this.txtPortNumber = new System.Windows.Forms.TextBox();
            this.txtIPAddress = new System.Windows.Forms.TextBox();
            this.cmbDeviceList = new System.Windows.Forms.ComboBox();
            this.lblEnterDeviceAdd = new System.Windows.Forms.Label();
            this.lblEnterPortNum = new System.Windows.Forms.Label();
            this.lblEnterIpAdd = new System.Windows.Forms.Label();
            this.lblDeviceList = new System.Windows.Forms.Label();
            this.TabConnectToCCR.SuspendLayout();
            this.TCPConnection.SuspendLayout();
            this.SuspendLayout();
            // 
            // TabConnectToCCR
            // 
            this.TabConnectToCCR.Controls.Add(this.TCPConnection);
            this.TabConnectToCCR.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TabConnectToCCR.Location = new System.Drawing.Point(12, 5);
            this.TabConnectToCCR.Name = "TabConnectToCCR";
            this.TabConnectToCCR.SelectedIndex = 0;
            this.TabConnectToCCR.Size = new System.Drawing.Size(379, 214);
            this.TabConnectToCCR.TabIndex = 5;
            // 
            // TCPConnection
            // 
            this.TCPConnection.Controls.Add(this.cmbDeviceType);
            this.TCPConnection.Controls.Add(this.label1);
            this.TCPConnection.Controls.Add(this.btnDeleteTCP);
            this.TCPConnection.Controls.Add(this.btnConnectTCP);
            this.TCPConnection.Controls.Add(this.txtDeviceAddress);
            this.TCPConnection.Controls.Add(this.txtPortNumber);
            this.TCPConnection.Controls.Add(this.txtIPAddress);
            this.TCPConnection.Controls.Add(this.cmbDeviceList);
            this.TCPConnection.Controls.Add(this.lblEnterDeviceAdd);
            this.TCPConnection.Controls.Add(this.lblEnterPortNum);
            this.TCPConnection.Controls.Add(this.lblEnterIpAdd);
            this.TCPConnection.Controls.Add(this.lblDeviceList);
            this.TCPConnection.Location = new System.Drawing.Point(4, 22);
            this.TCPConnection.Name = "TCPConnection";
            this.TCPConnection.Padding = new System.Windows.Forms.Padding(3);
            this.TCPConnection.Size = new System.Drawing.Size(371, 188);
            this.TCPConnection.TabIndex = 1;
            this.TCPConnection.Text = "TCP Connection";
            this.TCPConnection.UseVisualStyleBackColor = true;
            // 
            // cmbDeviceType
            // 
            this.cmbDeviceType.FormattingEnabled = true;
            this.cmbDeviceType.Items.AddRange(new object[] {
            "USB",
            "ModbusTcpIP"});
            this.cmbDeviceType.Location = new System.Drawing.Point(169, 12);
            this.cmbDeviceType.Name = "cmbDeviceType";
            this.cmbDeviceType.Size = new System.Drawing.Size(173, 21);
            this.cmbDeviceType.TabIndex = 11;
            this.cmbDeviceType.SelectedIndexChanged += new System.EventHandler(this.cmbDeviceType_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(24, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Device Type :";
            // 
            // btnDeleteTCP
            // 
            this.btnDeleteTCP.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDeleteTCP.Location = new System.Drawing.Point(267, 156);
            this.btnDeleteTCP.Name = "btnDeleteTCP";
            this.btnDeleteTCP.Size = new System.Drawing.Size(75, 23);
            this.btnDeleteTCP.TabIndex = 9;
            this.btnDeleteTCP.Text = "Delete";
            this.btnDeleteTCP.UseVisualStyleBackColor = true;
            this.btnDeleteTCP.Click += new System.EventHandler(this.btnDeleteTCP_Click);
            // 
            // btnConnectTCP
            // 
            this.btnConnectTCP.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnConnectTCP.Location = new System.Drawing.Point(169, 156);
            this.btnConnectTCP.Name = "btnConnectTCP";
            this.btnConnectTCP.Size = new System.Drawing.Size(75, 23);
            this.btnConnectTCP.TabIndex = 8;
            this.btnConnectTCP.Text = "Connect";
            this.btnConnectTCP.UseVisualStyleBackColor = true;
            this.btnConnectTCP.Click += new System.EventHandler(this.btnConnectTCP_Click);
            // 
            // txtDeviceAddress
            // 
            this.txtDeviceAddress.Location = new System.Drawing.Point(169, 122);
            this.txtDeviceAddress.Name = "txtDeviceAddress";
            this.txtDeviceAddress.Size = new System.Drawing.Size(173, 20);
            this.txtDeviceAddress.TabIndex = 7;
            this.txtDeviceAddress.Visible = false;
            // 
            // txtPortNumber
            // 
            this.txtPortNumber.Location = new System.Drawing.Point(169, 95);
            this.txtPortNumber.Name = "txtPortNumber";
            this.txtPortNumber.Size = new System.Drawing.Size(173, 20);
            this.txtPortNumber.TabIndex = 6;
            this.txtPortNumber.Visible = false;
            // 
            // txtIPAddress
            // 
            this.txtIPAddress.Location = new System.Drawing.Point(169, 68);
            this.txtIPAddress.Name = "txtIPAddress";
            this.txtIPAddress.Size = new System.Drawing.Size(173, 20);
            this.txtIPAddress.TabIndex = 5;
            this.txtIPAddress.Visible = false;
            this.txtIPAddress.Leave += new System.EventHandler(this.txtIPAddress_Leave);
            // 
            // cmbDeviceList
            // 
            this.cmbDeviceList.FormattingEnabled = true;
            this.cmbDeviceList.Location = new System.Drawing.Point(169, 40);
            this.cmbDeviceList.Name = "cmbDeviceList";
            this.cmbDeviceList.Size = new System.Drawing.Size(173, 21);
            this.cmbDeviceList.TabIndex = 4;
            this.cmbDeviceList.Visible = false;
            this.cmbDeviceList.SelectedIndexChanged += new System.EventHandler(this.cmbDeviceList_SelectedIndexChanged);
            // 
            // lblEnterDeviceAdd
            // 
            this.lblEnterDeviceAdd.AutoSize = true;
            this.lblEnterDeviceAdd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEnterDeviceAdd.Location = new System.Drawing.Point(24, 125);
            this.lblEnterDeviceAdd.Name = "lblEnterDeviceAdd";
            this.lblEnterDeviceAdd.Size = new System.Drawing.Size(138, 13);
            this.lblEnterDeviceAdd.TabIndex = 3;
            this.lblEnterDeviceAdd.Text = "Enter Device Address :";
            this.lblEnterDeviceAdd.Visible = false;
            // 
            // lblEnterPortNum
            // 
            this.lblEnterPortNum.AutoSize = true;
            this.lblEnterPortNum.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEnterPortNum.Location = new System.Drawing.Point(24, 98);
            this.lblEnterPortNum.Name = "lblEnterPortNum";
            this.lblEnterPortNum.Size = new System.Drawing.Size(119, 13);
            this.lblEnterPortNum.TabIndex = 2;
            this.lblEnterPortNum.Text = "Enter Port Number :";
            this.lblEnterPortNum.Visible = false;
            // 
            // lblEnterIpAdd
            // 
            this.lblEnterIpAdd.AutoSize = true;
            this.lblEnterIpAdd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEnterIpAdd.Location = new System.Drawing.Point(24, 70);
            this.lblEnterIpAdd.Name = "lblEnterIpAdd";
            this.lblEnterIpAdd.Size = new System.Drawing.Size(110, 13);
            this.lblEnterIpAdd.TabIndex = 1;
            this.lblEnterIpAdd.Text = "Enter IP Address :";
            this.lblEnterIpAdd.Visible = false;
            // 
            // lblDeviceList
            // 
            this.lblDeviceList.AutoSize = true;
            this.lblDeviceList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDeviceList.Location = new System.Drawing.Point(24, 42);
            this.lblDeviceList.Name = "lblDeviceList";
            this.lblDeviceList.Size = new System.Drawing.Size(79, 13);
            this.lblDeviceList.TabIndex = 0;
            this.lblDeviceList.Text = "Device List :";
            this.lblDeviceList.Visible = false;
            // 
            // ConnectToCCR
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(400, 225);
            this.Controls.Add(this.TabConnectToCCR);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectToCCR";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Connect To CCR";
            this.Load += new System.EventHandler(this.ConnectToLM_Load);
            this.TabConnectToCCR.ResumeLayout(false);
            this.TCPConnection.ResumeLayout(false);
            this.TCPConnection.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl TabConnectToCCR;
        private System.Windows.Forms.TabPage TCPConnection;
        private System.Windows.Forms.TextBox txtDeviceAddress;
        private System.Windows.Forms.TextBox txtPortNumber;
        private System.Windows.Forms.TextBox txtIPAddress;
        private System.Windows.Forms.ComboBox cmbDeviceList;
        private System.Windows.Forms.Label lblEnterDeviceAdd;
        private System.Windows.Forms.Label lblEnterPortNum;
        private System.Windows.Forms.Label lblEnterIpAdd;
        private System.Windows.Forms.Label lblDeviceList;
        private System.Windows.Forms.Button btnDeleteTCP;
        private System.Windows.Forms.Button btnConnectTCP;
        private System.Windows.Forms.ComboBox cmbDeviceType;
        private System.Windows.Forms.Label label1;
    }
}

/*
 * A dialog collects a report title, company name, summary text and a graph option, then writes a
 * chart recorder report as HTML to a file the user chooses. The user first picks the target with
 * btnSave_Click, which stores the path in htmlReportName and enables the report button.
 * btnReport_Click then checks the fields and calls exportToHTML. That method reads data and tables
 * from the DorveRix object given to the constructor, passes them and a StreamWriter to
 * ChartRecorderReport, prints, closes the form and opens the file. While the summary is typed, a
 * key handler changes its MaxLength so each line break uses up 60 characters.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using ZedGraph;


namespace DorveRix
{
    public class HTMLReport : System.Windows.Forms.Form
    {
        private string htmlReportName = "";
        /// <summary>
        /// Set once in the constructor; exportToHTML reads the chart recorder file data, table
        /// model and all five tables from it.
        /// </summary>
        private DorveRix lmDisp;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtBoxReportTitle;
        private System.Windows.Forms.GroupBox grBoxSummary;
        private System.Windows.Forms.TextBox textBoxSummary;
        private System.Windows.Forms.TextBox txtBoxCompanyName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnReport;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TextBox txtBoxReportName;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.CheckBox ckbImportGraph;
        /// <summary>
        /// Current summary limit: it starts at 1100, drops by 60 per Enter and rises by 60 per
        /// deleted line break, and textBoxSummary_KeyUp copies it to MaxLength after every key.
        /// </summary>
        private int charLength= 1100;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public HTMLReport(DorveRix lmdisp)
        {
            InitializeComponent();
            lmDisp = lmdisp;
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void HTMLReport_Load(object sender, System.EventArgs e)
        {
            // The path box is display only, and Report stays off until btnSave_Click records a
            // non-empty path.
            this.txtBoxReportName.Enabled = false;
            this.btnReport.Enabled = false;
            this.txtBoxReportTitle.MaxLength = 50;
            this.txtBoxCompanyName.MaxLength = 25;          
            this.textBoxSummary.MaxLength = charLength;

        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            SaveFileDialog saveFileDlg = new SaveFileDialog();
            saveFileDlg.RestoreDirectory = true;
            saveFileDlg.Title = "Save HTML File";
            saveFileDlg.FileName = "";
            saveFileDlg.Filter = "HTML File|*.html";

            // The using disposes the dialog on both branches; cancelling keeps any earlier path
            // and the button state.
            using (saveFileDlg)
            if (saveFileDlg.ShowDialog() == DialogResult.OK)
            {
                if (saveFileDlg.FileName != "")
                {
                    htmlReportName = saveFileDlg.FileName;
                    this.txtBoxReportName.Text = htmlReportName;
                    this.btnReport.Enabled = true;
                }
            }
        }

        private void btnReport_Click(object sender, System.EventArgs e)
        {
            // The old file is removed first, once the report will be written, so the OpenOrCreate
            // stream in exportToHTML starts on an empty file instead of writing into old content.
            if (File.Exists(htmlReportName) && this.txtBoxReportTitle.Text != "" && this.txtBoxCompanyName.Text != "")
                File.Delete(htmlReportName);

            // The checks run in order (title, company, file name), so only the first missing item
            // is reported.
            if (this.txtBoxReportTitle.Text == "")
            {
                MyMessageBox.ShowBox("Report Title can not be blank.",
                "HTML Report", MyMessageBox.MyMessageButtons.OK,
                   MyMessageBox.MyMessageIcon.Information);
            }
            else if (this.txtBoxCompanyName.Text == "")
            {
                MyMessageBox.ShowBox("Company Name can not be blank.",
                   "HTML Report", MyMessageBox.MyMessageButtons.OK,
                   MyMessageBox.MyMessageIcon.Information);
            }
            else if (htmlReportName != "")
            {
                exportToHTML();
            }

            else
            {
                MyMessageBox.ShowBox("Improper file name.", "HTML Report",
                   MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Information);
            }
        }

        public void exportToHTML()
        {
            try
            {
                // OpenOrCreate does not truncate, and the seek below moves to the end, so any
                // bytes still in the file stay before the new report.
                FileStream fs = new FileStream(htmlReportName,
                  FileMode.OpenOrCreate, FileAccess.Write);
               StreamWriter m_streamWriter = new StreamWriter(fs);
                m_streamWriter.BaseStream.Seek(0, SeekOrigin.End);

                string repTitle = this.txtBoxReportTitle.Text;
                string summary = this.textBoxSummary.Text;
                string cName = this.txtBoxCompanyName.Text;

                // Every setter must run before print, which writes through the writer passed in
                // setPrintWriter.
                ChartRecorderReport HtmlReport =
                   new ChartRecorderReport(lmDisp.getChartRecorderFileData(),
                   lmDisp.getChartRecorderTableModel());

                HtmlReport.setReportTitle(repTitle);
                HtmlReport.setSummary(summary);
                HtmlReport.setCompanyName(cName);
                HtmlReport.setImportGraph(ckbImportGraph.Checked);
                HtmlReport.setChartRecorderTable(lmDisp.ChartRecorderTable());
                HtmlReport.setDoorChartRecorderTable(lmDisp.doorChartRecorderTable());
                HtmlReport.setAlarmChartRecorderTable(lmDisp.alarmChartRecorderTable());
                HtmlReport.setSupplyChartRecorderTable(lmDisp.supplyChartRecorderTable());
                HtmlReport.setMinMaxTable(lmDisp.minMaxTable());
                // The chart image path comes from the report path, so it sits next to the HTML
                // file.
                HtmlReport.setChartPath(getChartName());
                HtmlReport.setPrintWriter(m_streamWriter);
                HtmlReport.print();

                MyMessageBox.ShowBox(htmlReportName + " html File Created.",
                       "HTML Report", MyMessageBox.MyMessageButtons.OK,
                   MyMessageBox.MyMessageIcon.Information);               
                this.Close();

                // The file opens in whatever program the system associates with .html.
                System.Diagnostics.Process.Start(htmlReportName);
            }
            catch (FileNotFoundException ex)
            {
                MyMessageBox.ShowBox("Html Report not generated.", "Error",
                      MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Error);
                AuditTrail.IxveLixLog.WriteMsg(ex.Message);
            }
            catch (Exception ex)
            {
                MyMessageBox.ShowBox("Html Report not generated.", "Error",
                      MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Error);
                AuditTrail.IxveLixLog.WriteMsg(ex.Message);
            }
        }

        private string getChartName()
        {
            // The cut length comes from htmlReportName and assumes a four-character extension:
            // "C:\r\a.html" (11 chars) keeps 7 chars, "C:\r\a.", then becomes "C:\r\a.png".
            string chartFile = Path.GetFullPath(htmlReportName).Substring(0,
               htmlReportName.Length - 4);
            chartFile += "png";
            return chartFile;
        }

        private void textBoxSummary_TextChanged(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Runs after each key in the summary. Example: two Enters take the limit from 1100 to 980.
        /// </summary>
        private void textBoxSummary_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            char[] txtCharArray = textBoxSummary.Text.ToCharArray();

            // On empty text no adjustment is made, but the current limit is still applied at the
            // end.
            if (txtCharArray.Length != 0)
            {
                char lastChar = txtCharArray[txtCharArray.Length - 1];
                // Key 13 is Enter. Reduction stops once the limit is 60 or less, so it never goes
                // below zero.
                if (e.KeyValue == 13 && charLength>60)
                    charLength -= 60;

                // Key 8 is Backspace. It adds 60 back only when the text, after the key is
                // released, ends with a line feed (10).
                if (e.KeyValue == 8)
                {
                    if (System.Convert.ToInt16(lastChar) == 10)
                    {
                        charLength += 60;
                    }
                }

                // Key 46 is Delete. It looks at the character just before the caret, not at the
                // end of the text.
                if (e.KeyValue== 46)
                {
                    char[] txtArray = textBoxSummary.Text.ToCharArray();
                    try
                    {
                        // With the caret at position 0 the index is -1, which throws, and the
                        // empty catch leaves the limit unchanged.
                        char onlyChar = txtArray[textBoxSummary.SelectionStart - 1];

                    if (System.Convert.ToInt16(onlyChar) == 10)
                    {
                        charLength += 60;
                    }
                    }catch
                    { };
                }
            }

            textBoxSummary.MaxLength = charLength;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer fills components; the child controls are disposed by the base Form.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HTMLReport));
            this.label1 = new System.Windows.Forms.Label();
            this.txtBoxReportTitle = new System.Windows.Forms.TextBox();
            this.grBoxSummary = new System.Windows.Forms.GroupBox();
            this.textBoxSummary = new System.Windows.Forms.TextBox();
            this.txtBoxCompanyName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnReport = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtBoxReportName = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.btnSave = new System.Windows.Forms.Button();
            this.ckbImportGraph = new System.Windows.Forms.CheckBox();
            this.grBoxSummary.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(35, 60);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Report Title";
            // 
            // txtBoxReportTitle
            // 
            this.txtBoxReportTitle.Location = new System.Drawing.Point(139, 53);
            this.txtBoxReportTitle.Name = "txtBoxReportTitle";
            this.txtBoxReportTitle.Size = new System.Drawing.Size(286, 20);
            this.txtBoxReportTitle.TabIndex = 1;
            // 
            // grBoxSummary
            // 
            this.grBoxSummary.Controls.Add(this.textBoxSummary);
            this.grBoxSummary.Location = new System.Drawing.Point(38, 119);
            this.grBoxSummary.Name = "grBoxSummary";
            this.grBoxSummary.Size = new System.Drawing.Size(614, 228);
            this.grBoxSummary.TabIndex = 2;
            this.grBoxSummary.TabStop = false;
            this.grBoxSummary.Text = "Summary";
            // 
            // textBoxSummary
            // 
            this.textBoxSummary.Location = new System.Drawing.Point(7, 19);
            this.textBoxSummary.Multiline = true;
            this.textBoxSummary.Name = "textBoxSummary";
            this.textBoxSummary.Size = new System.Drawing.Size(599, 203);
            this.textBoxSummary.TabIndex = 0;
            this.textBoxSummary.TextChanged += new System.EventHandler(this.textBoxSummary_TextChanged);
            this.textBoxSummary.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxSummary_KeyUp);
            // 
            // txtBoxCompanyName
            // 
            this.txtBoxCompanyName.Location = new System.Drawing.Point(139, 84);
            this.txtBoxCompanyName.Name = "txtBoxCompanyName";
            this.txtBoxCompanyName.Size = new System.Drawing.Size(286, 20);
            this.txtBoxCompanyName.TabIndex = 7;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(35, 87);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(94, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Company Name";
            // 
            // btnReport
            // 
            this.btnReport.Location = new System.Drawing.Point(38, 369);
            this.btnReport.Name = "btnReport";
            this.btnReport.Size = new System.Drawing.Size(292, 23);
            this.btnReport.TabIndex = 11;
            this.btnReport.Text = "&Report";
            this.btnReport.UseVisualStyleBackColor = true;
            this.btnReport.Click += new System.EventHandler(this.btnReport_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(360, 369);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(292, 23);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // txtBoxReportName
            // 
            this.txtBoxReportName.Location = new System.Drawing.Point(139, 23);
            this.txtBoxReportName.Name = "txtBoxReportName";
            this.txtBoxReportName.Size = new System.Drawing.Size(286, 20);
            this.txtBoxReportName.TabIndex = 15;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(35, 30);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(81, 13);
            this.label5.TabIndex = 14;
            this.label5.Text = "Report Name";
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(446, 21);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(50, 23);
            this.btnSave.TabIndex = 16;
            this.btnSave.Text = ". . . . .";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // ckbImportGraph
            // 
            this.ckbImportGraph.AutoSize = true;
            this.ckbImportGraph.Location = new System.Drawing.Point(446, 56);
            this.ckbImportGraph.Name = "ckbImportGraph";
            this.ckbImportGraph.Size = new System.Drawing.Size(155, 17);
            this.ckbImportGraph.TabIndex = 19;
            this.ckbImportGraph.Text = "Import Graph in Report";
            this.ckbImportGraph.UseVisualStyleBackColor = true;
            // 
            // HTMLReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(691, 416);
            this.Controls.Add(this.ckbImportGraph);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.txtBoxReportName);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnReport);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtBoxCompanyName);
            this.Controls.Add(this.grBoxSummary);
            this.Controls.Add(this.txtBoxReportTitle);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HTMLReport";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Generate HTML Report";
            this.Load += new System.EventHandler(this.HTMLReport_Load);
            this.grBoxSummary.ResumeLayout(false);
            this.grBoxSummary.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}

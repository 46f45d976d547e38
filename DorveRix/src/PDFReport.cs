/*
 * Gathers a title, company name, summary, graph choice and target file, then builds the report in
 * two stages. ChartRecorderReport writes HTML into a memory buffer from the main window's data and
 * tables. A customised iTextSharp HtmlWorker then lays that HTML out on A4 pages. The Report
 * button stays disabled until Save As has picked a file, and the graph image is read from a PNG
 * named after the PDF. The form is also the image provider the parser consults for images.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.util;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.html.simpleparser;
using iTextSharp.text.pdf;

namespace DorveRix
{
    /// <summary>
    /// Collects the report settings like HTMLReport and writes the same chart recorder report as
    /// a PDF file: ChartRecorderReport writes it as HTML, which iTextSharp lays out.
    /// </summary>
    public class PDFReport : Form, IImageProvider
    {
        /// <summary>
        /// Stays empty until Save As succeeds, and btnReport_Click treats empty as no file chosen.
        /// </summary>
        private string pdfReportName = "";
        private DorveRix lmDisp;
        private System.Windows.Forms.TextBox txtBoxReportTitle;
        private System.Windows.Forms.TextBox txtBoxCompanyName;
        private System.Windows.Forms.TextBox textBoxSummary;
        private System.Windows.Forms.TextBox txtBoxReportName;
        private System.Windows.Forms.CheckBox ckbImportGraph;
        private System.Windows.Forms.Button btnReport;

        public PDFReport(DorveRix lmdisp)
        {
            InitializeComponent();
            lmDisp = lmdisp;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDlg = new SaveFileDialog();
            saveFileDlg.RestoreDirectory = true;
            saveFileDlg.Title = "Save PDF File";
            saveFileDlg.FileName = "";
            saveFileDlg.Filter = "PDF File|*.pdf";
            // A cancelled dialog or an empty name leaves the earlier choice and the Report button
            // as they were.
            using (saveFileDlg)
            if (saveFileDlg.ShowDialog() == DialogResult.OK && saveFileDlg.FileName != "")
            {
                pdfReportName = saveFileDlg.FileName;
                this.txtBoxReportName.Text = pdfReportName;
                this.btnReport.Enabled = true;
            }
        }

        private void btnReport_Click(object sender, EventArgs e)
        {
            // The checks run in order and show only the first problem. The file is written only
            // when title and company are filled and a file has been chosen.
            if (this.txtBoxReportTitle.Text == "")
                MyMessageBox.ShowBox("Report Title can not be blank.", "PDF Report", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Information);
            else if (this.txtBoxCompanyName.Text == "")
                MyMessageBox.ShowBox("Company Name can not be blank.", "PDF Report", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Information);
            else if (pdfReportName != "")
                exportToPDF();
            else
                MyMessageBox.ShowBox("Improper file name.", "PDF Report", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Information);
        }

        public void exportToPDF()
        {
            try
            {
                MemoryStream html = new MemoryStream();
                // UTF8Encoding(false) writes no byte-order mark, so decoding the buffer later
                // yields no stray leading character.
                StreamWriter htmlWriter = new StreamWriter(html, new UTF8Encoding(false));
                ChartRecorderReport report = new ChartRecorderReport(lmDisp.getChartRecorderFileData(), lmDisp.getChartRecorderTableModel());
                report.setReportTitle(this.txtBoxReportTitle.Text);
                report.setSummary(this.textBoxSummary.Text);
                report.setCompanyName(this.txtBoxCompanyName.Text);
                report.setImportGraph(ckbImportGraph.Checked);
                report.setChartRecorderTable(lmDisp.ChartRecorderTable());
                report.setDoorChartRecorderTable(lmDisp.doorChartRecorderTable());
                report.setAlarmChartRecorderTable(lmDisp.alarmChartRecorderTable());
                report.setSupplyChartRecorderTable(lmDisp.supplyChartRecorderTable());
                report.setMinMaxTable(lmDisp.minMaxTable());
                report.setChartPath(getChartName());
                report.setPrintWriter(htmlWriter);
                report.print();

                Document pdfDoc = new Document(PageSize.A4);
                using (FileStream pdf = new FileStream(pdfReportName, FileMode.Create))
                {
                    PdfWriter.GetInstance(pdfDoc, pdf);
                    pdfDoc.Open();
                    NullValueDictionary<string, object> props = new NullValueDictionary<string, object>();
                    // Passing the form under img_provider makes the worker ask GetImage for each
                    // img instead of loading the src itself.
                    props["img_provider"] = this;
                    // The head holds only the title and page-break style, which would come out as text.
                    string body = Regex.Replace(Encoding.UTF8.GetString(html.ToArray()), "<head>.*</head>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                    ReportWorker worker = new ReportWorker(pdfDoc);
                    worker.InterfaceProps = props;
                    worker.Parse(new StringReader(body));
                    pdfDoc.Close();
                }

                MyMessageBox.ShowBox(pdfReportName + " pdf File Created.", "PDF Report", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Information);
                this.Close();
            }
            catch (Exception ex)
            {
                // Any failure, from the report, the image file or the parser, shows one generic
                // error and logs only the exception message. The form stays open.
                MyMessageBox.ShowBox("Pdf Report not generated.", "Error", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Error);
                AuditTrail.IxveLixLog.WriteMsg(ex.Message);
            }
        }

        //The graph image that ChartRecorderReport saved beside the report, as wide as the page's text
        public iTextSharp.text.Image GetImage(string src, INullValueDictionary<string, string> h, ChainedProperties cprops, IDocListener doc)
        {
            // The src and attributes are ignored, so every img in the report gets this same chart,
            // read from disk when the parser meets the tag.
            iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(File.ReadAllBytes(getChartName()));
            image.ScaleToFit(PageSize.A4.Width - 72, PageSize.A4.Height - 72);
            return image;
        }

        /// <summary>
        /// Lays out the report as its HTML asks: each DIV of class page starts a new page, font and
        /// heading sizes 1-7 are HTML sizes rather than points, headings get room for their size, a
        /// rule spans the page and the graph is a block of its own.
        /// </summary>
        private class ReportWorker : HtmlWorker
        {
            public ReportWorker(IDocListener document) : base(document) { }

            public override void StartElement(string tag, INullValueDictionary<string, string> h)
            {
                // A heading with no size of its own gets one from its level, h1 as 6 down to h6 as
                // 1, plus the leading 0,1.5 that scales line height with the font.
                if (Regex.IsMatch(tag, "^h[1-6]$") && h["size"] == null)
                {
                    h["size"] = (7 - int.Parse(tag.Substring(1))).ToString();
                    h["leading"] = "0,1.5";
                }
                int size;
                // Any integer size, except on hr, is clamped to 1..7 and turned into points from
                // ChainedProperties.FontSizes. For example, a size of 9 becomes 7 and reads
                // FontSizes[6]. A non-numeric size is left for the base parser.
                if (tag != "hr" && h["size"] != null && int.TryParse(h["size"], out size))
                    h["size"] = ChainedProperties.FontSizes[Math.Min(Math.Max(size, 1), 7) - 1] + "pt";
                // A rule with no width spans the full text width. hr is kept out of the size
                // mapping above, since its HTML size is a thickness.
                if (tag == "hr" && h["width"] == null)
                    h["width"] = "100%";
                if (tag == "img")
                    h["align"] = "middle";
                base.StartElement(tag, h);
                // The page break is asked for after the base parser has started the div, and for
                // every div, whatever its class.
                if (tag == "div")
                    Document.NewPage();
            }
        }

        private string getChartName()
        {
            // The chart PNG is looked for beside the PDF under the same name: report.pdf gives
            // report.png in the same folder.
            return Path.ChangeExtension(Path.GetFullPath(pdfReportName), "png");
        }

        private System.Windows.Forms.TextBox addField(string caption, int y)
        {
            this.Controls.Add(new System.Windows.Forms.Label { Text = caption, Location = new Point(12, y + 3), Size = new Size(110, 20) });
            System.Windows.Forms.TextBox textBox = new System.Windows.Forms.TextBox { Location = new Point(125, y), Size = new Size(300, 22) };
            this.Controls.Add(textBox);
            return textBox;
        }

        private void InitializeComponent()
        {
            this.txtBoxReportTitle = addField("Report Title :", 12);
            this.txtBoxReportTitle.MaxLength = 50;
            this.txtBoxCompanyName = addField("Company Name :", 42);
            this.txtBoxCompanyName.MaxLength = 25;
            this.textBoxSummary = addField("Summary :", 72);
            this.textBoxSummary.Multiline = true;
            this.textBoxSummary.Height = 80;
            this.textBoxSummary.MaxLength = 1100;
            this.ckbImportGraph = new System.Windows.Forms.CheckBox { Text = "Import Graph", Location = new Point(125, 160), Size = new Size(150, 20) };
            this.txtBoxReportName = addField("Report File :", 190);
            this.txtBoxReportName.Enabled = false;
            System.Windows.Forms.Button btnSave = new System.Windows.Forms.Button { Text = "Save As", Location = new Point(125, 225), Size = new Size(75, 23) };
            btnSave.Click += new EventHandler(btnSave_Click);
            this.btnReport = new System.Windows.Forms.Button { Text = "Report", Enabled = false, Location = new Point(269, 225), Size = new Size(75, 23) };
            this.btnReport.Click += new EventHandler(btnReport_Click);
            System.Windows.Forms.Button btnCancel = new System.Windows.Forms.Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(350, 225), Size = new Size(75, 23) };
            this.Controls.AddRange(new Control[] { ckbImportGraph, btnSave, btnReport, btnCancel });
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(440, 260);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Text = "PDF Report";
        }
    }
}

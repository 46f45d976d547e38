/*
 * Drives the DorveRix main window and its tool windows with .cr batch files written by CrFile.
 * Each test opens a file the way the program does at start-up, then checks the data tables, the
 * minimum/maximum/average/MKT summary, excursion analysis, the time filter, the graph, unit
 * conversion and the CSV, HTML and PDF exports. Private fields and handlers are reached through
 * DialogDriver.Field or reflection, and message boxes and file dialogs are absorbed by a
 * DialogDriver. The date-format test changes a process-wide constant, so it puts the default back.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DorveRix;
using Xunit;
using Disp = DorveRix.DorveRix;

namespace DorveRix.Tests
{
    public class BatchFileTests
    {
        // The main window as the program starts it with a .cr file to open.
        private static Disp Open(string crFile)
        {
            // The window is given the file path, as at start-up. DoEvents lets the loading run
            // before the tests read the tables.
            Disp form = new Disp(crFile);
            form.Show();
            Application.DoEvents();
            return form;
        }

        private static object Field(object owner, string name)
        {
            return DialogDriver.Field(owner, name);
        }

        private static string[] Column(DataTable table, string column)
        {
            // Each cell is turned into a string, so the tables are compared as text.
            return table.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[column])).ToArray();
        }

        [Fact]
        public void CheckMD5AcceptsTheWrittenFileAndRefusesAnAlteredOne()
        {
            // A freshly written sample must pass its own digest check.
            string file = CrFile.Sample();
            Assert.True(new ChartRecorderFile(file, "r").checkMD5());

            byte[] bytes = File.ReadAllBytes(file);
            // Flips one bit in one byte of the file, so its contents no longer match the stored
            // digest.
            bytes[61 + 10] ^= 0x40;
            File.WriteAllBytes(file, bytes);
            Assert.False(new ChartRecorderFile(file, "r").checkMD5());
            using (DialogDriver driver = new DialogDriver())
            using (Disp form = Open(file))
            {
                // A file that fails the check loads no chart table and shows a single window
                // titled "Error".
                Assert.Null(form.ChartRecorderTable());
                Assert.Equal(new[] { "Error" }, driver.Closed);
            }
        }

        [Fact]
        public void OpeningABatchFillsTheGridsAndTheMinMaxAverageAndMKT()
        {
            using (Disp form = Open(CrFile.Sample()))
            {
                // The sample's six temperatures, in time order.
                Assert.Equal(new[] { "4", "5.5", "3", "6", "9", "5" }, Column(form.ChartRecorderTable(), "Temperature (C)"));
                Assert.Equal("05-01-2026 10:00", form.ChartRecorderTable().Rows[0]["Date And Time"]);
                Assert.Equal(new[] { "Close", "Open", "Close" }, Column(form.doorChartRecorderTable(), "Activity"));
                Assert.Equal(new[] { "Activated (High)", "Reset (High)" }, Column(form.alarmChartRecorderTable(), "Activity"));
                Assert.Equal(new[] { "Battery", "Mains" }, Column(form.supplyChartRecorderTable(), "Supply"));

                DataTable minMax = form.minMaxTable();
                Assert.Equal(new[] { "Minimum", "Maximum", "Average", "MKT" }, Column(minMax, "Parameter"));
                Assert.Equal("3", minMax.Rows[0]["Temperature (C)"]);
                Assert.Equal("9", minMax.Rows[1]["Temperature (C)"]);
                // The average is (4+5.5+3+6+9+5)/6 = 32.5/6 ≈ 5.4167, which is 5.42 to two places.
                Assert.Equal(5.42, double.Parse((string)minMax.Rows[2]["Temperature (C)"]), 2);
                double mkt = double.Parse((string)minMax.Rows[3]["Temperature (C)"]);
                // Mean kinetic temperature weights higher readings more, so it lies between the
                // mean and the maximum.
                Assert.InRange(mkt, 5.42, 9);

                // Recalculating with the argument "200" must give a higher MKT than the first
                // calculation did.
                new MKTCalculation(form).calculate("200");
                Assert.True(double.Parse((string)form.minMaxTable().Rows[3]["Temperature (C)"]) > mkt);
            }
        }

        [Fact]
        public void AnExcursionThatJumpsPastTheOtherLimitEndsWhereTheNextBegins()
        {
            // Alarm band 2..8: low at 10:10, in at 10:20, low at 10:30, high at 10:40, in at 10:50.
            using (Disp form = Open(CrFile.Write(new ushort[6], new[] { 4.0f, 1, 4, 1, 9, 4 })))
            {
                form.getChartRecorderTableModel().setColumnList(2);
                // The analysis works from the table model and the file data of the opened batch.
                Analysis.Analysis_Data[] excursions = new Analysis(form.getChartRecorderTableModel(), form.getChartRecorderFileData()).AnalysisData_();
                // Reading 1 at 10 min starts a low excursion that ends at 20 min. The low at 30
                // min ends at 40 min, where the jump to 9 starts the high excursion, and that one
                // ends at 50 min.
                Assert.Equal(new[] { "Min", "Min", "Max" }, excursions.Select(x => x.OutOfLimit));
                Assert.Equal(new[] { 20, 40, 50 }, excursions.Select(x => (int)(x.endTime - CrFile.Start).TotalMinutes));
                // Each excursion carries its out-of-limit reading: 1, 1 and 9.
                Assert.Equal(new[] { 1.0, 1, 9 }, excursions.Select(x => x.dHum));
            }
        }

        [Fact]
        public void TheFilterWindowLimitsEveryTable()
        {
            using (Disp form = Open(CrFile.Sample()))
            {
                FilterTableData filter = new FilterTableData(form, form.getChartRecorderFileData(), form.getChartRecorderTableModel());
                // The window runs from 20 to 40 minutes after Start and includes both ends, so it
                // keeps the readings at 20, 30 and 40 minutes: 3, 6 and 9.
                filter.setFilter(CrFile.Start.AddMinutes(20), CrFile.Start.AddMinutes(40));
                Assert.Equal(new[] { "3", "6", "9" }, Column(form.ChartRecorderTable(), "Temperature (C)"));
                Assert.Equal(new[] { "Open" }, Column(form.doorChartRecorderTable(), "Activity"));
            }
        }

        [Fact]
        public void TheGraphHasOnePointPerReadingAndTakesANewTemperatureRange()
        {
            using (Disp form = Open(CrFile.Sample()))
            {
                // The graph is built from the same table model as the grids.
                CCRGraph graph = new CCRGraph(form.getChartRecorderTableModel());
                graph.chartLoad();
                ZedGraph.ZedGraphControl chart = graph.getChart();
                ZedGraph.IPointList readings = chart.GraphPane.CurveList["Temperature (C)"].Points;
                // There is one point per reading, with Y being the temperature.
                Assert.Equal(new[] { 4, 5.5, 3, 6, 9, 5 }, Enumerable.Range(0, readings.Count).Select(i => readings[i].Y));
                // X is the ZedGraph date of the reading's time; the sixth reading is 50 minutes
                // after Start.
                Assert.Equal(new ZedGraph.XDate(CrFile.Start.AddMinutes(50)).XLDate, readings[5].X);

                // Zoom in, out and in again shows the middle half of the whole range each time.
                ZedGraph.Scale x = chart.GraphPane.XAxis.Scale;
                double min = x.Min, max = x.Max;
                // The zoom handlers are private, so they are found and called by reflection with a
                // null sender.
                foreach (string zoom in new[] { "xAxisZoomInToolStripMenuItem_Click", "xAxisZoomOutToolStripMenuItem1_Click", "xAxisZoomInToolStripMenuItem_Click" })
                    graph.GetType().GetMethod(zoom, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(graph, new object[] { null, EventArgs.Empty });
                // With range R = max − min, the final view runs from min + R/4 to max − R/4, which
                // is the middle half.
                Assert.Equal(new[] { min + (max - min) / 4, max - (max - min) / 4 }, new[] { x.Min, x.Max });

                GraphProperties properties = new GraphProperties(chart, chart.GraphPane, form.getChartRecorderTableModel());
                // The dialog is shown before its fields are set.
                properties.Show();
                ((TextBox)Field(properties, "txtYMin")).Text = "-10";
                ((TextBox)Field(properties, "txtYMax")).Text = "30";
                ((Button)properties.AcceptButton).PerformClick();
                // Accepting the dialog applies the Y limits typed into it to the chart's Y axis.
                Assert.Equal(new[] { -10.0, 30 }, new[] { chart.GraphPane.YAxis.Scale.Min, chart.GraphPane.YAxis.Scale.Max });
                properties.Close();
            }
        }

        [Fact]
        public void UnitConversionTurnsCelsiusIntoFahrenheitAndRefusesText()
        {
            using (UnitConverter converter = new UnitConverter())
            using (DialogDriver driver = new DialogDriver())
            {
                converter.Show();
                TextBox value = (TextBox)Field(converter, "txtValue");
                Label result = (Label)Field(converter, "lblResult");
                value.Text = "100";
                ((Button)converter.AcceptButton).PerformClick();
                // 100 × 9/5 + 32 = 212, shown with two decimals.
                Assert.Equal("100.00 C = 212.00 F", result.Text);

                value.Text = "hot";
                ((Button)converter.AcceptButton).PerformClick();
                // Text that is not a number raises one message titled "Unit Conversion" and leaves
                // the previous result in place.
                Assert.Equal(new[] { "Unit Conversion" }, driver.Closed);
                Assert.Equal("100.00 C = 212.00 F", result.Text);
            }
        }

        [Fact]
        public void ExportToCsvWritesTheTables()
        {
            string csv = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
            using (Disp form = Open(CrFile.Sample()))
            using (DialogDriver driver = new DialogDriver(csv))
            {
                ((ToolStripItem)Field(form, "exportToCSVButton")).PerformClick();
                Assert.Contains("CSV Report", driver.Closed);
            }
            string text = File.ReadAllText(csv);
            // The fifth reading's time, in the default date format, and an alarm activity show
            // that both the reading table and the alarm table were written.
            Assert.Contains("05-01-2026 10:40", text);
            Assert.Contains("Activated (High)", text);
        }

        [Fact]
        public void HtmlAndPdfReportsAreWritten()
        {
            string html = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".html");
            string pdf = Path.ChangeExtension(html, ".pdf");
            using (Disp form = Open(CrFile.Sample()))
            using (DialogDriver driver = new DialogDriver())
            {
                Form[] reports = { new HTMLReport(form), new PDFReport(form) };
                string[] names = { "htmlReportName", "pdfReportName" };
                for (int i = 0; i < 2; i++)
                {
                    // The output path is put straight into each report's private field, so no save
                    // dialog is needed.
                    reports[i].GetType().GetField(names[i], BindingFlags.NonPublic | BindingFlags.Instance).SetValue(reports[i], i == 0 ? html : pdf);
                    ((TextBox)Field(reports[i], "txtBoxReportTitle")).Text = "Cold Room";
                    ((TextBox)Field(reports[i], "txtBoxCompanyName")).Text = "Acme";
                    reports[i].GetType().GetMethod(i == 0 ? "exportToHTML" : "exportToPDF").Invoke(reports[i], null);
                }
                // The PDF export ends by closing a window titled "PDF Report".
                Assert.Equal("PDF Report", driver.Closed.Last());
            }
            // HTMLReport leaves its (auto-flushed) writer to the finalizer.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            string text = File.ReadAllText(html);
            Assert.Contains("<h2>Cold Room</h2>", text);
            Assert.Contains("SN000042", text);
            // Store interval 600 s and alarm delay 60 s, as the batch file holds them.
            Assert.Contains("<td>00:10:00</td>", text);
            Assert.Contains("<td>00:01:00</td>", text);
            // One PDF page for each page of the report: "Page -N of 6".
            Assert.Contains(" of 6<", text);
            // The PDF has the same six pages that the HTML page labels count.
            Assert.Equal(6, new iTextSharp.text.pdf.PdfReader(pdf).NumberOfPages);
        }

        [Fact]
        public void AnHtmlReportCountsEveryPage()
        {
            string html = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".html");
            // 91 readings at the same temperature, enough to spread over several report pages.
            using (Disp form = Open(CrFile.Write(new ushort[91], Enumerable.Repeat(5f, 91).ToArray())))
            using (DialogDriver driver = new DialogDriver())
            {
                HTMLReport report = new HTMLReport(form);
                typeof(HTMLReport).GetField("htmlReportName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(report, html);
                ((TextBox)Field(report, "txtBoxReportTitle")).Text = "Cold Room";
                ((TextBox)Field(report, "txtBoxCompanyName")).Text = "Acme";
                report.exportToHTML();
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // 91 readings take four pages of 30.
            string text = File.ReadAllText(html);
            // Counts the "Page -" labels. The last label must read "Page -N of N" with N equal to
            // that count.
            int pages = text.Split(new[] { "Page -" }, StringSplitOptions.None).Length - 1;
            Assert.Contains("Page -" + pages + " of " + pages + "<", text);
        }

        [Fact]
        public void TheChosenDateFormatIsApplied()
        {
            using (Disp form = Open(CrFile.Sample()))
            {
                try
                {
                    // Setting the format reformats the tables that are already loaded.
                    new DateFormats(form).setFormat("yyyy-MM-dd HH:mm");
                    Assert.Equal("2026-01-05 10:10", form.ChartRecorderTable().Rows[1]["Date And Time"]);
                }
                finally
                {
                    // Puts back the process-wide default so that later tests see the format they
                    // expect.
                    Constants.DATE_AND_TIME_FORMAT = "dd-MM-yyyy HH:mm";
                }
            }
        }
    }
}

/*
 * Writes a paged HTML report of a chart recorder batch to a StreamWriter that the caller supplies.
 * The caller sets it up through the setters and then calls print. print writes the head with the
 * device, batch, alarm set point and observation sections, then the normal, door, alarm and supply
 * tables, then an optional PNG chart. Each page is a DIV that printPageHeader opens and
 * printPageFooter closes. Footers show pageNumber against totalPages, which the table setters
 * build up, so the order is setImportGraph, then setChartRecorderTable, then the door, alarm and
 * supply setters.
 */
using System;

using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Data;
using System.Drawing.Imaging;
using System.Drawing.Printing;

using ZedGraph;

using DorveRix;

namespace DorveRix
{
		public class ChartRecorderReport
	{
		private ChartRecorderFileData ChartRecorderFileData;
		private ChartRecorderTableModel ChartRecorderTableModel;

        /// <summary>
        /// The row loops pre-increment lineNumber before testing it, so a page holds 30 rows, not
        /// 31. For the same reason the page count formulas divide by maxEntriesPerPage - 1.
        /// </summary>
        const int maxEntriesPerPage = 31;

		/// <summary>
		/// Built up by the table setters and printed as the denominator in every footer.
		/// </summary>
		int totalPages = 0;
		/// <summary>
		/// Rows written on the current page. printPageFooter sets it to maxEntriesPerPage, and that
		/// ends each table's page loop unless more rows remain.
		/// </summary>
		int lineNumber = 0;
		/// <summary>
		/// Count of footers written so far.
		/// </summary>
		int pageNumber = 0;
		StreamWriter printWriter;

		string reportTitle = "";
		string summary;
		
		string calibrationCertificateNumber = "";
		DateTime calibrationDueDate;
		string companyName = "";

		bool isMkt = false;
		

		/// <summary>
		/// Set through the setters. printReportDetails reads the four data tables and
		/// printReportHeader reads minMaxTable.
		/// </summary>
		DataTable ChartRecorderTable;
		DataTable DoorChartRecorderTable;
		DataTable AlarmChartRecorderTable;
        DataTable SupplyChartRecorderTable;
		DataTable minMaxTable;

		double activationEnergy = 0.0;
		double mktC = 0.0;
		double mktF = 0.0;
		double mktK = 0.0;

		/// <summary>
		/// printChart saves the PNG here, and the HTML refers to it by file name only.
		/// </summary>
		string chartPath;
		bool importGraph;

		/// <summary>
		/// The file data feeds the device and batch sections. The table model is passed on to the
		/// chart and to the MKT calculation.
		/// </summary>
		public ChartRecorderReport(ChartRecorderFileData lmFileData, ChartRecorderTableModel lmTableModel)
		{
			this.ChartRecorderFileData = lmFileData;
			this.ChartRecorderTableModel = lmTableModel;
		}

		/// <summary>
		/// printWriter must be set through setPrintWriter first. AutoFlush pushes each line to the
		/// stream as it is written. The order of sections here fixes the page order that the
		/// totalPages formula counts.
		/// </summary>
		public void print()
		{
			printWriter.AutoFlush = true;

			printReportHeader();
			printReportDetails();
            if (importGraph)
            {
                printChart();
            }
			printReportFooter();
		}
		private void printReportHeader()
		{
			// Complete html header to the web.
			printWriter.WriteLine("<html>");
			printWriter.WriteLine("<head>");
			printWriter.WriteLine("<title>" + reportTitle + "</title>");
			printWriter.WriteLine("<style> DIV.page { page-break-before: always } </STYLE>");
			printWriter.WriteLine("</head>");
			printWriter.WriteLine("<body>");

			printWriter.WriteLine("<center><h1>" + companyName + "</h1></center>");
			printWriter.WriteLine("<h2>" + reportTitle + "</h2>");
			// summary starts with no value, so setSummary must be called before print. An empty
			// summary leaves out the heading.
			if(!summary.Equals(""))
			{
				printWriter.WriteLine("<h3><pre>"+summary+"</pre></h3>");
			}

			string productCode = null;
			string serialnumber = null;
			string versionnumber = null;

			// Only IOException is caught here; any other exception, for example from a short
			// minMaxTable, propagates out of print.
			try
			{
				printWriter.WriteLine("<h2>Device Information</h2>");
				printWriter.WriteLine("<table border = 1>");
				printWriter.WriteLine("<tr>");
				printWriter.WriteLine("<td>Product Code</td>");
				productCode = this.ChartRecorderFileData.getProductCode();
				printWriter.WriteLine("<td>" + productCode + "</td>");
				printWriter.WriteLine("</tr>");
				printWriter.WriteLine("<tr>");
				printWriter.WriteLine("<td>Serial Number</td>");
				serialnumber = this.ChartRecorderFileData.getSerialNumber();
				printWriter.WriteLine("<td>" + serialnumber + "</td>");
				printWriter.WriteLine("</tr>");
				printWriter.WriteLine("<tr>");
				printWriter.WriteLine("<td>Version</td>");
				versionnumber = this.ChartRecorderFileData.getVersionNumber();
				printWriter.WriteLine("<td>" + versionnumber + "</td>");
				printWriter.WriteLine("</tr>");
				printWriter.WriteLine("</table>");
				printWriter.Flush();

				printWriter.WriteLine("<h2>Batch Parameters</h2>");
				printWriter.WriteLine("<table border = 1>");
				printWriter.WriteLine("<tr>");
				printWriter.WriteLine("<td>Start Time: </td>");
				string StartTime = this.ChartRecorderFileData.getsStartTime();
				printWriter.WriteLine("<td>" + StartTime + "</td>");
				printWriter.WriteLine("</tr>");
				printWriter.WriteLine("<tr>");
				printWriter.WriteLine("<td>Stop Time: </td>");
				string StopTime = this.ChartRecorderFileData.getsStopTime();
				printWriter.WriteLine("<td>" + StopTime + "</td>");
				printWriter.WriteLine("</tr>");

				printWriter.WriteLine("<tr>");
				printWriter.WriteLine("<td>Store Interval: </td>");
				string StoreInterval;
				double interval = this.ChartRecorderFileData.getInterval();
				// Converts seconds to DateTime ticks: one second is 1000 ms and one ms is 10000
				// ticks. For example, 300 seconds gives 3,000,000,000 ticks. The DateTime only
				// carries the span so it can be formatted with INTERVAL_FORMAT.
				long Millisec = (long)(interval * 1000 * 10000);
				AuditTrail.IxveLixLog.WriteMsg("Interval In the Report Dialog = " + Millisec.ToString());
				DateTime d1 = new DateTime(Millisec);
				AuditTrail.IxveLixLog.WriteMsg("Interval In the Report Dialog = " + d1.ToString(Constants.INTERVAL_FORMAT));
				StoreInterval = d1.ToString(Constants.INTERVAL_FORMAT);
				printWriter.WriteLine("<td>" + StoreInterval + "</td>");
				printWriter.WriteLine("</tr>");

				printWriter.WriteLine("<tr>");
				printWriter.WriteLine("<td>Alarm Delay: </td>");
				// Same seconds-to-ticks conversion as the store interval.
				long alarmDelay = (long)(this.ChartRecorderFileData.getAlarmDelay() * 1000 * 10000);
				AuditTrail.IxveLixLog.WriteMsg("Interval In the Report Dialog = " + alarmDelay.ToString());
				DateTime d2 = new DateTime(alarmDelay);
				AuditTrail.IxveLixLog.WriteMsg("Interval In the Report Dialog = " + d2.ToString(Constants.INTERVAL_FORMAT));
				StoreInterval = d2.ToString(Constants.INTERVAL_FORMAT);
				printWriter.WriteLine("<td>" + StoreInterval + "</td>");
				printWriter.WriteLine("</tr>");

				printWriter.WriteLine("</table>");
				printWriter.Flush();

				printWriter.WriteLine("<h2>Alarm Set Points</h2>");
				printWriter.WriteLine("<table border = 1>");
				printWriter.WriteLine("<tr>");
				printWriter.WriteLine("<td>Parameter</td>");
				printWriter.WriteLine("<td>Alarm High</td>");
				printWriter.WriteLine("<td>Alarm Low</td>");
				printWriter.WriteLine("<td>Unit</td>");
				printWriter.WriteLine("</tr>");

				printWriter.WriteLine("<tr>");
				printWriter.WriteLine("<td>Temperature</td>");
				double temp = this.ChartRecorderFileData.getAlarmTempHigh();
				printWriter.WriteLine("<td>" + temp.ToString() + "</td>");
				double tempLow = this.ChartRecorderFileData.getAlarmTempLow();
				printWriter.WriteLine("<td>" + tempLow.ToString() + "</td>");
				// The unit column is always written as C.
				char c = 'C';
				printWriter.WriteLine("<td>" + c + "</td>");

				printWriter.WriteLine("</tr>");
				printWriter.WriteLine("</table>");
				printWriter.Flush();

				// Closes the page holding the device, batch and set point tables and opens the
				// observations page.
				printPageFooter();
				printPageHeader();

				// Observations :
				printWriter.WriteLine("<h2>Observations</h2>");
				printWriter.WriteLine("<table border = 1>");
				printWriter.WriteLine("<tr>");
				// Columns named "-" are skipped in both the header row and the data rows, so the
				// two stay aligned.
				for (int i = 0; i < minMaxTable.Columns.Count; i++)
				{
					if (minMaxTable.Columns[i].ColumnName != "-")
						printWriter.WriteLine("<td>" + minMaxTable.Columns[i].ColumnName + "</td>");
				}
				printWriter.WriteLine("</tr>");
				// Only the first four rows of minMaxTable are written, so it must have at least
				// four rows. Any further rows are not shown.
				for (int j = 0; j < 4; j++)
				{
					printWriter.WriteLine("<tr>");
					for (int k = 0; k < minMaxTable.Columns.Count; k++)
					{
						if (minMaxTable.Columns[k].ColumnName != "-")
							printWriter.WriteLine("<td>" + minMaxTable.Rows[j][k].ToString() + "</td>");
					}
					printWriter.WriteLine("</tr>");
				}
				printWriter.WriteLine("</table>");
				printWriter.Flush();

				printWriter.WriteLine("<h2>Conclusion : </h2>");

				// Fifteen line breaks leave blank space under the Conclusion heading before the
				// footer.
				printWriter.WriteLine("</br></br></br></br></br>");
				printWriter.WriteLine("</br></br></br></br></br>");
				printWriter.WriteLine("</br></br></br></br></br>");

				printWriter.Flush();
				// This footer closes the observations page; printReportDetails opens the next
				// page.
				printPageFooter();
			}
			catch(System.IO.IOException ie)
			{
				AuditTrail.IxveLixLog.WriteMsg(ie.Message);
			}
		}

	    /// <summary>
	    /// Counts the columns that printTableHeader shows, skipping those named "Sr.No" or "-". For
	    /// the columns Sr.No, Time, Temp and - it returns 2.
	    /// </summary>
	    private int getReqColumnCount(DataTable table)
	    {
            int numCol = 0;
            for (int i = 0; i < table.Columns.Count; i++)
            {
                if (table.Columns[i].ColumnName != "Sr.No" && table.Columns[i].ColumnName != "-")
                    numCol++;
            }
	        return numCol;
	    }

		/// <summary>
		/// Writes the four data tables one after another, each starting on a new page, with the
		/// same paging loop.
		/// </summary>
		private void printReportDetails()
		{
			printPageHeader();
			printWriter.WriteLine("<h2>Normal Data Table</h2>");
			printTableHeader(ChartRecorderTable);

			int col = ChartRecorderTable.Columns.Count;
			int row = ChartRecorderTable.Rows.Count;
			// i is the index of the last row written, starting before the first row.
			int i = -1;
			lineNumber = 0;
			while (lineNumber < maxEntriesPerPage)
			{
				// The short-circuit order matters: once lineNumber reaches 31, i is not advanced,
				// so the next page resumes at the right row. For 65 rows, page one prints rows 0
				// to 29, page two rows 30 to 59 and page three rows 60 to 64.
				while (++lineNumber < maxEntriesPerPage && ++i < row)
				{
					printWriter.WriteLine("<tr>");
					// Cells start at column 0 + 1, while printTableHeader skips columns by the
					// name "Sr.No". Header and cells line up only when column 0 is that column.
					for (int j = 1; j < col; j++)
					{
						if (ChartRecorderTable.Columns[j].ColumnName != "-")
							printWriter.WriteLine("<td align=\"right\">" + ChartRecorderTable.Rows[i][j] + "</td>");
					}
					printWriter.WriteLine("</tr>");
				}
				printWriter.WriteLine("</table>");
				// The footer sets lineNumber to 31, which ends the outer loop unless the check
				// below resets it.
				printPageFooter();
				// If rows remain, a new page opens with the header row repeated. With 30 rows, i
				// ends at 29 and this is false, so there is one page. An empty table still gets
				// one page holding only the header row.
				if (i + 1 < row)
				{
					printPageHeader();
					printTableHeader(ChartRecorderTable);
					lineNumber = 0;
				}
			}

			// print door chart recorder data

			printPageHeader();
			// Paged the same way as the normal table, with the same rules for layout and page
			// count.
			printWriter.WriteLine("<h2>Door Activity Data Table</h2>");
			printTableHeader(DoorChartRecorderTable);
			col = DoorChartRecorderTable.Columns.Count;
			row = DoorChartRecorderTable.Rows.Count;
			i = -1;
			lineNumber = 0;
			while (lineNumber < maxEntriesPerPage)
			{
				while (++lineNumber < maxEntriesPerPage && ++i < row)
				{
					printWriter.WriteLine("<tr>");
					for (int j = 1; j < col; j++)
					{
						if (DoorChartRecorderTable.Columns[j].ColumnName != "-")
							printWriter.WriteLine("<td align=\"right\">" + DoorChartRecorderTable.Rows[i][j] + "</td>");
					}
					printWriter.WriteLine("</tr>");
				}
				printWriter.WriteLine("</table>");
				printPageFooter();
				if (i + 1 < row)
				{
					printPageHeader();
					printTableHeader(DoorChartRecorderTable);
					lineNumber = 0;
				}
			}

            // The alarm table uses the same paging loop and rules.
            printPageHeader();
            printWriter.WriteLine("<h2>Alarm Data Table</h2>");
            printTableHeader(AlarmChartRecorderTable);
            col = AlarmChartRecorderTable.Columns.Count;
            row = AlarmChartRecorderTable.Rows.Count;
            i = -1;
            lineNumber = 0;
            while (lineNumber < maxEntriesPerPage)
            {
                while (++lineNumber < maxEntriesPerPage && ++i < row)
                {
                    printWriter.WriteLine("<tr>");
                    for (int j = 1; j < col; j++)
                    {
                        if (AlarmChartRecorderTable.Columns[j].ColumnName != "-")
                            printWriter.WriteLine("<td align=\"right\">" + AlarmChartRecorderTable.Rows[i][j] + "</td>");
                    }
                    printWriter.WriteLine("</tr>");
                }
                printWriter.WriteLine("</table>");
                printPageFooter();
                if (i + 1 < row)
                {
                    printPageHeader();
                    printTableHeader(AlarmChartRecorderTable);
                    lineNumber = 0;
                }
            }

            // The loop variables are set before the page opens here, which works the same as the
            // order used for the other tables.
            col = SupplyChartRecorderTable.Columns.Count;
            row = SupplyChartRecorderTable.Rows.Count;
            i = -1;
            lineNumber = 0;
            printPageHeader();
            printWriter.WriteLine("<h2>Supply Data Table</h2>");
            printTableHeader(SupplyChartRecorderTable);
            while (lineNumber < maxEntriesPerPage)
            {
                while (++lineNumber < maxEntriesPerPage && ++i < row)
                {
                    printWriter.WriteLine("<tr>");
                    for (int j = 1; j < col; j++)
                    {
                        if (SupplyChartRecorderTable.Columns[j].ColumnName != "-")
                            printWriter.WriteLine("<td align=\"right\">" + SupplyChartRecorderTable.Rows[i][j] + "</td>");
                    }
                    printWriter.WriteLine("</tr>");
                }
                printWriter.WriteLine("</table>");
                printPageFooter();
                if (i + 1 < row)
                {
                    printPageHeader();
                    printTableHeader(SupplyChartRecorderTable);
                    lineNumber = 0;
                }
            }
        }
        
		//Print Chart Recorder
		private void printChart()
		{
			// Renders the chart off screen at 640 by 460 pixels with ZedGraph and saves it as a
			// PNG at chartPath, which must be set first. Any exception returns before the page is
			// written, so no graph page appears and pageNumber is not raised.
			try
			{
				ZedGraphControl gnchart;

				CCRGraph cc = new CCRGraph(ChartRecorderTableModel);
				cc.chartLoad();

				gnchart = cc.getChart();
				gnchart.Width = 640;
				gnchart.Height = 460;

				gnchart.GetImage().Save(chartPath, ImageFormat.Png);
			}
			catch
			{
				return;
			}

			printPageHeader();
			printWriter.WriteLine("<h2>Data Graph</h2>");
			// The image is referenced by file name relative to the HTML file, so the PNG must sit
			// in the same folder as the report.
			printWriter.WriteLine("<img src=\".\\" + Path.GetFileName(chartPath) + "\" alt=\"Chart\" />");
			printPageFooter();
		}

		/// <summary>
		/// The head's style gives this DIV page-break-before, so each DIV prints on its own page.
		/// Every call must be matched by printPageFooter, which closes the DIV.
		/// </summary>
		private void printPageHeader()
		{
			printWriter.WriteLine("<DIV class=page>");
		}

		/// <summary>
		/// Writes the review and approval lines, the page number and the company name, then closes
		/// the DIV that printPageHeader opened.
		/// </summary>
		private void printPageFooter()
		{
			printWriter.WriteLine("<p></p>");
			printWriter.WriteLine("<br></br>");
			printWriter.WriteLine("<p></p>");
			printWriter.WriteLine("<table border=0 width=100% cellspacing=0 cellpadding=0>");
			printWriter.WriteLine("<tr>");
			printWriter.WriteLine("<td width=75%> <font face=Verdana size=3><b>Reviewed By</b></font></td>");
			printWriter.WriteLine("<td width=25%> <p align=left><font face=Verdana size=3><b>Approved By</b></font></td></tr>");
			printWriter.WriteLine("<tr>");
			printWriter.WriteLine("<td width=75%> <font face=Verdana size=3><b>Date</b></font></td>");
			printWriter.WriteLine("<td width=25%> <p align=left><font face=Verdana size=3><b>Date</b></font></td></tr></table>");
			printWriter.WriteLine("<p style=margin-top: 0; margin-bottom: 0>");
			// ++pageNumber runs before concatenation, so the first footer shows page 1.
			printWriter.WriteLine("<font face=Verdana size=2>Page -" + ++pageNumber + " of " + totalPages + "</font></p>");
			printWriter.WriteLine("<hr color=#000000 size=1>");
			printWriter.WriteLine("<p style=margin-top: 0; margin-bottom: 0>");
			printWriter.WriteLine("<font face=Verdana size=2>");
			printWriter.WriteLine("<table border=0 width=100% cellspacing=0 cellpadding=0>");
			printWriter.WriteLine("<tr>");
			printWriter.WriteLine("<td width=50%> <font face=Verdana size=2>Generated by DorveRix G-Tek Corporation</font></td>");
			printWriter.WriteLine("<td width=50%> <p align=right><font face=Verdana size=3><b>" + companyName + "</b></font></td></tr></table></DIV>");
			// Makes each paging loop in printReportDetails stop after this footer unless the loop
			// resets lineNumber.
			lineNumber = maxEntriesPerPage;

		}

		/// <summary>
		/// Opens a bordered table and writes its header row. The table is left open for the
		/// caller's data rows and closing tag.
		/// </summary>
		private void printTableHeader(DataTable dataTable)
		{
			printWriter.WriteLine("<table border = 1>");
			printWriter.WriteLine("<tr>");
			int col = dataTable.Columns.Count;
			for (int j = 0; j < col; j++)
			{
				if (dataTable.Columns[j].ColumnName == "Sr.No" || dataTable.Columns[j].ColumnName == "-")
				{
				}
				else
					printWriter.WriteLine("<td>" + dataTable.Columns[j].ColumnName + "</td>");
			}
			printWriter.WriteLine("");
			printWriter.WriteLine("</tr>");

		}

		private void printReportFooter()
		{
		}

		/// <summary>
		/// printReportDetails sets lineNumber to 0 at the start of every table, so a value set here
		/// is replaced before it is used.
		/// </summary>
		public void setLineNumber(int lineNumber)
		{
			this.lineNumber = lineNumber;
		}

		/// <summary>
		/// The report neither opens nor closes this writer.
		/// </summary>
		public void setPrintWriter(StreamWriter printWriter)
		{
			this.printWriter = printWriter;
		}

		public void setReportTitle(string reportTitle)
		{
			this.reportTitle = reportTitle;
		}

		public void setSummary(string summary)
		{
			this.summary = summary;
		}

		public void setCalibrationCertificateNumber(string calibrationCertificateNumber)
		{
			this.calibrationCertificateNumber = calibrationCertificateNumber;
		}

		public void setCalibrationDueDate(DateTime calibrationDueDate)
		{
			this.calibrationDueDate = calibrationDueDate;
		}

		public void setCompanyName(string companyName)
		{
			this.companyName = companyName;
		}

		public void setMKT(bool isMkt)
		{
			this.isMkt = isMkt;
		}

		public void setImportGraph(bool flag)
		{
			importGraph = flag;
		}

		/// <summary>
		/// This setter assigns totalPages rather than adding to it. This table takes (rows - 1) /
		/// 30 + 1 pages, and the rest are 2 fixed pages, or 3 when the graph is included. For 65
		/// rows without the graph: 64 / 30 = 2, plus 3, gives 5. An empty table gives -1 / 30 = 0
		/// in integer division, so it still counts one page.
		/// </summary>
		public void setChartRecorderTable(DataTable ChartRecorderTable)
		{
			this.ChartRecorderTable = ChartRecorderTable;
            if (importGraph)
                totalPages = (ChartRecorderTable.Rows.Count - 1) / (maxEntriesPerPage - 1) + 4;
            else
                totalPages = (ChartRecorderTable.Rows.Count - 1) / (maxEntriesPerPage - 1) + 3;
		}

		public void setDoorChartRecorderTable(DataTable doorChartRecorderTable)
		{
			this.DoorChartRecorderTable = doorChartRecorderTable;
            // Adds one page per 30 rows, and one page for an empty table.
            totalPages += (DoorChartRecorderTable.Rows.Count - 1) / (maxEntriesPerPage - 1) + 1;
		}

		public void setAlarmChartRecorderTable(DataTable alarmChartRecorderTable)
		{
			this.AlarmChartRecorderTable = alarmChartRecorderTable;
			totalPages += (AlarmChartRecorderTable.Rows.Count - 1) / (maxEntriesPerPage - 1) + 1;
		}

		public void setSupplyChartRecorderTable(DataTable supplyChartRecorderTable)
		{
			this.SupplyChartRecorderTable = supplyChartRecorderTable;
            totalPages += (SupplyChartRecorderTable.Rows.Count - 1) / (maxEntriesPerPage - 1) + 1;
		}

		public void setMinMaxTable(DataTable minMaxTable)
		{
			this.minMaxTable = minMaxTable;
		}

		public double getActivationEnergy()
		{
			return activationEnergy;
		}

		public void setActivationEnergy(double activationEnergy)
		{
			this.activationEnergy = activationEnergy;
		}


        public void setChartPath(string path)
        {
            this.chartPath = path;
        }

		/// <summary>
		/// Computes the mean kinetic temperature of column 1 of the model over the filtered rows
		/// and stores it in three scales. For example, 25.00 C gives 77 F and 298.14 K.
		/// </summary>
		public void setMkt(double activationEnergy)
		{

			ChartRecorderTableGridView ctgv = new ChartRecorderTableGridView();
			ctgv.setChartRecorderTableModel(ChartRecorderTableModel);

			double mkt = ctgv.calculateMKT(activationEnergy, 1);

			this.mktC = mkt;
			this.mktF = (mkt * 1.8) + 32;
			this.mktK = mkt + 273.14;

		}
	}
}

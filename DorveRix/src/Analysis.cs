/*
 * Builds a modal window that lists each stretch of recorded samples whose temperature lies outside
 * the alarm limits. showAnalysis creates the form and must run first, because showBatchData sizes
 * its two grids from that form and hands the lower grid to the DorveRix window. showBatchData asks
 * AnalysisData for a table. AnalysisData calls AnalysisData_, which scans the model's rows inside
 * the filter time range and groups consecutive out-of-limit samples into Analysis_Data entries.
 * tableCount ties the table name to the grid style name, so the style binds to the table.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;

namespace DorveRix
{
    public class Analysis
    {
        /// <summary>
        /// Supplies the rows, the selected column list, the column names and the filter time range
        /// that every method below reads.
        /// </summary>
        ChartRecorderTableModel ChartRecorderTableModel;
        /// <summary>
        /// Supplies the temperature unit and the alarm low and high limits that AnalysisData_ and
        /// checkStatus compare against.
        /// </summary>
        ChartRecorderFileData ChartRecorderFileData;

        DorveRix lmDisp;
        Form frmAnalysis;
        /// <summary>
        /// Raised once per showBatchData call. The DataTable name and the style MappingName both
        /// use its value, and the two must be equal for the style to apply.
        /// </summary>
        int tableCount = 0;

        /// <summary>
        /// One out-of-limit run. OutOfLimit is "Min" or "Max", the two times bound the run and
        /// Intervel holds the formatted duration. The readings come from the sample that began the
        /// run, and only columns in getColmunList are filled.
        /// </summary>
        public struct Analysis_Data
        {
            public int srNo;
            public string OutOfLimit;
            public DateTime startTime;
            public DateTime endTime;
            public string Intervel;
            public double dTempC;
            public double dHum;
            public double dTempF;
            public double dTempK;
            public double dDewPointC;
            public double dDewPointF;
        }

        public Analysis_Data structAnalysis_Data;
        public Analysis_Data[] arrAnalysis_Data;

        public Analysis(ChartRecorderTableModel objChartRecorderTableModel, ChartRecorderFileData objChartRecorderFileData)
        {
            ChartRecorderTableModel = objChartRecorderTableModel;
            ChartRecorderFileData = objChartRecorderFileData;
        }

        /// <summary>
        /// These serve both as column indexes for getValueAt and as the values held in
        /// getColmunList. Index 0 is the timestamp read by getValueAt(i, DATE_AND_TIME_FIELD).
        /// </summary>
        private const int DATE_AND_TIME_FIELD = 0;
        private const int TEMPERATURE_DEGC_FIELD = 1;
        /// <summary>
        /// Values in this column are labeled "Humidity (%RH)" and stored in dHum.
        /// </summary>
        private const int DATA_FIELD = 2;
        private const int TEMPERATURE_DEGF_FIELD = 3;
        private const int TEMPERATURE_DEGK_FIELD = 4;
        private const int DEW_POINT_DEGC_FIELD = 5;
        private const int DEW_POINT_DEGF_FIELD = 6;

        /// <summary>
        /// Must be called before showBatchData, which reads the form and lmDisp set here. The form
        /// is 75% of the parent in each direction, so a 1200x800 parent gives 900x600. ShowDialog
        /// blocks until the user closes the form, and the form is disposed after that.
        /// </summary>
        public void showAnalysis(DorveRix lmdisp)
        {
            lmDisp = lmdisp;

            frmAnalysis = new Form();
            frmAnalysis.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            frmAnalysis.Size = new System.Drawing.Size((lmdisp.Width * 75) / 100, (lmdisp.Height * 75) / 100);
            frmAnalysis.StartPosition = FormStartPosition.CenterScreen;
            frmAnalysis.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            frmAnalysis.Name = "Analysis";
            frmAnalysis.Text = "Analysis";

            frmAnalysis.ResumeLayout(false);

            showBatchData();
            frmAnalysis.ShowDialog();
            frmAnalysis.Dispose();
        }

        public void showBatchData()
        {
            // Incremented before AnalysisData runs, so the DataTable built there and the style
            // built here share the same name.
            tableCount++;
            DataGrid dataGrid = new DataGrid();
            DataGrid dataGrid1 = new DataGrid();
  
            dataGrid.Location = new Point(0, 0);
            // The upper grid takes the form height minus 150 pixels. The lower 150 pixels go to
            // dataGrid1, which DorveRix fills through setMinMaxDataGrid.
            dataGrid.Size = new Size(frmAnalysis.Width, frmAnalysis.Height - 150);
            dataGrid.TabIndex = 0;

            dataGrid1.Location = new Point(0, frmAnalysis.Height - 150);
            dataGrid1.Size = new Size(frmAnalysis.Width, 150);
            dataGrid1.TabIndex = 1;

            frmAnalysis.Controls.Add(dataGrid);
            frmAnalysis.Controls.Add(dataGrid1);

            lmDisp.setMinMaxDataGrid(dataGrid1);

            DataSet objDataSet = new DataSet();
            objDataSet.Tables.Add(AnalysisData());
            DataGridTableStyle dataGridStyle = new DataGridTableStyle();

            dataGridStyle.MappingName = "DATA_ANALYSIS" + tableCount.ToString();
            setDataGridControl(dataGrid, dataGridStyle);

            DataGridTextBoxColumn dataGridTextBoxColumn1 = new DataGridTextBoxColumn();
            dataGridTextBoxColumn1.MappingName = "Sr.No";
            dataGridTextBoxColumn1.HeaderText = "Sr.No";
            dataGridTextBoxColumn1.Width = 55;
            dataGridTextBoxColumn1.Alignment = HorizontalAlignment.Center;
            dataGridTextBoxColumn1.TextBox.Enabled = false;
            dataGridTextBoxColumn1.ReadOnly = true;
            dataGridStyle.GridColumnStyles.Add(dataGridTextBoxColumn1);

            dataGridTextBoxColumn1 = new DataGridTextBoxColumn();
            dataGridTextBoxColumn1.MappingName = "Out of Limit";
            dataGridTextBoxColumn1.HeaderText = "Out of Limit";
            // Each column after Sr.No gets an equal share of the width left after 60 pixels. With
            // a 900-pixel grid and a column count of 5, each share is (900 - 60) / (5 + 3) = 105.
            dataGridTextBoxColumn1.Width = (dataGrid.Width - 60) / (ChartRecorderTableModel.getColumnCount()+3);
            dataGridTextBoxColumn1.Alignment = HorizontalAlignment.Center;
            dataGridTextBoxColumn1.TextBox.Enabled = false;
            dataGridTextBoxColumn1.ReadOnly = true;
            dataGridStyle.GridColumnStyles.Add(dataGridTextBoxColumn1);

            dataGridTextBoxColumn1 = new DataGridTextBoxColumn();
            dataGridTextBoxColumn1.MappingName = "Start Time";
            dataGridTextBoxColumn1.HeaderText = "Start Time";
            dataGridTextBoxColumn1.Width = (dataGrid.Width - 60) / (ChartRecorderTableModel.getColumnCount() + 3);
            dataGridTextBoxColumn1.Alignment = HorizontalAlignment.Center;
            dataGridTextBoxColumn1.TextBox.Enabled = false;
            dataGridTextBoxColumn1.ReadOnly = true;
            dataGridStyle.GridColumnStyles.Add(dataGridTextBoxColumn1);

            dataGridTextBoxColumn1 = new DataGridTextBoxColumn();
            dataGridTextBoxColumn1.MappingName = "End Time";
            dataGridTextBoxColumn1.HeaderText = "End Time";
            dataGridTextBoxColumn1.Width = (dataGrid.Width - 60) / (ChartRecorderTableModel.getColumnCount() + 3);
            dataGridTextBoxColumn1.Alignment = HorizontalAlignment.Center;
            dataGridTextBoxColumn1.TextBox.Enabled = false;
            dataGridTextBoxColumn1.ReadOnly = true;
            dataGridStyle.GridColumnStyles.Add(dataGridTextBoxColumn1);

            dataGridTextBoxColumn1 = new DataGridTextBoxColumn();
            dataGridTextBoxColumn1.MappingName = "Intervel";
            dataGridTextBoxColumn1.HeaderText = "Intervel";
            dataGridTextBoxColumn1.Width = (dataGrid.Width - 60) / (ChartRecorderTableModel.getColumnCount() + 3);
            dataGridTextBoxColumn1.Alignment = HorizontalAlignment.Center;
            dataGridTextBoxColumn1.TextBox.Enabled = false;
            dataGridTextBoxColumn1.ReadOnly = true;
            dataGridStyle.GridColumnStyles.Add(dataGridTextBoxColumn1);


            // Adds one style column per selected model column except the timestamp, in list order.
            // A style column binds only if getColumnName returns the same text that AnalysisData
            // gave that table column, such as "Temperature (C)".
            for (int i = 0; i < ChartRecorderTableModel.getColmunList().Count; i++)
            {
                if ((int)ChartRecorderTableModel.getColmunList()[i] != DATE_AND_TIME_FIELD)
                {
                    dataGridTextBoxColumn1 = new DataGridTextBoxColumn();
                    dataGridTextBoxColumn1.MappingName = ChartRecorderTableModel.getColumnName((int)ChartRecorderTableModel.getColmunList()[i]);
                    dataGridTextBoxColumn1.HeaderText = ChartRecorderTableModel.getColumnName((int)ChartRecorderTableModel.getColmunList()[i]);
                    dataGridTextBoxColumn1.Width = (dataGrid.Width - 60) / (ChartRecorderTableModel.getColumnCount() + 3);
                    dataGridTextBoxColumn1.Alignment = HorizontalAlignment.Center;
                    dataGridTextBoxColumn1.TextBox.Enabled = false;
                    dataGridTextBoxColumn1.ReadOnly = true;
                    dataGridStyle.GridColumnStyles.Add(dataGridTextBoxColumn1);
                }
            }

            dataGrid.TableStyles.Add(dataGridStyle);

            // With no out-of-limit runs the grid gets no data source and stays empty. Otherwise
            // all rows are expanded and the view moves to the table named after tableCount.
            if (objDataSet.Tables[0].Rows.Count > 0)
            {
                dataGrid.DataSource = objDataSet.Tables[0];
                dataGrid.Expand(-1);
                dataGrid.NavigateTo(0, "DATA_ANALYSIS" + tableCount.ToString());
            }
        }

        /// <summary>
        /// Applies the shared colour and font scheme to the grid and its table style, allows
        /// sorting and hides row headers.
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

        /// <summary>
        /// Builds the table shown in the upper grid: five fixed columns, then one column per
        /// selected value column in getColmunList order. Columns are added without a type, so they
        /// are string columns and every value, including the times, is stored as text. Each call
        /// runs AnalysisData_ again and so rescans the model. A value listed twice in getColmunList
        /// makes Columns.Add throw a DuplicateNameException.
        /// </summary>
        public DataTable AnalysisData()
        {
            DataTable objDataTable = new DataTable("DATA_ANALYSIS" + tableCount.ToString());
            objDataTable.Columns.Add("Sr.No");
            objDataTable.Columns.Add("Out of Limit");
            objDataTable.Columns.Add("Start Time");
            objDataTable.Columns.Add("End Time");
            objDataTable.Columns.Add("Intervel");

            for (int i = 0; i < ChartRecorderTableModel.getColmunList().Count; i++)
            {
                switch ((int)ChartRecorderTableModel.getColmunList()[i])
                {
                    case DATE_AND_TIME_FIELD: break;
                    case TEMPERATURE_DEGC_FIELD: objDataTable.Columns.Add("Temperature (C)"); break;
                    case DATA_FIELD: objDataTable.Columns.Add("Humidity (%RH)"); break;
                    case TEMPERATURE_DEGF_FIELD: objDataTable.Columns.Add("Temperature (F)"); break;
                    case TEMPERATURE_DEGK_FIELD: objDataTable.Columns.Add("Temperature (K)"); break;
                    case DEW_POINT_DEGC_FIELD: objDataTable.Columns.Add("Dew Point (C)"); break;
                    case DEW_POINT_DEGF_FIELD: objDataTable.Columns.Add("Dew Point (F)"); break;
                }
            }

            AnalysisData_();

            foreach (Analysis_Data objAnalysis_Data in arrAnalysis_Data)
            {
                DataRow objDataRow = objDataTable.NewRow();
                objDataRow["Sr.No"] = objAnalysis_Data.srNo;
                objDataRow["Out of Limit"] = objAnalysis_Data.OutOfLimit;
                objDataRow["Start Time"] = objAnalysis_Data.startTime;
                objDataRow["End Time"] = objAnalysis_Data.endTime;
                objDataRow["Intervel"] = objAnalysis_Data.Intervel;

                // Uses the same switch as the column setup, so each row fills exactly the columns
                // that were created. The timestamp and unlisted values are skipped.
                for (int i = 0; i < ChartRecorderTableModel.getColmunList().Count; i++)
                {
                    switch ((int)ChartRecorderTableModel.getColmunList()[i])
                    {
                        case TEMPERATURE_DEGC_FIELD: objDataRow["Temperature (C)"] = objAnalysis_Data.dTempC; break;
                        case DATA_FIELD: objDataRow["Humidity (%RH)"] = objAnalysis_Data.dHum; break;
                        case TEMPERATURE_DEGF_FIELD: objDataRow["Temperature (F)"] = objAnalysis_Data.dTempF; break;
                        case TEMPERATURE_DEGK_FIELD: objDataRow["Temperature (K)"] = objAnalysis_Data.dTempK; break;
                        case DEW_POINT_DEGC_FIELD: objDataRow["Dew Point (C)"] = objAnalysis_Data.dDewPointC; break;
                        case DEW_POINT_DEGF_FIELD: objDataRow["Dew Point (F)"] = objAnalysis_Data.dDewPointF; break;
                    }
                }
                objDataTable.Rows.Add(objDataRow);
            }

            return objDataTable;
        }

        /// <summary>
        /// Scans every model row whose timestamp lies within the filter range, both ends inclusive.
        /// A new entry starts each time the status turns to "Min" or "Max" and is closed when the
        /// status changes again. The array is rebuilt from empty on each call and grows by one per
        /// entry. Trace with limits 2 and 8: 10:00 reads 5 (In); 10:05 reads 1 (entry 1 starts);
        /// 10:10 reads 9 (entry 1 ends after 5 minutes, entry 2 starts as Max); 10:15 reads 5
        /// (entry 2 ends).
        /// </summary>
        public Analysis_Data[] AnalysisData_()
        {
            arrAnalysis_Data = new Analysis_Data[0];
            DateTime dtMinInterval = ChartRecorderTableModel.filterMinDateTime;
            DateTime dtMaxInterval = ChartRecorderTableModel.filterMaxDateTime;
            DateTime dtDate = dtMinInterval;
            // Starting at "In" means that a first in-range sample which is already out of limit
            // opens an entry right away.
            string strPrevStatus = "In";
            string strCurStatus;
            bool bFirstInterval = true;
            int iSrNo = 0;
            int iIdx = -1;
            double dTempC;

            for (int i = 0; i < ChartRecorderTableModel.getDataLength(); i++)
            {
                dtDate = (DateTime)ChartRecorderTableModel.getValueAt(i, DATE_AND_TIME_FIELD);
                if ((dtDate.Ticks >= ChartRecorderTableModel.filterMinDateTime.Ticks) && (dtDate.Ticks <= ChartRecorderTableModel.filterMaxDateTime.Ticks))
                {
                    // The reading checked against the alarms comes from the Celsius column when
                    // the unit is 'C' and from the Fahrenheit column for any other unit, with no
                    // conversion.
                    if (ChartRecorderFileData.getUnit() == 'C')
                        dTempC = (Double)ChartRecorderTableModel.getValueAt(i, TEMPERATURE_DEGC_FIELD);
                    else
                        dTempC = (Double)ChartRecorderTableModel.getValueAt(i, TEMPERATURE_DEGF_FIELD);

                    strCurStatus = checkStatus(dTempC);

                    if (strCurStatus != strPrevStatus)
                    {
                        // Closes entry 1, the only case where iIdx is 0, and bFirstInterval stops
                        // this branch from firing again. The duration is the tick difference
                        // wrapped in a DateTime and formatted, so a start at 10:05 and a sample at
                        // 10:10 give 5 minutes.
                        if ((iSrNo == 1) && (bFirstInterval))
                        {
                            arrAnalysis_Data[iIdx].endTime = dtDate;
                            arrAnalysis_Data[iIdx].Intervel = new DateTime(dtDate.Ticks - arrAnalysis_Data[0].startTime.Ticks).ToString(Constants.INTERVAL_FORMAT);
                            bFirstInterval = false;
                        }

                        if (strCurStatus == "Min" || strCurStatus == "Max")
                        {
                            // A jump from one limit straight past the other ends the open entry
                            // here, before the new one starts.
                            if (strPrevStatus != "In" && iSrNo != 1)
                            {
                                arrAnalysis_Data[iIdx].endTime = dtDate;
                                arrAnalysis_Data[iIdx].Intervel = new DateTime(dtDate.Ticks - arrAnalysis_Data[iIdx].startTime.Ticks).ToString(Constants.INTERVAL_FORMAT);
                            }
                            Array.Resize(ref arrAnalysis_Data, arrAnalysis_Data.Length + 1);
                            iIdx++;
                            // srNo counts from 1, so iSrNo equals iIdx + 1 after this line.
                            arrAnalysis_Data[iIdx].srNo = ++iSrNo;
                            arrAnalysis_Data[iIdx].OutOfLimit = strCurStatus;
                            arrAnalysis_Data[iIdx].startTime = dtDate;

                            // Copies the readings of the sample that started the run, but only for
                            // the selected columns.
                            for (int j = 0; j < ChartRecorderTableModel.getColmunList().Count; j++)
                            {

                                switch ((int)ChartRecorderTableModel.getColmunList()[j])
                                {
                                    case TEMPERATURE_DEGC_FIELD: arrAnalysis_Data[iIdx].dTempC = (Double)ChartRecorderTableModel.getValueAt(i, TEMPERATURE_DEGC_FIELD); break;
                                    case DATA_FIELD: arrAnalysis_Data[iIdx].dHum = (Double)ChartRecorderTableModel.getValueAt(i, DATA_FIELD); break;
                                    case TEMPERATURE_DEGF_FIELD: arrAnalysis_Data[iIdx].dTempF = (Double)ChartRecorderTableModel.getValueAt(i, (int)ChartRecorderTableModel.getColmunList()[j]); break;
                                    case TEMPERATURE_DEGK_FIELD: arrAnalysis_Data[iIdx].dTempK = (Double)ChartRecorderTableModel.getValueAt(i, (int)ChartRecorderTableModel.getColmunList()[j]); break;
                                    case DEW_POINT_DEGC_FIELD: arrAnalysis_Data[iIdx].dDewPointC = (Double)ChartRecorderTableModel.getValueAt(i, (int)ChartRecorderTableModel.getColmunList()[j]); break;
                                    case DEW_POINT_DEGF_FIELD: arrAnalysis_Data[iIdx].dDewPointF = (Double)ChartRecorderTableModel.getValueAt(i, (int)ChartRecorderTableModel.getColmunList()[j]); break;
                                }
                                
                            }
                        }

                        // For entries after the first, this also runs right after an entry is
                        // created. It sets the entry's end to its own start with a zero interval,
                        // and the next status change overwrites both.
                        if ((iSrNo != 1))
                        {
                            arrAnalysis_Data[iIdx].endTime = dtDate;
                            arrAnalysis_Data[iIdx].Intervel =  new DateTime(dtDate.Ticks - arrAnalysis_Data[iIdx].startTime.Ticks).ToString(Constants.INTERVAL_FORMAT);
                        }
                    }

                    strPrevStatus = strCurStatus;
                }
            }

            // A run that is still open after the last row is closed at the filter's upper bound,
            // not at the time of the last sample.
            if (strPrevStatus == "Min" || strPrevStatus == "Max")
            {
                arrAnalysis_Data[iIdx].endTime = dtMaxInterval;
                arrAnalysis_Data[iIdx].Intervel = new DateTime(dtMaxInterval.Ticks - arrAnalysis_Data[iIdx].startTime.Ticks).ToString(Constants.INTERVAL_FORMAT);
            }

            return arrAnalysis_Data;
        }

        /// <summary>
        /// A value equal to either limit counts as "In". The limits are read from
        /// ChartRecorderFileData on every call.
        /// </summary>
        public string checkStatus(double value)
        {
            double dTempLow = ChartRecorderFileData.getAlarmTempLow();
            double dTempHigh = ChartRecorderFileData.getAlarmTempHigh();

            if (value < dTempLow)
                return "Min";
            else if (value > dTempHigh)
                return "Max";
            else
                return "In";
        }
    }
}

/*
 * Plots a ChartRecorderTableModel's readings with ZedGraph in a window sized to the screen. The
 * constructor keeps the records whose time lies inside the model's filter range, and the Load
 * handler scales the menu and toolbar to the screen. It then calls chartLoad, which has makeSeries
 * build the chart control, axes and alarm band before adding one line curve and four marker
 * series. The zoom handlers share minvalX/maxvalX/minvalY/maxvalY, narrowing them on zoom in and
 * restoring them on zoom out. Menu, toolbar and right-click context items all forward to the same
 * handlers for saving, printing, properties and zooming.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZedGraph;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing.Printing;


namespace DorveRix
{
    public partial class CCRGraph : Form
    {
        /// <summary>
        /// Supplies the alarm limits, filter range, records and column list read throughout the
        /// form.
        /// </summary>
        private ChartRecorderTableModel ChartRecorderTableModel;
        private ChartRecorderTableGridView ChartRecorderTableGridView;
        /// <summary>
        /// Filtered records in the model's order; setMinMaxX reads the first two and last two
        /// entries to pad the X range.
        /// </summary>
        private List<Constants.structData> allData;

        /// <summary>
        /// chart1 and chartArea1 stay null until makeSeries runs from the Load handler.
        /// </summary>
        ZedGraphControl chart1;
        GraphPane chartArea1;
        MasterPane masterPane;
        public LineItem dateTimeSeries;
        public LineItem tempCSeries;
        public LineItem doorOpenSeries;
        public LineItem doorCloseSeries;
        public LineItem supplyMainsSeries;
        public LineItem supplyBatterySeries;
        public String strChartArea;

        /// <summary>
        /// Column indexes; CheckOnlyHumidity compares the model's column ids against DATA_FIELD and
        /// DATE_AND_TIME_FIELD.
        /// </summary>
        private const int DATE_AND_TIME_FIELD = 0;
        private const int TEMPERATURE_DEGC_FIELD = 1;
        private const int DATA_FIELD = 2;
        private const int TEMPERATURE_DEGF_FIELD = 3;
        private const int TEMPERATURE_DEGK_FIELD = 4;
        private const int DEW_POINT_DEGC_FIELD = 5;
        private const int DEW_POINT_DEGF_FIELD = 6;

        /// <summary>
        /// Read once in the constructor; makeSeries and setMinMaxY ask the model again rather than
        /// using these.
        /// </summary>
        double alarmTempHigh;
        double alarmTempLow;

        /// <summary>
        /// Current visible axis ranges, changed by the zoom handlers; the X pair holds XDate day
        /// values and may be reversed (min above max) when records run newest first.
        /// </summary>
        private double minvalY;
        private double maxvalY;
        private double minvalX;
        private double maxvalX;

        /// <summary>
        /// Full-range snapshot taken by setMinMaxX and setMinMaxY; X zoom out restores from
        /// orgMinX/orgMaxX, while Y zoom out recomputes through setMinMaxY.
        /// </summary>
        private double orgMinX;
        private double orgMaxX;
        private double orgMinY;
        private double orgMaxY;


        public CCRGraph(ChartRecorderTableModel ccrTableMode)
        {
            InitializeComponent();
            this.ChartRecorderTableModel = ccrTableMode;
            this.ChartRecorderTableGridView = new ChartRecorderTableGridView();
            this.ChartRecorderTableGridView.setChartRecorderTableModel(this.ChartRecorderTableModel);
            // Screen.GetBounds(this) gives the bounds of the screen holding the form, so the
            // window covers that whole screen before being moved to the origin.
            this.SetBounds(Screen.GetBounds(this).X, Screen.GetBounds(this).Y,Screen.GetBounds(this).Width, Screen.GetBounds(this).Height);
            this.Location = new Point(0, 0);
            alarmTempHigh = this.ChartRecorderTableModel.getAlarmTempHigh();
            alarmTempLow = this.ChartRecorderTableModel.getAlarmTempLow();
            // Both bounds are inclusive: a record stamped exactly at filterMinDateTime or
            // filterMaxDateTime is kept, and the model's order is preserved.
            allData = this.ChartRecorderTableModel.getAllData().Where(x => x.dateTime >= this.ChartRecorderTableModel.filterMinDateTime).Where(x => x.dateTime <= this.ChartRecorderTableModel.filterMaxDateTime).ToList();
        }

       
        /// <summary>
        /// Sizes scale with the screen: on a 1920x1080 screen the menu gets 1080*24/1024 = 25 px
        /// (integer division) and the toolbar items 1920*47/1280 = 70 px, the strip 73 px. This
        /// sizing runs before chartLoad because makeSeries places the chart below both strips using
        /// their heights.
        /// </summary>
        private void LMGraph_Load(object sender, EventArgs e)
        {
            int menuHeight, toolbarHeight;
            menuHeight = (Screen.GetBounds(this).Height * 24) / 1024;
            menuStripLMGraph.Height = menuHeight;
            toolbarHeight = (Screen.GetBounds(this).Width * 47) / 1280;
            toolStripLMGraph.Height = toolbarHeight + 3;
            toolStripLMGraph.ImageScalingSize = new System.Drawing.Size(toolbarHeight, toolbarHeight);
            saveGraphButton.Size = new System.Drawing.Size(toolbarHeight, toolbarHeight);
            printGraphButton.Size = new System.Drawing.Size(toolbarHeight, toolbarHeight);
            space1Label.Size = new System.Drawing.Size(toolbarHeight, toolbarHeight);
            zoomInBothAxisButton.Size = new System.Drawing.Size(toolbarHeight, toolbarHeight);
            zoomOutBothAxisButton.Size = new System.Drawing.Size(toolbarHeight, toolbarHeight);
            space2Label.Size = new System.Drawing.Size(toolbarHeight, toolbarHeight);
            graphPropertiesButton.Size = new System.Drawing.Size(toolbarHeight, toolbarHeight);
            exitButton.Size = new System.Drawing.Size(toolbarHeight, toolbarHeight);
            try
            {

                chartLoad();
            }
            catch (Exception ex)
            {
                // A failure while building the chart is reported and logged instead of closing the
                // form.
                MyMessageBox.ShowBox("Error during chart load.", "Error", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Error);
                AuditTrail.IxveLixLog.WriteMsg(ex.Message);
            }
            // Replaces the provisional placement from makeSeries, using ClientRectangle so the
            // chart fills the client area under the two strips.
            chart1.Location = new Point(0, this.menuStripLMGraph.Height + this.toolStripLMGraph.Height);
            chart1.Size = new Size(this.ClientRectangle.Width, this.ClientRectangle.Height - (this.menuStripLMGraph.Height + this.toolStripLMGraph.Height));
            // Attached here rather than in the designer because chart1 only exists after
            // chartLoad.
            chart1.MouseUp += new MouseEventHandler(showContextMenuLMGraph);
            
        }

        /// <summary>
        /// Writes the chart's current image to a file whose format follows the chosen filter entry.
        /// </summary>
        private void saveGraphMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter =
                  "PNG Format (*.png)|*.png|" +
                  "Gif Format (*.gif)|*.gif|" +
                  "Jpeg Format (*.jpg)|*.jpg|" +
                  "Tiff Format (*.tif)|*.tif|" +
                  "Bmp Format (*.bmp)|*.bmp";
            using (saveFileDialog)
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                
                    // FilterIndex is 1-based; entry 1 (PNG) and any unmatched index keep PNG.
                    ImageFormat format = ImageFormat.Png;
                
                    if (saveFileDialog.FilterIndex == 2)
                        format = System.Drawing.Imaging.ImageFormat.Gif;
                    else if (saveFileDialog.FilterIndex == 3)
                        format = System.Drawing.Imaging.ImageFormat.Jpeg;
                    else if (saveFileDialog.FilterIndex == 4)
                        format = System.Drawing.Imaging.ImageFormat.Tiff;
                    else if (saveFileDialog.FilterIndex == 5)
                        format = System.Drawing.Imaging.ImageFormat.Bmp;
                    
                    // OpenFile returns the stream for the user's chosen path; the image is written
                    // and the stream closed only when one is returned.
                    System.IO.Stream fileStream = saveFileDialog.OpenFile();
                    if (fileStream != null)
                    {
                            chart1.GetImage().Save(fileStream,format);
                            fileStream.Close();
                    }
                
               
            }


        }
        /// <summary>
        /// Shows page setup and then the print dialog on the chart's PrintDocument; cancelling
        /// either dialog prints nothing, and any exception is reported and logged.
        /// </summary>
        private void printGraphMenuItem_Click(object sender, EventArgs e)
        { 
            PrintDocument printDocument = chart1.PrintDocument;
            try
            {
                if (printDocument != null)
                {
                    PageSetupDialog pageSetupDialog = new PageSetupDialog();
                    {
                        pageSetupDialog.Document = printDocument;
                        using (pageSetupDialog)
                        if (pageSetupDialog.ShowDialog() == DialogResult.OK)
                        {
                            // Copies the page setup choices back to the document so the print
                            // dialog and the printout use them.
                            printDocument.PrinterSettings = pageSetupDialog.PrinterSettings;
                            printDocument.DefaultPageSettings = pageSetupDialog.PageSettings;
                            PrintDialog printDialog = new PrintDialog();
                            printDialog.Document = printDocument;
                            using (printDialog)
                            if (printDialog.ShowDialog() == DialogResult.OK)
                                printDocument.Print();
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                MyMessageBox.ShowBox("Error printing.", "Error", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Error);
                AuditTrail.IxveLixLog.WriteMsg(ex.Message);
            }

        }
        private void exitButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        private void graphPropertiesButton_Click(object sender, EventArgs e)
        {
            // Passes the live control, pane and model; each click opens a new modeless window.
            GraphProperties graphProperties = new GraphProperties(chart1,chartArea1,this.ChartRecorderTableModel);
            graphProperties.StartPosition = FormStartPosition.CenterScreen;
            graphProperties.Show();

        }
        /// <summary>
        /// makeSeries must run first because it creates chart1 and chartArea1. Every reading (code
        /// N) goes into the temperature curve. Records coded O, C, M or B are plotted as markers at
        /// the same temperature.
        /// </summary>
        public void chartLoad()
        {
            makeSeries();
            PointPairList dateTimebuffer = new PointPairList();
            PointPairList doorOpenbuffer = new PointPairList();
            PointPairList doorClosebuffer = new PointPairList();
            PointPairList supplyMainbuffer = new PointPairList();
            PointPairList supplyBatterybuffer = new PointPairList();
           
            double x, y;
            for (int i = 0; i < allData.Count; i++)
            {
                DateTime tmp = allData[i].dateTime;
                // XDate turns the DateTime into the day-based double ZedGraph uses for date axes.
                x = new XDate(tmp);

                y = allData[i].data;
                if (allData[i].code == 'N')
                    dateTimebuffer.Add(x, y);
                
                // Each code check is independent. Codes other than these four and N are not
                // plotted.
                if(allData[i].code == 'O' )
                    doorOpenbuffer.Add(x, y);
                if (allData[i].code == 'C')
                    doorClosebuffer.Add(x, y);
                if (allData[i].code == 'M')
                    supplyMainbuffer.Add(x, y);
                if (allData[i].code == 'B')
                    supplyBatterybuffer.Add(x, y);
            }

            // Sorting by X makes the temperature line join points in time order even when records
            // arrive newest first.
            dateTimebuffer.Sort(SortType.XValues);
            doorOpenbuffer.Sort(SortType.XValues);
            doorClosebuffer.Sort(SortType.XValues);
            supplyMainbuffer.Sort(SortType.XValues);
            supplyBatterybuffer.Sort(SortType.XValues); 
            
            // Only the temperature curve keeps its connecting line; the four marker series hide
            // theirs below so they show as symbols only.
            dateTimeSeries = chartArea1.AddCurve("Temperature (C)", dateTimebuffer, System.Drawing.Color.Red, SymbolType.Default);
            dateTimeSeries.Line.Width = 2;

            doorOpenSeries = chartArea1.AddCurve("Door Open", doorOpenbuffer, Color.Blue, SymbolType.Circle);
            doorOpenSeries.Symbol.Border.Width = 2;
            doorOpenSeries.Line.IsVisible = false;

            doorCloseSeries = chartArea1.AddCurve("Door Close", doorClosebuffer, Color.Blue, SymbolType.Star);
            doorCloseSeries.Symbol.Border.Width = 2;
            doorCloseSeries.Line.IsVisible = false;
            
            supplyMainsSeries = chartArea1.AddCurve("Supply Mains", supplyMainbuffer, Color.Green, SymbolType.Diamond);
            supplyMainsSeries.Symbol.Border.Width = 2;
            supplyMainsSeries.Line.IsVisible = false;

            supplyBatterySeries = chartArea1.AddCurve("Supply Battery", supplyBatterybuffer, Color.Green, SymbolType.Plus);
            supplyBatterySeries.Symbol.Border.Width = 2;
            supplyBatterySeries.Line.IsVisible = false;

            // The Date axis type makes the XDate values display as dates in the shared format.
            chartArea1.XAxis.Type = AxisType.Date;
            chartArea1.XAxis.Scale.Format = Constants.DATE_AND_TIME_FORMAT;
            
            // Recomputes axis layout after the curves are added, before the chart is shown.
            chart1.AxisChange();
        }
        /// <summary>
        /// Creates chart1 and its pane, styles title, legend, borders and axes, sets the starting
        /// axis ranges, draws the alarm band with its label and adds the control to the form.
        /// </summary>
        private void makeSeries()
        {
            chart1 = new ZedGraph.ZedGraphControl();
            chartArea1 = chart1.GraphPane;
            masterPane = new MasterPane("", new Rectangle(0, 0, this.Size.Width, this.Size.Height));
            //CAPTION
            chartArea1.Title.Text = System.IO.Path.GetFileName(refObject.objChartRecorderMain.FILE_NAME);
            chartArea1.Title.FontSpec.Family = "Arial";
            chartArea1.Title.FontSpec.Size = 12f;
            chartArea1.Title.FontSpec.FontColor = System.Drawing.Color.Black;
            chartArea1.Title.FontSpec.IsBold = true;
            chartArea1.Legend.Position = LegendPos.BottomCenter;
            chartArea1.Legend.FontSpec.Family = "Arial";
            chartArea1.Legend.FontSpec.Size = 8f;
            chartArea1.Legend.Border.IsVisible = false;
            chartArea1.Legend.Fill.IsVisible = false;
            chartArea1.Fill = new Fill(Color.White, Color.Bisque, 45.0F);
            chartArea1.Border.Color = System.Drawing.Color.DarkOrange;
            chartArea1.Border.Style = System.Drawing.Drawing2D.DashStyle.Solid;
            chartArea1.Border.Width = 2;
            chartArea1.Chart.Fill = new Fill(Color.White, Color.SlateGray, 45.0F);
            chartArea1.Chart.Border.Color = System.Drawing.Color.Gray;
            chartArea1.Chart.Border.Style = System.Drawing.Drawing2D.DashStyle.Solid;
            chartArea1.Chart.Border.Width = 2;

            //X-AXIS
            chartArea1.XAxis.Title.Text = "Date & Time";
            chartArea1.XAxis.Title.FontSpec.Family = "Arial";
            chartArea1.XAxis.Title.FontSpec.Size = 12f;
            chartArea1.XAxis.Title.FontSpec.IsBold = true;
            chartArea1.XAxis.Scale.FontSpec.Family = "Trebuchet MS";
            chartArea1.XAxis.Scale.FontSpec.Size = 8.25f;
            chartArea1.XAxis.Scale.FontSpec.IsBold = false;
            chartArea1.XAxis.Color = System.Drawing.Color.Gray;
            // Must run before the range is applied; with fewer than two records setMinMaxX fails
            // silently and leaves both values at their default 0.
            setMinMaxX();
            // Records stored newest first make minvalX larger than maxvalX, so the pair is swapped
            // to keep Min below Max.
            if (minvalX < maxvalX)
            {
                chartArea1.XAxis.Scale.Min = minvalX;
                chartArea1.XAxis.Scale.Max = maxvalX;
            }
            else
            {
                chartArea1.XAxis.Scale.Min = maxvalX;
                chartArea1.XAxis.Scale.Max = minvalX;
            }
            chartArea1.XAxis.IsVisible = true;

            //Y-AXIS
            chartArea1.YAxis.Title.Text = "Temperature";
            chartArea1.YAxis.Title.FontSpec.Family = "Arial";
            chartArea1.YAxis.Title.FontSpec.Size = 12f;
            chartArea1.YAxis.Title.FontSpec.IsBold = true;
            chartArea1.YAxis.Scale.FontSpec.Family = "Trebuchet MS";
            chartArea1.YAxis.Scale.FontSpec.Size = 8.25f;
            chartArea1.YAxis.Scale.FontSpec.IsBold = false;
            chartArea1.YAxis.Color = System.Drawing.Color.Gray;
            setMinMaxY();
            // The long cast truncates toward zero: data 3.4 to 30.2 gives minvalY -1.6 and maxvalY
            // 35.2, shown as -1 to 35.
            chartArea1.YAxis.Scale.Min = (long)minvalY;
            chartArea1.YAxis.Scale.Max = (long)maxvalY;
            
            chartArea1.YAxis.IsVisible = true;
           

            double tempHigh = this.ChartRecorderTableModel.getAlarmTempHigh();
            double tempLow = this.ChartRecorderTableModel.getAlarmTempLow();

            // X runs 0 to 1 as chart fractions so the band spans the full plot width; Y is in
            // scale units, with the top edge at the high alarm value and a height of the alarm
            // span.
            BoxObj box = new BoxObj(0, tempHigh, 1, tempHigh - tempLow, Color.Empty, Color.FromArgb(150, Color.LightBlue));
            box.Fill = new Fill(Color.White, Color.FromArgb(200, Color.LightBlue), 45.0F);
            // Kept behind the curves and clipped so a band outside the visible Y range does not
            // spill over the axes.
            box.ZOrder = ZOrder.E_BehindCurves;
            box.IsClippedToChartRect = true;
            box.Location.CoordinateFrame = CoordType.XChartFractionYScale;
            chartArea1.GraphObjList.Add(box);

            // The frame given to the constructor is replaced below by XChartFractionYScale, so X 0
            // puts the label at the plot's left edge, top-aligned on the high alarm value.
            TextObj text = new TextObj("Temperature : "+tempLow.ToString()+" to "+tempHigh.ToString(), 0, tempHigh, CoordType.AxisXY2Scale,
                        AlignH.Left, AlignV.Top);
            // Turn off the border and background fill
            text.FontSpec.Fill.IsVisible = false;
            text.FontSpec.Border.IsVisible = false;
            text.FontSpec.Size = 8;
            text.FontSpec.IsBold = false;
            text.FontSpec.IsItalic = true;
            text.Location.CoordinateFrame = CoordType.XChartFractionYScale;
            text.IsClippedToChartRect = true;
            chartArea1.GraphObjList.Add(text);



            // Scroll bars follow the data range automatically; hovering a point raises
            // PointValueEvent, handled by MyPointValueHandler.
            chart1.IsShowHScrollBar = true;
            chart1.IsShowVScrollBar = true;
            chart1.IsAutoScrollRange = true;
            chart1.IsShowPointValues = true;
            chart1.PointValueEvent += new ZedGraphControl.PointValueHandler(MyPointValueHandler);
            // Provisional placement; the Load handler resizes the chart to the client area
            // afterwards.
            chart1.Location = new Point(0,this.menuStripLMGraph.Height + this.toolStripLMGraph.Height);
            chart1.Size = new Size(this.Width, this.Height - this.menuStripLMGraph.Height - this.toolStripLMGraph.Height);

            
            this.Controls.Add(chart1);

        }

        /// <summary>
        /// Lowest non-NaN reading; an empty or null list returns double.MinValue instead.
        /// </summary>
        private double getMinimumValueY()
        {
            double tempValue = double.MinValue;
            if (allData?.Count > 0)
                tempValue = allData.Where(x => !double.IsNaN(x.data)).Select(x => x.data).Min();
            return tempValue;
        }
        /// <summary>
        /// Highest non-NaN reading; an empty list returns double.MaxValue instead.
        /// </summary>
        private double getMaximumValueY()
        {
            double tempValue = double.MaxValue;
            if (allData.Count > 0)
                tempValue = (allData.Where(x => !double.IsNaN(x.data)).Select(x => x.data).Max());
            return tempValue;
        }
        private void zoomInBothAxisButton_Click(object sender, EventArgs e)
        {
            bothAxisZoomInToolStripMenuItem_Click(sender, e);
        }

        private void zoomOutBothAxisButton_Click(object sender, EventArgs e)
        {
            bothAxisZoomOutBothAxisMenuItem_Click(sender, e);
        }
        /// <summary>
        /// Zooms X first, then Y, each with its own range update and refresh.
        /// </summary>
        private void bothAxisZoomInToolStripMenuItem_Click(object sender, EventArgs e)
        {
            xAxisZoomInToolStripMenuItem_Click(sender, e);
            yAxisZoomInToolStripMenuItem_Click(sender, e);
        }
        private void bothAxisZoomOutBothAxisMenuItem_Click(object sender, EventArgs e)
        {
            xAxisZoomOutToolStripMenuItem1_Click(sender, e);
            yAxisZoomOutToolStripMenuItem1_Click(sender, e);
        }
        /// <summary>
        /// Cuts a quarter of the span from each end, keeping the middle half: a range of 100 to 108
        /// becomes 102 to 106, and each further click halves it again. A reversed pair shrinks the
        /// same way, since the negative span moves both ends toward the centre.
        /// </summary>
        private void xAxisZoomInToolStripMenuItem_Click(object sender, EventArgs e)
        {
            double tempMinValX = minvalX + (0.25 * (maxvalX - minvalX));
            double tempMaxValX = maxvalX - (0.25 * (maxvalX - minvalX));
            minvalX = tempMinValX;
            maxvalX = tempMaxValX;
            // Records newest first give minvalX above maxvalX; the axis takes them in order.
            chartArea1.XAxis.Scale.Min = Math.Min(minvalX, maxvalX);
            chartArea1.XAxis.Scale.Max = Math.Max(minvalX, maxvalX);
            chart1.Refresh();
           
        }
        private void yAxisZoomInToolStripMenuItem_Click(object sender, EventArgs e)
        {
            double tempMinValY = minvalY + (0.25 * (maxvalY - minvalY));
            double tempMaxValY = maxvalY - (0.25 * (maxvalY - minvalY));
            // The "F" format rounds to the culture's default decimal digits, usually two, before
            // parsing back: a range of -2 to 38 (span 40) becomes 8 to 28.
            minvalY = double.Parse(string.Format("{0:F}", tempMinValY));
            maxvalY = double.Parse(string.Format("{0:F}", tempMaxValY));
            chartArea1.YAxis.Scale.Min = minvalY;
            chartArea1.YAxis.Scale.Max = (maxvalY);
            chart1.Refresh();
            
     
        }
        private void xAxisZoomOutToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // The next zoom in starts again from the whole range.
            minvalX = orgMinX;
            maxvalX = orgMaxX;
            chartArea1.XAxis.Scale.Min = Math.Min(orgMinX, orgMaxX);
            chartArea1.XAxis.Scale.Max = Math.Max(orgMinX, orgMaxX);
            chart1.Refresh();
        }
        /// <summary>
        /// Rebuilds the Y range from the data and the model's current alarm limits, so the next
        /// zoom in starts from the full range.
        /// </summary>
        private void yAxisZoomOutToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            setMinMaxY();
            chartArea1.YAxis.Scale.Min = minvalY;
            chartArea1.YAxis.Scale.Max = (maxvalY);
            chart1.Refresh();
        }
        
        /// <summary>
        /// Pops one state off ZedGraph's own zoom stack, which is separate from the minvalX/minvalY
        /// ranges used by the menu zoom. With both sync flags false, only chartArea1's stack is
        /// popped.
        /// </summary>
        public void ZoomOut()
        {
            if (chartArea1 != null && !chartArea1.ZoomStack.IsEmpty)
            {
                ZedGraph.ZoomState.StateType type = chartArea1.ZoomStack.Top.Type;
                ZedGraph.ZoomState zoomState = new ZedGraph.ZoomState(chartArea1, type);
                ZedGraph.ZoomState prevState = null;

                if (_isSynchronizeXAxes || _isSynchronizeYAxes)
                {
                    foreach (GraphPane pane in masterPane.PaneList)
                    {
                        ZedGraph.ZoomState tempState = pane.ZoomStack.Pop(pane);
                        if (pane == chartArea1)
                            prevState = tempState;
                    }
                }
                else
                    prevState = chartArea1.ZoomStack.Pop(chartArea1);

                this.Refresh();
            }
        }
        /// <summary>
        /// Same as ZoomOut, but PopAll returns the pane to the first state on its zoom stack.
        /// </summary>
        public void ZoomOutAll()
        {
            if (chartArea1 != null && !chartArea1.ZoomStack.IsEmpty)
            {
                ZedGraph.ZoomState.StateType type = chartArea1.ZoomStack.Top.Type;
                ZedGraph.ZoomState zoomState = new ZedGraph.ZoomState(chartArea1, type);
                ZedGraph.ZoomState prevState = null;

                if (_isSynchronizeXAxes || _isSynchronizeYAxes)
                {
                    foreach (GraphPane pane in masterPane.PaneList)
                    {
                        ZedGraph.ZoomState tempState = pane.ZoomStack.PopAll(pane);
                        if (pane == chartArea1)
                            prevState = tempState;
                    }
                }
                else
                    prevState = chartArea1.ZoomStack.PopAll(chartArea1);

                this.Refresh();
            }
        }

        /// <summary>
        /// Pads the X range by one sample interval at each end: records at 10:00, 10:05 … 11:00
        /// give 9:55 to 11:05. If records run newest first, minvalX lands after maxvalX, both still
        /// padded outward. With fewer than two records the index fails, the exception is swallowed
        /// and the fields, including the org snapshot, keep their old values.
        /// </summary>
        private void setMinMaxX()
        {
            try
            {
                double d1, d2;
                d1 = new ZedGraph.XDate(allData[0].dateTime);

                d2 = new ZedGraph.XDate(allData[1].dateTime);

                minvalX = d1 - (d2 - d1);

                d1 = new ZedGraph.XDate(allData[allData.Count - 1].dateTime);

                d2 = new ZedGraph.XDate(allData[allData.Count - 2].dateTime);

                maxvalX = d1 + (d1 - d2);
                orgMinX = minvalX;
                orgMaxX = maxvalX;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds 5 degrees below and above the data, then widens to include both alarm limits. Data
        /// 10 to 20 with alarms 2 to 8 gives 5, replaced by 2, and 25, which stays.
        /// </summary>
        private void setMinMaxY()
        {
            

            minvalY = getMinimumValueY() - 5;

            maxvalY = getMaximumValueY() + 5;

            minvalY = minvalY < this.ChartRecorderTableModel.getAlarmTempLow() ? minvalY : this.ChartRecorderTableModel.getAlarmTempLow();
            maxvalY = maxvalY > this.ChartRecorderTableModel.getAlarmTempHigh() ? maxvalY : this.ChartRecorderTableModel.getAlarmTempHigh();

            orgMinY = minvalY;
            orgMaxY = maxvalY;
        }
     
  
        private void showContextMenuLMGraph(object sender,MouseEventArgs e)
        {
            
            // Only the right button opens the menu, placed at the click point relative to the
            // chart control that raised the event.
            if (e.Button == MouseButtons.Right)
            {
                contextMenuLMGraph.Show((Control)sender, e.X, e.Y);
            }
        }
        /// <summary>
        /// Context menu items forward to the same handlers as the main menu and toolbar.
        /// </summary>
        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            graphPropertiesButton_Click(sender, e);
        }
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            saveGraphMenuItem_Click(sender, e);
        }

        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            printGraphMenuItem_Click(sender, e);
        }

        /// <summary>
        /// The context Zoom In submenu maps to the main menu's zoom-in handlers.
        /// </summary>
        private void bothAxisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bothAxisZoomInToolStripMenuItem_Click(sender, e);
        }

        private void xAxisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            xAxisZoomInToolStripMenuItem_Click(sender, e);
        }

        private void yAxisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            yAxisZoomInToolStripMenuItem_Click(sender, e);
        }

        /// <summary>
        /// The context Zoom Out submenu maps to the main menu's zoom-out handlers.
        /// </summary>
        private void bothAxisToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            bothAxisZoomOutBothAxisMenuItem_Click(sender, e);
        }

        private void xAxisToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            xAxisZoomOutToolStripMenuItem1_Click(sender, e);
        }

        private void yAxisToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            yAxisZoomOutToolStripMenuItem1_Click(sender, e);
        }
        /// <summary>
        /// Returns null until the Load handler has built the chart.
        /// </summary>
        public ZedGraphControl getChart()
        {
            return chart1;
        }

        /// <summary>
        /// Returns true when every column id in the model's list is DATA_FIELD or
        /// DATE_AND_TIME_FIELD, and also when the list is empty.
        /// </summary>
        private bool CheckOnlyHumidity()
        {
            foreach (int columnId in ChartRecorderTableModel.getColmunList())
            {
                if(columnId == DATA_FIELD || columnId == DATE_AND_TIME_FIELD)
                {
                    continue;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Decide whether ZoomOut and ZoomOutAll pop the stacks of every pane in masterPane; both
        /// start false.
        /// </summary>
        bool _isSynchronizeXAxes = false;
        bool _isSynchronizeYAxes = false;
    }
}

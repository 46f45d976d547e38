/*
 * Shows the titles, Y-axis range and grid setting of a ZedGraph pane for editing, and writes them
 * straight back to that same pane when Apply is pressed. The control then rescales and repaints.
 * Because the pane itself is edited, each applied change shows at once and stays after the dialog
 * closes. Close only dismisses the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;

namespace DorveRix
{
    /// <summary>
    /// Changes how the batch graph looks: its titles, the temperature range shown and the grid.
    /// The changes are applied to the live graph.
    /// </summary>
    public class GraphProperties : Form
    {
        private ZedGraphControl chart;
        private GraphPane pane;
        private TextBox txtTitle;
        private TextBox txtXTitle;
        private TextBox txtYTitle;
        private TextBox txtYMin;
        private TextBox txtYMax;
        private CheckBox chkGrid;

        public GraphProperties(ZedGraphControl chart, GraphPane pane, ChartRecorderTableModel chartRecorderTableModel)
        {
            this.chart = chart;
            this.pane = pane;
            InitializeComponent();
            txtTitle.Text = pane.Title.Text;
            txtXTitle.Text = pane.XAxis.Title.Text;
            txtYTitle.Text = pane.YAxis.Title.Text;
            txtYMin.Text = pane.YAxis.Scale.Min.ToString();
            txtYMax.Text = pane.YAxis.Scale.Max.ToString();
            // The grid box starts from the X axis alone, though Apply sets the grid on both axes.
            chkGrid.Checked = pane.XAxis.MajorGrid.IsVisible;
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            // Both bounds must be numeric, and the minimum strictly below the maximum: 10 and 5,
            // or 5 and 5, are refused, and the pane is left untouched.
            if (!Constants.IsNumeric(txtYMin.Text) || !Constants.IsNumeric(txtYMax.Text)
                || double.Parse(txtYMin.Text) >= double.Parse(txtYMax.Text))
            {
                MyMessageBox.ShowBox("Temperature range must be two numbers, the first lower.", "Graph Properties",
                    MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Error);
                return;
            }
            pane.Title.Text = txtTitle.Text;
            pane.XAxis.Title.Text = txtXTitle.Text;
            pane.YAxis.Title.Text = txtYTitle.Text;
            pane.YAxis.Scale.Min = double.Parse(txtYMin.Text);
            pane.YAxis.Scale.Max = double.Parse(txtYMax.Text);
            pane.XAxis.MajorGrid.IsVisible = chkGrid.Checked;
            pane.YAxis.MajorGrid.IsVisible = chkGrid.Checked;
            // AxisChange makes ZedGraph lay the axes out again after the edits, and Invalidate
            // then queues a repaint of the control.
            chart.AxisChange();
            chart.Invalidate();
        }

        private TextBox addField(string caption, int y)
        {
            this.Controls.Add(new System.Windows.Forms.Label { Text = caption, Location = new Point(12, y + 3), Size = new Size(120, 20) });
            TextBox textBox = new TextBox { Location = new Point(135, y), Size = new Size(200, 22) };
            this.Controls.Add(textBox);
            return textBox;
        }

        private void InitializeComponent()
        {
            this.txtTitle = addField("Title :", 12);
            this.txtXTitle = addField("X Axis Title :", 42);
            this.txtYTitle = addField("Y Axis Title :", 72);
            this.txtYMin = addField("Temperature Min :", 102);
            this.txtYMax = addField("Temperature Max :", 132);
            this.chkGrid = new CheckBox { Text = "Show Grid", Location = new Point(135, 162), Size = new Size(150, 20) };
            Button btnApply = new Button { Text = "Apply", Location = new Point(179, 195), Size = new Size(75, 23) };
            btnApply.Click += new EventHandler(btnApply_Click);
            Button btnClose = new Button { Text = "Close", Location = new Point(260, 195), Size = new Size(75, 23) };
            btnClose.Click += (s, e) => Close();
            this.Controls.AddRange(new Control[] { chkGrid, btnApply, btnClose });
            this.AcceptButton = btnApply;
            this.ClientSize = new Size(347, 230);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Text = "Graph Properties";
        }
    }
}

/*
 * Builds a panel that fills the first pane of a SplitContainer. It shows either the word Offline
 * or a two-column table of the recorder's identification, and puts itself into that pane in place
 * of whatever was there. The constructor only stores the container, the device and the offline
 * flag; setChartRecorderScreen must be called to fill and place the panel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DorveRix
{
    /// <summary>
    /// The left side of the main window: what the connected recorder reports about itself (its
    /// MEI device identification), or that the program is offline.
    /// </summary>
    public class MEIPanel : Panel
    {
        private SplitContainer splitContainer;
        private ChartRecorderDevice chartRecorderDevice;
        private bool offline;

        public MEIPanel(SplitContainer sc, ChartRecorderDevice _chartRecorderDevice, bool _offline)
        {
            this.splitContainer = sc;
            this.chartRecorderDevice = _chartRecorderDevice;
            this.offline = _offline;
            this.Dock = DockStyle.Fill;
            this.BackColor = Color.LightGoldenrodYellow;
        }

        public void setChartRecorderScreen()
        {
            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
            Label title = new Label
            {
                Dock = DockStyle.Top,
                Height = 40,
                Font = new Font("Tahoma", 12F, FontStyle.Bold),
                ForeColor = Color.DarkSlateBlue,
                TextAlign = ContentAlignment.MiddleCenter
            };
            // Offline is shown when the flag is set, no device was given or no modbus instance
            // exists, so the table is filled only when both sources are present.
            if (offline || chartRecorderDevice == null || modbus.GetInstance() == null)
            {
                title.Text = "Offline";
            }
            else
            {
                title.Text = "ChartRecorder";
                modbus.deviceIdentification_1 id = modbus.GetInstance().structDeciceId_1;
                addRow(table, "Company", id.CompanyName);
                addRow(table, "Product Code", chartRecorderDevice.getProductCode());
                addRow(table, "Serial No.", chartRecorderDevice.getSerialNumber());
                addRow(table, "Version", chartRecorderDevice.getVersion());
                addRow(table, "Channels", id.MaxChannel.ToString());
                addRow(table, "Memory Size", id.MemorySize.ToString());
                // The battery value is taken as tenths of a volt: a reading of 123 shows as 12.3
                // V.
                addRow(table, "Battery", (id.BatteryVoltage / 10.0).ToString("0.0") + " V");
            }
            // The table is added before the title. With both docked to the top, the later-added
            // title is docked first and ends up above the table.
            this.Controls.Add(table);
            this.Controls.Add(title);
            // Clearing Panel1 first leaves this panel as the pane's only control.
            splitContainer.Panel1.Controls.Clear();
            splitContainer.Panel1.Controls.Add(this);
        }

        private void addRow(TableLayoutPanel table, string name, string value)
        {
            table.Controls.Add(new Label { Text = name + " :", AutoSize = true, Font = new Font("Tahoma", 9F, FontStyle.Bold) });
            table.Controls.Add(new Label { Text = value, AutoSize = true, Font = new Font("Tahoma", 9F) });
        }

        public SplitContainer getMEISplitContainer()
        {
            return splitContainer;
        }
    }
}

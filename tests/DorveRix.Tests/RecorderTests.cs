/*
 * Drives the main window and recorder classes end to end against a Recorder server on loopback.
 * Each test gets its own server with three stored readings and a current reading, a DialogDriver
 * that answers message boxes and records their text, and a shown main form. Connect goes through
 * clsConnectToCCR, which sets the shared Constants.OFFLINE flag, and the tests read the refObject
 * objects afterwards. Dispose takes the form offline and waits for the background worker before it
 * closes the form and stops the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DorveRix;
using RecorderStandIn;
using Xunit;
using Disp = DorveRix.DorveRix;

namespace DorveRix.Tests
{
    // The recorder jobs as the main window runs them, against the recorder stand-in on 127.0.0.1.
    public sealed class RecorderTests : IDisposable
    {
        private readonly Recorder recorder = new Recorder(0);
        /// <summary>
        /// The driver's timer fires only while a message loop runs, that is, during
        /// Application.DoEvents in Pump or inside a modal dialog's own loop.
        /// </summary>
        private readonly DialogDriver driver = new DialogDriver();
        private readonly Disp form = new Disp();

        public RecorderTests()
        {
            // The readings are 10 minutes apart from CrFile.Start. Only the second has the
            // door-open bit, and it comes back as code 'O' in the downloaded batch while the
            // others are 'C'.
            recorder.AddReading(CrFile.Start, 4.5f, Recorder.StatusOnMains);
            recorder.AddReading(CrFile.Start.AddMinutes(10), 5.25f, Recorder.StatusOnMains | Recorder.StatusDoorOpen);
            recorder.AddReading(CrFile.Start.AddMinutes(20), 6f, Recorder.StatusOnMains);
            recorder.CurrentReading = 7.5f;
            recorder.Start();
            // The TCP sender is reset before the form can send any request.
            ModbusDeviceTests.UseSender(com.dalrodor.comm.enumCommunicationType.TCPIP);
            form.Show();
            Application.DoEvents();
        }

        private void Connect()
        {
            // connectToCCR returns false when the recorder is found and true when it is not, as
            // AFailedConnectionLeavesTheProgramOffline checks.
            Assert.False(new clsConnectToCCR().connectToCCR("127.0.0.1", recorder.Port, 1));
        }

        private static ChartRecorderDevice Device { get { return refObject.objChartRecorderDevice; } }

        // Runs the message loop until the condition holds; the polling worker sleeps 10 s a pass.
        private static void Pump(Func<bool> condition)
        {
            // 30 s covers at least two passes of the polling worker. The final assert turns a
            // timeout into a failure instead of a silent return.
            for (DateTime end = DateTime.Now.AddSeconds(30); !condition() && DateTime.Now < end; System.Threading.Thread.Sleep(20))
                Application.DoEvents();
            Assert.True(condition());
        }

        private static string[] Texts(Control parent)
        {
            // Depth-first: each control's own text comes before the texts of its children.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c.Text }.Concat(Texts(c))).ToArray();
        }

        public void Dispose()
        {
            // goOffline lets the worker finish, and Pump waits for that before Close. bw is null
            // when no test started polling.
            form.goOffline();
            Pump(() => Disp.bw == null || !Disp.bw.IsBusy);
            form.Close();
            driver.Dispose();
            recorder.Dispose();
        }

        [Fact]
        public void ConnectingReadsTheDeviceIdentification()
        {
            Connect();

            Assert.False(Constants.OFFLINE);
            // Single() also requires that exactly one message box appeared.
            Assert.Equal("ChartRecorder Found On 127.0.0.1", driver.Texts.Single());
            modbus.deviceIdentification_1 id = modbus.GetInstance().structDeciceId_1;
            Assert.Equal(new object[] { "Stand-in Instruments", "CCR-T100", "V1.0.0", "SB000001", 1, 1024, 36 },
                new object[] { id.CompanyName, id.ProductCode, id.Version, id.SerialNumber, id.MaxChannel, id.MemorySize, id.BatteryVoltage });
            Assert.Equal(600, Device.getBatchConfiguration().getInterval());
        }

        [Fact]
        public void TheMEIPanelShowsWhatTheRecorderReports()
        {
            Connect();

            // The MEI panel sits in Panel1 of the only SplitContainer. Subset needs just these
            // four values among all the texts found within it.
            string[] shown = Texts(form.Controls.OfType<SplitContainer>().Single().Panel1.Controls.OfType<MEIPanel>().Single());
            Assert.Subset(new HashSet<string>(shown), new HashSet<string> { "CCR-T100", "SB000001", "V1.0.0", "1024" });
        }

        [Fact]
        public void TheConnectDialogRefusesAnEmptyPortNumber()
        {
            using (ConnectToCCR dialog = new ConnectToCCR(form))
            {
                // The dialog is shown without a modal loop and filled through its private
                // controls. The port box stays empty, which must produce the message and leave the
                // program offline.
                dialog.Show();
                ((ComboBox)DialogDriver.Field(dialog, "cmbDeviceType")).SelectedIndex = 1;
                ((TextBox)DialogDriver.Field(dialog, "txtIPAddress")).Text = "127.0.0.1";
                ((TextBox)DialogDriver.Field(dialog, "txtDeviceAddress")).Text = "1";
                ((Button)DialogDriver.Field(dialog, "btnConnectTCP")).PerformClick();
                Assert.Equal(new[] { "Invalid Port Number or Device Address." }, driver.Texts);
                Assert.True(Constants.OFFLINE);
            }
        }

        [Fact]
        public void UsbConnectWithNoDeviceReportsTheRecorderNotFound()
        {
            // The overload with no arguments finds no device here and returns true, as a failed
            // TCP connect does.
            Assert.True(new clsConnectToCCR().connectToCCR());
            Assert.True(Constants.OFFLINE);
            Assert.Equal("ChartRecorder Not found", driver.Texts.Single());
        }

        [Fact]
        public void OnePollShowsTheCurrentReadingAndStatus()
        {
            recorder.CurrentStatus = Recorder.StatusOnMains | Recorder.StatusDoorOpen | Recorder.StatusAlarmHigh;
            Connect();
            // showCurrentData starts polling in the background worker. Pump waits until the batch
            // status label no longer reads "---", which shows that one poll has been applied.
            form.showCurrentData();

            CurrentDataPanel panel = refObject.objChartRecorderMain.currentDataPanel;
            Pump(() => ((Label)DialogDriver.Field(panel, "lblBatchStatus")).Text != "---");
            // The three status bits set above show as High, Open and Mains; no batch is running,
            // so the batch label reads Stopped.
            Assert.Equal(new[] { "7.5", "High", "Open", "Mains", "Stopped" },
                new[] { "lblChData", "lblAlarmStatus", "lblDoorStatus", "lblBetteryStatus", "lblBatchStatus" }.Select(name => ((Label)DialogDriver.Field(panel, name)).Text));
        }

        [Fact]
        public void GoingOfflineStopsPollingAndDisablesTheRecorderButtons()
        {
            Connect();
            form.showCurrentData();
            // The toolbar handler is called directly, with a null sender.
            form.goOfflineButton_Click(null, EventArgs.Empty);

            Pump(() => !Disp.bw.IsBusy);
            Assert.True(Constants.OFFLINE);
            Assert.All(new[] { "goOfflineButton", "currentDataButton", "setupBatchButton", "setChannelConfigButton", "downloadStoredBatchFromLMButton" },
                name => Assert.False(((ToolStripItem)DialogDriver.Field(form, name)).Enabled));
            Assert.True(((ToolStripItem)DialogDriver.Field(form, "connectToLMButton")).Enabled);
        }

        [Fact]
        public void AFailedConnectionLeavesTheProgramOffline()
        {
            // The port is read before Dispose, so the connect targets a port where the server no
            // longer listens.
            int closedPort = recorder.Port;
            recorder.Dispose();

            Assert.True(new clsConnectToCCR().connectToCCR("127.0.0.1", closedPort, 1));
            Assert.True(Constants.OFFLINE);
            Assert.Equal("ChartRecorder Not found", driver.Texts.Single());
        }

        [Fact]
        public void BatchSetupAndChannelConfigAreWrittenAndReadBack()
        {
            Connect();
            SetupBatchOnCCR setup = new SetupBatchOnCCR(form);
            // The recorder's BatchRunning flag confirms that both the start and the later
            // stopBatch reached it.
            Assert.True(setup.startBatch(1, 30));
            Assert.True(recorder.BatchRunning);
            Assert.Equal(5400, Device.getStoreInterval());
            Assert.Equal(Constants.enumBatchStatus.RUNNING, Device.getBatchConfiguration().getBatchStatus());
            Assert.True(Device.stopBatch());
            Assert.False(recorder.BatchRunning);

            ChannelConfig config = Device.readChannelConfig();
            config.SetAlarmHigh(12.5);
            config.SetAlarmLow(-3);
            config.SetUnits("F");
            config.SetChannelTag("FRIDGE");
            Assert.True(new ChannelConfiguration().saveChannelConfig(config));
            ChannelConfig read = Device.GetChannelConfig();
            // Units come back padded to six characters, and the span is expected as 900.0 / 10,
            // that is 90.
            Assert.Equal(new object[] { 12.5, -3.0, "F     ", "FRIDGE", 900.0 / 10 },
                new object[] { read.GetAlarmHigh(), read.GetAlarmLow(), read.GetUnits(), read.GetChannelTag(), read.GetSpan() });
        }

        [Fact]
        public void CurrentDataIsDecoded()
        {
            Connect();
            CurrentData current = Device.getCurrentData();

            // 7.5 is the CurrentReading set in the constructor. CurrentStatus is left unchanged
            // there and must decode as on mains with the door shut, and the device clock must be
            // within a minute of now.
            Assert.Equal(7.5, current.ChannelData);
            Assert.True(current.IsDeviceOnMains);
            Assert.False(current.IsDoorOpen);
            Assert.InRange(current.DeviceTime, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ADownloadedBatchIsReadBackAndClearMemoryEmptiesTheRecorder()
        {
            Connect();
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".cr");
            // The batch is downloaded to a new temp path, and checkMD5 then checks the written
            // file against its stored MD5.
            form.downloadStoredBatchFromCR(file);

            Assert.True(new ChartRecorderFile(file, "r").checkMD5());
            ChartRecorderFileData data = new ChartRecorderFileData(file);
            // Index 1 holds the reading values and index 2 their codes, in the order the
            // constructor added them.
            Assert.Equal(new[] { 4.5, 5.25, 6 }, data.getBatchData()[1].Select(r => r.data));
            Assert.Equal(new[] { 'C', 'O', 'C' }, data.getBatchData()[2].Select(r => r.code));
            Assert.Equal("SB000001", data.getSerialNumber());

            // ClearMemory must succeed and leave the recorder with no stored readings.
            Assert.True(refObject.objChartRecorderMain.ClearMemory());
            Assert.Equal(0, recorder.ReadingCount);
        }
    }
}

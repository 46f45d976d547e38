/*
 * Drives a connected chart recorder from the UI. setOffline switches between offline and online
 * state, and going online fetches the device, its batch configuration and serial number. Download,
 * stop and clear-memory calls go to the device or the modbus singleton. A failed download puts the
 * object back offline and rethrows to the caller.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Disp = DorveRix.DorveRix;


using System.Threading;
using System.Net.NetworkInformation;

namespace DorveRix
{
	public class ChartRecorderMain : refObject
	{
		private static object locker = new object();
		public ChartRecorderDevice ChartRecorderDevice;

		private BatchConfiguration batchConfiguration;
		public CurrentDataPanel currentDataPanel;
		private string batteryLowString = "Battery Low";
		private Font lowBatteryFont = new Font("Arial", 14, FontStyle.Regular);
		private Font serialNumberFont = new Font("Arial", 8, FontStyle.Bold);
		public bool exitFlag = false;

		public string FILE_NAME;
		private string nameOfDownloadedFile;
		private Disp lmDisp;
		private bool deviceOffline;
		private string serialNumberString;
		public Thread currentDataThread;
		public Thread lowBatteryLabelFlasher;

		public ChartRecorderMain(Disp lmdisp)
		{
			lmDisp = lmdisp;
			Constants.OFFLINE = true;
			// Starts offline so no device lookup happens during construction.
			setOffline(true);
		}


		public bool stopBatch()
		{
			bool result = refObject.objChartRecorderDevice.stopBatch();

			return result;
		}

		public void downloadBatchFromCR()
		{
			try
			{
				// A failure in either step sets offline before the exception is rethrown.
				refObject.objChartRecorderDevice.readBatchConfiguration();
				downloadBatch();
			}
			catch (Exception)
			{
				setOffline(true);
				throw;
			}
		}

        public void downloadBatch()
		{
			var fileName = FILE_NAME;
			try
			{
				this.ChartRecorderDevice.GetBatchUsingFtp();
				nameOfDownloadedFile = Path.GetFileName(fileName);
				// An empty downloaded file returns quietly without the success message.
				if (File.ReadAllBytes(fileName).Length < 1)
				{
					return;
				}
				MyMessageBox.ShowBox("Download Successful.", "Information", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Information);
			}
			catch (Exception)
			{
				// The file is removed and the port closed before going offline and rethrowing.
				File.Delete(fileName);
				modbus.GetInstance().closeCommPort();
				setOffline(true);
				throw;
			}
		}


		public void setOffline(bool offline)
		{
			deviceOffline = offline;

			lmDisp.setVisibleProperty(offline);
			if (!offline)
			{
				try
				{
					// If the device cannot be obtained, the call recurses with true, so the object
					// ends offline rather than half online.
					this.ChartRecorderDevice = refObject.ChartRecorderDevice();
				}
				catch(Exception)
				{
					setOffline(true);
					return;
				}
				batchConfiguration = this.ChartRecorderDevice.getBatchConfiguration();
				serialNumberString = "CCR Sr. No. : " + this.ChartRecorderDevice.getSerialNumber();
				lmDisp.showMEIdata();
            }
			else if (offline)
			{
				AuditTrail.IxveLixLog.WriteMsg("");
				AuditTrail.IxveLixLog.WriteMsg("**********************************************************************");


			}
		}

		public bool ClearMemory()
		{
			int intervel = 15000;
			int count = 100;
			bool result = false;

			

			bool sucess = modbus.GetInstance().StartClearMemory();
			if (sucess)
			{
				// The first status check is immediate, then up to 99 more after 15-second waits,
				// blocking the calling thread for up to 1485 seconds. The result is false if
				// starting fails or no check succeeds.
				for (int i = 0; i < count; i++)
				{
					if (i != 0) Thread.Sleep(intervel);
					result = modbus.GetInstance().GetClearMemoryStatus();
					if (result)
					{
						break;
					}
				}
			}

			return result;
		}

		public SplitContainer getMEIPanel(SplitContainer sc)
		{
			MEIPanel meiPanel = new MEIPanel(sc, ChartRecorderDevice, Constants.OFFLINE);
			meiPanel.setChartRecorderScreen();
			return meiPanel.getMEISplitContainer();
		}

		public SplitContainer getCurrentDataPanel(SplitContainer sc)
		{
			currentDataPanel = new CurrentDataPanel(sc, ChartRecorderDevice, batchConfiguration);
			// Returns the same container it received; the new panel is kept in currentDataPanel.
			return (sc);
		}

		public void closeCommPort()
		{
			try
			{
				// Any exception from getting the instance or closing is swallowed, so callers can
				// use this whether or not a port is open.
				if (modbus.GetInstance() != null)
				{
					modbus.GetInstance().closeCommPort();
				}
			}
			catch (Exception)
			{
			}
		}
	}


}

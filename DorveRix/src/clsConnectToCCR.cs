/*
 * Probes for the chart recorder and publishes the result in the shared Constants.OFFLINE flag.
 * Each public entry point shows the progress bar, runs a getOnline overload, and closes the bar.
 * It then either shows a found message and calls setOffline(false) on
 * refObject.objChartRecorderMain, or shows the not-found dialog. The two connectToCCR overloads
 * return OFFLINE, so false means found, while manualConnectToLM returns true when found.
 */
using System;
using System.Collections;
using System.IO.Ports;
using System.Drawing;
using System.Windows.Forms;

namespace DorveRix
{
	public class clsConnectToCCR : refObject
	{
        /// <summary>
        /// One progress window per instance. Each entry point shows it before its probe and closes
        /// it after.
        /// </summary>
        progressBar objProgressBar = new progressBar("Connection");

        Hashtable selectedPortTable = new Hashtable();

        public SerialPort spComm;
        private SerialPort currentSerialPort;
        /// <summary>
        /// Static, so every instance shares it. Only wakeupLM writes it.
        /// </summary>
        private static bool gotResponse = false;

		/// <summary>
		/// Serial variant: probes only the named port, without scanning the others, and returns
		/// true when the recorder answers.
		/// </summary>
		public bool manualConnectToLM(String portName)
		{
			AuditTrail.IxveLixLog.WriteMsg("Manual port selection. Port : " + portName );


            objProgressBar.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            objProgressBar.progressLabel.TextAlign = ContentAlignment.MiddleCenter;
            objProgressBar.Show();
            objProgressBar.progressLabel.Text = "         Serching for CCR on Port " + portName + "         ";
            objProgressBar.Refresh();

            // OFFLINE is the negation of the probe result. It is shared program-wide, so other
            // code sees the new state from here on.
            Constants.OFFLINE = !(getOnline(portName));

            objProgressBar.Close();

            if (!Constants.OFFLINE)
            {
                MyMessageBox.ShowBox("ChartRecorder Found On " + portName, "Connect To CCR",MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Information);
                refObject.objChartRecorderMain.setOffline(false);
                return true;
            }
            else
            {
                if (Constants.OFFLINE)
                {
                    CCRNotFoundDialog.ShowBox("ChartRecorder Not found");
                }
                return false;
            }
        }

        /// <summary>
        /// TCP variant, called by the connect dialog. The log line and the bar text reuse the port
        /// wording with the IP in place of a port name.
        /// </summary>
        public bool connectToCCR(string sIPAddress,int iPortNumber,int iDeviceAddr)
        {
            AuditTrail.IxveLixLog.WriteMsg("Manual port selection. Port : " + sIPAddress);

            objProgressBar.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            objProgressBar.progressLabel.TextAlign = ContentAlignment.MiddleCenter;
            objProgressBar.Show();
            objProgressBar.progressLabel.Text = "         Serching for CCR on Port " + sIPAddress + "         ";
            objProgressBar.Refresh();

            Constants.OFFLINE = !(getOnline(sIPAddress, iPortNumber, iDeviceAddr));

            objProgressBar.Close();

            if (!Constants.OFFLINE)
            {
                MyMessageBox.ShowBox("ChartRecorder Found On " + sIPAddress, "Connect To CCR", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Information);
                // The main window object may not exist yet, so it is told to go online only when
                // it is set.
                if (refObject.objChartRecorderMain != null)
                    refObject.objChartRecorderMain.setOffline(false);
            }
            else
            {
                CCRNotFoundDialog.ShowBox("ChartRecorder Not found");
            }
            // Returning OFFLINE means false signals that the device answered. ConnectToCCR relies
            // on this to decide whether to save the endpoint.
            return Constants.OFFLINE;
        }

        /// <summary>
        /// USB variant: the same flow, using the default modbus setup and showing no port text on
        /// the bar.
        /// </summary>
        public bool connectToCCR()
        {
            objProgressBar.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            objProgressBar.progressLabel.TextAlign = ContentAlignment.MiddleCenter;
            objProgressBar.Show();
            objProgressBar.Refresh();
            Constants.OFFLINE = !(getOnline());
            objProgressBar.Close();

            if (!Constants.OFFLINE)
            {
                MyMessageBox.ShowBox("ChartRecorder connected sucessfully.", "Connect To CCR", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Information);
                if (refObject.objChartRecorderMain != null)
                    refObject.objChartRecorderMain.setOffline(false);
            }
            else
            {
                CCRNotFoundDialog.ShowBox("ChartRecorder Not found");
            }
            return Constants.OFFLINE;
        }

		/// <summary>
		/// Tries each serial port name the system reports, in turn, and stops at the first one that
		/// answers, with OFFLINE false. If none answers, OFFLINE is true from the last probe. With
		/// no ports at all the loop does nothing, and the later branch depends on the earlier value
		/// of OFFLINE.
		/// </summary>
		public void autoConnectToLM()
		{
			AuditTrail.IxveLixLog.WriteMsg("Automatic port selection.");
            objProgressBar.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            objProgressBar.progressLabel.TextAlign = ContentAlignment.MiddleCenter;
            objProgressBar.Show();
            objProgressBar.Refresh();

			foreach(String commPortName in System.IO.Ports.SerialPort.GetPortNames())
			{
                objProgressBar.progressLabel.Text = "         Serching for CCR on Port " + commPortName + "         ";
                objProgressBar.Refresh();

				Constants.OFFLINE = !(getOnline(commPortName));
				AuditTrail.IxveLixLog.WriteMsg(commPortName + " status : " + Constants.OFFLINE);

                if (!Constants.OFFLINE)
                {
                    objProgressBar.Close();
                    MyMessageBox.ShowBox("ChartRecorder Found On " + commPortName, "Connect To CCR", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Information);
                    refObject.objChartRecorderMain.setOffline(false);
                    return;
                }
			}

			if (Constants.OFFLINE)
			{
                objProgressBar.Close();
                CCRNotFoundDialog.ShowBox("ChartRecorder Not found");
                // spComm is public and may never have been assigned, so it is closed only when
                // set.
                if (spComm != null)
                    spComm.Close();
			}
		}

		private bool getOnline(String commPortName)
		{
				return false;
		}

        private bool getOnline(String sIPAddress,int iPortNumber, int iDeviceAddr)
        {
            try
            {
               
                // Builds a modbus object for this endpoint, then probes through
                // modbus.GetInstance().wakeupLM(). Any exception is logged by its message and
                // reported as not found.
                modbus objmodbus = new modbus(sIPAddress, iPortNumber, iDeviceAddr);

                bool ret = modbus.GetInstance().wakeupLM();
                return ret;
            }
            catch (Exception e)
            {
                AuditTrail.IxveLixLog.WriteMsg(e.Message);
                return false;
            }            
        }

        private bool getOnline()
        {
            try
            {
                // The same probe, using the default modbus constructor.
                modbus objmodbus = new modbus();

                bool ret = modbus.GetInstance().wakeupLM();

                return ret;
            }
            catch (Exception e)
            {
                AuditTrail.IxveLixLog.WriteMsg(e.Message);
                return false;
            }
            
        }

        /// <summary>
        /// Probes through modbus.GetInstance(), stores the answer in gotResponse, and writes its
        /// inverse to OFFLINE. The return value is true when the recorder answered.
        /// </summary>
        private bool wakeupLM(SerialPort spComm)
        {
            gotResponse = false;

            gotResponse = modbus.GetInstance().wakeupLM();

            if (!gotResponse)
            {
                gotResponse = true;
                Constants.OFFLINE = true;
                return false;
            }
            else
            {
                Constants.OFFLINE = false;
                AuditTrail.IxveLixLog.WriteMsg("---->    comm thread started");
                return true;
            }
        }

		/// <summary>
		/// Plain accessors for the private port table and the current serial port field.
		/// </summary>
		private Hashtable getSelectedPortsTable()
		{
			return selectedPortTable;
		}

		private SerialPort getCurrentSerialPort()
		{
			return currentSerialPort;
		}

		private void setCurrentSerialPort(SerialPort sp)
		{
			currentSerialPort = sp;
		}
	}
}

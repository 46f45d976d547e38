/*
 * Dialog that chooses how to reach the chart recorder: over USB, or over Modbus TCP using an IP
 * address, port number and device address. On load it reads every appSettings entry, with an
 * integer key and a value of the form "ip|deviceAddress|port", into parallel lists, the
 * saved-device combo box and a list of parsed devices. Picking a saved entry, or leaving the IP
 * box with a known IP, fills the three inputs. Connect closes the dialog, stores the values in the
 * public properties, probes through clsConnectToCCR, and writes a new endpoint to the config file
 * once a probe succeeds. Delete removes the selected saved entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Specialized;


namespace DorveRix
{
    public partial class ConnectToCCR : Form
    {
        #region variable

        /// <summary>
        /// Probe helper. Every connect goes through it, and it sets the program-wide
        /// Constants.OFFLINE flag.
        /// </summary>
        clsConnectToCCR objConnectToLM;
        /// <summary>
        /// Main window passed to the constructor. Only btnConnect_Click uses it, to repaint after
        /// hiding this dialog.
        /// </summary>
        DorveRix lmDisp;
        /// <summary>
        /// mlstkey and mlstValue are filled in parallel, in appSettings order: mlstkey[i] holds the
        /// integer key of an entry and mlstValue[i] holds its "ip|deviceAddress|port" value. Combo
        /// index n (n ≥ 1) maps to element n-1, because index 0 is "Add New".
        /// </summary>
        List<int> mlstkey = new List<int>();
        List<string> mlstValue = new List<string>();

        /// <summary>
        /// Holds only the entries that parsed fully. Its positions therefore need not match the
        /// combo box, and it is only searched by IP.
        /// </summary>
        List<device> lstDevice = new List<device>();
        #endregion

        #region Properties
        /// <summary>
        /// Set from the text boxes on Connect, or from a saved entry when the IP box loses focus.
        /// The caller can read it after the dialog closes.
        /// </summary>
        public string IPAddress
        {
            get;
            set;
        }
        public int DeviceAddr
        {
            get;
            set;
        }
        public int portNumber
        {
            get;
            set;
        }
        #endregion
        #region Constructor
        public ConnectToCCR(DorveRix lmdisp)
        {
            InitializeComponent();
            objConnectToLM = new clsConnectToCCR();
            lmDisp = lmdisp;
        }
        #endregion
        #region Methods

        private void ConnectToLM_Load(object sender, EventArgs e)
        {
            // Every key must be a whole number. Convert.ToInt32 throws on any other key, nothing
            // here catches it, and the rest of this handler then does not run.
            NameValueCollection settings = System.Configuration.ConfigurationManager.AppSettings;
            for (int i = 0; i < settings.Count; i++)
            {
                mlstkey.Add(Convert.ToInt32(settings.GetKey(i)));
                mlstValue.Add(Convert.ToString(settings[i]));
            }
            // Index 0 is the new-entry slot. Each saved value adds its first field, in the same
            // order as mlstValue.
            cmbDeviceList.Items.Add("Add New");
            foreach (string s in mlstValue)
            {
                string[] words = s.Split("|".ToCharArray());
                cmbDeviceList.Items.Add(words[0]);
            }
            // Setting these indexes fires both change handlers: device list 0 clears and enables
            // the inputs, and device type 0 (USB) hides every TCP control.
            cmbDeviceList.SelectedIndex = 0;
            cmbDeviceType.SelectedIndex = 0;

            // Each value is split on "|". For example, "A|7|502" gives name and IP "A", device
            // address 7 and port 502. A value with fewer than three fields, or with a non-numeric
            // number, throws and is skipped without notice.
            foreach (string s in mlstValue)
            {
                try
                {
                    string[] _arrstring = s.Split("|".ToCharArray());

                    device _device = new device();
                    _device.DeviceName = _arrstring[0];
                    // Name and IP both take the first field, so a lookup by IP returns the name of
                    // the same entry.
                    _device.IPaddress = _arrstring[0];
                    _device.DeviceAddress = Convert.ToInt32(_arrstring[1]);
                    _device.portNumber = Convert.ToInt32(_arrstring[2]);
                    lstDevice.Add(_device);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Hides the dialog instead of closing it, then repaints the main window.
        /// </summary>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            this.Hide();
            lmDisp.Refresh();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void cmbSelectPort_Click(System.Object sender, System.EventArgs e)
        {}

        private void btnConnectTCP_Click(object sender, EventArgs e)
        {
            // Index 0 is USB. The dialog closes before the probe so that only the progress bar and
            // the result box remain on screen. The parameterless overload uses the default modbus
            // setup, and its result is ignored here.
            if (cmbDeviceType.SelectedIndex == 0)
            {
                clearcontrol();
                this.Close();
                Constants.communicationType = Constants.enumCommunicatioinType.USB;
                bool ret = objConnectToLM.connectToCCR();
            }
            else
            {
                if (IsValidIP(txtIPAddress.Text.Trim()))
                {
                    // The dialog stays open so that the numbers can be corrected.
                    int iDeviceAddr, iPortNumber;
                    if (!int.TryParse(txtDeviceAddress.Text, out iDeviceAddr) || !int.TryParse(txtPortNumber.Text, out iPortNumber))
                    {
                        MyMessageBox.ShowBox("Invalid Port Number or Device Address.", "ConnectDevice", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Error);
                        return;
                    }
                    // Saved entries whose IP equals the untrimmed typed text exactly. An empty
                    // result marks the endpoint as new, and a new endpoint is saved only after a
                    // successful probe.
                    List<String> _lstdevice = lstDevice.Where(i => i.IPaddress == txtIPAddress.Text).Select(i => i.DeviceName).ToList<String>();

                    // Filled only for a new IP, and read only in that same case further down.
                    string _strkey = "";
                    if (_lstdevice.Count == 0)
                    {
                        IPAddress = txtIPAddress.Text;
                        // Both fields already passed TryParse above, so these conversions cannot
                        // fail.
                        DeviceAddr = Convert.ToInt32(txtDeviceAddress.Text);
                        portNumber = Convert.ToInt32(txtPortNumber.Text);
                        _strkey = IPAddress + "|" + DeviceAddr.ToString() + "|" + portNumber.ToString();
                        clearcontrol();
                        this.Close();
                    }
                    else
                    {
                        IPAddress = txtIPAddress.Text;
                        DeviceAddr = Convert.ToInt32(txtDeviceAddress.Text);
                        portNumber = Convert.ToInt32(txtPortNumber.Text);

                        clearcontrol();
                        this.Close();
                    }

                    // Index 1 is Modbus TCP. Any other index that reaches this point is recorded
                    // as RS232_WIFI.
                    if (cmbDeviceType.SelectedIndex == 1)
                        Constants.communicationType = Constants.enumCommunicatioinType.TCPIP;
                    else
                        Constants.communicationType = Constants.enumCommunicatioinType.RS232_WIFI;

                    bool ret = objConnectToLM.connectToCCR(IPAddress, portNumber, DeviceAddr);

                    // Saves the address only when the probe reached the device (false means
                    // connected) and the IP was not already saved. The key is one above the
                    // highest loaded key, so with keys 1, 2 and 4 the new key is "5".
                    if (ret == false && _lstdevice.Count == 0)
                        AddValue(Convert.ToString(mlstkey.DefaultIfEmpty(0).Max() + 1), _strkey);

                }
                else
                {
                    MyMessageBox.ShowBox("Invalid IpAddress.", "ConnectDevice", MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Error);
                }
            }
        }

        /// <summary>
        /// Adds one key/value pair to the executable's config file, saves only the changes, then
        /// reloads appSettings so later reads of ConfigurationManager.AppSettings include it. This
        /// instance's lists and combo box keep their loaded contents.
        /// </summary>
        private void AddValue(string key, string value)
        {
            System.Configuration.Configuration _config =
                System.Configuration.ConfigurationManager.OpenExeConfiguration
                   (System.Windows.Forms.Application.ExecutablePath);

            _config.AppSettings.Settings.Add(key, value);
            _config.Save(System.Configuration.ConfigurationSaveMode.Modified);
            System.Configuration.ConfigurationManager.RefreshSection("appSettings");
        }
        private void btnDeleteTCP_Click(object sender, EventArgs e)
        {
            // Index 0 ("Add New") or no selection has nothing to remove. For index n, the key
            // mlstkey[n-1] is removed from the file, and the in-memory lists and combo items stay
            // as loaded.
            if (cmbDeviceList.SelectedIndex <= 0)
                return;

            System.Configuration.Configuration _config =
                System.Configuration.ConfigurationManager.OpenExeConfiguration
                   (System.Windows.Forms.Application.ExecutablePath);

            _config.AppSettings.Settings.Remove(mlstkey[cmbDeviceList.SelectedIndex - 1].ToString());
            _config.Save(System.Configuration.ConfigurationSaveMode.Modified);
            System.Configuration.ConfigurationManager.RefreshSection("appSettings");
            // Resetting to index 0 fires the selection handler, which clears and re-enables the
            // inputs before the dialog closes.
            cmbDeviceList.SelectedIndex = 0;

            clearcontrol();
            this.Close();
        }

        /// <summary>
        /// Empties the three TCP inputs. It runs before each close of the dialog and when "Add New"
        /// is chosen.
        /// </summary>
        private void clearcontrol()
        {
            txtDeviceAddress.Text = string.Empty;
            txtIPAddress.Text = string.Empty;
            txtPortNumber.Text = string.Empty;
        }

        /// <summary>
        /// Locks the inputs while a saved entry is shown, so its stored values are the ones used.
        /// controltrue unlocks them for a new entry.
        /// </summary>
        private void controlfalse()
        {
            txtDeviceAddress.Enabled = false;
            txtIPAddress.Enabled = false;
            txtPortNumber.Enabled = false;
        }

        private void controltrue()
        {
            txtDeviceAddress.Enabled = true;
            txtIPAddress.Enabled = true;
            txtPortNumber.Enabled = true;
        }

        /// <summary>
        /// Accepts four dotted decimal octets with no leading zeros, where the first octet is 1–255
        /// and the others are 0–255. A first octet of 0, an octet like "01", or a value above 255
        /// all fail.
        /// </summary>
        protected bool IsValidIP(string addr)
        {            
            string pattern = @"^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$";
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(pattern);
            bool valid = false;
            // An empty string is rejected before matching. The caller passes trimmed text, so
            // all-blank input also ends here.
            if (addr == "")
            {
                valid = false;
            }
            else
            {
                valid = regex.IsMatch(addr, 0);
            }
            return valid;
        }

        private void txtIPAddress_Leave(object sender, EventArgs e)
        {
            // If the typed IP matches a saved entry, the first match fills the device address and
            // port (inputs and properties) and puts the IP into the device list text. If nothing
            // matches, the typed values stay as they are.
            var _address = lstDevice.Where(i => i.IPaddress == txtIPAddress.Text).Select(i => new { i.IPaddress, i.DeviceAddress, i.portNumber }).ToList();

            if (_address.Count == 0)
            {
            }
            else
            {
                IPAddress = _address[0].IPaddress;
                txtIPAddress.Text = _address[0].IPaddress;
                DeviceAddr = _address[0].DeviceAddress;
                txtDeviceAddress.Text = Convert.ToString(_address[0].DeviceAddress);
                portNumber = _address[0].portNumber;
                txtPortNumber.Text = Convert.ToString(_address[0].portNumber);
                cmbDeviceList.Text = _address[0].IPaddress;
            }
        }

        private void cmbDeviceList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbDeviceList.SelectedIndex <= 0)
            {
                clearcontrol();
                controltrue();
            }
            else
            {
                controlfalse();
                // Reads mlstValue rather than lstDevice, so an entry skipped during load still
                // fills the inputs here from its first three fields.
                String[] substrings = mlstValue[cmbDeviceList.SelectedIndex - 1].Split("|".ToArray());
                txtIPAddress.Text = substrings[0];
                txtDeviceAddress.Text = substrings[1];
                txtPortNumber.Text = substrings[2];
            }
        }

        private void cmbDeviceType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 (USB) hides the TCP inputs, and any other index shows them.
            if (cmbDeviceType.SelectedIndex == 0)
                VisibleControl(false);
            else
                VisibleControl(true);
        }

        /// <summary>
        /// Toggles all eight TCP labels and inputs together. The device type controls and the
        /// buttons always stay visible.
        /// </summary>
        private void VisibleControl(bool isVisible)
        {
            lblDeviceList.Visible = isVisible;
            cmbDeviceList.Visible = isVisible;
            lblEnterIpAdd.Visible = isVisible;
            txtIPAddress.Visible = isVisible;
            lblEnterPortNum.Visible = isVisible;
            txtPortNumber.Visible = isVisible;
            lblEnterDeviceAdd.Visible = isVisible;
            txtDeviceAddress.Visible = isVisible;

        }
        #endregion
    }
    /// <summary>
    /// One parsed saved endpoint, searched by IP in the leave and connect handlers.
    /// </summary>
    public class device
    {
        public string DeviceName { get; set; }
        public string IPaddress { get; set; }
        public int portNumber { get; set; }
        public int DeviceAddress { get; set; }
    }
}

/*
 * Base class for the dashboard forms. It holds team and camera settings plus references to
 * controls that a subclass assigns through its properties. Start initializes the auto mode
 * selector and starts the camera, and Stop stops it. Because Start reads the properties at call
 * time, they must be set first. NetworkTableUpdated maps connection events and known keys onto
 * those controls, checking each for null so a subclass may leave any of them unassigned. Keys with
 * the auto prefix go to AutoMode. On each connect, the PC's IPv4 address is published, preferring
 * one on the team subnet.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace SelmeNex
{
    public class FormBase : Form
    {
        // DECLARES, CONSTANTS, AND PROPERTIES

        // User configurable
        private string _teamNumber = "1511";
        /// <summary>
        /// While null, RobotIpAddress builds a host name from the team number instead.
        /// </summary>
        private string _robotIpAddress = null;

        private Image _controllerDriver = null;
        private Image _controllerAux = null;

        private string _debugTitle = "Debug";
        private bool _tabLightsPsoc42xx = true;
        private bool _tabChart = true;

        private int _cameraPort = 1181;
        private bool _cameraFlip = false;

        // Objects
        private CameraControl _cameraControl = null;
        private CameraControl.VisionDelegate _cameraVisionDelegate = null;

        private Label _labelAutoModeValue = null;
        private ComboBox _comboBoxAutoMode = null;
        private TextBox _autoModeDescriptionsBox = null;
        private AutoMode _autoMode = new AutoMode();
        private Label _labelCameraSide = null;
        private Label _labelReverseDrive = null;
        private Panel _panelConnected = null;
        private TextBox _statusTextBox = null;

        protected int _visionCounter = 1;
        // NetworkTable constants
        private const string _autoModeKey = "Auto_Mode";
        /// <summary>
        /// Keys starting with this prefix are routed to _autoMode.UpdateValue in the default case.
        /// Form2018's "selmenex_auto_start_delay" also matches this prefix, but that form handles
        /// it without calling this method.
        /// </summary>
        private const string _keyPrefixAuto = "selmenex_auto_";

        private System.ComponentModel.IContainer components = null;

        // FUNCTIONS

        public void Start()
        {
            // AutoModeComboBox and AutoModeDescriptionsTextBox are read here, so a subclass must
            // assign them before Start is called.
            _autoMode.Initialize(AutoModeComboBox, AutoModeDescriptionsTextBox, _autoModeKey, _keyPrefixAuto);
            if (_cameraControl != null)
            {
                _cameraControl.Start(RobotIpAddress, CameraPort, StatusTextBox, CameraFlip, CameraVisionDelegate);
            }
        }

        public void Stop()
        {
            if (_cameraControl != null)
            {
                _cameraControl.Stop();
            }
        }

        // PROPERTIES

        public string TeamNumber
        {
            get { return _teamNumber; }
            set { _teamNumber = value; }
        }

        public string RobotIpAddress
        {
            // With no explicit address, team "1511" gives "roboRIO-1511-FRC.local".
            get { return (_robotIpAddress == null) ? "roboRIO-" + _teamNumber + "-FRC.local" : _robotIpAddress; }
            set { _robotIpAddress = value; }
        }

        public Image ControllerDriver
        {
            get { return _controllerDriver; }
            set { _controllerDriver = value; }
        }
        public Image ControllerAux
        {
            get { return _controllerAux; }
            set { _controllerAux = value; }
        }
        public string DebugTitle
        {
            get { return _debugTitle; }
            set { _debugTitle = value; }
        }
        public bool TabLightsPsoc42xx
        {
            get { return _tabLightsPsoc42xx; }
            set { _tabLightsPsoc42xx = value; }
        }
        public bool TabChart
        {
            get { return _tabChart; }
            set { _tabChart = value; }
        }
        public int CameraPort
        {
            get { return _cameraPort; }
            set { _cameraPort = value; }
        }
        public bool CameraFlip
        {
            get { return _cameraFlip; }
            set { _cameraFlip = value; }
        }
        public CameraControl CameraFeed
        {
            get { return _cameraControl; }
            set { _cameraControl = value; }
        }
        public CameraControl.VisionDelegate CameraVisionDelegate
        {
            get { return _cameraVisionDelegate; }
            set { _cameraVisionDelegate = value; }
        }

        public Label AutoModeFromRobot
        {
            get { return _labelAutoModeValue; }
            set { _labelAutoModeValue = value; }
        }
        public ComboBox AutoModeComboBox
        {
            get { return _comboBoxAutoMode; }
            set { _comboBoxAutoMode = value; }
        }
        public TextBox AutoModeDescriptionsTextBox
        {
            get { return _autoModeDescriptionsBox; }
            set { _autoModeDescriptionsBox = value; }
        }
        public Label CameraFeedDirection
        {
            get { return _labelCameraSide; }
            set { _labelCameraSide = value; }
        }
        public Label RobotDirection
        {
            get { return _labelReverseDrive; }
            set { _labelReverseDrive = value; }
        }
        public Panel PanelConnected
        {
            get { return _panelConnected; }
            set { _panelConnected = value; }
        }
        public TextBox StatusTextBox
        {
            get { return _statusTextBox; }
            set { _statusTextBox = value; }
        }

        /// <summary>
        /// Returns null after showing a message box if the resource lookup or image decoding
        /// throws. Callers must tolerate a null image.
        /// </summary>
        protected Image LoadImage(string year, string filename)
        {
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                // Resource names are namespace + "._" + year + "." + file, e.g.
                // "SelmeNex._2018.ControlsAux.png".
                Stream imageStream = assembly.GetManifestResourceStream("SelmeNex._" + year + "." + filename);
                return new Bitmap(imageStream);
            }
            catch
            {
                MessageBox.Show("Error finding image: " + year + "\\" + filename
                    + "\n\nMake sure its 'Build Action' property is set to 'Embedded Resource'.");
                return null;
            }
        }

        /// <summary>
        /// Returns true only when a key with the auto prefix was passed to AutoMode. Every other
        /// case, handled or not, returns false.
        /// </summary>
        public virtual bool NetworkTableUpdated(string key, string value)
        {
            switch (key)
            {
                case DashboardNetworkTable.Connected:
                    _autoMode.Connected();
                    if (_panelConnected != null)
                    {
                        _panelConnected.BackColor = Color.Green;
                    }
                    if (_cameraControl != null)
                    {
                        _cameraControl.Connected();
                    }
                    // Runs on every Connected event, so the published address follows the PC's
                    // current network interfaces.
                    SetPcIpAddress();
                    break;
                case DashboardNetworkTable.Disconnected:
                    if (_panelConnected != null)
                    {
                        _panelConnected.BackColor = Color.Red;
                    }
                    if (_cameraControl != null)
                    {
                        _cameraControl.Disconnected();
                    }
                    break;
                case _autoModeKey:
                    if (_labelAutoModeValue != null)
                    {
                        _labelAutoModeValue.Text = value;
                    }
                    break;
                case "selmenex_drivereverse":
                    if (_labelReverseDrive != null)
                    {
                        // Only the exact string "1" shows the label; any other value hides it.
                        if (value == "1")
                        {
                            _labelReverseDrive.Visible = true;
                        }
                        else
                        {
                            _labelReverseDrive.Visible = false;
                        }
                    }
                    break;
                case "selmenex_frontcamera":
                    if (_labelCameraSide != null)
                    {
                        if (value == "1")
                        {
                            _labelCameraSide.Text = "F\r\nR\r\nO\r\nN\r\nT";
                        }
                        else
                        {
                            _labelCameraSide.Text = "R\r\nE\r\nA\r\nR";
                        }
                    }
                    break;
                case "vision_Start":
                    if (_cameraControl != null)
                    {
                        // Only the exact string "true" starts vision. Any other value resets
                        // "vision_Result" to 0 before stopping, so a stale result is not left in
                        // the table.
                        if (value == "true")
                        {
                            _cameraControl.VisionStart();
                        }
                        else
                        {
                            DashboardNetworkTable.PutNumber("vision_Result", 0.0);
                            _cameraControl.VisionStop();
                        }
                    }
                    break;
                default:
                    // Check for match
                    if (key.StartsWith(_keyPrefixAuto))
                    {
                        _autoMode.UpdateValue(key, value);
                        return true;
                    }
                    break;
            }
            return false;
        }

        public virtual bool VisionProcess()
        {
            return false;
        }

        /// <summary>
        /// Sets the panel to yellow until the next Connected or Disconnected event sets it to green
        /// or red.
        /// </summary>
        public virtual void buttonReset_Click(object sender, EventArgs e)
        {
            if (_panelConnected != null)
            {
                _panelConnected.BackColor = Color.Yellow;
            }
            DashboardNetworkTable.Restart(null);
            if (_cameraControl != null)
            {
                _cameraControl.Restart();
            }
        }

        private void SetPcIpAddress()
        {
            // The team subnet is 10.TE.AM: "1511" gives "10.15.11." and "254" gives "10.2.54.".
            int team;
            // If the team number is not numeric, TryParse leaves team at 0 and the prefix becomes
            // "10.0.0.".
            int.TryParse(_teamNumber, out team);
            string RobotIpStart = "10." + (team / 100) + "." + (team % 100) + ".";
            string PcIpAddress = FindIpAddress(RobotIpStart);
            // If no address is on the team subnet, falls back to the first IPv4 address of any
            // interface that is up.
            if (PcIpAddress == null)
            {
                PcIpAddress = FindIpAddress(null);
            }
            // If no IPv4 address is found, nothing is published and the previous table value
            // stays.
            if (PcIpAddress != null)
            {
                DashboardNetworkTable.PutString("selmenex_ip", PcIpAddress);
            }
        }

        private string FindIpAddress(string startingIp)
        {
            foreach (NetworkInterface netInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (netInterface.OperationalStatus == OperationalStatus.Up)
                {
                    foreach (UnicastIPAddressInformation addrInfo in netInterface.GetIPProperties().UnicastAddresses)
                    {
                        if (addrInfo.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            if (string.IsNullOrEmpty(startingIp) || addrInfo.Address.ToString().StartsWith(startingIp))
                            {
                                return addrInfo.Address.ToString();
                            }
                        }
                    }
                }
            }
            // Null when no interface is up or none has a matching IPv4 address.
            return null;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

/*
 * Main dashboard window: it loads the season page chosen by the saved year, feeds it values from
 * the robot's network table, and hosts tabs for a serial light board, a live chart, settings and a
 * key/value debug list. Table updates may arrive on another thread and are posted to the UI
 * thread. There the season page sees each one first, and the rest set the background colors or
 * feed the chart before being shown in the debug list. Two background workers serve the light
 * board: one polls COM ports and power state every three seconds, the other reads the pattern list
 * over the chosen port. Both report back on the UI thread, and every use of the port is serialized
 * by one lock. Chart rows are stored only while a capture runs, and a third worker turns new rows
 * into plot points every 100 ms under the chart lock and asks the UI thread to rebuild the plot
 * model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SelmeNex.Properties;
using OxyPlot.Series;
using OxyPlot.Axes;

namespace SelmeNex
{
    /// <summary>
    /// Owns every tab. The season page is embedded as a child form inside one tab, and it shares
    /// the back color chosen by SetBackColors with the tab pages.
    /// </summary>
    public class FormMain : Form
    {
        /// <summary>
        /// Outcome that a pattern read hands from _bwLightPatterns_DoWork to its completion handler
        /// through e.Result; each value maps to one status text there.
        /// </summary>
        private enum LightResult
        {
            Success = 0,
            NoPort,
            Timeout,
            RetryLimit,
        }

        /// <summary>
        /// Port monitor worker; it is null when not running, and LightsStart creates one only when
        /// this is null.
        /// </summary>
        private BackgroundWorker _bwComPorts = null;
        /// <summary>
        /// Latest port names. The monitor thread writes them and the UI thread reads them while
        /// _lockComList is held.
        /// </summary>
        private List<string> _comPorts = new List<string>();
        private object _lockComList = new object();
        /// <summary>
        /// First item of the port box, meaning no light board is used; with it chosen, a pattern
        /// read ends as NoPort and LightPatternSet does nothing.
        /// </summary>
        private const string _portNone = "none";
        /// <summary>
        /// Chosen port name, volatile because the pattern worker reads it off the UI thread; empty
        /// until a port is chosen.
        /// </summary>
        private volatile string _port = "";
        /// <summary>
        /// Held across each open, write and close of the light board port, so a pattern read and a
        /// pattern write never use the port at the same time.
        /// </summary>
        private object _lockSerialPort = new object();

        private BackgroundWorker _bwLightPatterns = null;
        private List<string> _lightPatterns = new List<string>();
        /// <summary>
        /// True once a pattern read filled the list; together with mains power it decides whether
        /// the list can be used.
        /// </summary>
        private bool _haveLightPatterns = false;
        /// <summary>
        /// Starts as Unknown, so the monitor's first reading normally differs and reports the power
        /// state once at startup.
        /// </summary>
        private volatile PowerLineStatus _powerStatus = PowerLineStatus.Unknown;

        private FormBase _formBase = null;
        /// <summary>
        /// Set by the -RunAsServer argument; this copy then serves the table and starts no lights
        /// or chart work.
        /// </summary>
        private bool _runAsServer = false;
        /// <summary>
        /// These four flags are set from selmenex_ keys in NetworkTableDelegate, and SetBackColors
        /// reads all of them to pick the tab color.
        /// </summary>
        private bool _inPitMode = false;
        private bool _gyroCalibrate = false;
        private bool _colorYellow = false;
        private bool _colorGreen = false;
        /// <summary>
        /// Second dashboard copy launched by buttonNetTblStart_Click; asked to close when this
        /// window closes.
        /// </summary>
        private Process _serverProcess = null;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Width of the x range shown at once. The designer limits the box to 1 through 1000, so
        /// the division by it in ChartFill never meets zero.
        /// </summary>
        private int _chartTimeToView = 10;
        private volatile bool _chartUpdateLive = true;
        private volatile bool _chartAutoScroll = true;
        /// <summary>
        /// True only during a capture; ChartValue drops data rows while it is false.
        /// </summary>
        private bool _plotSaveValues = false;
        /// <summary>
        /// Last CSV received for any key ending in _plotmin, _plotmax, _plotlab or _plotctr. One
        /// set is shared by every plot key, so the latest message wins.
        /// </summary>
        private string _plotMinValues = "";
        private string _plotMaxValues = "";
        private string _plotLabs = "";
        private string _plotCtrs = "";
        /// <summary>
        /// Ends the chart worker's loop at its next check, within about 100 ms.
        /// </summary>
        private volatile bool _chartShutdown = false;
        /// <summary>
        /// Raw CSV rows for the current capture, added on the UI thread and read by the chart
        /// worker under _chartLock.
        /// </summary>
        private volatile List<string> _chartValues = new List<string>();
        private volatile List<LineSeries> _chartSeries = new List<LineSeries>();
        /// <summary>
        /// Count of rows in _chartValues already turned into points; rows from this index on are
        /// new.
        /// </summary>
        private volatile int _chartValuesRead = 0;
        /// <summary>
        /// Guards the rows, series and read count shared by ChartValue, the chart worker and
        /// ChartFill.
        /// </summary>
        private object _chartLock = new object();
        private BackgroundWorker _chartBw;
        /// <summary>
        /// Series and axis colors, picked by index modulo six, so a seventh series repeats red.
        /// </summary>
        private static OxyPlot.OxyColor[] _chartColors = { OxyPlot.OxyColors.Red, OxyPlot.OxyColors.Green, OxyPlot.OxyColors.Blue,
                                                           OxyPlot.OxyColors.Black, OxyPlot.OxyColors.Purple ,OxyPlot.OxyColors.PowderBlue };
        /// <summary>
        /// Plot rows, labels and centers are split on commas only.
        /// </summary>
        private static char[] _separator = { ',' };

        /// <summary>
        /// Builds the window for the saved year and team, then, unless serving, starts the lights
        /// and chart features the season page asks for, the table client and the season page. The
        /// first entry of robotYears is the default year, and its order also fills the year box.
        /// </summary>
        public FormMain()
        {
            string[] robotYears = { "2018", "2017", "2016", "2015" };

            string[] args = Environment.GetCommandLineArgs();
            // Only an exact single argument of -RunAsServer switches modes; any other arguments
            // are ignored.
            if (args.Length == 2 && args[1] == "-RunAsServer") _runAsServer = true;

            InitializeComponent();
            // Reload reads the stored settings before any of them are used below.
            Settings.Default.Reload();

            string robotYear = Settings.Default.Year;
            if (string.IsNullOrEmpty(robotYear)) robotYear = robotYears[0];

            string teamNumber = Settings.Default.Team;
            if (string.IsNullOrEmpty(teamNumber)) teamNumber = "1511";

            Text = "SelmeNex " + robotYear + ": " + teamNumber;

            foreach (string year in robotYears)
                comboBoxYear.Items.Add(year);
            // Setting the year fires comboBoxYear_SelectedIndexChanged, which writes a derived
            // team number; the saved team is written right after it so that it wins.
            comboBoxYear.SelectedItem = robotYear;
            textBoxTeam.Text = teamNumber;

            // The season page is found by name. Example: year "2018" loads
            // SelmeNex.Form2018. An unknown year leaves only the Settings tab.
            _formBase = (FormBase)Assembly.GetExecutingAssembly().CreateInstance("SelmeNex.Form" + robotYear);
            if (_formBase == null)
            {
                MessageBox.Show("Could not find the form for year: " + robotYear);
                tabControlDashboard.TabPages.Clear();
                tabControlDashboard.TabPages.Add(tabPageSettings);
                return;
            }

            // TopLevel false lets the season form sit as a child control inside a tab page.
            _formBase.TopLevel = false;
            _formBase.Visible = true;

            TabPage page = new TabPage();
            page.SizeChanged += PageForm_SizeChanged;
            page.Text = _formBase.Text;
            page.Controls.Add(_formBase);
            _formBase.TeamNumber = teamNumber;

            tabControlDashboard.TabPages.Clear();
            tabControlDashboard.TabPages.Add(page);

            // Tabs are added in a fixed order: season page, lights if asked for, settings, chart
            // if asked for, then debug.
            if (_formBase.TabLightsPsoc42xx)
            {
                tabControlDashboard.TabPages.Add(tabPageLightsPsoc42xx);
                if (!_runAsServer) LightsStart();
            }

            tabControlDashboard.TabPages.Add(tabPageSettings);
            if (_formBase.TabChart)
            {
                tabControlDashboard.TabPages.Add(tabPageChart);
                if (!_runAsServer) ChartInit();
            }
            tabControlDashboard.TabPages.Add(tabPageRoboDebug);
            tabPageRoboDebug.Text = _formBase.DebugTitle;
            // The season page's controller images are shown unless PNG files beside the program
            // replace them.
            CheckControllerPictures(_formBase.ControllerDriver, _formBase.ControllerAux);

            if (_runAsServer)
            {
                // Server mode hosts the table and hides the tabs, and the season page is not
                // started.
                buttonServer_Click(null, null);
            }
            else
            {
                // The window's handle is made first, so that updates from a robot that answers at
                // once are posted to the UI thread like all later ones.
                CreateHandle();
                DashboardNetworkTable.Start(_formBase.RobotIpAddress, NetworkTableDelegate, true);
                _formBase.Start();
            }
        }

        /// <summary>
        /// Moves the window to the top-left corner of the screen and applies the current colors
        /// once it is visible; the server copy keeps its minimized state.
        /// </summary>
        private void Form_Shown(object sender, EventArgs e)
        {
            if (_runAsServer) return;

            Location = new Point(0, 0);
            WindowState = FormWindowState.Normal;
            SetBackColors(); // set both tabPages to be consistent
        }

        /// <summary>
        /// Stops in turn the port monitor, the table connection, the season page and any launched
        /// server copy; _formBase is null when the year had no form.
        /// </summary>
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            LightsStop();
            DashboardNetworkTable.Stop();
            if (_formBase != null) _formBase.Stop();
            NetworkTableServerStop();
        }

        #region Configuration

        // resize sub-form to match parent tabPage
        private void PageForm_SizeChanged(object sender, EventArgs e)
        {
            if (_formBase != null)
                _formBase.Size = (sender as TabPage).Size;
        }

        /// <summary>
        /// Suggests a team number from the chosen year: the first year gets 1511, any other its
        /// last two digits followed by 15, so "2016" gives 1615.
        /// </summary>
        private void comboBoxYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxYear.SelectedIndex < 0) return;

            if (comboBoxYear.SelectedIndex == 0) textBoxTeam.Text = "1511";
            else textBoxTeam.Text = comboBoxYear.SelectedItem.ToString().Substring(2) + "15";
        }

        /// <summary>
        /// Saves year and team, starts a new copy of the program and closes this one, so the new
        /// year's page is built by the constructor. If saving throws, nothing restarts.
        /// </summary>
        private void buttonConfiguration_Click(object sender, EventArgs e)
        {
            if (comboBoxYear.SelectedIndex < 0)
            {
                MessageBox.Show("Select a Robot Year");
                return;
            }
            if (textBoxTeam.TextLength != 4)
            {
                MessageBox.Show("Pick a 4 digit team year");
            }

            try
            {
                Settings.Default.Year = comboBoxYear.SelectedItem.ToString();
                Settings.Default.Team = textBoxTeam.Text;
                Settings.Default.Save();
            }
            catch { return; }

            Process process = new Process();
            process.StartInfo = new ProcessStartInfo(Assembly.GetEntryAssembly().Location);
            process.Start();
            Close();
        }

        #endregion

        private void ListViewRoboDebug_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Editing of the double-clicked row is left to DashboardNetworkTable.EditItem.
            DashboardNetworkTable.EditItem(ref listViewRoboDebug, e);
        }

        private void panelNetTbl_DoubleClick(object sender, EventArgs e)
        {
            // Shows or hides the Network Table test group, which starts hidden.
            groupBoxNetTbl.Visible = !groupBoxNetTbl.Visible;
        }

        private void SetBackColors()
        {
            // -> order of precedence: GyroCalibrate, pit mode, Yellow, Green
            Color backColor = Color.Transparent;

            // Examples: pit mode with yellow only gives Plum; yellow and green outside pit mode
            // give YellowGreen; no flag set leaves Transparent.
            if (_gyroCalibrate) backColor = Color.Red;
            else if (_inPitMode)
            {
                backColor = Color.PowderBlue;
                if (_colorYellow && !_colorGreen)
                    backColor = Color.Plum;
                else if (!_colorYellow && _colorGreen)
                    backColor = Color.Orange;
                else if (_colorYellow && _colorGreen)
                    backColor = Color.DarkViolet;
            }
            else
            {
                if (_colorYellow && !_colorGreen)
                    backColor = Color.Yellow;
                else if (!_colorYellow && _colorGreen)
                    backColor = Color.Green;
                else if (_colorYellow && _colorGreen)
                    backColor = Color.YellowGreen;
            }

            // A Form cannot take a transparent back color, so the season form gets the system
            // control color instead.
            if (_formBase != null)
                _formBase.BackColor = (backColor == Color.Transparent) ? SystemColors.Control : backColor;

            foreach (TabPage p in tabControlDashboard.TabPages)
                p.BackColor = backColor;
            // The driver and aux pages sit in the nested controllerIOMap, not among the
            // dashboard's pages, so they are colored here separately.
            tabPageAuxIOMap.BackColor = backColor;
            tabPageDriverIOMap.BackColor = backColor;
        }

        /// <summary>
        /// Called by the table code for each changed key, possibly from another thread; BeginInvoke
        /// re-enters this method on the UI thread without waiting. Null keys or values are ignored.
        /// </summary>
        private void NetworkTableDelegate(string key, string value)
        {
            if (key == null || value == null) return;

            if (this.InvokeRequired)
            {
                BeginInvoke(new DashboardNetworkTable.DashboardNetworkTableDelegate(NetworkTableDelegate), key, value);
                return;
            }

            // The season page gets the first chance; when it returns true the key is neither used
            // for colors, charted nor listed.
            if (_formBase != null && _formBase.NetworkTableUpdated(key, value)) return;

            switch (key)
            {
                // Only the exact value "1" sets a flag; any other text clears it.
                case "selmenex_inpitmode":
                    _inPitMode = (value == "1");
                    SetBackColors();
                    break;
                case "selmenex_gyro":
                    _gyroCalibrate = (value == "1");
                    SetBackColors();
                    break;

                case "selmenex_yellow":
                    _colorYellow = (value == "1");
                    SetBackColors();
                    break;
                case "selmenex_green":
                // Both keys drive the same green flag, so whichever arrived last decides it.
                case "selmenex_haveball":
                    _colorGreen = (value == "1");
                    SetBackColors();
                    break;

                default:
                    // parsed and used as needed
                    ChartValue(key, value);
                    break;
            }

            // Each key the season page did not take is listed, including color and chart keys. If
            // listing fails, the table code's last error goes to the season page's status box when
            // it has one.
            if (!DashboardNetworkTable.ShowTableItem(ref listViewRoboDebug, key, value))
            {
                if (_formBase != null && _formBase.StatusTextBox != null)
                {
                    string error = DashboardNetworkTable.LastError();
                    if (error != "")
                        _formBase.StatusTextBox.Text = error;
                }
            }
        }

        #region Simulator robot

        /// <summary>
        /// Asks the launched copy to close its main window; nothing happens if none was launched or
        /// it already exited.
        /// </summary>
        public void NetworkTableServerStop()
        {
            if (_serverProcess != null && !_serverProcess.HasExited)
                _serverProcess.CloseMainWindow();
        }

        private void buttonNetTblStart_Click(object sender, EventArgs e)
        {
            // Runs this same executable again with -RunAsServer to host a table, then connects
            // this window to it as a client.
            _serverProcess = new Process();
            _serverProcess.StartInfo = new ProcessStartInfo(Environment.GetCommandLineArgs()[0], "-RunAsServer");
            // Process.Start returns false when no new process was started.
            if (!_serverProcess.Start())
            {
                MessageBox.Show("Unable to start another dashboard to act like the robot");
                return;
            }

            buttonClient_Click(sender, e);
        }

        /// <summary>
        /// Makes this copy host the table with no address or update callback. It locks all three
        /// mode buttons so the mode cannot change again, hides the tabs and minimizes.
        /// </summary>
        public void buttonServer_Click(object sender, EventArgs e)
        {
            DashboardNetworkTable.Start("", null, false);
            buttonNetTblStart.Enabled = false;
            buttonServer.Enabled = false;
            buttonClient.Enabled = false;
            Text += " - Running as robot";
            tabControlDashboard.Visible = false;
            WindowState = FormWindowState.Minimized;
        }

        private void buttonClient_Click(object sender, EventArgs e)
        {
            // Connects to a table on this same machine, such as one hosted by a copy started with
            // -RunAsServer; the mode buttons are then locked.
            DashboardNetworkTable.Start("127.0.0.1", NetworkTableDelegate, true);
            buttonNetTblStart.Enabled = false;
            buttonServer.Enabled = false;
            buttonClient.Enabled = false;
            Text += " - Using PC, NOT robot";
        }

        private void buttonStringAdd_Click(object sender, EventArgs e)
        {
            // Writes the typed key and text; a failure shows the table code's last error.
            if (!DashboardNetworkTable.PutString(textBoxStringName.Text, textBoxStringValue.Text))
                MessageBox.Show(DashboardNetworkTable.LastError(), "ERROR");
        }

        private void buttonStringGet_Click(object sender, EventArgs e)
        {
            string s = "";
            // The box is refilled even on failure, with whatever s holds after the call.
            if (!DashboardNetworkTable.GetString(textBoxStringName.Text, ref s, "empty"))
                MessageBox.Show(DashboardNetworkTable.LastError(), "ERROR");
            textBoxStringValue.Text = s;
        }

        private void buttonNumberAdd_Click(object sender, EventArgs e)
        {
            double val;
            try
            {
                val = Convert.ToDouble(textBoxNumberValue.Text);
            }
            catch
            {
                MessageBox.Show("Value is not a number", "ERROR");
                return;
            }

            if (!DashboardNetworkTable.PutNumber(textBoxNumberName.Text, val))
                MessageBox.Show(DashboardNetworkTable.LastError(), "ERROR");
        }

        private void buttonNumberGet_Click(object sender, EventArgs e)
        {
            double n = 0d;
            if (!DashboardNetworkTable.GetNumber(textBoxNumberName.Text, ref n, 0d))
                MessageBox.Show(DashboardNetworkTable.LastError(), "ERROR");
            textBoxNumberValue.Text = n.ToString();
        }

        /// <summary>
        /// Copies a value into the string box only when its key equals the key typed there.
        /// </summary>
        private void NetworkTableDelegateDebug(string key, string value)
        {
            if (key == textBoxStringName.Text)
                textBoxStringValue.Text = value;
        }
        #endregion
        #region IDisposable Support
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.tabControlDashboard = new System.Windows.Forms.TabControl();
            this.tabPageLightsPsoc42xx = new System.Windows.Forms.TabPage();
            this.buttonReset = new System.Windows.Forms.Button();
            this.labelLightPower = new System.Windows.Forms.Label();
            this.labelLightStatus = new System.Windows.Forms.Label();
            this.labelLightPattern = new System.Windows.Forms.Label();
            this.labelComPort = new System.Windows.Forms.Label();
            this.comboBoxComPort = new System.Windows.Forms.ComboBox();
            this.listBoxLightPattern = new System.Windows.Forms.ListBox();
            this.tabPageRoboDebug = new System.Windows.Forms.TabPage();
            this.controllerIOMap = new System.Windows.Forms.TabControl();
            this.tabPageAuxIOMap = new System.Windows.Forms.TabPage();
            this.auxControllerPicture = new System.Windows.Forms.PictureBox();
            this.tabPageDriverIOMap = new System.Windows.Forms.TabPage();
            this.driverControllerPicture = new System.Windows.Forms.PictureBox();
            this.listViewRoboDebug = new System.Windows.Forms.ListView();
            this.columnHeaderKey = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderValue = new System.Windows.Forms.ColumnHeader();
            this.tabPageSettings = new System.Windows.Forms.TabPage();
            this.panelNetTbl = new System.Windows.Forms.Panel();
            this.groupBoxNetTbl = new System.Windows.Forms.GroupBox();
            this.labelNetTblCaution = new System.Windows.Forms.Label();
            this.buttonNetTblStart = new System.Windows.Forms.Button();
            this.buttonServer = new System.Windows.Forms.Button();
            this.groupBoxNetTblNum = new System.Windows.Forms.GroupBox();
            this.labelNetTblNumVal = new System.Windows.Forms.Label();
            this.labelNetTblNumKey = new System.Windows.Forms.Label();
            this.textBoxNumberName = new System.Windows.Forms.TextBox();
            this.buttonNumberGet = new System.Windows.Forms.Button();
            this.buttonNumberAdd = new System.Windows.Forms.Button();
            this.textBoxNumberValue = new System.Windows.Forms.TextBox();
            this.groupBoxNetTblString = new System.Windows.Forms.GroupBox();
            this.labelNetTblStringVal = new System.Windows.Forms.Label();
            this.labelNetTblStringKey = new System.Windows.Forms.Label();
            this.textBoxStringName = new System.Windows.Forms.TextBox();
            this.buttonStringGet = new System.Windows.Forms.Button();
            this.buttonStringAdd = new System.Windows.Forms.Button();
            this.textBoxStringValue = new System.Windows.Forms.TextBox();
            this.buttonClient = new System.Windows.Forms.Button();
            this.groupBoxConfiguration = new System.Windows.Forms.GroupBox();
            this.labelYear = new System.Windows.Forms.Label();
            this.buttonConfiguration = new System.Windows.Forms.Button();
            this.comboBoxYear = new System.Windows.Forms.ComboBox();
            this.textBoxTeam = new System.Windows.Forms.TextBox();
            this.labelTeam = new System.Windows.Forms.Label();
            this.tabPageChart = new System.Windows.Forms.TabPage();
            this.groupBoxChartSave = new System.Windows.Forms.GroupBox();
            this.buttonChartSaveScreen = new System.Windows.Forms.Button();
            this.buttonChartSaveAll = new System.Windows.Forms.Button();
            this.checkBoxChartAutoScroll = new System.Windows.Forms.CheckBox();
            this.groupBoxChartCapture = new System.Windows.Forms.GroupBox();
            this.checkBoxChartLive = new System.Windows.Forms.CheckBox();
            this.buttonChartStart = new System.Windows.Forms.Button();
            this.buttonChartStop = new System.Windows.Forms.Button();
            this.numericUpDownChart = new System.Windows.Forms.NumericUpDown();
            this.labelChart = new System.Windows.Forms.Label();
            this.panelChart = new System.Windows.Forms.Panel();
            this.plotChart = new OxyPlot.WindowsForms.PlotView();
            this.buttonChart = new System.Windows.Forms.Button();
            this.tabControlDashboard.SuspendLayout();
            this.tabPageLightsPsoc42xx.SuspendLayout();
            this.tabPageRoboDebug.SuspendLayout();
            this.controllerIOMap.SuspendLayout();
            this.tabPageAuxIOMap.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.auxControllerPicture)).BeginInit();
            this.tabPageDriverIOMap.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.driverControllerPicture)).BeginInit();
            this.tabPageSettings.SuspendLayout();
            this.groupBoxNetTbl.SuspendLayout();
            this.groupBoxNetTblNum.SuspendLayout();
            this.groupBoxNetTblString.SuspendLayout();
            this.groupBoxConfiguration.SuspendLayout();
            this.tabPageChart.SuspendLayout();
            this.groupBoxChartSave.SuspendLayout();
            this.groupBoxChartCapture.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownChart)).BeginInit();
            this.panelChart.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControlDashboard
            // 
            this.tabControlDashboard.Alignment = System.Windows.Forms.TabAlignment.Right;
            this.tabControlDashboard.Controls.Add(this.tabPageLightsPsoc42xx);
            this.tabControlDashboard.Controls.Add(this.tabPageRoboDebug);
            this.tabControlDashboard.Controls.Add(this.tabPageSettings);
            this.tabControlDashboard.Controls.Add(this.tabPageChart);
            this.tabControlDashboard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDashboard.Location = new System.Drawing.Point(0, 0);
            this.tabControlDashboard.Multiline = true;
            this.tabControlDashboard.Name = "tabControlDashboard";
            this.tabControlDashboard.SelectedIndex = 0;
            this.tabControlDashboard.Size = new System.Drawing.Size(1263, 521);
            this.tabControlDashboard.TabIndex = 32;
            // 
            // tabPageLightsPsoc42xx
            // 
            this.tabPageLightsPsoc42xx.Controls.Add(this.buttonReset);
            this.tabPageLightsPsoc42xx.Controls.Add(this.labelLightPower);
            this.tabPageLightsPsoc42xx.Controls.Add(this.labelLightStatus);
            this.tabPageLightsPsoc42xx.Controls.Add(this.labelLightPattern);
            this.tabPageLightsPsoc42xx.Controls.Add(this.labelComPort);
            this.tabPageLightsPsoc42xx.Controls.Add(this.comboBoxComPort);
            this.tabPageLightsPsoc42xx.Controls.Add(this.listBoxLightPattern);
            this.tabPageLightsPsoc42xx.Location = new System.Drawing.Point(4, 4);
            this.tabPageLightsPsoc42xx.Name = "tabPageLightsPsoc42xx";
            this.tabPageLightsPsoc42xx.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageLightsPsoc42xx.Size = new System.Drawing.Size(1236, 513);
            this.tabPageLightsPsoc42xx.TabIndex = 4;
            this.tabPageLightsPsoc42xx.Text = "Lights";
            this.tabPageLightsPsoc42xx.UseVisualStyleBackColor = true;
            // 
            // buttonReset
            // 
            this.buttonReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonReset.Image = ((System.Drawing.Image)(resources.GetObject("buttonReset.Image")));
            this.buttonReset.Location = new System.Drawing.Point(314, 86);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(26, 26);
            this.buttonReset.TabIndex = 59;
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            // 
            // labelLightPower
            // 
            this.labelLightPower.AutoSize = true;
            this.labelLightPower.Location = new System.Drawing.Point(311, 38);
            this.labelLightPower.Name = "labelLightPower";
            this.labelLightPower.Size = new System.Drawing.Size(36, 13);
            this.labelLightPower.TabIndex = 6;
            this.labelLightPower.Text = "power";
            // 
            // labelLightStatus
            // 
            this.labelLightStatus.AutoSize = true;
            this.labelLightStatus.Location = new System.Drawing.Point(346, 99);
            this.labelLightStatus.Name = "labelLightStatus";
            this.labelLightStatus.Size = new System.Drawing.Size(28, 13);
            this.labelLightStatus.TabIndex = 5;
            this.labelLightStatus.Text = "read";
            // 
            // labelLightPattern
            // 
            this.labelLightPattern.AutoSize = true;
            this.labelLightPattern.Location = new System.Drawing.Point(6, 64);
            this.labelLightPattern.Name = "labelLightPattern";
            this.labelLightPattern.Size = new System.Drawing.Size(75, 13);
            this.labelLightPattern.TabIndex = 2;
            this.labelLightPattern.Text = "Light Patterns:";
            // 
            // labelComPort
            // 
            this.labelComPort.AutoSize = true;
            this.labelComPort.Location = new System.Drawing.Point(6, 10);
            this.labelComPort.Name = "labelComPort";
            this.labelComPort.Size = new System.Drawing.Size(61, 13);
            this.labelComPort.TabIndex = 0;
            this.labelComPort.Text = "COM Ports:";
            // 
            // comboBoxComPort
            // 
            this.comboBoxComPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxComPort.FormattingEnabled = true;
            this.comboBoxComPort.Location = new System.Drawing.Point(8, 30);
            this.comboBoxComPort.Name = "comboBoxComPort";
            this.comboBoxComPort.Size = new System.Drawing.Size(199, 21);
            this.comboBoxComPort.TabIndex = 1;
            this.comboBoxComPort.SelectedIndexChanged += new System.EventHandler(this.comboBoxComPort_SelectedIndexChanged);
            // 
            // listBoxLightPattern
            // 
            this.listBoxLightPattern.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.listBoxLightPattern.FormattingEnabled = true;
            this.listBoxLightPattern.Location = new System.Drawing.Point(8, 86);
            this.listBoxLightPattern.Name = "listBoxLightPattern";
            this.listBoxLightPattern.Size = new System.Drawing.Size(300, 420);
            this.listBoxLightPattern.TabIndex = 4;
            this.listBoxLightPattern.SelectedIndexChanged += new System.EventHandler(this.listBoxLightPattern_SelectedIndexChanged);
            // 
            // tabPageRoboDebug
            // 
            this.tabPageRoboDebug.Controls.Add(this.controllerIOMap);
            this.tabPageRoboDebug.Controls.Add(this.listViewRoboDebug);
            this.tabPageRoboDebug.Location = new System.Drawing.Point(4, 4);
            this.tabPageRoboDebug.Name = "tabPageRoboDebug";
            this.tabPageRoboDebug.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageRoboDebug.Size = new System.Drawing.Size(1236, 513);
            this.tabPageRoboDebug.TabIndex = 3;
            this.tabPageRoboDebug.Text = "Debug";
            this.tabPageRoboDebug.UseVisualStyleBackColor = true;
            // 
            // controllerIOMap
            // 
            this.controllerIOMap.AccessibleName = "";
            this.controllerIOMap.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.controllerIOMap.Controls.Add(this.tabPageAuxIOMap);
            this.controllerIOMap.Controls.Add(this.tabPageDriverIOMap);
            this.controllerIOMap.Location = new System.Drawing.Point(640, 8);
            this.controllerIOMap.Name = "controllerIOMap";
            this.controllerIOMap.SelectedIndex = 0;
            this.controllerIOMap.Size = new System.Drawing.Size(600, 505);
            this.controllerIOMap.TabIndex = 3;
            this.controllerIOMap.Tag = "";
            // 
            // tabPageAuxIOMap
            // 
            this.tabPageAuxIOMap.Controls.Add(this.auxControllerPicture);
            this.tabPageAuxIOMap.Location = new System.Drawing.Point(4, 22);
            this.tabPageAuxIOMap.Name = "tabPageAuxIOMap";
            this.tabPageAuxIOMap.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAuxIOMap.Size = new System.Drawing.Size(592, 479);
            this.tabPageAuxIOMap.TabIndex = 1;
            this.tabPageAuxIOMap.Text = "Aux";
            this.tabPageAuxIOMap.UseVisualStyleBackColor = true;
            // 
            // auxControllerPicture
            // 
            this.auxControllerPicture.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.auxControllerPicture.Location = new System.Drawing.Point(0, 0);
            this.auxControllerPicture.Name = "auxControllerPicture";
            this.auxControllerPicture.Size = new System.Drawing.Size(592, 474);
            this.auxControllerPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.auxControllerPicture.TabIndex = 0;
            this.auxControllerPicture.TabStop = false;
            // 
            // tabPageDriverIOMap
            // 
            this.tabPageDriverIOMap.Controls.Add(this.driverControllerPicture);
            this.tabPageDriverIOMap.Location = new System.Drawing.Point(4, 22);
            this.tabPageDriverIOMap.Name = "tabPageDriverIOMap";
            this.tabPageDriverIOMap.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDriverIOMap.Size = new System.Drawing.Size(592, 479);
            this.tabPageDriverIOMap.TabIndex = 0;
            this.tabPageDriverIOMap.Text = "Driver";
            this.tabPageDriverIOMap.UseVisualStyleBackColor = true;
            // 
            // driverControllerPicture
            // 
            this.driverControllerPicture.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.driverControllerPicture.Location = new System.Drawing.Point(0, 0);
            this.driverControllerPicture.Name = "driverControllerPicture";
            this.driverControllerPicture.Size = new System.Drawing.Size(592, 474);
            this.driverControllerPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.driverControllerPicture.TabIndex = 0;
            this.driverControllerPicture.TabStop = false;
            // 
            // listViewRoboDebug
            // 
            this.listViewRoboDebug.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.listViewRoboDebug.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderKey,
            this.columnHeaderValue});
            this.listViewRoboDebug.FullRowSelect = true;
            this.listViewRoboDebug.GridLines = true;
            this.listViewRoboDebug.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewRoboDebug.Location = new System.Drawing.Point(0, 3);
            this.listViewRoboDebug.Name = "listViewRoboDebug";
            this.listViewRoboDebug.Size = new System.Drawing.Size(634, 510);
            this.listViewRoboDebug.TabIndex = 1;
            this.listViewRoboDebug.UseCompatibleStateImageBehavior = false;
            this.listViewRoboDebug.View = System.Windows.Forms.View.Details;
            this.listViewRoboDebug.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ListViewRoboDebug_MouseDoubleClick);
            // 
            // columnHeaderKey
            // 
            this.columnHeaderKey.Text = "Key";
            this.columnHeaderKey.Width = 300;
            // 
            // columnHeaderValue
            // 
            this.columnHeaderValue.Text = "Value";
            this.columnHeaderValue.Width = 300;
            // 
            // tabPageSettings
            // 
            this.tabPageSettings.Controls.Add(this.panelNetTbl);
            this.tabPageSettings.Controls.Add(this.groupBoxNetTbl);
            this.tabPageSettings.Controls.Add(this.groupBoxConfiguration);
            this.tabPageSettings.Location = new System.Drawing.Point(4, 4);
            this.tabPageSettings.Name = "tabPageSettings";
            this.tabPageSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSettings.Size = new System.Drawing.Size(1236, 513);
            this.tabPageSettings.TabIndex = 6;
            this.tabPageSettings.Text = "Settings";
            this.tabPageSettings.UseVisualStyleBackColor = true;
            // 
            // panelNetTbl
            // 
            this.panelNetTbl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelNetTbl.Location = new System.Drawing.Point(1217, 494);
            this.panelNetTbl.Name = "panelNetTbl";
            this.panelNetTbl.Size = new System.Drawing.Size(16, 16);
            this.panelNetTbl.TabIndex = 42;
            this.panelNetTbl.DoubleClick += new System.EventHandler(this.panelNetTbl_DoubleClick);
            // 
            // groupBoxNetTbl
            // 
            this.groupBoxNetTbl.Controls.Add(this.labelNetTblCaution);
            this.groupBoxNetTbl.Controls.Add(this.buttonNetTblStart);
            this.groupBoxNetTbl.Controls.Add(this.buttonServer);
            this.groupBoxNetTbl.Controls.Add(this.groupBoxNetTblNum);
            this.groupBoxNetTbl.Controls.Add(this.groupBoxNetTblString);
            this.groupBoxNetTbl.Controls.Add(this.buttonClient);
            this.groupBoxNetTbl.Location = new System.Drawing.Point(918, 8);
            this.groupBoxNetTbl.Name = "groupBoxNetTbl";
            this.groupBoxNetTbl.Size = new System.Drawing.Size(291, 497);
            this.groupBoxNetTbl.TabIndex = 41;
            this.groupBoxNetTbl.TabStop = false;
            this.groupBoxNetTbl.Text = "Network Table";
            this.groupBoxNetTbl.Visible = false;
            // 
            // labelNetTblCaution
            // 
            this.labelNetTblCaution.AutoSize = true;
            this.labelNetTblCaution.Location = new System.Drawing.Point(7, 370);
            this.labelNetTblCaution.Name = "labelNetTblCaution";
            this.labelNetTblCaution.Size = new System.Drawing.Size(243, 13);
            this.labelNetTblCaution.TabIndex = 42;
            this.labelNetTblCaution.Text = "USE THE FOLLOWING WITH EXTREME CARE:";
            // 
            // buttonNetTblStart
            // 
            this.buttonNetTblStart.Location = new System.Drawing.Point(40, 386);
            this.buttonNetTblStart.Name = "buttonNetTblStart";
            this.buttonNetTblStart.Size = new System.Drawing.Size(240, 43);
            this.buttonNetTblStart.TabIndex = 40;
            this.buttonNetTblStart.Text = "Launch a local Network Table to simulate the robot (when there isn\'t one)";
            this.buttonNetTblStart.UseVisualStyleBackColor = true;
            this.buttonNetTblStart.Click += new System.EventHandler(this.buttonNetTblStart_Click);
            // 
            // buttonServer
            // 
            this.buttonServer.Location = new System.Drawing.Point(40, 435);
            this.buttonServer.Name = "buttonServer";
            this.buttonServer.Size = new System.Drawing.Size(240, 23);
            this.buttonServer.TabIndex = 39;
            this.buttonServer.Text = "Run this as the \'robot\' to create Network Table)";
            this.buttonServer.UseVisualStyleBackColor = true;
            this.buttonServer.Click += new System.EventHandler(this.buttonServer_Click);
            // 
            // groupBoxNetTblNum
            // 
            this.groupBoxNetTblNum.Controls.Add(this.labelNetTblNumVal);
            this.groupBoxNetTblNum.Controls.Add(this.labelNetTblNumKey);
            this.groupBoxNetTblNum.Controls.Add(this.textBoxNumberName);
            this.groupBoxNetTblNum.Controls.Add(this.buttonNumberGet);
            this.groupBoxNetTblNum.Controls.Add(this.buttonNumberAdd);
            this.groupBoxNetTblNum.Controls.Add(this.textBoxNumberValue);
            this.groupBoxNetTblNum.Location = new System.Drawing.Point(10, 193);
            this.groupBoxNetTblNum.Name = "groupBoxNetTblNum";
            this.groupBoxNetTblNum.Size = new System.Drawing.Size(270, 168);
            this.groupBoxNetTblNum.TabIndex = 39;
            this.groupBoxNetTblNum.TabStop = false;
            this.groupBoxNetTblNum.Text = "Number";
            // 
            // labelNetTblNumVal
            // 
            this.labelNetTblNumVal.AutoSize = true;
            this.labelNetTblNumVal.Location = new System.Drawing.Point(8, 76);
            this.labelNetTblNumVal.Name = "labelNetTblNumVal";
            this.labelNetTblNumVal.Size = new System.Drawing.Size(37, 13);
            this.labelNetTblNumVal.TabIndex = 41;
            this.labelNetTblNumVal.Text = "Value:";
            // 
            // labelNetTblNumKey
            // 
            this.labelNetTblNumKey.AutoSize = true;
            this.labelNetTblNumKey.Location = new System.Drawing.Point(8, 20);
            this.labelNetTblNumKey.Name = "labelNetTblNumKey";
            this.labelNetTblNumKey.Size = new System.Drawing.Size(57, 13);
            this.labelNetTblNumKey.TabIndex = 40;
            this.labelNetTblNumKey.Text = "Key name:";
            // 
            // textBoxNumberName
            // 
            this.textBoxNumberName.Location = new System.Drawing.Point(10, 40);
            this.textBoxNumberName.Name = "textBoxNumberName";
            this.textBoxNumberName.Size = new System.Drawing.Size(241, 20);
            this.textBoxNumberName.TabIndex = 0;
            // 
            // buttonNumberGet
            // 
            this.buttonNumberGet.Location = new System.Drawing.Point(110, 128);
            this.buttonNumberGet.Name = "buttonNumberGet";
            this.buttonNumberGet.Size = new System.Drawing.Size(75, 23);
            this.buttonNumberGet.TabIndex = 3;
            this.buttonNumberGet.Text = "Get";
            this.buttonNumberGet.UseVisualStyleBackColor = true;
            this.buttonNumberGet.Click += new System.EventHandler(this.buttonNumberGet_Click);
            // 
            // buttonNumberAdd
            // 
            this.buttonNumberAdd.Location = new System.Drawing.Point(10, 128);
            this.buttonNumberAdd.Name = "buttonNumberAdd";
            this.buttonNumberAdd.Size = new System.Drawing.Size(75, 23);
            this.buttonNumberAdd.TabIndex = 2;
            this.buttonNumberAdd.Text = "Set";
            this.buttonNumberAdd.UseVisualStyleBackColor = true;
            this.buttonNumberAdd.Click += new System.EventHandler(this.buttonNumberAdd_Click);
            // 
            // textBoxNumberValue
            // 
            this.textBoxNumberValue.Location = new System.Drawing.Point(10, 96);
            this.textBoxNumberValue.Name = "textBoxNumberValue";
            this.textBoxNumberValue.Size = new System.Drawing.Size(100, 20);
            this.textBoxNumberValue.TabIndex = 1;
            // 
            // groupBoxNetTblString
            // 
            this.groupBoxNetTblString.Controls.Add(this.labelNetTblStringVal);
            this.groupBoxNetTblString.Controls.Add(this.labelNetTblStringKey);
            this.groupBoxNetTblString.Controls.Add(this.textBoxStringName);
            this.groupBoxNetTblString.Controls.Add(this.buttonStringGet);
            this.groupBoxNetTblString.Controls.Add(this.buttonStringAdd);
            this.groupBoxNetTblString.Controls.Add(this.textBoxStringValue);
            this.groupBoxNetTblString.Location = new System.Drawing.Point(10, 20);
            this.groupBoxNetTblString.Name = "groupBoxNetTblString";
            this.groupBoxNetTblString.Size = new System.Drawing.Size(270, 167);
            this.groupBoxNetTblString.TabIndex = 38;
            this.groupBoxNetTblString.TabStop = false;
            this.groupBoxNetTblString.Text = "String";
            // 
            // labelNetTblStringVal
            // 
            this.labelNetTblStringVal.AutoSize = true;
            this.labelNetTblStringVal.Location = new System.Drawing.Point(8, 76);
            this.labelNetTblStringVal.Name = "labelNetTblStringVal";
            this.labelNetTblStringVal.Size = new System.Drawing.Size(37, 13);
            this.labelNetTblStringVal.TabIndex = 43;
            this.labelNetTblStringVal.Text = "Value:";
            // 
            // labelNetTblStringKey
            // 
            this.labelNetTblStringKey.AutoSize = true;
            this.labelNetTblStringKey.Location = new System.Drawing.Point(8, 20);
            this.labelNetTblStringKey.Name = "labelNetTblStringKey";
            this.labelNetTblStringKey.Size = new System.Drawing.Size(57, 13);
            this.labelNetTblStringKey.TabIndex = 42;
            this.labelNetTblStringKey.Text = "Key name:";
            // 
            // textBoxStringName
            // 
            this.textBoxStringName.Location = new System.Drawing.Point(10, 40);
            this.textBoxStringName.Name = "textBoxStringName";
            this.textBoxStringName.Size = new System.Drawing.Size(241, 20);
            this.textBoxStringName.TabIndex = 0;
            // 
            // buttonStringGet
            // 
            this.buttonStringGet.Location = new System.Drawing.Point(110, 128);
            this.buttonStringGet.Name = "buttonStringGet";
            this.buttonStringGet.Size = new System.Drawing.Size(75, 23);
            this.buttonStringGet.TabIndex = 3;
            this.buttonStringGet.Text = "Get";
            this.buttonStringGet.UseVisualStyleBackColor = true;
            this.buttonStringGet.Click += new System.EventHandler(this.buttonStringGet_Click);
            // 
            // buttonStringAdd
            // 
            this.buttonStringAdd.Location = new System.Drawing.Point(10, 128);
            this.buttonStringAdd.Name = "buttonStringAdd";
            this.buttonStringAdd.Size = new System.Drawing.Size(75, 23);
            this.buttonStringAdd.TabIndex = 2;
            this.buttonStringAdd.Text = "Set";
            this.buttonStringAdd.UseVisualStyleBackColor = true;
            this.buttonStringAdd.Click += new System.EventHandler(this.buttonStringAdd_Click);
            // 
            // textBoxStringValue
            // 
            this.textBoxStringValue.Location = new System.Drawing.Point(10, 96);
            this.textBoxStringValue.Name = "textBoxStringValue";
            this.textBoxStringValue.Size = new System.Drawing.Size(100, 20);
            this.textBoxStringValue.TabIndex = 1;
            // 
            // buttonClient
            // 
            this.buttonClient.Location = new System.Drawing.Point(40, 464);
            this.buttonClient.Name = "buttonClient";
            this.buttonClient.Size = new System.Drawing.Size(240, 23);
            this.buttonClient.TabIndex = 37;
            this.buttonClient.Text = "Connect to dashboard \'robot\' instead of robot";
            this.buttonClient.UseVisualStyleBackColor = true;
            this.buttonClient.Click += new System.EventHandler(this.buttonClient_Click);
            // 
            // groupBoxConfiguration
            // 
            this.groupBoxConfiguration.Controls.Add(this.labelYear);
            this.groupBoxConfiguration.Controls.Add(this.buttonConfiguration);
            this.groupBoxConfiguration.Controls.Add(this.comboBoxYear);
            this.groupBoxConfiguration.Controls.Add(this.textBoxTeam);
            this.groupBoxConfiguration.Controls.Add(this.labelTeam);
            this.groupBoxConfiguration.Location = new System.Drawing.Point(6, 8);
            this.groupBoxConfiguration.Name = "groupBoxConfiguration";
            this.groupBoxConfiguration.Size = new System.Drawing.Size(142, 171);
            this.groupBoxConfiguration.TabIndex = 0;
            this.groupBoxConfiguration.TabStop = false;
            this.groupBoxConfiguration.Text = "Configuration";
            // 
            // labelYear
            // 
            this.labelYear.AutoSize = true;
            this.labelYear.Location = new System.Drawing.Point(6, 20);
            this.labelYear.Name = "labelYear";
            this.labelYear.Size = new System.Drawing.Size(64, 13);
            this.labelYear.TabIndex = 0;
            this.labelYear.Text = "Robot Year:";
            // 
            // buttonConfiguration
            // 
            this.buttonConfiguration.Location = new System.Drawing.Point(9, 133);
            this.buttonConfiguration.Name = "buttonConfiguration";
            this.buttonConfiguration.Size = new System.Drawing.Size(75, 23);
            this.buttonConfiguration.TabIndex = 4;
            this.buttonConfiguration.Text = "Set";
            this.buttonConfiguration.UseVisualStyleBackColor = true;
            this.buttonConfiguration.Click += new System.EventHandler(this.buttonConfiguration_Click);
            // 
            // comboBoxYear
            // 
            this.comboBoxYear.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxYear.FormattingEnabled = true;
            this.comboBoxYear.Location = new System.Drawing.Point(8, 37);
            this.comboBoxYear.Name = "comboBoxYear";
            this.comboBoxYear.Size = new System.Drawing.Size(121, 21);
            this.comboBoxYear.TabIndex = 1;
            this.comboBoxYear.SelectedIndexChanged += new System.EventHandler(this.comboBoxYear_SelectedIndexChanged);
            // 
            // textBoxTeam
            // 
            this.textBoxTeam.Location = new System.Drawing.Point(9, 94);
            this.textBoxTeam.MaxLength = 4;
            this.textBoxTeam.Name = "textBoxTeam";
            this.textBoxTeam.Size = new System.Drawing.Size(75, 20);
            this.textBoxTeam.TabIndex = 3;
            // 
            // labelTeam
            // 
            this.labelTeam.AutoSize = true;
            this.labelTeam.Location = new System.Drawing.Point(6, 78);
            this.labelTeam.Name = "labelTeam";
            this.labelTeam.Size = new System.Drawing.Size(77, 13);
            this.labelTeam.TabIndex = 2;
            this.labelTeam.Text = "Team Number:";
            // 
            // tabPageChart
            // 
            this.tabPageChart.Controls.Add(this.groupBoxChartSave);
            this.tabPageChart.Controls.Add(this.checkBoxChartAutoScroll);
            this.tabPageChart.Controls.Add(this.groupBoxChartCapture);
            this.tabPageChart.Controls.Add(this.numericUpDownChart);
            this.tabPageChart.Controls.Add(this.labelChart);
            this.tabPageChart.Controls.Add(this.panelChart);
            this.tabPageChart.Controls.Add(this.buttonChart);
            this.tabPageChart.Location = new System.Drawing.Point(4, 4);
            this.tabPageChart.Name = "tabPageChart";
            this.tabPageChart.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageChart.Size = new System.Drawing.Size(1236, 513);
            this.tabPageChart.TabIndex = 7;
            this.tabPageChart.Text = "Chart";
            this.tabPageChart.UseVisualStyleBackColor = true;
            // 
            // groupBoxChartSave
            // 
            this.groupBoxChartSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBoxChartSave.Controls.Add(this.buttonChartSaveScreen);
            this.groupBoxChartSave.Controls.Add(this.buttonChartSaveAll);
            this.groupBoxChartSave.Location = new System.Drawing.Point(738, 456);
            this.groupBoxChartSave.Name = "groupBoxChartSave";
            this.groupBoxChartSave.Size = new System.Drawing.Size(198, 54);
            this.groupBoxChartSave.TabIndex = 5;
            this.groupBoxChartSave.TabStop = false;
            this.groupBoxChartSave.Text = "Save";
            // 
            // buttonChartSaveScreen
            // 
            this.buttonChartSaveScreen.Location = new System.Drawing.Point(102, 20);
            this.buttonChartSaveScreen.Name = "buttonChartSaveScreen";
            this.buttonChartSaveScreen.Size = new System.Drawing.Size(90, 23);
            this.buttonChartSaveScreen.TabIndex = 2;
            this.buttonChartSaveScreen.Text = "This screen...";
            this.buttonChartSaveScreen.UseVisualStyleBackColor = true;
            this.buttonChartSaveScreen.Click += new System.EventHandler(this.buttonChartSaveScreen_Click);
            // 
            // buttonChartSaveAll
            // 
            this.buttonChartSaveAll.Location = new System.Drawing.Point(6, 20);
            this.buttonChartSaveAll.Name = "buttonChartSaveAll";
            this.buttonChartSaveAll.Size = new System.Drawing.Size(90, 23);
            this.buttonChartSaveAll.TabIndex = 1;
            this.buttonChartSaveAll.Text = "Entire Chart...";
            this.buttonChartSaveAll.UseVisualStyleBackColor = true;
            this.buttonChartSaveAll.Click += new System.EventHandler(this.buttonChartSaveAll_Click);
            // 
            // checkBoxChartAutoScroll
            // 
            this.checkBoxChartAutoScroll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxChartAutoScroll.AutoSize = true;
            this.checkBoxChartAutoScroll.Location = new System.Drawing.Point(237, 459);
            this.checkBoxChartAutoScroll.Name = "checkBoxChartAutoScroll";
            this.checkBoxChartAutoScroll.Size = new System.Drawing.Size(72, 17);
            this.checkBoxChartAutoScroll.TabIndex = 3;
            this.checkBoxChartAutoScroll.Text = "Autoscroll";
            this.checkBoxChartAutoScroll.UseVisualStyleBackColor = true;
            this.checkBoxChartAutoScroll.CheckedChanged += new System.EventHandler(this.checkBoxChartAutoScroll_CheckedChanged);
            // 
            // groupBoxChartCapture
            // 
            this.groupBoxChartCapture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBoxChartCapture.Controls.Add(this.checkBoxChartLive);
            this.groupBoxChartCapture.Controls.Add(this.buttonChartStart);
            this.groupBoxChartCapture.Controls.Add(this.buttonChartStop);
            this.groupBoxChartCapture.Location = new System.Drawing.Point(388, 456);
            this.groupBoxChartCapture.Name = "groupBoxChartCapture";
            this.groupBoxChartCapture.Size = new System.Drawing.Size(296, 54);
            this.groupBoxChartCapture.TabIndex = 4;
            this.groupBoxChartCapture.TabStop = false;
            this.groupBoxChartCapture.Text = "Capture";
            // 
            // checkBoxChartLive
            // 
            this.checkBoxChartLive.AutoSize = true;
            this.checkBoxChartLive.Location = new System.Drawing.Point(207, 24);
            this.checkBoxChartLive.Name = "checkBoxChartLive";
            this.checkBoxChartLive.Size = new System.Drawing.Size(80, 17);
            this.checkBoxChartLive.TabIndex = 2;
            this.checkBoxChartLive.Text = "Update live";
            this.checkBoxChartLive.UseVisualStyleBackColor = true;
            this.checkBoxChartLive.CheckedChanged += new System.EventHandler(this.checkBoxChartLive_CheckedChanged);
            // 
            // buttonChartStart
            // 
            this.buttonChartStart.Location = new System.Drawing.Point(6, 20);
            this.buttonChartStart.Name = "buttonChartStart";
            this.buttonChartStart.Size = new System.Drawing.Size(75, 23);
            this.buttonChartStart.TabIndex = 0;
            this.buttonChartStart.Text = "Start";
            this.buttonChartStart.UseVisualStyleBackColor = true;
            this.buttonChartStart.Click += new System.EventHandler(this.buttonChartStart_Click);
            // 
            // buttonChartStop
            // 
            this.buttonChartStop.Enabled = false;
            this.buttonChartStop.Location = new System.Drawing.Point(87, 20);
            this.buttonChartStop.Name = "buttonChartStop";
            this.buttonChartStop.Size = new System.Drawing.Size(75, 23);
            this.buttonChartStop.TabIndex = 1;
            this.buttonChartStop.Text = "Stop";
            this.buttonChartStop.UseVisualStyleBackColor = true;
            this.buttonChartStop.Click += new System.EventHandler(this.buttonChartStop_Click);
            // 
            // numericUpDownChart
            // 
            this.numericUpDownChart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.numericUpDownChart.Location = new System.Drawing.Point(8, 475);
            this.numericUpDownChart.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDownChart.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownChart.Name = "numericUpDownChart";
            this.numericUpDownChart.Size = new System.Drawing.Size(49, 20);
            this.numericUpDownChart.TabIndex = 2;
            this.numericUpDownChart.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownChart.ValueChanged += new System.EventHandler(this.numericUpDownChart_ValueChanged);
            // 
            // labelChart
            // 
            this.labelChart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelChart.AutoSize = true;
            this.labelChart.Location = new System.Drawing.Point(3, 459);
            this.labelChart.Name = "labelChart";
            this.labelChart.Size = new System.Drawing.Size(143, 13);
            this.labelChart.TabIndex = 1;
            this.labelChart.Text = "How many seconds to show:";
            // 
            // panelChart
            // 
            this.panelChart.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelChart.AutoScroll = true;
            this.panelChart.BackColor = System.Drawing.Color.Transparent;
            this.panelChart.Controls.Add(this.plotChart);
            this.panelChart.Location = new System.Drawing.Point(0, 0);
            this.panelChart.Margin = new System.Windows.Forms.Padding(0);
            this.panelChart.Name = "panelChart";
            this.panelChart.Size = new System.Drawing.Size(1236, 450);
            this.panelChart.TabIndex = 0;
            this.panelChart.SizeChanged += new System.EventHandler(this.panelChart_SizeChanged);
            // 
            // plotChart
            // 
            this.plotChart.BackColor = System.Drawing.SystemColors.Control;
            this.plotChart.Location = new System.Drawing.Point(0, 0);
            this.plotChart.Name = "plotChart";
            this.plotChart.PanCursor = System.Windows.Forms.Cursors.Hand;
            this.plotChart.Size = new System.Drawing.Size(1236, 426);
            this.plotChart.TabIndex = 0;
            this.plotChart.Text = "plot1";
            this.plotChart.ZoomHorizontalCursor = System.Windows.Forms.Cursors.SizeWE;
            this.plotChart.ZoomRectangleCursor = System.Windows.Forms.Cursors.SizeNWSE;
            this.plotChart.ZoomVerticalCursor = System.Windows.Forms.Cursors.SizeNS;
            // 
            // buttonChart
            // 
            this.buttonChart.Location = new System.Drawing.Point(0, 0);
            this.buttonChart.Name = "buttonChart";
            this.buttonChart.Size = new System.Drawing.Size(75, 23);
            this.buttonChart.TabIndex = 9;
            // 
            // FormMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1263, 521);
            this.Controls.Add(this.tabControlDashboard);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormMain";
            this.Text = "SelmeNex";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_FormClosed);
            this.Shown += new System.EventHandler(this.Form_Shown);
            this.tabControlDashboard.ResumeLayout(false);
            this.tabPageLightsPsoc42xx.ResumeLayout(false);
            this.tabPageLightsPsoc42xx.PerformLayout();
            this.tabPageRoboDebug.ResumeLayout(false);
            this.controllerIOMap.ResumeLayout(false);
            this.tabPageAuxIOMap.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.auxControllerPicture)).EndInit();
            this.tabPageDriverIOMap.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.driverControllerPicture)).EndInit();
            this.tabPageSettings.ResumeLayout(false);
            this.groupBoxNetTbl.ResumeLayout(false);
            this.groupBoxNetTbl.PerformLayout();
            this.groupBoxNetTblNum.ResumeLayout(false);
            this.groupBoxNetTblNum.PerformLayout();
            this.groupBoxNetTblString.ResumeLayout(false);
            this.groupBoxNetTblString.PerformLayout();
            this.groupBoxConfiguration.ResumeLayout(false);
            this.groupBoxConfiguration.PerformLayout();
            this.tabPageChart.ResumeLayout(false);
            this.tabPageChart.PerformLayout();
            this.groupBoxChartSave.ResumeLayout(false);
            this.groupBoxChartCapture.ResumeLayout(false);
            this.groupBoxChartCapture.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownChart)).EndInit();
            this.panelChart.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.TabControl tabControlDashboard;
        private System.Windows.Forms.TabPage tabPageRoboDebug;
        private System.Windows.Forms.ListView listViewRoboDebug;
        private System.Windows.Forms.ColumnHeader columnHeaderKey;
        private System.Windows.Forms.ColumnHeader columnHeaderValue;
        private System.Windows.Forms.TabControl controllerIOMap;
        private System.Windows.Forms.TabPage tabPageDriverIOMap;
        private System.Windows.Forms.PictureBox driverControllerPicture;
        private System.Windows.Forms.TabPage tabPageAuxIOMap;
        private System.Windows.Forms.PictureBox auxControllerPicture;
        private System.Windows.Forms.TabPage tabPageLightsPsoc42xx;
        private System.Windows.Forms.ComboBox comboBoxComPort;
        private System.Windows.Forms.ListBox listBoxLightPattern;
        private System.Windows.Forms.Label labelLightPattern;
        private System.Windows.Forms.Label labelComPort;
        private System.Windows.Forms.Label labelLightStatus;
        private System.Windows.Forms.TabPage tabPageSettings;
        private System.Windows.Forms.GroupBox groupBoxConfiguration;
        private System.Windows.Forms.Label labelYear;
        private System.Windows.Forms.Button buttonConfiguration;
        private System.Windows.Forms.ComboBox comboBoxYear;
        private System.Windows.Forms.TextBox textBoxTeam;
        private System.Windows.Forms.Label labelTeam;
        private System.Windows.Forms.GroupBox groupBoxNetTbl;
        private System.Windows.Forms.Button buttonServer;
        private System.Windows.Forms.GroupBox groupBoxNetTblNum;
        private System.Windows.Forms.Label labelNetTblNumVal;
        private System.Windows.Forms.Label labelNetTblNumKey;
        private System.Windows.Forms.TextBox textBoxNumberName;
        private System.Windows.Forms.Button buttonNumberGet;
        private System.Windows.Forms.Button buttonNumberAdd;
        private System.Windows.Forms.TextBox textBoxNumberValue;
        private System.Windows.Forms.Button buttonClient;
        private System.Windows.Forms.GroupBox groupBoxNetTblString;
        private System.Windows.Forms.Label labelNetTblStringVal;
        private System.Windows.Forms.Label labelNetTblStringKey;
        private System.Windows.Forms.TextBox textBoxStringName;
        private System.Windows.Forms.Button buttonStringGet;
        private System.Windows.Forms.Button buttonStringAdd;
        private System.Windows.Forms.TextBox textBoxStringValue;
        private System.Windows.Forms.TabPage tabPageChart;
        private OxyPlot.WindowsForms.PlotView plotChart;
        private System.Windows.Forms.Button buttonChart;
        private System.Windows.Forms.Panel panelChart;
        /// <summary>
        /// Designer limits are 1 to 1000 with 10 as default; ChartInit overwrites the value from
        /// settings.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDownChart;
        private System.Windows.Forms.Label labelChart;
        private System.Windows.Forms.GroupBox groupBoxChartCapture;
        private System.Windows.Forms.Button buttonChartStart;
        private System.Windows.Forms.Button buttonChartStop;
        private System.Windows.Forms.CheckBox checkBoxChartLive;
        private System.Windows.Forms.CheckBox checkBoxChartAutoScroll;
        private System.Windows.Forms.GroupBox groupBoxChartSave;
        private System.Windows.Forms.Button buttonChartSaveAll;
        private System.Windows.Forms.Button buttonChartSaveScreen;
        /// <summary>
        /// A 16-pixel box in the corner of Settings; double-clicking it toggles the Network Table
        /// group.
        /// </summary>
        private System.Windows.Forms.Panel panelNetTbl;
        private System.Windows.Forms.Button buttonNetTblStart;
        private System.Windows.Forms.Label labelNetTblCaution;
        private System.Windows.Forms.Label labelLightPower;
        private System.Windows.Forms.Button buttonReset;

        /// <summary>
        /// Fills the port box and starts the port monitor if none is running; the constructor calls
        /// it only when the season page wants the lights tab and this copy is not the server.
        /// </summary>
        private void LightsStart()
        {
            labelLightStatus.Text = "";
            labelLightPower.Text = "";
            // The ports are read here first, so a saved port is chosen at once and not by the
            // monitor's first report while the read for "none" is still finishing.
            lock (_lockComList)
            {
                _comPorts.Clear();
                _comPorts.AddRange(SerialPort.GetPortNames());
            }
            UpdateComPortList();
            if (_bwComPorts == null)
            {
                _bwComPorts = new BackgroundWorker();
                _bwComPorts.DoWork += _bwComPorts_DoWork;
                _bwComPorts.WorkerReportsProgress = true;
                _bwComPorts.WorkerSupportsCancellation = true;
                _bwComPorts.ProgressChanged += _bwComPorts_ProgressChanged;
                _bwComPorts.RunWorkerCompleted += _bwComPorts_RunWorkerCompleted;
                _bwComPorts.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Requests the monitor to stop. Its loop sees this after the current sleep of up to three
        /// seconds, and RunWorkerCompleted then clears the field; a monitor that already finished
        /// is dropped at once.
        /// </summary>
        private void LightsStop()
        {
            if (_bwComPorts == null) return;
            if (_bwComPorts.IsBusy)
                _bwComPorts.CancelAsync();
            else _bwComPorts = null;
        }

        /// <summary>
        /// Rebuilds the port box as "none" plus the current port names and selects the saved port,
        /// or "none" when it is absent. Example: ports COM3 and COM5 with COM5 saved give items
        /// none, COM3, COM5 and index 2.
        /// </summary>
        private void UpdateComPortList()
        {
            int index = 0;
            lock (_lockComList)
            {
                comboBoxComPort.SuspendLayout();
                comboBoxComPort.Items.Clear();
                comboBoxComPort.Items.Add(_portNone);
                for (int i = 0; i < _comPorts.Count; i++)
                {
                    comboBoxComPort.Items.Add(_comPorts[i]);
                }
                comboBoxComPort.ResumeLayout();
                for (int i = 0; i < comboBoxComPort.Items.Count; i++)
                {
                    if (comboBoxComPort.Items[i].ToString() == Settings.Default.LightsComPort)
                    {
                        index = i;
                        break;
                    }
                }
            }
            // A changed index raises comboBoxComPort_SelectedIndexChanged, which starts a pattern
            // read for the chosen port.
            comboBoxComPort.SelectedIndex = index;
            // When "none" ends up chosen but a real port is still held in _port, the handler is
            // run directly so that _port and the pattern list follow the box.
            if (index <= 0)
            {
                if (!String.IsNullOrEmpty(_port) && _port != _portNone)
                    comboBoxComPort_SelectedIndexChanged(null, null);
            }
        }

        /// <summary>
        /// Runs on a worker thread until cancelled, comparing the port names and the power line
        /// state with the last seen values and reporting each change to the UI thread.
        /// </summary>
        private void _bwComPorts_DoWork(object sender, DoWorkEventArgs e)
        {
            // monitor COM ports and enable/disable port selection whenever inserted or removed
            BackgroundWorker bw = sender as BackgroundWorker;
            while (!bw.CancellationPending)
            {
                // Names are compared in order, so the same ports returned in another order also
                // count as a change.
                string[] ports = SerialPort.GetPortNames();
                bool updateNeeded = false;
                if (ports.Length != _comPorts.Count) updateNeeded = true;
                else for (int i = 0; i < ports.Length; i++)
                    {
                        if (ports[i] != _comPorts[i]) updateNeeded = true;
                    }
                if (updateNeeded)
                {
                    lock (_lockComList)
                    {
                        _comPorts.Clear();
                        for (int i = 0; i < ports.Length; i++)
                            _comPorts.Add(ports[i]);
                    }
                    // Progress code 1 means the port list changed; code 2 means the power line
                    // state changed.
                    bw.ReportProgress(1);
                }

                try
                {
                    PowerStatus powerStatus = SystemInformation.PowerStatus;
                    if (powerStatus.PowerLineStatus != _powerStatus)
                    {
                        _powerStatus = powerStatus.PowerLineStatus;
                        bw.ReportProgress(2);
                    }
                }
                // Mono has no power status; without this the ports stop being watched.
                catch (NotImplementedException) { }

                // Polls every three seconds; cancellation is only seen between polls.
                Thread.Sleep(3000);
            }
        }

        /// <summary>
        /// Runs on the UI thread. On battery the list is disabled and a fixed pattern command is
        /// sent; on mains power the pattern selected in the list is sent again.
        /// </summary>
        private void _bwComPorts_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            switch (e.ProgressPercentage)
            {
                case 1:
                    UpdateComPortList();
                    break;
                case 2:
                    UpdateListboxLightPattern();
                    if (_powerStatus == PowerLineStatus.Offline)
                    {
                        labelLightPower.Text = "running on battery";
                        LightPatternSet("0#");
                    }
                    else
                    {
                        labelLightPower.Text = "";
                        listBoxLightPattern_SelectedIndexChanged(null, null);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clearing the field lets a later LightsStart create a new monitor.
        /// </summary>
        private void _bwComPorts_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _bwComPorts = null;
        }

        /// <summary>
        /// The list works only when patterns were read and the machine is not on battery; Unknown
        /// power counts as mains.
        /// </summary>
        private void UpdateListboxLightPattern()
        {
            bool enable = (_haveLightPatterns && _powerStatus != PowerLineStatus.Offline);
            labelLightPattern.Enabled = enable;
            listBoxLightPattern.Enabled = enable;
        }

        /// <summary>
        /// Runs on a user choice, from UpdateComPortList and from the reset button. It records the
        /// port, starts a pattern read if none is running, and saves the port only when at least
        /// one real port is listed, so a board that is unplugged, leaving only "none", keeps its
        /// saved port.
        /// </summary>
        private void comboBoxComPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
             if (comboBoxComPort.SelectedIndex < 0)
             {
                // No selection: the port is forgotten and the pattern list emptied.
                _port = "";
                _haveLightPatterns = false;
                UpdateListboxLightPattern();
                listBoxLightPattern.Items.Clear();
                return;
             }

             _port = comboBoxComPort.SelectedItem.ToString();
             // While a read is running, a new choice only updates _port and the saved setting; the
             // port box and reset button stay disabled until the read finishes.
             if (_bwLightPatterns == null)
             {
                _haveLightPatterns = false;
                UpdateListboxLightPattern();
                labelLightStatus.Text = "reading light patterns, please wait...";
                labelComPort.Enabled = false;
                comboBoxComPort.Enabled = false;
                buttonReset.Enabled = false;

                _bwLightPatterns = new BackgroundWorker();
                _bwLightPatterns.DoWork += _bwLightPatterns_DoWork;
                _bwLightPatterns.RunWorkerCompleted += _bwLightPatterns_RunWorkerCompleted;
                _bwLightPatterns.RunWorkerAsync();
             }

             if (comboBoxComPort.Items.Count > 1)
             {
                Settings.Default.LightsComPort = _port;
                Settings.Default.Save();
             }
            }
            catch { }
        }

        /// <summary>
        /// Runs on a worker thread. Each of up to three attempts opens the port at 115200 baud, 8
        /// data bits, no parity, one stop bit, sends "?" and collects lines until an empty line. A
        /// read waiting over 2000 ms throws and ends that attempt.
        /// </summary>
        private void _bwLightPatterns_DoWork(object sender, DoWorkEventArgs e)
        {
            // try three times to get the light patterns
            SerialPort serialPort = null;
            // A fresh list each time, so the completion handler never shows patterns from a
            // previous port.
            _lightPatterns = new List<string>();
            if (String.IsNullOrEmpty(_port) || _port == _portNone)
            {
                e.Result = LightResult.NoPort;
                return;
            }
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    lock (_lockSerialPort)
                    {
                        _lightPatterns = new List<string>();
                        serialPort = new SerialPort(_port, 115200, Parity.None, 8, StopBits.One);
                        serialPort.Open();
                        // Bytes left from before the request are discarded, so the first line read
                        // answers this "?".
                        serialPort.DiscardInBuffer();
                        serialPort.ReadTimeout = 2000;
                        serialPort.Write("?");
                        for (; ; )
                        {
                            string str = serialPort.ReadLine();
                            if (String.IsNullOrEmpty(str)) break;
                            _lightPatterns.Add(str);
                        }
                        serialPort.Close();
                    }
                }
                catch
                {
                    if (serialPort != null && serialPort.IsOpen)
                        serialPort.Close();
                    // Lines read before the exception stay in the list, and the check below still
                    // counts them as success when there are more than one.
                    e.Result = LightResult.Timeout;
                }

                if (_lightPatterns.Count > 1)
                {
                    e.Result = LightResult.Success;
                    return;
                }
            }
            // Three attempts without more than one line end as RetryLimit.
            e.Result = LightResult.RetryLimit;
        }

        /// <summary>
        /// Runs on the UI thread after the read. It fills the list with whatever lines came back,
        /// even after a failure, then re-enables the port controls and clears the worker field so
        /// that another read can start.
        /// </summary>
        private void _bwLightPatterns_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            listBoxLightPattern.SuspendLayout();
            listBoxLightPattern.Items.Clear();
            foreach (string s in _lightPatterns)
                listBoxLightPattern.Items.Add(s);
            if (listBoxLightPattern.Items.Count > 0)
            {
                _haveLightPatterns = true;
                UpdateListboxLightPattern();
            }
            listBoxLightPattern.ResumeLayout();

            for (int i = 0; i < listBoxLightPattern.Items.Count; i++)
            {
                // The saved pattern is matched as a prefix, since only the text before " - " is
                // saved. Selecting it fires listBoxLightPattern_SelectedIndexChanged, which sends
                // the pattern to the board.
                if (listBoxLightPattern.Items[i].ToString().StartsWith(Settings.Default.LightPattern))
                {
                    listBoxLightPattern.SelectedIndex = i;
                    break;
                }
            }
            // Without a match the first pattern is chosen, and so sent.
            if (listBoxLightPattern.SelectedIndex < 0 && listBoxLightPattern.Items.Count > 0)
                listBoxLightPattern.SelectedIndex = 0;

            switch ((LightResult)e.Result)
            {
                // Covers any value not listed below.
                default:
                    labelLightStatus.Text = "Unexpected error: " + (LightResult)e.Result; break;
                case LightResult.NoPort: labelLightStatus.Text = "no COM Port selected"; break;
                case LightResult.RetryLimit: labelLightStatus.Text = "too many retries"; break;
                case LightResult.Success: labelLightStatus.Text = ""; break;
                case LightResult.Timeout: labelLightStatus.Text = "light board didn't respond in time"; break;
            }
            labelComPort.Enabled = true;
            comboBoxComPort.Enabled = true;
            buttonReset.Enabled = true;
            _bwLightPatterns = null;
        }

        /// <summary>
        /// Sends the selected item; it is also called with null arguments to resend it after mains
        /// power returns.
        /// </summary>
        private void listBoxLightPattern_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxLightPattern.SelectedIndex < 0) return;
            LightPatternSet(listBoxLightPattern.SelectedItem.ToString());
        }

        /// <summary>
        /// Under the serial lock, opens the port, writes the item's text before the first " - " and
        /// closes the port. Example: item "5 - text" sends "5". Does nothing when no real port is
        /// chosen.
        /// </summary>
        private void LightPatternSet(string pattern)
        {
            SerialPort serialPort = null;
            if (String.IsNullOrEmpty(_port) || _port == _portNone) return;
            try
            {
                lock (_lockSerialPort)
                {
                    string[] parts = pattern.Split(new string[] { " - " }, StringSplitOptions.RemoveEmptyEntries);
                    serialPort = new SerialPort(_port, 115200, Parity.None, 8, StopBits.One);
                    serialPort.Open();
                    // SerialPort.Write adds no line ending, so the board gets exactly the text
                    // before the separator.
                    serialPort.Write(parts[0]);
                    serialPort.Close();
                    labelLightStatus.Text = "";

                    // The battery command is not the user's pattern, so it is not saved.
                    if (_powerStatus != PowerLineStatus.Offline)
                    {
                        Settings.Default.LightPattern = parts[0];
                        Settings.Default.Save();
                    }
                }
            }
            catch
            {
                // no timeout for this operation
                if (serialPort != null && serialPort.IsOpen)
                    serialPort.Close();
                labelLightStatus.Text = "could not write the light pattern";
            }
        }

        /// <summary>
        /// Rerunning the selection handler reads the pattern list again from the current port.
        /// </summary>
        private void buttonReset_Click(object sender, EventArgs e)
        {
            comboBoxComPort_SelectedIndexChanged(null, null);
        }


        #region charting

        /// <summary>
        /// Loads the chart span and both check boxes from settings; setting each control raises its
        /// change handler, which saves the same value back. A stored span outside 1 to 1000 makes
        /// NumericUpDown throw.
        /// </summary>
        private void ChartInit()
        {
            numericUpDownChart.Value = _chartTimeToView = Settings.Default.ChartTime;
            _chartUpdateLive = checkBoxChartLive.Checked = Settings.Default.ChartLive;
            _chartAutoScroll = checkBoxChartAutoScroll.Checked = Settings.Default.ChartAutoScroll;
        }

        //  chart live data while allowing for real-time debugging capabilities

        //  data can be supplied using NetworkTables
        //  key = anything;  value = x, y1, y2, etc [all values must be 'plottable numbers' - NO SPACES in CSV]
        //  optional for scaling Y axis - if all are supplied, then Y axis is scaled to match '_plotmin = x, y1, y2, etc'
        //      key = <key for plot> + ("_plotmin"|"_plotmax"|"_plotlab"|"_plotctr")
        //      value = scaling for 'plot' : _plotmin(x, y1, y2), _plotmax(x, y1, y2), _plotlab(x, y1, y2), _plotctr(x, y1, y2)
        //          plotlab = instruct that labels be added; if not there no labels; plotctr = instruct movement to center of plot; if not there, no center setting
        //  recommended to call VarName+"_plotmin" or VarName+"_plotmax" or VarName+"_plotlab" or VarName+"_plotctr" 

        // return value = if this is for the chart(ie. was 'ours') or not
        private bool ChartValue(string key, string value)
        {
            // Scale, label and center keys redraw the chart at once, capture or not. Example: key
            // "arm_plotmax" with "10,90,5" sets maxima for x and two series.
            if (key.EndsWith("_plotmin"))
            {
                _plotMinValues = value;
                ChartFill();
                return true;
            }
            else if (key.EndsWith("_plotmax"))
            {
                _plotMaxValues = value;
                ChartFill();
                return true;
            }
            else if (key.EndsWith("_plotlab"))
            {
                _plotLabs = value;
                ChartFill();
                return true;
            }
            else if (key.EndsWith("_plotctr"))
            {
                _plotCtrs = value;
                ChartFill();
                return true;
            }
            else if (key.EndsWith("_plot"))
            {
                // Data rows are kept only during a capture, appended under the lock the chart
                // worker reads them with; drawing happens later through the worker.
                if (_plotSaveValues)
                {
                    lock (_chartLock)
                    {
                        _chartValues.Add(value);
                    }
                }
                return true;
            }

            return false;   // not for chart : use value for something else
        }

        /// <summary>
        /// Stores and saves the new span. When no capture runs the chart is redrawn now, otherwise
        /// the next redraw from the worker uses it.
        /// </summary>
        private void numericUpDownChart_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                _chartTimeToView = Convert.ToInt32(numericUpDownChart.Value);
                Settings.Default.ChartTime = _chartTimeToView;
                Settings.Default.Save();
            }
            catch { }
            if (!_plotSaveValues) ChartFill();
        }

        private void checkBoxChartLive_CheckedChanged(object sender, EventArgs e)
        {
            // When unchecked, captured rows still become points, but the plot is redrawn only when
            // the capture stops.
            _chartUpdateLive = checkBoxChartLive.Checked;
            try
            {
                Settings.Default.ChartLive = _chartUpdateLive;
                Settings.Default.Save();
            }
            catch { }
        }

        private void checkBoxChartAutoScroll_CheckedChanged(object sender, EventArgs e)
        {
            _chartAutoScroll = checkBoxChartAutoScroll.Checked;
            try
            {
                Settings.Default.ChartAutoScroll = _chartAutoScroll;
                Settings.Default.Save();
            }
            catch { }
        }

        /// <summary>
        /// Starts a capture: clears rows, series and read count under the lock, draws the empty
        /// frame and runs the chart worker. The worker is created once and reused, and Start stays
        /// disabled until ChartRunWorkerCompleted, so RunWorkerAsync is not called while it is
        /// busy.
        /// </summary>
        private void buttonChartStart_Click(object sender, EventArgs e)
        {
            _plotSaveValues = true;
            _chartShutdown = false;
            buttonChartStop.Enabled = true;
            buttonChartStop.Focus();
            buttonChartStart.Enabled = false;
            lock (_chartLock)
            {
                _chartValues = new List<string>();
                _chartSeries = new List<LineSeries>();
                _chartValuesRead = 0;
            }

            // With valid _plotmin and _plotmax values this shows empty axes before any data
            // arrives.
            ChartFill();

            if (_chartBw == null)
            {
                _chartBw = new BackgroundWorker();
                _chartBw.WorkerReportsProgress = true;
                _chartBw.DoWork += ChartBackgroundThread;
                _chartBw.RunWorkerCompleted += ChartRunWorkerCompleted;
                _chartBw.ProgressChanged += ChartProgressChanged;
            }

            _chartBw.RunWorkerAsync();
        }

        /// <summary>
        /// Stops storing rows at once; the worker finishes its current pass and then completes.
        /// </summary>
        private void buttonChartStop_Click(object sender, EventArgs e)
        {
            _plotSaveValues = false;
            _chartShutdown = true;
        }

        /// <summary>
        /// A new panel size changes the pixels per x unit, so the plot is rebuilt.
        /// </summary>
        private void panelChart_SizeChanged(object sender, EventArgs e)
        {
            ChartFill();
        }

        private void buttonChartSaveAll_Click(object sender, EventArgs e)
        {
            ChartSave(true);
        }

        private void buttonChartSaveScreen_Click(object sender, EventArgs e)
        {
            ChartSave(false);
        }

        /// <summary>
        /// Saves a PNG. The full option renders the whole plot model at the plot control's size,
        /// which may be wider than the visible panel; the screen option copies the window's area
        /// from the screen.
        /// </summary>
        private void ChartSave(bool saveFull)
        {
            if (plotChart.Model == null)
            {
                MessageBox.Show("There is no plot to save");
                return;
            }

            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "Image Files|*.png";
                sfd.Title = "Select a file";
                sfd.CheckFileExists = false;
                sfd.CheckPathExists = true;
                sfd.DefaultExt = ".png";
                if (sfd.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
                string fn = sfd.FileName;
                sfd = null;

                if (saveFull)
                    OxyPlot.WindowsForms.PngExporter.Export(plotChart.Model, fn, plotChart.Width, plotChart.Height, null);
                else
                {
                    // tried IAsyncResult technique
                    // inconsistent results
                    // thread delay appears to be more consistent
                    System.Threading.Thread.Sleep(500);
                    // The bitmap covers the window's outer bounds, copied from its screen position
                    // after the wait above lets the area of the closed dialog repaint.
                    using (Bitmap bm = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
                    {
                        using (Graphics gr = Graphics.FromImage(bm))
                            gr.CopyFromScreen(Left, Top, 0, 0, new Size(Width, Height), CopyPixelOperation.SourceCopy);
                        bm.Save(fn, System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
            }
            catch
            {
                MessageBox.Show("Unexpected error trying to save the file");
            }
        }

        /// <summary>
        /// Runs on the UI thread after the worker loop ends. It restores the buttons and draws once
        /// more if rows arrived since the last pass, or always when live updating is off, so the
        /// finished capture is shown.
        /// </summary>
        private void ChartRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            buttonChartStart.Enabled = true;
            buttonChartStart.Focus();
            buttonChartStop.Enabled = false;
            if (ChartCheckForUpdate() || !_chartUpdateLive) ChartFill();
        }

        private void ChartBackgroundThread(object obj, DoWorkEventArgs eEventArgs)
        {
            // do not cancel background thread IAW MSDN
            // changing event handler leaks memory
            do
            {
                // Each pass waits 100 ms, then converts any new rows; _chartShutdown is checked
                // only after a pass, so at least one pass always runs.
                System.Threading.Thread.Sleep(100);
                bool update;
                // New rows are turned into points under the lock even when not updating live. The
                // chart is then redrawn once after the capture stops.
                // The drawn model's SyncRoot is held too, since OxyPlot updates and renders the
                // model under it.
                lock (_chartLock) lock (plotChart.Model == null ? _chartLock : plotChart.Model.SyncRoot) { update = ChartCheckForUpdate(); }
                // Redraw requests go to the UI thread through progress reports, since the plot
                // control belongs to it.
                if (update && _chartUpdateLive)
                    (obj as BackgroundWorker).ReportProgress(0);
            }
            while (!_chartShutdown);
        }

        private void ChartProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ChartFill();
        }

        /// <summary>
        /// Converts rows from _chartValuesRead onward, advances the count, and returns true when
        /// any rows were new since the last call.
        /// </summary>
        private bool ChartCheckForUpdate()
        {
            bool newValue = false;
            if (_chartValues.Count != _chartValuesRead)
            {
                newValue = true;
                ChartAddValues(_chartValuesRead);
                _chartValuesRead = _chartValues.Count;
            }
            return newValue;
        }


        // Add Values to appropriate lists : must not clear lists
        private void ChartAddValues(int startingIndex)
        {
            List<double> values;
            // The first stored row fixes the series count as its field count minus one; later rows
            // with another field count or a non-number are skipped. Example: first row "0.1,4,7"
            // makes two series; "0.2,5" is skipped, while "0.2,5,8" adds (0.2,5) and (0.2,8).
            int seriesCount = _chartSeries.Count;
            if (seriesCount < 1)
            {
                if (_chartValues.Count < 1) return;
                values = ChartConvertValues(_chartValues[0], 0);
                if (values == null || values.Count < 2) return;
                while (_chartSeries.Count < values.Count - 1)
                    _chartSeries.Add(new LineSeries());
            }
            if (startingIndex + 1 > _chartValues.Count) return;
            for (int i = startingIndex; i < _chartValues.Count; i++)
            {
                values = ChartConvertValues(_chartValues[i], _chartSeries.Count + 1);
                if (values == null) continue;
                for (int j = 1; j < values.Count; j++)
                {
                    // Field 0 is x for every series; field j goes to series j-1.
                    _chartSeries[j - 1].Points.Add(new OxyPlot.DataPoint(values[0], values[j]));
                }
            }
        }

        // convert lines to double values
        // if valuesRequired > 0, values must be equal to valuesRequired or null is returned
        private List<double> ChartConvertValues(string values, int requiredValues)
        {
            string[] val = null;
            List<double> ret = new List<double>();
            if (values == null) return null;
            val = values.Split(_separator);
            if (requiredValues > 0 && val.Length != requiredValues) return null;
            try
            {
                for (int i = 0; i < val.Length; i++)
                {
                    ret.Add(Convert.ToDouble(val[i]));
                }
            }
            catch
            {
                return null;
            }
            return ret;
        }


        // must run as fast as needed since plot cannot support threading
        private void ChartFill()
        {
            // The worker adds series and points under the chart lock, so they are read here
            // under it too.
            lock (_chartLock)
            {
                List<double> plotMinValues = null;
                List<double> plotMaxValues = null;
                string[] plotLabels = null;
                string[] plotCenters = null;
                List<OxyPlot.Axes.LinearAxis> plotAxes = new List<OxyPlot.Axes.LinearAxis>();
                int plotLeft = 0;
                int plotBottom = 0;
                // The series count comes from the data. With no data yet it is taken from the
                // _plotmin count minus one, and with neither, nothing is drawn.
                int plotSeriesCount = _chartSeries.Count;

                // clear all to recover memory and handles
                if (plotChart.Model != null)
                {
                    plotChart.Model.Series.Clear();
                    plotChart.Model.Axes.Clear();
                    plotChart.Model = null;
                }

                // generate axes
                OxyPlot.PlotModel plotModel = new OxyPlot.PlotModel();
                // Fixed y ranges are used only when min and max both parse, have the same nonzero
                // count and, once series exist, count one more than the series; otherwise each y
                // axis scales itself. Entry 0 belongs to x, whose range comes from the data
                // instead.
                plotMinValues = ChartConvertValues(_plotMinValues, 0);
                if (plotMinValues != null)
                {
                    plotMaxValues = ChartConvertValues(_plotMaxValues, 0);
                    if (plotMaxValues == null) plotMinValues = null;
                    else if (plotMinValues.Count != plotMaxValues.Count ||
                             plotMinValues.Count == 0 ||
                             (plotSeriesCount > 0 && plotMinValues.Count != plotSeriesCount + 1))
                    {
                        plotMaxValues = plotMinValues = null;
                    }
                    else if (plotSeriesCount == 0 && plotMinValues.Count > 0)
                        plotSeriesCount = plotMinValues.Count - 1;
                }
                // Returning here leaves the plot empty, since the old model was already removed
                // above.
                if (plotSeriesCount < 1) return;
                if (!string.IsNullOrEmpty(_plotLabs))
                {
                    plotLabels = _plotLabs.Split(_separator);
                    // Labels and centers are dropped likewise unless they hold one entry for x
                    // plus one per series.
                    if (plotLabels.Length != plotSeriesCount + 1) plotLabels = null;
                }
                if (!string.IsNullOrEmpty(_plotCtrs))
                {
                    plotCenters = _plotCtrs.Split(_separator);
                    if (plotCenters.Length != plotSeriesCount + 1) plotCenters = null;
                }

                // main axis : always "X"
                OxyPlot.Axes.LinearAxis linearAxis = new OxyPlot.Axes.LinearAxis();
                linearAxis.Key = "X";
                linearAxis.Position = OxyPlot.Axes.AxisPosition.Bottom;
                // The x axis runs from the first point of series 0 to its last, but reaches at
                // least the chosen span; without points it shows 0 to the span.
                if (_chartSeries.Count < 1 || _chartSeries[0].Points.Count < 1)
                {
                    linearAxis.Minimum = 0;
                    linearAxis.Maximum = _chartTimeToView;
                }
                else
                {
                    linearAxis.Minimum = _chartSeries[0].Points[0].X;
                    linearAxis.Maximum = _chartSeries[0].Points[_chartSeries[0].Points.Count - 1].X;
                    if (linearAxis.Maximum < _chartTimeToView) linearAxis.Maximum = _chartTimeToView;
                }
                if (plotLabels != null)
                {
                    plotBottom += 20;
                    linearAxis.Title = plotLabels[0];
                }
                plotModel.Axes.Add(linearAxis);

                // remaining axes : must be manually adjusted for
                for (int i = 1; i <= plotSeriesCount; i++)
                {
                    linearAxis = new OxyPlot.Axes.LinearAxis();
                    linearAxis.Key = i.ToString();
                    linearAxis.Position = OxyPlot.Axes.AxisPosition.Left;
                    // Tier n-i puts series 1's axis farthest from the plot and the last series'
                    // axis next to it; each axis adds 40 pixels to the left margin. Example: three
                    // series give tiers 2, 1, 0 and a 120-pixel margin.
                    linearAxis.PositionTier = plotSeriesCount - i;
                    linearAxis.AxisDistance = 10;
                    linearAxis.TextColor = _chartColors[(i - 1) % _chartColors.Length];
                    linearAxis.TicklineColor = linearAxis.TextColor;
                    linearAxis.TitleColor = linearAxis.TextColor;
                    if (plotMinValues != null && plotMaxValues != null)
                    {
                        linearAxis.Minimum = plotMinValues[i];
                        linearAxis.Maximum = plotMaxValues[i];
                        if (plotCenters != null && plotCenters[i] == "1") // center = it has to be big enough for user to see
                        {
                            // A center flag of "1" adds a gridline at y = 0 in the axis color; it
                            // is honored only when fixed ranges are in use.
                            linearAxis.ExtraGridlines = new double[] { 0 };
                            linearAxis.ExtraGridlineColor = linearAxis.TextColor;
                        }
                    }

                    plotLeft += (int)(30 + linearAxis.AxisDistance);
                    plotModel.Axes.Add(linearAxis);
                    plotAxes.Add(linearAxis);
                }
                // The bottom margin is 30 pixels, or 50 when x has a title.
                plotModel.PlotMargins = new OxyPlot.OxyThickness(plotLeft, 10, 10, plotBottom + 30);

                // bind data to series and plot areas
                for (int i = 0; i < _chartSeries.Count; i++)
                {
                    // The same series objects are attached to each new model, so their points
                    // persist across redraws.
                    _chartSeries[i].XAxisKey = "X";
                    _chartSeries[i].YAxisKey = (i + 1).ToString();
                    _chartSeries[i].Color = _chartColors[i % _chartColors.Length];
                    if (plotLabels != null) _chartSeries[i].Title = plotLabels[i + 1];
                    plotModel.Series.Add(_chartSeries[i]);
                }

                // resize plot area so that a small history is always available to user
                double width = _chartTimeToView;
                if (_chartSeries.Count > 0 && _chartSeries[0].Points.Count > 0)
                {
                    width = _chartSeries[0].Points[_chartSeries[0].Points.Count - 1].X;
                    if (width < _chartTimeToView) width = _chartTimeToView;
                }
                plotChart.Model = plotModel;
                // Pixels per x unit are set so that the chosen span fills the panel, and the plot
                // grows wider as data extends past it. Example: panel 1236 wide, span 10, last x
                // 25 gives (int)(25 * 1234 / 10) = 3085 pixels, scrollable in the panel.
                plotChart.Width = (int)(width * ((double)(panelChart.Width - 2) / _chartTimeToView));
                plotChart.Height = panelChart.Height - 24;
                plotChart.Model.ResetAllAxes();

                // Autoscroll brings the right end into view by docking a temporary 1x1 control at
                // the panel's right edge, scrolling to it, then detaching and disposing it.
                if (_chartAutoScroll)
                {
                    using (Control c = new Control())
                    {
                        c.Parent = panelChart;
                        c.Height = 1;
                        c.Width = 1;
                        c.Dock = DockStyle.Right;
                        panelChart.ScrollControlIntoView(c);
                        c.Parent = null;
                    }
                }
            }
        }
        #endregion charting

        #region picture handling
        /// <summary>
        /// Shows ControlsAux.png and ControlsDriver.png from the program's folder when they exist
        /// and load; otherwise the images passed in from the season page are shown, which may be
        /// null.
        /// </summary>
        private void CheckControllerPictures(Image driverImage, Image auxImage)
        {
            // all exceptions just leave existing image; no error messages for user

            // aux controller
            Uri location = new Uri(Assembly.GetEntryAssembly().GetName().CodeBase);
            // The folder is taken from the entry assembly's CodeBase URI, turned into a local
            // path.
            string dir = new FileInfo(location.LocalPath).Directory.FullName;
            string FullFileName = Path.Combine(dir, "ControlsAux.png");
            if (File.Exists(FullFileName))
            {
                try
                {
                    // The picture is copied, since an image read from a stream needs that stream open.
                    using (FileStream fs = new FileStream(FullFileName, FileMode.Open, FileAccess.Read))
                    using (Image image = Image.FromStream(fs))
                    {
                        auxImage = new Bitmap(image);
                        fs.Close();
                    }
                }
                catch { }
            }
            auxControllerPicture.Image = auxImage;

            // driver controller
            FullFileName = Path.Combine(dir, "ControlsDriver.png");
            if (File.Exists(FullFileName))
            {
                try
                {
                    using (FileStream fs = new FileStream(FullFileName, FileMode.Open, FileAccess.Read))
                    using (Image image = Image.FromStream(fs))
                    {
                        driverImage = new Bitmap(image);
                        fs.Close();
                    }
                }
                catch { }
            }
            driverControllerPicture.Image = driverImage;
        }
        #endregion picture handling
    }
}

/*
 * Tests the season page and the values it shares with a simulated robot. Ui.Run starts the
 * program, runs each body on the shown main window on a shared UI thread, and closes the window
 * afterwards. A test connects the window to its own Robot and puts keys from the robot side, then
 * waits with Ui.WaitFor for the page's controls to follow. Tests also change controls and wait for
 * the robot to read the new values. Passing false to Ui.Run keeps the saved settings, so a second
 * run can check what survives a restart.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using SelmeNex.Properties;
using Xunit;

namespace SelmeNex.Tests
{
    /// <summary>
    /// What the robot publishes and the season page shows: the autonomous choice and delay, the
    /// indicators, the state colours and the PC's address.
    /// </summary>
    public class RobotStateTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test has its own Robot, and Dispose
        /// ends it afterwards.
        /// </summary>
        private readonly Robot _robot = new Robot();

        public void Dispose()
        {
            _robot.Dispose();
        }

        /// <summary>
        /// Makes two reflection hops: from the main form's private _formBase page to the named
        /// control on that page; Ui.Field throws MissingFieldException for an unknown name.
        /// </summary>
        private static T Page<T>(FormMain form, string name)
        {
            return Ui.Field<T>(Ui.Field<FormBase>(form, "_formBase"), name);
        }

        private static string[] Items(ComboBox combo)
        {
            // Turns the items into strings so Assert.Equal can compare them with a string array
            // element by element.
            return combo.Items.Cast<object>().Select(i => i.ToString()).ToArray();
        }

        [Fact]
        public void AutoChoiceListsRoutinesPublishesTheChoiceAndKeepsItOverARestart()
        {
            Ui.Run(form =>
            {
                Robot.Connect(form);
                _robot.Put("selmenex_auto_1", "Left side");
                _robot.Put("selmenex_auto_2", "Right side");
                // The list "1,2" refers to the names put under selmenex_auto_1 and
                // selmenex_auto_2, and the combo shows each as "number: name".
                _robot.Put("selmenex_auto_list", "1,2");
                ComboBox combo = Page<ComboBox>(form, "comboBoxAutoMode");
                // WaitFor pumps messages every 20 ms for up to 15 s, so table updates can reach
                // the combo before the assertion.
                Ui.WaitFor(() => combo.Items.Count == 2);
                Assert.Equal(new[] { "1: Left side", "2: Right side" }, Items(combo));
                // Index 1 is "2: Right side", so the robot should read Auto_Mode as "2".
                combo.SelectedIndex = 1;
                Ui.WaitFor(() => _robot.Get("Auto_Mode") == "2");
                // The robot's own Auto_Mode only has to reach the label; the second run still
                // expects "2: Right side" to be selected.
                _robot.Put("Auto_Mode", 1);
                Ui.WaitFor(() => Page<Label>(form, "labelAutoModeValue").Text == "1");
            });
            // There is no Connect and settings are kept, so the list and the choice must come from
            // what the first run left saved.
            Ui.Run(form =>
            {
                ComboBox combo = Page<ComboBox>(form, "comboBoxAutoMode");
                Assert.Equal(new[] { "1: Left side", "2: Right side" }, Items(combo));
                Assert.Equal("2: Right side", combo.SelectedItem);
            }, false);
        }

        [Fact]
        public void AutoListWithoutRoutinesOffersModeZero()
        {
            Ui.Run(form =>
            {
                Robot.Connect(form);
                _robot.Put("selmenex_auto_list", "1,2");
                ComboBox combo = Page<ComboBox>(form, "comboBoxAutoMode");
                Ui.WaitFor(() => combo.Items.Count == 2);
                // Selecting index 1 first makes the later fall back to 0 a real change.
                combo.SelectedIndex = 1;
                // An empty list leaves only "0", and the choice drops to 0 both on the robot and
                // in Settings.AutoMode.
                _robot.Put("selmenex_auto_list", "");
                Ui.WaitFor(() => combo.Items.Count == 1);
                Assert.Equal("0", combo.SelectedItem);
                Ui.WaitFor(() => _robot.Get("Auto_Mode") == "0");
                Assert.Equal(0, Settings.Default.AutoMode);
            });
        }

        [Fact]
        public void AutoDelayKeepsDigitsPublishesAndWarnsWhenNotZero()
        {
            Ui.Run(form =>
            {
                Robot.Connect(form);
                TextBox delay = Page<TextBox>(form, "textBoxAutoDelay");
                ComboBox combo = Page<ComboBox>(form, "comboBoxAutoMode");
                // Appending one character at a time fires the box's change handling each time; the
                // "a" is stripped, so "1", "1a", "12a" end as "12".
                foreach (char key in "1a2")
                {
                    delay.Text += key;
                }
                Assert.Equal("12", delay.Text);
                // A nonzero delay colours the autonomous combo yellow as a warning.
                Assert.Equal(Color.Yellow, combo.BackColor);
                Ui.WaitFor(() => _robot.Get("selmenex_auto_start_delay") == "12");
                // A delay written by the robot replaces the text in the box.
                _robot.Put("selmenex_auto_start_delay", 5);
                Ui.WaitFor(() => delay.Text == "5");
            });
        }

        [Fact]
        public void AutoDelayCutsLongValuesAndTakesEmptyAsZero()
        {
            Ui.Run(form =>
            {
                Robot.Connect(form);
                TextBox delay = Page<TextBox>(form, "textBoxAutoDelay");
                _robot.Put("selmenex_auto_start_delay", 123);
                // 123 arrives as "12", so at most two digits are kept.
                Ui.WaitFor(() => delay.Text == "12");
                // "ab" holds no digit, so the box empties, and empty counts as zero: the combo
                // returns to the Window colour and the robot receives "0".
                delay.Text = "ab";
                Assert.Equal("", delay.Text);
                Assert.Equal(SystemColors.Window, Page<ComboBox>(form, "comboBoxAutoMode").BackColor);
                Ui.WaitFor(() => _robot.Get("selmenex_auto_start_delay") == "0");
            });
        }

        [Fact]
        public void SeasonIndicatorsFollowArmIntakeAndDriveKeys()
        {
            Ui.Run(form =>
            {
                Robot.Connect(form);
                _robot.Put("selmenex_armpos", 50);
                _robot.Put("selmenex_intake", "1");
                _robot.Put("selmenex_drivereverse", "1");
                // Only the last key put is awaited; the meter and intake are then checked without
                // waiting.
                Ui.WaitFor(() => Page<Label>(form, "labelReverseDrive").Visible);
                MeterControl meter = Page<MeterControl>(form, "meterControlArm");
                Assert.Equal("50", meter.Value);
                // A range with no width fills the bar.
                meter.MinMax(50, 50);
                using (Bitmap screen = new Bitmap(1, 1))
                using (Graphics graphics = Graphics.FromImage(screen))
                {
                    // Copies one screen pixel 5 px in from the meter's left edge at mid height, so
                    // the window must be visible and uncovered.
                    graphics.CopyFromScreen(meter.PointToScreen(new Point(5, meter.Height / 2)), Point.Empty, new Size(1, 1));
                    Assert.Equal(Color.Lime.ToArgb(), screen.GetPixel(0, 0).ToArgb());
                }
                Assert.Equal(Color.Yellow, Page<Panel>(form, "panelIntake").BackColor);
                _robot.Put("selmenex_intake", "0");
                // Intake "0" returns the panel to the Control colour.
                Ui.WaitFor(() => Page<Panel>(form, "panelIntake").BackColor == SystemColors.Control);
            });
        }

        [Fact]
        public void RobotStateKeysSetThePageColoursInOrderOfPrecedence()
        {
            Ui.Run(form =>
            {
                Robot.Connect(form);
                FormBase page = Ui.Field<FormBase>(form, "_formBase");
                // Every key stays "1" while the next one is added, and each later key wins:
                // Yellow, then YellowGreen, then DarkViolet, then Red.
                _robot.Put("selmenex_yellow", "1");
                Ui.WaitFor(() => page.BackColor == Color.Yellow);
                _robot.Put("selmenex_green", "1");
                Ui.WaitFor(() => page.BackColor == Color.YellowGreen);
                _robot.Put("selmenex_inpitmode", "1");
                Ui.WaitFor(() => page.BackColor == Color.DarkViolet);
                _robot.Put("selmenex_gyro", "1");
                Ui.WaitFor(() => page.BackColor == Color.Red);
            });
        }

        [Fact]
        public void ConnectingPublishesThisPcsAddress()
        {
            Ui.Run(form =>
            {
                Robot.Connect(form);
                // The address is published after connecting, so the test waits for the key to
                // appear before comparing.
                Ui.WaitFor(() => _robot.Get("selmenex_ip") != null);
                // Collects the unicast addresses of every interface that is up, and the published
                // one must be among them.
                string[] addresses = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up)
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Select(a => a.Address.ToString()).ToArray();
                Assert.Contains(_robot.Get("selmenex_ip"), addresses);
            });
            // A team number of three digits is published too.
            _robot.Put("selmenex_ip", "");
            // Saved before the run with false, so FreshStart keeps the team and the second run
            // waits for a non-empty address.
            Settings.Default.Team = "254";
            Settings.Default.Save();
            Ui.Run(form =>
            {
                Robot.Connect(form);
                Ui.WaitFor(() => _robot.Get("selmenex_ip") != "");
            }, false);
        }
    }
}

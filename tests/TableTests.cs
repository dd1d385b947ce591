/*
 * Tests the table the dashboard shares with a per-test Robot: the connection title, put and get
 * through the settings tab, the sorted debug list, its value editor, and the connection panel.
 * Message boxes are closed by Ui's timer and their texts kept in Ui.Messages. A modal editor is
 * answered through Ui.Dialog, which Ui clears once used. Edit and DoubleClick open the editor by
 * calling the list's double-click handler directly with a point inside the key's row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SelmeNex.Tests
{
    /// <summary>
    /// The robot simulation and what rests on the table: put and get, the debug list and its
    /// editor, and the connection state.
    /// </summary>
    public class TableTests : IDisposable
    {
        /// <summary>
        /// A new instance per test gives each test its own Robot, disposed after it.
        /// </summary>
        private readonly Robot _robot = new Robot();

        public void Dispose()
        {
            _robot.Dispose();
        }

        private static string[] Rows(FormMain form)
        {
            // Flattens each row to "key=value" from its first two subitems, so a blank row reads
            // "=".
            return Ui.Field<ListView>(form, "listViewRoboDebug").Items.Cast<ListViewItem>()
                .Select(i => i.SubItems[0].Text + "=" + i.SubItems[1].Text).ToArray();
        }

        [Fact]
        public void DashboardConnectsToTheRobotCopyAndSharesTheTable()
        {
            Ui.Run(form =>
            {
                Robot.Connect(form);
                // The title suffix marks a connection to a PC copy rather than a robot.
                Assert.EndsWith(" - Using PC, NOT robot", form.Text);
                // Waiting for the dashboard's own delay key to reach the robot shows the table is
                // shared before the robot writes.
                Ui.WaitFor(() => _robot.Get("selmenex_auto_start_delay") == "0");
                _robot.Put("arm_angle", 30);
                Ui.WaitFor(() => Rows(form).Contains("arm_angle=30"));
            });
        }

        [Fact]
        public void SettingsTabPutsAndGetsStringsAndNumbers()
        {
            Ui.Run(form =>
            {
                // Get before Connect is refused with the message "Table not initialized".
                Robot.ShowNetworkTable(form);
                Ui.Field<Button>(form, "buttonStringGet").PerformClick();
                Assert.Equal("Table not initialized", Ui.Messages.Last());

                Robot.Connect(form);
                Robot.ShowNetworkTable(form);
                Ui.Field<TextBox>(form, "textBoxStringName").Text = "team_name";
                Ui.Field<TextBox>(form, "textBoxStringValue").Text = "Thunder";
                Ui.Field<Button>(form, "buttonStringAdd").PerformClick();
                // Cleared so that only Get can refill the value.
                Ui.Field<TextBox>(form, "textBoxStringValue").Text = "";
                Ui.Field<Button>(form, "buttonStringGet").PerformClick();
                Assert.Equal("Thunder", Ui.Field<TextBox>(form, "textBoxStringValue").Text);

                Ui.Field<TextBox>(form, "textBoxNumberName").Text = "arm_speed";
                Ui.Field<TextBox>(form, "textBoxNumberValue").Text = "2.5";
                Ui.Field<Button>(form, "buttonNumberAdd").PerformClick();
                Ui.WaitFor(() => _robot.Get("arm_speed") == "2.5");
                // "abc" is refused with a message, and Get still returns the earlier 2.5.
                Ui.Field<TextBox>(form, "textBoxNumberValue").Text = "abc";
                Ui.Field<Button>(form, "buttonNumberAdd").PerformClick();
                Assert.Equal("Value is not a number", Ui.Messages.Last());
                Ui.Field<Button>(form, "buttonNumberGet").PerformClick();
                Assert.Equal("2.5", Ui.Field<TextBox>(form, "textBoxNumberValue").Text);
            });
        }

        [Fact]
        public void DebugListSortsKeysWithBlankRowsAndEditsKeysEndingInE()
        {
            Ui.Run(form =>
            {
                Robot.Connect(form);
                _robot.Put("Drive_L", 1);
                _robot.Put("gyro", "ok");
                _robot.Put("Arm_Speed_e", 5);
                _robot.Put("Arm_Name_e", "left");
                // Eleven rows: the four put keys, three keys the dashboard writes itself, and four
                // blank rows where the text before the first underscore changes.
                Ui.WaitFor(() => Rows(form).Length == 11);
                Assert.Equal(new[] { "Arm_Name_e=left", "Arm_Speed_e=5", "=", "Auto_Mode=0", "=", "Drive_L=1", "=", "gyro=ok", "=",
                    "selmenex_auto_start_delay=0", "selmenex_ip=" + _robot.Get("selmenex_ip") }, Rows(form));

                // The tab is shown first so that the rows have real bounds for the click point.
                Ui.ShowTab(form, "tabPageRoboDebug");
                Edit(form, "Arm_Name_e", "right");
                Ui.WaitFor(() => _robot.Get("Arm_Name_e") == "right");
                // A key holding a number keeps numbers, so "7.5" reaches the robot.
                Edit(form, "Arm_Speed_e", "7.5");
                Ui.WaitFor(() => _robot.Get("Arm_Speed_e") == "7.5");
                Assert.Contains("Arm_Speed_e=7.5", Rows(form));

                // Keys without "_e" open no editor.
                Ui.Dialog = dialog => dialog.Close();
                Edit(form, "Drive_L", null);
                Assert.NotNull(Ui.Dialog);
            });
        }

        [Fact]
        public void EditorRefusesANumberThatIsNotANumber()
        {
            Ui.Run(form =>
            {
                Robot.Connect(form);
                _robot.Put("arm_speed_e", 5);
                Ui.WaitFor(() => Rows(form).Contains("arm_speed_e=5"));
                Ui.ShowTab(form, "tabPageRoboDebug");
                bool stayedOpen = false;
                Ui.Dialog = dialog =>
                {
                    Ui.Field<TextBox>(dialog, "textBoxValue").Text = "abc";
                    Ui.Field<Button>(dialog, "buttonOK").PerformClick();
                    // The message box opens inside the dialog's loop; the timer records its text
                    // and closes it on the next tick.
                    Ui.WaitFor(() => Ui.Messages.Count > 0);
                    stayedOpen = dialog.Visible;
                    Ui.Field<Button>(dialog, "buttonCancel").PerformClick();
                };
                DoubleClick(form, "arm_speed_e");
                // A refused number leaves the editor open, exactly one message, and the robot's
                // value unchanged.
                Assert.True(stayedOpen);
                Assert.Equal("Value is not a number", Ui.Messages.Single());
                Assert.Equal("5", _robot.Get("arm_speed_e"));
            });
        }

        // Double-clicks the key's row on the Debug tab; a value answers the editor with OK.
        private static void Edit(FormMain form, string key, string value)
        {
            // Without a value, any Ui.Dialog the caller set stays in place.
            if (value != null)
            {
                Ui.Dialog = dialog =>
                {
                    Ui.Field<TextBox>(dialog, "textBoxValue").Text = value;
                    Ui.Field<Button>(dialog, "buttonOK").PerformClick();
                };
            }
            DoubleClick(form, key);
        }

        private static void DoubleClick(FormMain form, string key)
        {
            ListView list = Ui.Field<ListView>(form, "listViewRoboDebug");
            // First throws if no row has the key; the row's bounds give the click point.
            Rectangle row = list.Items.Cast<ListViewItem>().First(i => i.Text == key).Bounds;
            Ui.Call(form, "ListViewRoboDebug_MouseDoubleClick", list, new MouseEventArgs(MouseButtons.Left, 2, row.X + 5, row.Y + row.Height / 2, 0));
        }

        [Fact]
        public void ConnectionPanelIsGreenWhenConnectedAndResetRestartsTheTable()
        {
            Ui.Run(form =>
            {
                Robot.Connect(form);
                Panel panel = Ui.Field<Panel>(Ui.Field<FormBase>(form, "_formBase"), "panelConnected");
                List<Color> colours = new List<Color>();
                // Records every colour change after the reset click, which should be exactly
                // Yellow, Red, Green.
                panel.BackColorChanged += (s, e) => colours.Add(panel.BackColor);
                Ui.Field<Button>(Ui.Field<FormBase>(form, "_formBase"), "buttonReset").PerformClick();
                Ui.WaitFor(() => colours.Count == 3);
                Assert.Equal(new[] { Color.Yellow, Color.Red, Color.Green }, colours);
            });
        }
    }
}

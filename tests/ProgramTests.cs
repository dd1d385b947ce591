/*
 * Checks the dashboard as a whole across separate runs of the form: its title, tabs and network
 * table setup at start, saving a configuration that closes the form and starts a new copy of the
 * program, the controller pictures, and what closing stops. Table reads private static fields of
 * DashboardNetworkTable by reflection. Copies finds running copies through /proc, so the restart
 * test runs only on Linux and compares the copies before and after. The closing test lets the form
 * run to its end and checks the flags and processes afterwards.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SelmeNex.Properties;
using Xunit;

namespace SelmeNex.Tests
{
    /// <summary>
    /// The program as a whole: its start, configuration, controller pictures and close.
    /// </summary>
    public class ProgramTests
    {
        private static object Table(string name)
        {
            // Static fields need no instance, so GetValue is given null.
            return typeof(DashboardNetworkTable).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }

        [Fact]
        public void StartShowsSeasonPageAndTabsAndAimsAtTheTeamsRobot()
        {
            Ui.Run(form =>
            {
                Assert.Equal("SelmeNex 2018: 1511", form.Text);
                TabControl tabs = Ui.Field<TabControl>(form, "tabControlDashboard");
                Assert.Equal(new[] { "Super Cube Finder II Turbo", "Lights", "Settings", "Chart", "Alex and Sam's Savior" },
                    tabs.TabPages.Cast<TabPage>().Select(p => p.Text).ToArray());
                Assert.IsType<Form2018>(tabs.TabPages[0].Controls[0]);
                // The default address is built from team 1511 in the title, and the table is
                // expected to run as a client.
                Assert.Equal("roboRIO-1511-FRC.local", Table("_ipAddress"));
                Assert.True((bool)Table("_client"));
                Assert.Empty(Ui.Messages);
            });
        }

        // Process ids of the running copies of the program.
        private static int[] Copies()
        {
            // Keeps only numeric /proc directories, which are process ids, and checks each command
            // line; a process that ends during the scan raises IOException and is left out.
            return Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(n => n.All(char.IsDigit))
                .Where(n =>
                {
                    try { return File.ReadAllText("/proc/" + n + "/cmdline").Contains("SelmeNex.exe"); }
                    catch (IOException) { return false; }
                })
                .Select(int.Parse).ToArray();
        }

        [Fact]
        public void ConfigurationProposesATeamWarnsOnAShortOneSavesAndRestarts()
        {
            // Copies started after this snapshot are the restarted program that the test must find
            // and end.
            int[] before = Copies();
            Ui.Run(form =>
            {
                Ui.ShowTab(form, "tabPageSettings");
                // Choosing 2016 proposes team 1615; an empty team then shows the warning, yet the
                // form still closes and the empty team is saved.
                Ui.Field<ComboBox>(form, "comboBoxYear").SelectedItem = "2016";
                TextBox team = Ui.Field<TextBox>(form, "textBoxTeam");
                Assert.Equal("1615", team.Text);
                team.Text = "";
                Ui.Field<Button>(form, "buttonConfiguration").PerformClick();
                Assert.Equal("Pick a 4 digit team year", Ui.Messages.Single());
                Assert.True(form.IsDisposed);
            });
            Assert.Equal("2016", Settings.Default.Year);
            Assert.Equal("", Settings.Default.Team);
            Ui.WaitFor(() => Copies().Except(before).Any());
            // Kills each new copy so the restarted program does not outlive the test.
            foreach (int copy in Copies().Except(before))
            {
                System.Diagnostics.Process.GetProcessById(copy).Kill();
            }
        }

        [Fact]
        public void ControllerPicturesComeFromTheSeasonOrFromBesideTheProgram()
        {
            Ui.Run(form =>
            {
                // With nothing beside the program, both pictures are the 320 by 240 season
                // pictures.
                Assert.Equal(new Size(320, 240), Ui.Field<PictureBox>(form, "auxControllerPicture").Image.Size);
                Assert.Equal(new Size(320, 240), Ui.Field<PictureBox>(form, "driverControllerPicture").Image.Size);
            });
            // A 50 by 40 ControlsAux.png beside the assembly must replace only the aux picture;
            // the finally block deletes it so later runs get the season pictures again.
            string file = Path.Combine(Path.GetDirectoryName(typeof(FormMain).Assembly.Location), "ControlsAux.png");
            using (Bitmap picture = new Bitmap(50, 40))
            {
                picture.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            }
            try
            {
                Ui.Run(form =>
                {
                    Assert.Equal(new Size(50, 40), Ui.Field<PictureBox>(form, "auxControllerPicture").Image.Size);
                    Assert.Equal(new Size(320, 240), Ui.Field<PictureBox>(form, "driverControllerPicture").Image.Size);
                });
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ClosingStopsTheTableAndCameraAndTheServerCopy()
        {
            using (Robot robot = new Robot())
            {
                CameraControl camera = null;
                BackgroundWorker ports = null;
                Ui.Run(form =>
                {
                    Robot.Connect(form);
                    // The robot copy's process becomes the form's _serverProcess, so closing the
                    // form is expected to end it within ten seconds.
                    Ui.SetField(form, "_serverProcess", robot.Server);
                    camera = Ui.Field<FormBase>(form, "_formBase").CameraFeed;
                    ports = Ui.Field<BackgroundWorker>(form, "_bwComPorts");
                });
                Assert.True(robot.Server.WaitForExit(10000));
                // After the run, the camera's _stop flag, the port worker's cancellation and the
                // table's _shutdown flag must all be set.
                Assert.True(Ui.Field<bool>(camera, "_stop"));
                Assert.True(ports.CancellationPending);
                Assert.True((bool)Table("_shutdown"));
                // The worker shuts the table down, which closes its connection.
                FieldInfo instance = typeof(NetworkTables.NetworkTable).GetField("s_instance", BindingFlags.Static | BindingFlags.NonPublic);
                // The null s_instance comes later from the worker, so it is awaited instead of
                // asserted at once.
                Ui.WaitFor(() => instance.GetValue(null) == null);
            }
        }
    }
}

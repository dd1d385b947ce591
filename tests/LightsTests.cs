using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using SelmeNex.Properties;
using Xunit;

namespace SelmeNex.Tests
{
    /// <summary>
    /// The Lights tab with the light board stand-in on a pseudo-terminal linked as a USB serial
    /// port. The tests need root for the link and modemlines.so preloaded (see README).
    /// </summary>
    public class LightsTests : IDisposable
    {
        private const string Port = "/dev/ttyUSB42";
        /// <summary>
        /// Its standard output is read both for the start banner and for each pattern line the
        /// board prints.
        /// </summary>
        private readonly Process _board;

        public LightsTests()
        {
            string script = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(LightsTests).Assembly.Location),
                "..", "..", "..", "..", "stubs", "lightboard", "lightboard.py"));
            ProcessStartInfo start = new ProcessStartInfo("python3", "\"" + script + "\" " + Port);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            _board = Process.Start(start);
            Assert.StartsWith("light board stand-in", _board.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            // A stopped process keeps SIGINT pending until it is continued, so CONT must come
            // first or the wait would time out after a STOP test.
            Signal("CONT");
            Signal("INT");
            _board.WaitForExit(5000);
        }

        private void Signal(string name)
        {
            // Uses the kill command because Process.Kill cannot send a chosen signal.
            Process.Start("kill", "-" + name + " " + _board.Id).WaitForExit();
        }

        // The next pattern the board printed.
        private string Received()
        {
            // Reads asynchronously and waits for completion through Ui.WaitFor instead of blocking
            // on ReadLine.
            Task<string> line = _board.StandardOutput.ReadLineAsync();
            Ui.WaitFor(() => line.IsCompleted);
            return line.Result;
        }

        private static ComboBox Ports(FormMain form)
        {
            Ui.ShowTab(form, "tabPageLightsPsoc42xx");
            ComboBox ports = Ui.Field<ComboBox>(form, "comboBoxComPort");
            // As a user can, it chooses only while no read is running.
            Ui.WaitFor(() => ports.Items.Contains(Port) && ports.Enabled);
            return ports;
        }

        [Fact]
        public void ChoosingThePortReadsPatternsAndChoosingAPatternWritesItsPrefix()
        {
            Ui.Run(form =>
            {
                ComboBox ports = Ports(form);
                ListBox patterns = Ui.Field<ListBox>(form, "listBoxLightPattern");
                Label status = Ui.Field<Label>(form, "labelLightStatus");
                // The wait message must show at once on choosing the port; reading has finished
                // once three patterns are listed and the status is empty.
                ports.SelectedItem = Port;
                Assert.Equal("reading light patterns, please wait...", status.Text);
                Ui.WaitFor(() => patterns.Items.Count == 3 && status.Text == "");
                Assert.Equal("pattern: 1", Received());
                // Choosing index 1 must send the board "pattern: 2", one more than the index.
                patterns.SelectedIndex = 1;
                Assert.Equal("pattern: 2", Received());
            });
            // A second run must choose the saved port and pattern index 1 by itself, send pattern
            // 2 again, and keep "2" in the settings.
            Ui.Run(form =>
            {
                ListBox patterns = Ui.Field<ListBox>(form, "listBoxLightPattern");
                Assert.Equal(Port, Ports(form).SelectedItem);
                Ui.WaitFor(() => patterns.SelectedIndex == 1);
                Assert.Equal("pattern: 2", Received());
                Assert.Equal("2", Settings.Default.LightPattern);

                // Choosing "none" leaves no port, which the status has to report.
                Ports(form).SelectedItem = "none";
                Ui.WaitFor(() => Ui.Field<Label>(form, "labelLightStatus").Text == "no COM Port selected");
            }, false);
        }

        [Fact]
        public void PortsAreWatchedWhileTheProgramRuns()
        {
            Ui.Run(form =>
            {
                ComboBox ports = Ports(form);
                // Ending the board removes its port, which must drop out of the list while the
                // form is still open.
                Signal("INT");
                Ui.WaitFor(() => !ports.Items.Contains(Port));
            });
        }

        [Fact]
        public void ABoardThatDoesNotAnswerEndsInTooManyRetries()
        {
            Ui.Run(form =>
            {
                ComboBox ports = Ports(form);
                // A frozen board never answers, so reading must give up with "too many retries"
                // within twenty seconds and list no patterns.
                Signal("STOP");
                ports.SelectedItem = Port;
                Ui.WaitFor(() => Ui.Field<Label>(form, "labelLightStatus").Text == "too many retries", 20000);
                Assert.Empty(Ui.Field<ListBox>(form, "listBoxLightPattern").Items);
            });
        }
    }
}

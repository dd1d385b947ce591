using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Drawing;
using System.Windows.Forms;

namespace SelmeNex.Tests
{
    /// <summary>
    /// The robot simulation: a copy of the program run with -RunAsServer hosts the table, as on
    /// the Settings tab. The test plays the robot's code by writing entries to that table over
    /// the table stand-in's line protocol, and reads back what the dashboard published.
    /// </summary>
    public class Robot : IDisposable
    {
        public readonly Process Server;

        public Robot()
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(FormMain).Assembly.Location + "\" -RunAsServer");
            start.UseShellExecute = false;
            Server = Process.Start(start);
            Stopwatch watch = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", 1735)) break;
                }
                catch (SocketException)
                {
                    if (watch.ElapsedMilliseconds > 30000 || Server.HasExited) throw;
                    System.Threading.Thread.Sleep(200);
                }
            }
        }

        public void Dispose()
        {
            if (!Server.HasExited) Server.Kill();
            Server.WaitForExit(5000);
        }

        // Opens the Settings tab and shows its hidden "Network Table" group, as a double-click on
        // the small panel does.
        public static void ShowNetworkTable(FormMain form)
        {
            Ui.ShowTab(form, "tabPageSettings");
            if (!Ui.Field<GroupBox>(form, "groupBoxNetTbl").Visible) Ui.Call(form, "panelNetTbl_DoubleClick", null, EventArgs.Empty);
        }

        // Connects the dashboard to the robot copy the way a user does on the Settings tab, then
        // goes back to the season page.
        public static void Connect(FormMain form)
        {
            ShowNetworkTable(form);
            Ui.Field<Button>(form, "buttonClient").PerformClick();
            Panel connected = Ui.Field<Panel>(Ui.Field<FormBase>(form, "_formBase"), "panelConnected");
            Ui.WaitFor(() => connected.BackColor == Color.Green);
            Ui.Field<TabControl>(form, "tabControlDashboard").SelectedIndex = 0;
        }

        public void Put(string key, string value)
        {
            Send("S", key, value);
        }

        public void Put(string key, double value)
        {
            Send("D", key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        // The robot's current value of a key, or null when it has none.
        public string Get(string key)
        {
            string value = null;
            using (TcpClient client = new TcpClient("127.0.0.1", 1735))
            {
                client.ReceiveTimeout = 250;
                StreamReader reader = new StreamReader(client.GetStream());
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] parts = line.Split('\t');
                        if (parts[3] == key) value = parts[4];
                    }
                }
                catch (IOException)
                {
                    // No more entries within the timeout.
                }
            }
            return value;
        }

        private static void Send(string type, string key, string value)
        {
            using (TcpClient client = new TcpClient("127.0.0.1", 1735))
            {
                byte[] line = System.Text.Encoding.UTF8.GetBytes("P\tSmartDashboard\t" + type + "\t" + key + "\t" + value + "\n");
                client.GetStream().Write(line, 0, line.Length);
                System.Threading.Thread.Sleep(100);
            }
        }
    }
}

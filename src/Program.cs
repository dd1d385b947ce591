using System;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace SelmeNex
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
        }

        // Ask the robot for an echo. Any failure, an unknown host name included, means not alive.
        public static bool PingRobot(string address)
        {
            try
            {
                using (Ping ping = new Ping())
                {
                    return ping.Send(address, 1000).Status == IPStatus.Success;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}

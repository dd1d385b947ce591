using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace SelmeNex.Tests
{
    /// <summary>
    /// The camera feed and vision, with the camera stand-in serving its frames on loopback.
    /// </summary>
    public class CameraTests : IDisposable
    {
        private const int Port = 11811;
        private readonly Robot _robot = new Robot();
        /// <summary>
        /// Replaced on every StartCamera, so after a restart in the middle of a test, Dispose kills
        /// the newest process.
        /// </summary>
        private Process _camera = null;

        public CameraTests()
        {
            StartCamera();
        }

        public void Dispose()
        {
            StopCamera();
            _robot.Dispose();
        }

        private void StartCamera()
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(CameraTests).Assembly.Location), "CameraServer.exe");
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" " + Port);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            _camera = Process.Start(start);
            _camera.StandardOutput.ReadLine();
        }

        private void StopCamera()
        {
            // Kill then wait up to five seconds; the recovery test calls this before Dispose does,
            // and then starts a new process that Dispose ends.
            _camera.Kill();
            _camera.WaitForExit(5000);
        }

        // Points the season page's camera at the stand-in, as its address and port settings do,
        // and connects to the robot copy.
        private static CameraControl Connect(FormMain form)
        {
            FormBase page = Ui.Field<FormBase>(form, "_formBase");
            page.RobotIpAddress = "127.0.0.1";
            page.CameraPort = Port;
            page.Start();
            Robot.Connect(form);
            return page.CameraFeed;
        }

        private static Color Corner(CameraControl camera)
        {
            // The cast assumes the feed currently holds a Bitmap; pixel (5,5) lies inside both a
            // frame and a placeholder.
            return ((Bitmap)camera.Image).GetPixel(5, 5);
        }

        private static bool ShowsFrame(CameraControl camera)
        {
            // The stand-in's background is darker than the placeholder pictures.
            return camera.Image.Width == 320 && Corner(camera).R < 40;
        }

        [Fact]
        public void FeedShowsTheStreamAndRecoversWhenTheCameraReturns()
        {
            Ui.Run(form =>
            {
                CameraControl camera = Connect(form);
                TextBox status = Ui.Field<TextBox>(Ui.Field<FormBase>(form, "_formBase"), "statusTextBox");
                // A frame has to appear before the status text is checked for the stream address
                // built from the loopback address and Port.
                Ui.WaitFor(() => ShowsFrame(camera));
                Assert.Contains("Camera connected: http://127.0.0.1:" + Port + "/?action=stream", status.Text);

                StopCamera();
                Ui.WaitFor(() => status.Text.Contains("Camera error"));
                Ui.WaitFor(() => !ShowsFrame(camera));
                StartCamera();
                Ui.WaitFor(() => ShowsFrame(camera));
            });
        }

        [Fact]
        public void VisionStartPublishesTheTargetsOfEachFrameUntilStopped()
        {
            Ui.Run(form =>
            {
                CameraControl camera = Connect(form);
                Ui.WaitFor(() => ShowsFrame(camera));
                // Writing "true" to vision_Start is expected to make the dashboard publish "2" as
                // vision_Result and turn the frame's corner pure black.
                _robot.Put("vision_Start", "true");
                Ui.WaitFor(() => _robot.Get("vision_Result") == "2");
                Ui.WaitFor(() => Corner(camera).ToArgb() == Color.Black.ToArgb());
                // "false" must bring vision_Result back to "0" and the normal dark but not black
                // frame back into the feed.
                _robot.Put("vision_Start", "false");
                Ui.WaitFor(() => _robot.Get("vision_Result") == "0");
                Ui.WaitFor(() => ShowsFrame(camera) && Corner(camera).ToArgb() != Color.Black.ToArgb());
            });
        }
    }
}

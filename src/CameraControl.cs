/*
 * Start supplies the address, port, status box, flip setting and vision callback that the reader
 * thread uses, so it comes before Connected. The first Connected starts that background reader,
 * which runs until Stop. The reader reads JPEG parts from the HTTP response. It decodes each one,
 * flips and scans it when asked, and hands the bitmap to the UI thread with BeginInvoke.
 * Disconnected, Restart and Stop break a blocked read by aborting the current request through
 * CloseStream, and the volatile flags tell the reader whether to retry, idle or exit. _request is
 * shared between the threads under _lockRequest, and _frame holds the one decoded frame the
 * control owns.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using SelmeNex.Properties;

namespace SelmeNex
{
    /// <summary>
    /// Shows the robot's MJPEG camera stream. A background thread reads the stream while the robot
    /// is connected; frames are shown on the UI thread. With vision on, each frame is run through
    /// ThunderVision and the number of targets is published as "vision_Result".
    /// </summary>
    public class CameraControl : PictureBox
    {
        /// <summary>
        /// Called on the reader thread after each frame that went through vision; its bool result
        /// is not used.
        /// </summary>
        public delegate bool VisionDelegate();

        private string _ipAddress = null;
        private int _port = 1181;
        private TextBox _statusTextBox = null;
        private bool _flip = false;
        private VisionDelegate _visionDelegate = null;

        private Thread _thread = null;
        /// <summary>
        /// These flags are written on the UI thread and polled by the reader thread; _stop ends the
        /// reader loop, while _connected only pauses it.
        /// </summary>
        private volatile bool _connected = false;
        private volatile bool _stop = false;
        private volatile bool _vision = false;
        /// <summary>
        /// Guards _request so that CloseStream and the reader's error check agree on which request
        /// is current.
        /// </summary>
        private object _lockRequest = new object();
        private HttpWebRequest _request = null;
        /// <summary>
        /// The decoded frame on screen, owned here and disposed when replaced; resource images are
        /// never kept in it, so SetImage never disposes them.
        /// </summary>
        private Image _frame = null;
        private string _lastStatus = null;
        private ThunderVision _thunderVision = new ThunderVision();

        public void Start(string ipAddress, int port, TextBox statusTextBox, bool flip, VisionDelegate visionDelegate)
        {
            _ipAddress = ipAddress;
            _port = port;
            _statusTextBox = statusTextBox;
            _flip = flip;
            _visionDelegate = visionDelegate;
            _stop = false;
            SetImage(Resources.CameraOff);
        }

        public void Connected()
        {
            _connected = true;
            SetImage(Resources.CameraOn);
            // _thread is never reset, so only the first call starts a reader; later calls just set
            // the flag it polls.
            if (_thread == null)
            {
                _thread = new Thread(ReadStream);
                _thread.IsBackground = true;
                _thread.Start();
            }
        }

        public void Disconnected()
        {
            _connected = false;
            CloseStream();
            Status("Camera disconnected");
            SetImage(Resources.CameraOff);
        }

        // Drops the stream; the thread reconnects while the robot is connected.
        public void Restart()
        {
            CloseStream();
            Status("Camera restarting");
            if (_connected)
            {
                SetImage(Resources.CameraOn);
            }
        }

        public void Stop()
        {
            _stop = true;
            _connected = false;
            CloseStream();
            SetImage(Resources.CameraDisabled);
        }

        public void VisionStart()
        {
            _vision = true;
        }

        public void VisionStop()
        {
            _vision = false;
        }

        private void ReadStream()
        {
            while (!_stop)
            {
                if (!_connected)
                {
                    Thread.Sleep(100);
                    continue;
                }

                string url = "http://" + _ipAddress + ":" + _port + "/?action=stream";
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Proxy = null;
                // GetResponse and each read give up after 3 s, so a silent camera ends in the
                // catch below and a fresh request.
                request.Timeout = 3000;
                request.ReadWriteTimeout = 3000;
                lock (_lockRequest)
                {
                    // Published before the blocking GetResponse so CloseStream can abort it from
                    // the UI thread.
                    _request = request;
                }
                try
                {
                    // The BufferedStream keeps ReadLine's one-byte reads from each going to the
                    // network stream.
                    using (WebResponse response = request.GetResponse())
                    using (Stream stream = new BufferedStream(response.GetResponseStream()))
                    {
                        Status("Camera connected: " + url);
                        byte[] jpeg;
                        while (_connected && !_stop && (jpeg = ReadFrame(stream)) != null)
                        {
                            ShowFrame(jpeg);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A stream closed by Disconnected, Restart or Stop is not an error.
                    lock (_lockRequest)
                    {
                        // CloseStream sets _request to null, and a newer request replaces it, so
                        // an aborted request fails this test; only a failure of the live request
                        // while connected is reported.
                        if (_request == request && _connected && !_stop)
                        {
                            Status("Camera error: " + ex.Message);
                        }
                    }
                }
                CloseStream();
                if (IsHandleCreated)
                {
                    BeginInvoke((MethodInvoker)delegate
                    {
                        // Replaces the last frame with the camera-on image, so a dead stream does
                        // not leave a frozen picture.
                        if (_connected)
                        {
                            SetImage(Resources.CameraOn);
                        }
                    });
                }
                // Waits up to 1 s (10 × 100 ms) before the next attempt, cut short once the robot
                // disconnects or Stop runs.
                for (int i = 0; i < 10 && _connected && !_stop; i++)
                {
                    Thread.Sleep(100);
                }
            }
        }

        private void CloseStream()
        {
            lock (_lockRequest)
            {
                if (_request != null)
                {
                    _request.Abort();
                    _request = null;
                }
            }
        }

        // Reads one part of the multipart response: its headers up to the blank line after
        // Content-Length, then that many bytes of JPEG. Null at the end of the stream.
        private static byte[] ReadFrame(Stream stream)
        {
            int length = -1;
            string line;
            while ((line = ReadLine(stream)) != null)
            {
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                {
                    // 15 is the length of "Content-Length:", so "Content-Length: 5120" gives 5120;
                    // text that is not a number throws and ends this stream in ReadStream's catch.
                    length = Convert.ToInt32(line.Substring(15).Trim());
                }
                else if (line == "" && length >= 0)
                {
                    break;
                }
            }
            if (line == null)
            {
                return null;
            }

            byte[] jpeg = new byte[length];
            int read = 0;
            while (read < length)
            {
                int n = stream.Read(jpeg, read, length - read);
                if (n <= 0)
                {
                    return null;
                }
                read += n;
            }
            return jpeg;
        }

        private static string ReadLine(Stream stream)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            int b;
            // Each byte becomes one char, which suits ASCII header lines; a final line with no
            // '\n' is dropped and null returned.
            while ((b = stream.ReadByte()) >= 0)
            {
                if (b == '\n')
                {
                    return sb.ToString().TrimEnd('\r');
                }
                sb.Append((char)b);
            }
            return null;
        }

        private unsafe void ShowFrame(byte[] jpeg)
        {
            Bitmap bitmap;
            using (MemoryStream ms = new MemoryStream(jpeg))
            using (Bitmap decoded = new Bitmap(ms))
            {
                // A copy in 32-bit ARGB, which is ThunderVision's RGBValue layout.
                bitmap = decoded.Clone(new Rectangle(0, 0, decoded.Width, decoded.Height), PixelFormat.Format32bppArgb);
            }
            if (_flip)
            {
                // Flipping comes before vision, so targets are found in the orientation that is
                // shown.
                bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
            }
            if (_vision)
            {
                // The pointer is valid only until UnlockBits, so ProcessImage has to be done with
                // it before the bits are unlocked.
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                int targets = _thunderVision.ProcessImage((ThunderVision.RGBValue*)data.Scan0, bitmap.Width, bitmap.Height);
                bitmap.UnlockBits(data);
                DashboardNetworkTable.PutNumber("vision_Result", Convert.ToDouble(targets));
                if (_visionDelegate != null)
                {
                    _visionDelegate();
                }
            }
            if (!IsHandleCreated)
            {
                bitmap.Dispose();
                return;
            }
            BeginInvoke((MethodInvoker)delegate
            {
                // Checked on the UI thread: a frame queued before Disconnected or Stop is dropped
                // and disposed rather than covering the off image.
                if (_connected)
                {
                    SetImage(bitmap, true);
                }
                else
                {
                    bitmap.Dispose();
                }
            });
        }

        // Shows a resource image or a frame; the previous frame is released.
        private void SetImage(Image image, bool frame = false)
        {
            Image old = _frame;
            // The new image is set before the old frame is disposed, so the PictureBox never holds
            // a disposed image.
            Image = image;
            _frame = frame ? image : null;
            if (old != null)
            {
                old.Dispose();
            }
        }

        // One line per change: a line the same as the last one, such as each retry's error, is
        // not repeated.
        private void Status(string line)
        {
            // Before the box has a handle, lines are dropped and not remembered, so the same line
            // can still be shown later.
            if (_statusTextBox == null || !_statusTextBox.IsHandleCreated || line == _lastStatus)
            {
                return;
            }
            _lastStatus = line;
            _statusTextBox.BeginInvoke((MethodInvoker)delegate
            {
                // The dashboard may have replaced the text with an error that has no line end.
                if (_statusTextBox.TextLength > 0 && !_statusTextBox.Text.EndsWith("\n"))
                {
                    _statusTextBox.AppendText("\r\n");
                }
                _statusTextBox.AppendText(line + "\r\n");
            });
        }
    }
}

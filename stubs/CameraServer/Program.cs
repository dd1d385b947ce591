// Stand-in for the robot's camera. Serves an MJPEG stream (multipart JPEG over HTTP) on
// 127.0.0.1, port 1181 unless another is given: "mono CameraServer.exe [port]". Each 320x240
// frame is drawn anew: a dark background and two bright green rectangles, lit like
// retro-reflective tape, that move slowly from side to side.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CameraServer
{
    class Program
    {
        const string Boundary = "frame";

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? Convert.ToInt32(args[0]) : 1181;
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("camera stand-in serving http://127.0.0.1:" + port + "/?action=stream");
            for (;;)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread thread = new Thread(() => Serve(client));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    // The request's headers end at an empty line; any path gets the stream.
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string line;
                    while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                    {
                    }
                    Write(stream, "HTTP/1.0 200 OK\r\nContent-Type: multipart/x-mixed-replace;boundary=" + Boundary + "\r\n\r\n");
                    for (int frame = 0; ; frame++)
                    {
                        byte[] jpeg = DrawFrame(frame);
                        Write(stream, "--" + Boundary + "\r\nContent-Type: image/jpeg\r\nContent-Length: " + jpeg.Length + "\r\n\r\n");
                        stream.Write(jpeg, 0, jpeg.Length);
                        Write(stream, "\r\n");
                        Thread.Sleep(100);
                    }
                }
            }
            catch (IOException)
            {
                // The viewer went away.
            }
        }

        static byte[] DrawFrame(int frame)
        {
            // The pair drifts 40 pixels to each side over 80 frames.
            int shift = Math.Abs(frame % 80 - 40) - 20;
            using (Bitmap bitmap = new Bitmap(320, 240))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Brush tape = new SolidBrush(Color.FromArgb(40, 220, 150)))
            using (MemoryStream ms = new MemoryStream())
            {
                g.Clear(Color.FromArgb(20, 20, 30));
                g.FillRectangle(tape, 90 + shift, 80, 30, 70);
                g.FillRectangle(tape, 200 + shift, 80, 30, 70);
                bitmap.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }

        static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}

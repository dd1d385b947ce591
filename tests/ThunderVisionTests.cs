using System;
using System.IO;
using Xunit;

namespace SelmeNex.Tests
{
    /// <summary>
    /// ThunderVision's test interface: targets found in a frame, debug images and report.
    /// </summary>
    public class ThunderVisionTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public ThunderVisionTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        // A dark 320x240 frame with lit tape rectangles given as left, top, width, height.
        private static ThunderVision.RGBValue[] Frame(params int[][] rectangles)
        {
            ThunderVision.RGBValue[] pixels = new ThunderVision.RGBValue[320 * 240];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = new ThunderVision.RGBValue { R = 20, G = 20, B = 30, alpha = 255 };
            }
            foreach (int[] r in rectangles)
            {
                for (int y = r[1]; y < r[1] + r[3]; y++)
                    for (int x = r[0]; x < r[0] + r[2]; x++)
                        pixels[y * 320 + x] = new ThunderVision.RGBValue { R = 40, G = 220, B = 150, alpha = 255 };
            }
            return pixels;
        }

        private string Report(string file)
        {
            return File.ReadAllText(Path.Combine(_folder, file + "__99inf.txt"));
        }

        [Fact]
        public void FindsTwoTargetsAndWritesTheDebugImagesAndReport()
        {
            string file = Path.Combine(_folder, "frame");
            Assert.True(new ThunderVision().ProcessImage(Frame(new[] { 60, 80, 30, 70 }, new[] { 180, 80, 30, 70 }), 320, 240, file));
            foreach (string tag in new[] { "01rgb", "02mono", "03row", "04gap", "05nog", "06non", "final" })
            {
                Assert.True(File.Exists(file + "__" + tag + ".bmp"), tag);
            }
            string report = Report("frame");
            Assert.Contains("have target", report);
            Assert.Contains("distanceBetween 91", report);
            Assert.Contains("offcenter -25", report);
        }

        [Fact]
        public void MergesNarrowGapsDropsNoiseAndRejectsOtherSizes()
        {
            ThunderVision vision = new ThunderVision();
            // A gap under half the band's height joins two runs into one target.
            Assert.True(vision.ProcessImage(Frame(new[] { 60, 80, 30, 70 }, new[] { 100, 80, 30, 70 }), 320, 240, Path.Combine(_folder, "gap")));
            Assert.Equal(1, vision.targets);
            Assert.EndsWith("invalidtarget", Report("gap"));
            // A run narrower than tape is dropped, though its band is tall enough.
            Assert.True(vision.ProcessImage(Frame(new[] { 60, 80, 30, 70 }, new[] { 180, 80, 5, 70 }), 320, 240));
            Assert.Equal(1, vision.targets);
            // A band too short to be tape holds no target.
            Assert.False(vision.ProcessImage(Frame(new[] { 60, 80, 30, 10 }), 320, 240));
            Assert.False(vision.ProcessImage(Frame(), 200, 100));
        }
    }
}

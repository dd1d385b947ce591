// Stand-in for OxyPlot.WindowsForms: saves a plot model as a PNG file.
using System.Drawing;

namespace OxyPlot.WindowsForms
{
    public class PngExporter
    {
        // A null background gives white.
        public static void Export(IPlotModel model, string fileName, int width, int height, Brush background)
        {
            using (Bitmap bitmap = new Bitmap(width, height))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.FillRectangle(background ?? Brushes.White, 0, 0, width, height);
                GraphicsRenderContext.Render(model, graphics, width, height);
                bitmap.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
            }
        }
    }
}

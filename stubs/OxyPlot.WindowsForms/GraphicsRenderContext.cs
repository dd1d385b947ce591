// Stand-in for OxyPlot.WindowsForms: draws what OxyPlot.Core lays out with GDI+.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace OxyPlot.WindowsForms
{
    public class GraphicsRenderContext : ClippingRenderContext
    {
        private readonly Graphics _graphics;

        public GraphicsRenderContext(Graphics graphics)
        {
            _graphics = graphics;
        }

        // Brings the model up to date and paints it over the whole area.
        public static void Render(IPlotModel model, Graphics graphics, int width, int height)
        {
            model.Update(true);
            model.Render(new GraphicsRenderContext(graphics), new OxyRect(0, 0, width, height));
        }

        public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
        {
            if (points.Count < 2 || stroke.IsInvisible() || thickness <= 0) return;
            _graphics.SmoothingMode = ShouldUseAntiAliasingForLine(edgeRenderingMode, points) ? SmoothingMode.AntiAlias : SmoothingMode.None;
            using (Pen pen = CreatePen(stroke, thickness, dashArray, lineJoin))
            {
                _graphics.DrawLines(pen, ToPoints(points));
            }
        }

        public override void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
        {
            if (points.Count < 2) return;
            _graphics.SmoothingMode = ShouldUseAntiAliasingForLine(edgeRenderingMode, points) ? SmoothingMode.AntiAlias : SmoothingMode.None;
            PointF[] pts = ToPoints(points);
            if (fill.IsVisible())
            {
                using (Brush brush = new SolidBrush(ToColor(fill)))
                {
                    _graphics.FillPolygon(brush, pts);
                }
            }
            if (stroke.IsVisible() && thickness > 0)
            {
                using (Pen pen = CreatePen(stroke, thickness, dashArray, lineJoin))
                {
                    _graphics.DrawPolygon(pen, pts);
                }
            }
        }

        /// <summary>
        /// This stub ignores maxSize, so long text is never clipped, unlike OxyPlot, which clips
        /// text to that size.
        /// </summary>
        public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotate, HorizontalAlignment halign, VerticalAlignment valign, OxySize? maxSize)
        {
            if (string.IsNullOrEmpty(text) || fill.IsInvisible()) return;
            using (Font font = CreateFont(fontFamily, fontSize, fontWeight))
            using (Brush brush = new SolidBrush(ToColor(fill)))
            {
                SizeF size = _graphics.MeasureString(text, font);
                float dx = halign == HorizontalAlignment.Center ? -size.Width / 2 : (halign == HorizontalAlignment.Right ? -size.Width : 0);
                float dy = valign == VerticalAlignment.Middle ? -size.Height / 2 : (valign == VerticalAlignment.Bottom ? -size.Height : 0);
                GraphicsState state = _graphics.Save();
                _graphics.TranslateTransform((float)p.X, (float)p.Y);
                _graphics.RotateTransform((float)rotate);
                _graphics.DrawString(text, font, brush, dx, dy);
                _graphics.Restore(state);
            }
        }

        public override OxySize MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
        {
            if (string.IsNullOrEmpty(text)) return OxySize.Empty;
            using (Font font = CreateFont(fontFamily, fontSize, fontWeight))
            {
                SizeF size = _graphics.MeasureString(text, font);
                return new OxySize(size.Width, size.Height);
            }
        }

        protected override void SetClip(OxyRect clippingRectangle)
        {
            _graphics.SetClip(new RectangleF((float)clippingRectangle.Left, (float)clippingRectangle.Top, (float)clippingRectangle.Width, (float)clippingRectangle.Height));
        }

        protected override void ResetClip()
        {
            _graphics.ResetClip();
        }

        private static Pen CreatePen(OxyColor stroke, double thickness, double[] dashArray, LineJoin lineJoin)
        {
            Pen pen = new Pen(ToColor(stroke), (float)thickness);
            if (dashArray != null && dashArray.Length > 0)
            {
                pen.DashPattern = dashArray.Select(d => (float)Math.Max(d, 0.1)).ToArray();
            }
            pen.LineJoin = lineJoin == LineJoin.Round ? System.Drawing.Drawing2D.LineJoin.Round :
                (lineJoin == LineJoin.Bevel ? System.Drawing.Drawing2D.LineJoin.Bevel : System.Drawing.Drawing2D.LineJoin.Miter);
            return pen;
        }

        private static Font CreateFont(string fontFamily, double fontSize, double fontWeight)
        {
            return new Font(fontFamily ?? "Arial", (float)fontSize, fontWeight >= 700 ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
        }

        private static Color ToColor(OxyColor c)
        {
            return Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        private static PointF[] ToPoints(IList<ScreenPoint> points)
        {
            return points.Select(p => new PointF((float)p.X, (float)p.Y)).ToArray();
        }
    }
}

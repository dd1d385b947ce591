// Stand-in for OxyPlot.WindowsForms: a control that paints its PlotModel on every paint.
using System.Windows.Forms;

namespace OxyPlot.WindowsForms
{
    public class PlotView : Control
    {
        private PlotModel _model = null;

        public PlotView()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public PlotModel Model
        {
            get { return _model; }
            set
            {
                _model = value;
                Invalidate();
            }
        }

        /// <summary>
        /// These cursors are only stored; unlike OxyPlot's PlotView, this stub offers no mouse
        /// panning or zooming.
        /// </summary>
        public Cursor PanCursor { get; set; }
        public Cursor ZoomHorizontalCursor { get; set; }
        public Cursor ZoomRectangleCursor { get; set; }
        public Cursor ZoomVerticalCursor { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_model != null)
            {
                GraphicsRenderContext.Render(_model, e.Graphics, Width, Height);
            }
        }
    }
}

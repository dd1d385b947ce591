/*
 * Draws a panel as a meter whose filled bar and centred percentage text show where a value sits
 * between a minimum and a maximum. SetValue clamps values set as text into the range, and MinMax
 * pulls the current value into a new range. Any change to the value, range, colour or decimal
 * places calls Redraw, which invalidates and paints at once. OnPaint calls DrawFillRectangle,
 * which turns the value into a fraction of the range and sizes a horizontal or vertical bar from
 * it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SelmeNex
{
    class MeterControl : Panel
    {
        private Color _color = _colorDefault;
        private bool _meterHorizontal = true;
        private bool _meterLeftToRight = true;

        /// <summary>
        /// Static, so it is set before any instance exists and _color starts out lime.
        /// </summary>
        private static Color _colorDefault = System.Drawing.Color.Lime;

        private double _value = 0;
        private double _maxValue = 100;
        private double _minValue = 0;

        private int _decimalPlaces = 0;

        /// <summary>
        /// Reads back the clamped number. Empty text, null, or text that cannot be converted sets
        /// the meter to its minimum. For example, "250" with the default 0–100 range shows 100.
        /// </summary>
        public string Value
        {
            get { return _value.ToString();}
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    SetValue(_minValue);
                    return;
                }

                try
                {
                    SetValue(Convert.ToDouble(value));
                }
                catch
                {
                    SetValue(_minValue);
                    return;
                }

            }
        }

        /// <summary>
        /// Number of decimals in the percentage text; changing it repaints.
        /// </summary>
        public int ThunderDecimalPlaces
        {
            get { return _decimalPlaces; }
            set
            {
                if (value != _decimalPlaces)
                {
                    _decimalPlaces = value;
                    Redraw();
                }
            }
        }

        /// <summary>
        /// Read at the next paint; setting it does not repaint by itself.
        /// </summary>
        public bool ThunderMeterHorizontal
        {
            get { return _meterHorizontal; }
            set { _meterHorizontal = value; }
        }

        /// <summary>
        /// Only the horizontal layout uses this; a vertical meter always fills from the bottom.
        /// </summary>
        public bool ThunderMeterLeftToRight
        {
            get { return _meterLeftToRight; }
            set { _meterLeftToRight = value; }
        }

        /// <summary>
        /// Repaints only when the colour actually changes.
        /// </summary>
        public void Color(Color color)
        {
            if (color != _color)
            {
                _color = color;
                Redraw();
            }
        }

        public void ColorReset()
        {
            Color(_colorDefault);
        }

        /// <summary>
        /// The current value is pulled into the new range before the range is stored, and the old
        /// value is kept to tell whether anything changed. For example, value 150 with MinMax(0,
        /// 100) becomes 100 and repaints, and MinMax(50, 10) makes both bounds 10.
        /// </summary>
        public void MinMax(double min, double max)
        {
            double value = _value;

            if (min > max)
            {
                min = max;
            }

            if (_value > max)
            {
                _value = max;
            }

            if (_value < min)
            {
                _value = min;
            }

            if (min != _minValue || max != _maxValue || value != _value)
            {
                _minValue = min;
                _maxValue = max;

                Redraw();
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawFillRectangle();
        }

        /// <summary>
        /// Update after Invalidate makes the paint happen now rather than when the message queue
        /// reaches it.
        /// </summary>
        private void Redraw()
        {
            Invalidate();
            Update();
        }

        private void DrawFillRectangle()
        {
            SolidBrush brush = new SolidBrush(_color);
            System.Drawing.Graphics formGraphics = this.CreateGraphics();

            int width = 0;
            int height = 0;
            int x = 0;
            int y = 0;

            // For example, range 0–200 with value 50 gives 0.25. On a 400 px wide panel that fills
            // 100 px, starting at x = 300 when right to left. A range with no width shows full,
            // as the value then stands at its maximum.
            double fraction = (_maxValue > _minValue) ? (_value - _minValue) / (_maxValue - _minValue) : 1.0;

            if (ThunderMeterHorizontal)
            {
                height = Height;
                width = (int)(fraction * Width);

                if (!ThunderMeterLeftToRight)
                {
                    x = Width - width;
                }
            }
            else
            {
                width = Width;
                height = (int)(fraction * Height);

                // Vertical bars grow upward: a 0.25 fraction on a 200 px tall panel fills 50 px
                // starting at y = 150.
                y = Height - height;
            }

            formGraphics.FillRectangle(brush, new Rectangle(x, y, width, height));
            brush.Dispose();

            StringFormat drawFormat = new StringFormat();
            drawFormat.LineAlignment = StringAlignment.Center;
            drawFormat.Alignment = StringAlignment.Center;

            double percent = fraction * 100.0;

            // With two decimals, a 0.25 fraction prints "25.00". The text is drawn over the bar,
            // centred in the whole client area.
            string pstring = string.Format("{0:N" + _decimalPlaces + "}", percent);

            Font font = new Font("Arial", 18);
            formGraphics.DrawString(pstring, font, Brushes.Black, ClientRectangle, drawFormat);
            font.Dispose();
            drawFormat.Dispose();

            formGraphics.Dispose();
        }

        /// <summary>
        /// Clamps to the range and repaints only when the value really changes.
        /// </summary>
        private void SetValue(double value)
        {
            if (value > _maxValue)
            {
                value = _maxValue;
            }

            if (value < _minValue)
            {
                value = _minValue;
            }

            if (_value != value)
            {
                _value = value;
                Redraw();
            }
        }
    }
}

/*
 * Runs the dashboard's Chart tab against a robot table copy that each test owns and Dispose ends.
 * StartCapture connects, presses Start, and sends per-column minimum, maximum and label entries;
 * each "arm_plot" row then adds one point per series, with the first column as X. Points turns a
 * series into "X,Y" strings so whole series compare at once. The save test answers the modal file
 * dialog through a handler that is set before the button is pressed, then checks the written PNG
 * files by size and colour.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OxyPlot.Series;
using OxyPlot.WindowsForms;
using Xunit;

namespace SelmeNex.Tests
{
    /// <summary>
    /// The Chart tab: capturing "_plot" rows from the robot and saving the chart as PNG.
    /// </summary>
    public class ChartTests : IDisposable
    {
        private readonly Robot _robot = new Robot();

        public void Dispose()
        {
            _robot.Dispose();
        }

        /// <summary>
        /// Series 0 holds the second column of each row against the first, and series 1 holds the
        /// third column against the first.
        /// </summary>
        private static string[] Points(PlotView plot, int series)
        {
            return ((LineSeries)plot.Model.Series[series]).Points.Select(p => p.X + "," + p.Y).ToArray();
        }

        private void StartCapture(FormMain form)
        {
            Robot.Connect(form);
            Ui.ShowTab(form, "tabPageChart");
            Ui.Field<Button>(form, "buttonChartStart").PerformClick();
            // One value per column: the first column is the X axis, so "angle" and "speed" become
            // the titles of series 0 and 1 and the axis at index 1 gets minimum -10.
            _robot.Put("arm_plotmin", "0,-10,-10");
            _robot.Put("arm_plotmax", "10,10,10");
            _robot.Put("arm_plotlab", "time,angle,speed");
        }

        [Fact]
        public void CaptureTurnsPlotRowsIntoSeriesOnlyWhileStarted()
        {
            Ui.Run(form =>
            {
                PlotView plot = Ui.Field<PlotView>(form, "plotChart");
                StartCapture(form);
                // The three-value first row makes two series; "3,5" has too few values and is
                // expected to be skipped, leaving series 0 as (1,2),(2,4),(4,6) and series 1 as
                // (1,3),(2,1),(4,-2).
                foreach (string row in new[] { "1,2,3", "2,4,1", "3,5", "4,6,-2" })
                {
                    _robot.Put("arm_plot", row);
                }
                Ui.WaitFor(() => plot.Model != null && plot.Model.Series.Count == 2 && Points(plot, 0).Length == 3);
                Assert.Equal(new[] { "1,2", "2,4", "4,6" }, Points(plot, 0));
                Assert.Equal(new[] { "1,3", "2,1", "4,-2" }, Points(plot, 1));
                Assert.Equal(new[] { "angle", "speed" }, plot.Model.Series.Select(s => s.Title).ToArray());
                Assert.Equal(-10, plot.Model.Axes[1].Minimum);

                // Once Start is enabled again, capture has stopped, so a row sent after that and
                // half a second of waiting must leave three points.
                Ui.Field<Button>(form, "buttonChartStop").PerformClick();
                Ui.WaitFor(() => Ui.Field<Button>(form, "buttonChartStart").Enabled);
                _robot.Put("arm_plot", "5,1,1");
                Ui.Pump(500);
                Assert.Equal(3, Points(plot, 0).Length);
            });
        }

        [Fact]
        public void FirstRowWithOneNumberMakesNoSeries()
        {
            Ui.Run(form =>
            {
                PlotView plot = Ui.Field<PlotView>(form, "plotChart");
                StartCapture(form);
                // A first row with only an X value yields no series, and the later three-value row
                // must not create any either, so _chartSeries stays empty.
                _robot.Put("arm_plot", "1");
                _robot.Put("arm_plot", "2,4,1");
                Ui.Pump(1000);
                Assert.Empty(Ui.Field<System.Collections.Generic.List<LineSeries>>(form, "_chartSeries"));
            });
        }

        [Fact]
        public void NoPointIsAddedWhileTheChartIsDrawn()
        {
            Ui.Run(form =>
            {
                PlotView plot = Ui.Field<PlotView>(form, "plotChart");
                StartCapture(form);
                _robot.Put("arm_plot", "1,2,3");
                Ui.WaitFor(() => plot.Model != null && plot.Model.Series.Count == 2 && Points(plot, 0).Length == 1);
                // OxyPlot draws under the model's SyncRoot; this holds it as a drawing would.
                int[] counts = null;
                // The row is sent while the lock is held and the counts are read a second later
                // under the same lock, so they stay 1 and 1 only if the dashboard waits for
                // SyncRoot before adding points.
                System.Threading.Tasks.Task drawing = System.Threading.Tasks.Task.Run(() =>
                {
                    lock (plot.Model.SyncRoot)
                    {
                        _robot.Put("arm_plot", "2,4,1");
                        System.Threading.Thread.Sleep(1000);
                        counts = new[] { Points(plot, 0).Length, Points(plot, 1).Length };
                    }
                });
                Ui.WaitFor(() => drawing.IsCompleted);
                Assert.Equal(new[] { 1, 1 }, counts);
                // Once the lock is released, the waiting point must arrive.
                Ui.WaitFor(() => Points(plot, 0).Length == 2);
            });
        }

        [Fact]
        public void SavesTheEntireChartOrTheScreenAsPng()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                Ui.Run(form =>
                {
                    Ui.ShowTab(form, "tabPageChart");
                    Ui.Field<Button>(form, "buttonChartSaveAll").PerformClick();
                    // Before any capture there is no series, so the save shows a message instead
                    // of a dialog.
                    Assert.Equal("There is no plot to save", Ui.Messages.Single());

                    StartCapture(form);
                    _robot.Put("arm_plot", "1,2,3");
                    _robot.Put("arm_plot", "2,8,-8");
                    PlotView plot = Ui.Field<PlotView>(form, "plotChart");
                    Ui.WaitFor(() => plot.Model != null && plot.Model.Series.Count == 2 && Points(plot, 0).Length == 2);
                    Ui.Field<Button>(form, "buttonChartStop").PerformClick();

                    // The full-chart image must match the plot control's size and contain pure red
                    // and pure green pixels, and the screen image must match the whole form's
                    // size.
                    SaveAs(form, "buttonChartSaveAll", Path.Combine(folder, "chart.png"));
                    SaveAs(form, "buttonChartSaveScreen", Path.Combine(folder, "screen.png"));
                    using (Bitmap chart = new Bitmap(Path.Combine(folder, "chart.png")))
                    {
                        Assert.Equal(plot.Size, chart.Size);
                        Assert.Contains(Color.Red.ToArgb(), Pixels(chart));
                        Assert.Contains(Color.Green.ToArgb(), Pixels(chart));
                    }
                    using (Bitmap screen = new Bitmap(Path.Combine(folder, "screen.png")))
                    {
                        Assert.Equal(form.Size, screen.Size);
                    }
                });
            }
            finally
            {
                // Removes the temporary folder and both images even when an assertion inside the
                // run fails.
                Directory.Delete(folder, true);
            }
        }

        // Presses a save button and answers the file dialog with a name.
        private static void SaveAs(FormMain form, string button, string file)
        {
            // Set before the click because the dialog is modal; the editable combo box takes the
            // file name and "&" is removed so a mnemonic in the button text still matches "Save".
            Ui.Dialog = dialog =>
            {
                Control[] controls = All(dialog).ToArray();
                controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
            };
            Ui.Field<Button>(form, button).PerformClick();
            Assert.True(File.Exists(file));
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            // Depth-first: each control comes before its own descendants, at any depth of nesting.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        private static System.Collections.Generic.IEnumerable<int> Pixels(Bitmap bitmap)
        {
            // Samples every second pixel of every second row, a quarter of the image, enough to
            // find larger areas of a colour.
            for (int y = 0; y < bitmap.Height; y += 2)
                for (int x = 0; x < bitmap.Width; x += 2)
                    yield return bitmap.GetPixel(x, y).ToArgb();
        }
    }
}

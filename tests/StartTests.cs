using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SelmeNex.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsSeasonPageAndTabsAndAimsAtTheTeamsRobot()
        {
            Ui.Run(form =>
            {
                {
                    Assert.Equal("SelmeNex 2018: 1511", form.Text);
                    TabControl tabs = Ui.Field<TabControl>(form, "tabControlDashboard");
                    Assert.Equal(new[] { "Super Cube Finder II Turbo", "Lights", "Settings", "Chart", "Alex and Sam's Savior" },
                        tabs.TabPages.Cast<TabPage>().Select(p => p.Text).ToArray());
                    Assert.IsType<Form2018>(tabs.TabPages[0].Controls[0]);
                    Assert.Equal("roboRIO-1511-FRC.local", Ui.Field<FormBase>(form, "_formBase").RobotIpAddress);
                    Assert.Empty(Ui.Messages);
                }
            });
        }
    }
}

/*
 * Tests for the settings tab. They check how free memory is split into a count of memtest copies
 * and a size for each copy, how the size, count and used boxes update one another, and that
 * settings and the chosen language are stored in MemTest.cfg and read back. The last test checks
 * that a screen capture saves a PNG image. Each test starts from a missing configuration file, so
 * the form writes its defaults first.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RunMemtest.Tests
{
    public class SettingTests : FirstRun
    {
        [Fact]
        public void CalculateSplitsFreeMemoryAmongTheMemtests()
        {
            using (MainForm form = new MainForm())
            {
                CParaMeter paraMeter = form.paraMeter;
                form.txtMemorySize.Text = "1";
                // Auto calculation replaces the typed size of 1 with a value computed from free
                // memory.
                Click(form.btnAutoCalc);

                // FreePhysicalMemory is in bytes; dividing by 1024 twice gives MB, and the integer
                // division by the count drops any remainder.
                Assert.Equal(paraMeter.FreePhysicalMemory / 1024 / 1024 / paraMeter.OpenCount, paraMeter.OpenMemorySize);
                Assert.Equal(paraMeter.OpenMemorySize.ToString(), form.txtMemorySize.Text);
                Assert.Equal(paraMeter.OpenCount.ToString(), form.txtOpenCount.Text);
                Assert.Equal((paraMeter.OpenMemorySize * paraMeter.OpenCount).ToString(), form.txtMemoryUsed.Text);
            }
        }

        [Fact]
        public void CalcMemTestParameterDoublesTheCountUntilEachBlockFits()
        {
            CParaMeter paraMeter = new CParaMeter();
            paraMeter.NumberOfLogicalProcessors = 2;
            paraMeter.FreePhysicalMemory = 4000UL * 1024 * 1024;
            // With 2 processors and 4000 MB free, two copies of 2000 MB each are expected, so no
            // doubling happens.
            paraMeter.CalcMemTestParameter();
            Assert.Equal(2u, paraMeter.OpenCount);
            Assert.Equal(2000UL, paraMeter.OpenMemorySize);

            paraMeter.NumberOfLogicalProcessors = 4;
            paraMeter.FreePhysicalMemory = 16000UL * 1024 * 1024;
            // With 4 processors and 16000 MB free, four copies would need 4000 MB each, which is
            // too large. Doubling to 8 copies gives 2000 MB each, which fits.
            paraMeter.CalcMemTestParameter();
            Assert.Equal(8u, paraMeter.OpenCount);
            Assert.Equal(2000UL, paraMeter.OpenMemorySize);
        }

        [Fact]
        public void SizeOrCountThatIsNotAboveZeroGoesBackToItsDefault()
        {
            using (MainForm form = new MainForm())
            {
                // Keeps the default values so that they can be compared after invalid input.
                string size = form.txtMemorySize.Text, count = form.txtOpenCount.Text;
                form.txtMemorySize.Text = "77";
                form.txtOpenCount.Text = "3";
                // The used box updates as soon as either box changes: 77 × 3 = 231.
                Assert.Equal("231", form.txtMemoryUsed.Text);

                // An empty size and a count of 0 are both not above zero, so each is expected to
                // go back to its default, both in the text box and in CParaMeter.
                form.txtMemorySize.Text = "";
                form.txtOpenCount.Text = "0";
                Assert.Equal(size, form.txtMemorySize.Text);
                Assert.Equal(size, form.paraMeter.OpenMemorySize.ToString());
                Assert.Equal(count, form.paraMeter.OpenCount.ToString());
            }
        }

        [Fact]
        public void EditedSettingsAreKeptWhenTheWindowCloses()
        {
            using (MainForm form = new MainForm())
            {
                form.txtMemorySize.Text = "1234";
                form.numMemoryCheckPeriod.Value = 45;
                form.chkSystemShutdown.Checked = true;
                form.numOnScreenLimit.Value = 999;
                // The window is shown and then closed, and the test expects the settings to be
                // saved on that path.
                form.Show();
                form.Close();
            }
            Assert.Contains("Profile_Size0=1234", File.ReadAllLines(CfgPath));

            // A new form reads the file written above, so each edited value should come back.
            using (MainForm form = new MainForm())
            {
                Assert.Equal("1234", form.txtMemorySize.Text);
                Assert.Equal(45, form.numMemoryCheckPeriod.Value);
                Assert.True(form.chkSystemShutdown.Checked);
                Assert.Equal(999, form.paraMeter.iOnScreenLimit);
            }
        }

        [Fact]
        public void ChoosingALanguageShowsItsTextsAtOnceWithEnglishForTheRest()
        {
            // Creating and disposing a form writes the default file, so the appended section
            // follows the English one.
            new MainForm().Dispose();
            // The Deutsch section holds only TabSetting, so every other text should fall back to
            // English.
            File.AppendAllText(CfgPath, "[Deutsch]\nTabSetting=Einstellungen\n");
            using (MainForm form = new MainForm())
            {
                Assert.Equal(new[] { "English", "Deutsch" }, form.cboLanguage.Items.Cast<string>());
                form.cboLanguage.SelectedItem = "Deutsch";

                Assert.Equal("Einstellungen", form.tabSetting.Text);
                Assert.Equal("Monitor", form.tabMonitor.Text);
                // The choice is written to the file at once, while the form is still open.
                Assert.Contains("lng=Deutsch", File.ReadAllLines(CfgPath));
            }
        }

        [Fact]
        public void ScreenCaptureSavesAnImageIntoTheSavePath()
        {
            string folder = Path.Combine(Application.StartupPath, "ScreenImage");
            // Removing the folder first lets Assert.Single count only this capture.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            using (MainForm form = new MainForm())
                Click(form.btnScreenCapture);
            Assert.Single(Directory.GetFiles(folder, "*.png"));
        }
    }
}

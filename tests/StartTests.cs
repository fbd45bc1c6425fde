/*
 * Tests for the first start of the main window and for the configuration file reader. The first
 * test checks the default file the form writes, the texts it shows and that a second start leaves
 * the file unchanged. The second test writes its own file and checks how ReadIni parses values,
 * appends missing keys with their defaults and lists language sections.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RunMemtest.Tests
{
    public class StartTests : FirstRun
    {
        [Fact]
        public void MainWindowWritesBothSectionsAndShowsTheirTexts()
        {
            string firstRun;
            using (MainForm form = new MainForm())
            {
                // The first-run contents are kept so the test can confirm below that a second
                // start rewrites nothing.
                firstRun = File.ReadAllText(CfgPath);
                string[] lines = File.ReadAllLines(CfgPath);
                Assert.Equal("[Config]", lines[0]);
                Assert.Contains("MemoryCheckPeriod=30", lines);
                Assert.Contains("[English]", lines);
                Assert.Contains("TimeLeft=Time Left", lines);
                // The written file must contain no blank lines.
                Assert.DoesNotContain("", lines);

                Assert.Equal(new[] { "Setting", "Monitor", "Advanced", "About" }, form.tabControl.TabPages.Cast<TabPage>().Select(tab => tab.Text));
                Assert.Equal("English", form.cboLanguage.SelectedItem);
                Assert.Equal("Total RAM", form.dataList.Rows[3].Cells[0].Value);
                // Row 3 shows total RAM converted from bytes to MB.
                Assert.Equal(form.paraMeter.TotalPhysicalMemory / 1024 / 1024 + " MB", form.dataList.Rows[3].Cells[1].Value);
                Assert.True(form.paraMeter.TotalPhysicalMemory > 0);
            }
            new MainForm().Dispose();
            Assert.Equal(firstRun, File.ReadAllText(CfgPath));
        }

        [Fact]
        public void ReadIniWritesMissingKeysBackAndListsLanguagesPastABlankLine()
        {
            // The English section is followed by a blank line before Deutsch, so the section list
            // must read past it.
            File.WriteAllText(CfgPath, "[Config]\nflag=True\nother=true\n[English]\nKey=value\n\n[Deutsch]\n");
            ReadIni ini = new ReadIni();

            // The test expects "True" to read as false and "true" as true.
            Assert.False(ini.IniReadValue("Config", "flag", true));
            Assert.True(ini.IniReadValue("Config", "other", false));
            Assert.Equal("value", ini.IniReadValue("English", "Key", "default"));
            Assert.Equal(7, ini.IniReadValue("English", "Missing", 7));
            // The missing key is added with its default inside the English section, right after
            // Key=value and before the blank line.
            Assert.Equal(new[] { "Key=value", "Missing=7" }, File.ReadAllLines(CfgPath).Skip(4).Take(2));
            // Config is not listed; only the language sections are.
            Assert.Equal(new[] { "English", "Deutsch" }, ini.ReadSection());
        }
    }
}

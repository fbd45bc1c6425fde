/*
 * Hosts the RunMemtest window. The constructor loads the settings and language strings, fills the
 * controls, then hooks handlers that copy each edit straight into the CParaMeter instance that is
 * also handed to CMemTestCtrl. RunMemtestStatus records the run stage: 0 before a start or after a
 * close, 1 once the windows are started, and 2 once the burn-in runs and the monitor timer polls.
 * Each tick reads progress, refreshes the system figures, fills the summary grid and captures the
 * screen when due. When the run ends, the tick can close the windows and shut the machine down.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MetroFramework.Forms;

namespace RunMemtest
{
    /// <summary>
    /// The Setting and Advanced tabs edit CParaMeter's fields, the buttons drive CMemTestCtrl, and
    /// the timer polls the memTestPro windows into the Monitor tab.
    /// </summary>
    public partial class MainForm : MetroForm
    {
        /// <summary>
        /// Holds every setting and the run stage; the constructor hands this object to
        /// CMemTestCtrl.
        /// </summary>
        internal CParaMeter paraMeter;
        internal CLanguage language;
        internal CMemTestCtrl memTestCtrl;

        public MainForm()
        {
            InitializeComponent();
            // CParaMeter writes every missing default into MemTest.cfg, and so creates the file
            // whose sections CLanguage lists.
            paraMeter = new CParaMeter();
            language = new CLanguage();
            memTestCtrl = new CMemTestCtrl(ref paraMeter, ref memInfoDataGrid1, ref memInfoDataGrid2);

            System.Reflection.AssemblyName assembly = typeof(MainForm).Assembly.GetName();
            lblAbout.Text = assembly.Name + " " + assembly.Version;
            memInfoDataGrid1.Columns[0].HeaderText = memInfoDataGrid2.Columns[0].HeaderText = "#";
            // ApplyLanguage and ShowDataList index rows 0 to 6 of dataList, so these seven rows
            // must exist before either is called.
            dataList.Rows.Add(7);
            cboLanguage.Items.AddRange(language.lngList.ToArray());
            // This is set before ConnectSettings hooks SelectedIndexChanged, so choosing the
            // startup language neither writes the config nor reloads the strings.
            cboLanguage.SelectedItem = language.deflng;
            ApplyLanguage();
            // This runs before ConnectSettings, so filling the controls does not fire the handlers
            // that write back into paraMeter.
            ShowSettings();
            ShowDataList(0);
            ConnectSettings();
        }

        /// <summary>
        /// It only reassigns Text and header strings, so it can run again after a language switch
        /// and relabel the open form without rebuilding it.
        /// </summary>
        private void ApplyLanguage()
        {
            tabSetting.Text = language.TabSetting;
            tabMonitor.Text = language.TabMonitor;
            tabAdvanced.Text = language.TabAdvanced;
            tabAbout.Text = language.TabAbout;

            btnAutoCalc.Text = language.AutoCalc;
            btnStartMemTest.Text = language.StartMemTest;
            btnBurningMemTest.Text = language.BurningMemTest;
            btnCloseMemTest.Text = language.CloseMemTest;
            chkRunInBackground.Text = language.RuninBackground;
            chkChangeSorting.Text = language.ChangeSorting;
            lblCalculateDisplay.Text = language.CalculateDisplay;
            lblMemoryCheckPeriod.Text = language.MemoryCheckPeriod;
            lblCaptureOnErrorCount.Text = language.CaptureOnErrorCount;
            lblAutoScreenCapPeriod.Text = language.AutoScreenCapPeriod;
            lblImageSavePath.Text = language.ImageSavePath;
            grpTestCompleteActions.Text = language.TestCompleteActions;
            chkEnableTestCompleteActions.Text = language.EnableTestCompleteActions;
            lblCompletionThresholdPercentage.Text = language.CompletionThresholdPercentage;
            chkCloseMemTest.Text = language.FinishCloseMemTest;
            chkSystemShutdown.Text = language.SystemShutdown;

            grpMemTestSettings.Text = language.MemTestSettings;
            lblStartingPosition.Text = language.StartingPosition;
            lblWindowLocationOffset.Text = language.WindowLocationOffset;
            lblOnScreenLimit.Text = language.OnScreenLimit;
            chkMemTestLayoutPreview.Text = language.MemTestLayoutPreview;
            btnScreenCapture.Text = language.ScreenCapture;
            lblLanguage.Text = language.Language;

            foreach (DataGridView grid in new[] { memInfoDataGrid1, memInfoDataGrid2 })
            {
                grid.Columns[1].HeaderText = language.Usedmemory;
                grid.Columns[2].HeaderText = language.Coverage;
                grid.Columns[3].HeaderText = language.Errors;
            }
            // The order must match the values array in ShowDataList, since row i pairs this name
            // with that value.
            string[] names = { language.Usedmemory, language.Coverage, language.Errors, language.TotalRAM, language.FreeRAM, language.RunTime, language.TimeLeft };
            for (int i = 0; i < names.Length; i++)
                dataList.Rows[i].Cells[0].Value = names[i];
        }

        /// <summary>
        /// Each number read from paraMeter must lie within its control's Minimum and Maximum set in
        /// InitializeComponent, or assigning Value throws ArgumentOutOfRangeException. For example,
        /// a MemoryCheckPeriod of 0 is below its minimum of 1.
        /// </summary>
        private void ShowSettings()
        {
            ShowMemoryParameter();
            chkRunInBackground.Checked = paraMeter.bRunInBackground;
            chkChangeSorting.Checked = paraMeter.bChangSorting;
            numMemoryCheckPeriod.Value = paraMeter.iMemoryCheckPeriod;
            numCaptureOnErrorCount.Value = paraMeter.iCaptureOnErrorCount;
            numAutoScreenCapPeriod.Value = paraMeter.iAutoScreenCapPeriod;
            txtImageSavePath.Text = paraMeter.sImageSavePath;
            chkEnableTestCompleteActions.Checked = paraMeter.bEnableTestCompleteActions;
            numCompletionThresholdPercentage.Value = paraMeter.iCompletionThresholdPercentage;
            chkCloseMemTest.Checked = paraMeter.bCloseMemTest;
            chkSystemShutdown.Checked = paraMeter.bSystemShutdown;
            numStartingPos_X.Value = paraMeter.iStartingPos_X;
            numStartingPos_Y.Value = paraMeter.iStartingPos_Y;
            numWindowLocationOffset_X.Value = paraMeter.iWindowLocationOffset_X;
            numWindowLocationOffset_Y.Value = paraMeter.iWindowLocationOffset_Y;
            numOnScreenLimit.Value = paraMeter.iOnScreenLimit;
            chkMemTestLayoutPreview.Checked = paraMeter.bMemTest_Layout_Preview;
        }

        private void ShowMemoryParameter()
        {
            // Once ConnectSettings has run, setting these texts raises TextChanged, which parses
            // them back into the same fields.
            txtMemorySize.Text = paraMeter.OpenMemorySize.ToString();
            txtOpenCount.Text = paraMeter.OpenCount.ToString();
            ShowMemoryUsed();
        }

        private void ShowMemoryUsed()
        {
            // This is the product of size and count: for example, 2048 and 4 give 8192.
            // ShowDataList labels the same product in MB.
            txtMemoryUsed.Text = (paraMeter.OpenMemorySize * paraMeter.OpenCount).ToString();
        }

        /// <summary>
        /// Each edit goes into its CParaMeter field at once; a size or count that is not a whole
        /// number above zero is put back to its default.
        /// </summary>
        private void ConnectSettings()
        {
            // TryParse writes straight into the field and stores 0 on failure, so both unparsable
            // text such as "abc" and a literal "0" fall back to OpenMemoryDefault. Rewriting Text
            // then raises TextChanged again, which parses the default.
            txtMemorySize.TextChanged += (s, e) =>
            {
                if (!UInt64.TryParse(txtMemorySize.Text, out paraMeter.OpenMemorySize) || paraMeter.OpenMemorySize == 0)
                {
                    paraMeter.OpenMemoryDefault();
                    txtMemorySize.Text = paraMeter.OpenMemorySize.ToString();
                }
                ShowMemoryUsed();
            };
            // The window count follows the same rule, parsed as UInt32, so "-1" or a value above
            // 4294967295 also resets to the default.
            txtOpenCount.TextChanged += (s, e) =>
            {
                if (!UInt32.TryParse(txtOpenCount.Text, out paraMeter.OpenCount) || paraMeter.OpenCount == 0)
                {
                    paraMeter.OpenCountDefault();
                    txtOpenCount.Text = paraMeter.OpenCount.ToString();
                }
                ShowMemoryUsed();
            };
            chkRunInBackground.CheckedChanged += (s, e) => paraMeter.bRunInBackground = chkRunInBackground.Checked;
            chkChangeSorting.CheckedChanged += (s, e) => paraMeter.bChangSorting = chkChangeSorting.Checked;
            // Only the field changes here. The timer interval is read from it when a burn-in
            // starts, so a new period takes effect at the next start.
            numMemoryCheckPeriod.ValueChanged += (s, e) => paraMeter.iMemoryCheckPeriod = (int)numMemoryCheckPeriod.Value;
            numCaptureOnErrorCount.ValueChanged += (s, e) => paraMeter.iCaptureOnErrorCount = (int)numCaptureOnErrorCount.Value;
            numAutoScreenCapPeriod.ValueChanged += (s, e) => paraMeter.iAutoScreenCapPeriod = (int)numAutoScreenCapPeriod.Value;
            txtImageSavePath.TextChanged += (s, e) => paraMeter.sImageSavePath = txtImageSavePath.Text;
            chkEnableTestCompleteActions.CheckedChanged += (s, e) => paraMeter.bEnableTestCompleteActions = chkEnableTestCompleteActions.Checked;
            numCompletionThresholdPercentage.ValueChanged += (s, e) => paraMeter.iCompletionThresholdPercentage = (int)numCompletionThresholdPercentage.Value;
            chkCloseMemTest.CheckedChanged += (s, e) => paraMeter.bCloseMemTest = chkCloseMemTest.Checked;
            chkSystemShutdown.CheckedChanged += (s, e) => paraMeter.bSystemShutdown = chkSystemShutdown.Checked;

            // The MemTest Settings group also moves the open memTestPro windows to the new layout.
            numStartingPos_X.ValueChanged += (s, e) => { paraMeter.iStartingPos_X = (int)numStartingPos_X.Value; MoveMemtestWindows(); };
            numStartingPos_Y.ValueChanged += (s, e) => { paraMeter.iStartingPos_Y = (int)numStartingPos_Y.Value; MoveMemtestWindows(); };
            numWindowLocationOffset_X.ValueChanged += (s, e) => { paraMeter.iWindowLocationOffset_X = (int)numWindowLocationOffset_X.Value; MoveMemtestWindows(); };
            numWindowLocationOffset_Y.ValueChanged += (s, e) => { paraMeter.iWindowLocationOffset_Y = (int)numWindowLocationOffset_Y.Value; MoveMemtestWindows(); };
            numOnScreenLimit.ValueChanged += (s, e) => { paraMeter.iOnScreenLimit = (int)numOnScreenLimit.Value; MoveMemtestWindows(); };
            chkMemTestLayoutPreview.CheckedChanged += (s, e) => { paraMeter.bMemTest_Layout_Preview = chkMemTestLayoutPreview.Checked; MoveMemtestWindows(); };

            // The choice is written under Config/lng before loadLanguage runs, and then
            // ApplyLanguage relabels every control with the reloaded strings.
            cboLanguage.SelectedIndexChanged += (s, e) =>
            {
                new ReadIni().IniWriteValue("Config", "lng", (string)cboLanguage.SelectedItem);
                language.loadLanguage();
                ApplyLanguage();
            };
        }

        private void MoveMemtestWindows()
        {
            // Layout edits move windows only while RunMemtestStatus is not 0; before a start, the
            // new values simply stay in paraMeter.
            if (paraMeter.RunMemtestStatus != 0)
                memTestCtrl.UpdateMemtestPos();
        }

        /// <summary>
        /// Writes the settings under the keys that CParaMeter's constructor reads.
        /// </summary>
        private void SaveSettings()
        {
            // The language is not stored here, because the language box writes its own key
            // whenever it changes.
            ReadIni readIni = new ReadIni();
            readIni.IniWriteValue("Config", "RunInBackground", paraMeter.bRunInBackground);
            readIni.IniWriteValue("Config", "ChangSorting", paraMeter.bChangSorting);
            readIni.IniWriteValue("Config", "MemoryCheckPeriod", paraMeter.iMemoryCheckPeriod);
            readIni.IniWriteValue("Config", "CaptureOnErrorCount", paraMeter.iCaptureOnErrorCount);
            readIni.IniWriteValue("Config", "AutoScreenCapPeriod", paraMeter.iAutoScreenCapPeriod);
            readIni.IniWriteValue("Config", "ImageSavePath", paraMeter.sImageSavePath);
            readIni.IniWriteValue("Config", "EnableTestCompleteActions", paraMeter.bEnableTestCompleteActions);
            readIni.IniWriteValue("Config", "CompletionThresholdPercentage", paraMeter.iCompletionThresholdPercentage);
            readIni.IniWriteValue("Config", "CloseMemTest", paraMeter.bCloseMemTest);
            readIni.IniWriteValue("Config", "SystemShutdown", paraMeter.bSystemShutdown);
            readIni.IniWriteValue("Config", "StartingPos_X", paraMeter.iStartingPos_X);
            readIni.IniWriteValue("Config", "StartingPos_Y", paraMeter.iStartingPos_Y);
            readIni.IniWriteValue("Config", "WindowLocationOffset_X", paraMeter.iWindowLocationOffset_X);
            readIni.IniWriteValue("Config", "WindowLocationOffset_Y", paraMeter.iWindowLocationOffset_Y);
            readIni.IniWriteValue("Config", "OnScreenLimit", paraMeter.iOnScreenLimit);
            // Size and count go under keys numbered by the profile index: for example, index 2
            // gives Profile_Cnt2 and Profile_Size2. Both values are cast to int before writing.
            readIni.IniWriteValue("Config", "Profile_Cnt" + paraMeter.iProfileIndex, (int)paraMeter.OpenCount);
            readIni.IniWriteValue("Config", "Profile_Size" + paraMeter.iProfileIndex, (int)paraMeter.OpenMemorySize);
        }

        /// <summary>
        /// Saves an image of the whole screen into the Image Save Path, named by date and time.
        /// </summary>
        private void CaptureScreen()
        {
            // This creates the folder if it is absent and does nothing if it exists, so the first
            // capture also works on a new path.
            Directory.CreateDirectory(paraMeter.sImageSavePath);
            // Written through a stream: GDI+ would not read a '\' in the path as '/'.
            using (Bitmap image = new Bitmap(paraMeter.screenWidth, paraMeter.screenHeight))
            using (Graphics graphics = Graphics.FromImage(image))
            using (FileStream file = File.Create(paraMeter.sImageSavePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png"))
            {
                // Copies a screenWidth by screenHeight block, starting at the screen's top-left
                // corner, into the bitmap at its own origin.
                graphics.CopyFromScreen(0, 0, 0, 0, image.Size);
                image.Save(file, ImageFormat.Png);
            }
        }

        private void ShowDataList(float fCoverage)
        {
            // Coverage shows as given, so 37.5 becomes "37.5%". The two RAM figures are divided by
            // 1024 twice, so 8589934592 shows as 8192 MB.
            object[] values =
            {
                paraMeter.OpenMemorySize * paraMeter.OpenCount + " MB",
                fCoverage + "%",
                paraMeter.iMemTotalErrors,
                paraMeter.TotalPhysicalMemory / 1024 / 1024 + " MB",
                paraMeter.FreePhysicalMemory / 1024 / 1024 + " MB",
                paraMeter.GetRunTime(),
                // GetRunTime comes first: it refreshes the check point that the estimate scales.
                paraMeter.GetEstimatedTime(fCoverage)
            };
            for (int i = 0; i < values.Length; i++)
                dataList.Rows[i].Cells[1].Value = values[i];
        }

        /// <summary>
        /// SaveSettings runs first, so the config file holds the current form values before
        /// StartMemtest is called. If the start fails, the status stays as it was and false tells
        /// the caller to stop.
        /// </summary>
        private bool StartMemTest()
        {
            SaveSettings();
            if (memTestCtrl.StartMemtest() == false)
                return false;
            // Window handles are gathered only after a successful start, and status 1 then lets
            // layout edits move those windows.
            memTestCtrl.UpdateMemtestHandle();
            paraMeter.RunMemtestStatus = 1;
            return true;
        }

        private void btnStartMemTest_Click(object sender, EventArgs e)
        {
            StartMemTest();
        }

        private void btnBurningMemTest_Click(object sender, EventArgs e)
        {
            // New windows are started only when the status is 0. With status 1 or 2 the existing
            // windows are reused, and a failed start returns before anything else changes.
            if (paraMeter.RunMemtestStatus == 0 && StartMemTest() == false)
                return;
            // Rows from an earlier run are cleared before RunMemtest, so the grids fill afresh for
            // this run.
            memInfoDataGrid1.Rows.Clear();
            memInfoDataGrid2.Rows.Clear();
            memTestCtrl.RunMemtest();
            // Both clocks restart at this point, before the timer begins polling.
            paraMeter.TimerReset();
            paraMeter.PrtScnTimerReset();
            paraMeter.RunMemtestStatus = 2;
            // The period is converted from seconds to milliseconds, so 30 gives 30000.
            timerMonitor.Interval = paraMeter.iMemoryCheckPeriod * 1000;
            timerMonitor.Start();
        }

        private void btnCloseMemTest_Click(object sender, EventArgs e)
        {
            // This is also reached from the tick when CloseMemTest is set. Status 0 afterwards
            // stops MoveMemtestWindows and makes the next burn-in start new windows.
            memTestCtrl.CloseMemtest();
            paraMeter.TimerStop();
            timerMonitor.Stop();
            paraMeter.RunMemtestStatus = 0;
        }

        private void btnAutoCalc_Click(object sender, EventArgs e)
        {
            // Fresh system figures are read before the calculation. ShowMemoryParameter then
            // writes the results into the text boxes, whose handlers parse them back, resetting
            // any result of 0 to its default.
            paraMeter.UpdateSysteminfo(false);
            paraMeter.CalcMemTestParameter();
            ShowMemoryParameter();
        }

        private void btnScreenCapture_Click(object sender, EventArgs e)
        {
            CaptureScreen();
        }

        private void timerMonitor_Tick(object sender, EventArgs e)
        {
            // The result is kept until after the display and captures, so even the final tick
            // shows and records its values.
            bool bContinue = memTestCtrl.UpdateMemtestInfo();
            paraMeter.UpdateSysteminfo(false);
            // The lowest progress across all windows is shown as coverage, so the summary follows
            // the slowest window. m_memProgress needs at least one entry, because Min throws on an
            // empty sequence.
            ShowDataList(memTestCtrl.m_memProgress.Min());
            if (paraMeter.CheckPrtScnSW())
                CaptureScreen();

            // False: the run has met its completion conditions.
            if (bContinue == false)
            {
                timerMonitor.Stop();
                // The final capture records the finished state before any window is closed.
                CaptureScreen();
                if (paraMeter.bCloseMemTest)
                    btnCloseMemTest_Click(sender, e);
                // This runs whether or not CloseMemTest is set; the arguments ask Windows to power
                // off with no delay.
                if (paraMeter.bSystemShutdown)
                    Process.Start("shutdown", "/s /t 0");
            }
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Only the settings are saved here; running memTestPro windows are not closed.
            SaveSettings();
        }
    }
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RunMemtest
{
    partial class MainForm
    {
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        // Every text that a language gives is set by ApplyLanguage.
        private void InitializeComponent()
        {
            this.components = new Container();
            this.tabControl = new TabControl();
            this.tabSetting = new TabPage();
            this.tabMonitor = new TabPage();
            this.tabAdvanced = new TabPage();
            this.tabAbout = new TabPage();
            this.lblCalculateDisplay = new Label();
            this.txtMemorySize = new TextBox();
            this.txtOpenCount = new TextBox();
            this.txtMemoryUsed = new TextBox();
            this.btnAutoCalc = new Button();
            this.chkRunInBackground = new CheckBox();
            this.chkChangeSorting = new CheckBox();
            this.lblMemoryCheckPeriod = new Label();
            this.numMemoryCheckPeriod = new NumericUpDown();
            this.lblCaptureOnErrorCount = new Label();
            this.numCaptureOnErrorCount = new NumericUpDown();
            this.lblAutoScreenCapPeriod = new Label();
            this.numAutoScreenCapPeriod = new NumericUpDown();
            this.lblImageSavePath = new Label();
            this.txtImageSavePath = new TextBox();
            this.grpTestCompleteActions = new GroupBox();
            this.chkEnableTestCompleteActions = new CheckBox();
            this.lblCompletionThresholdPercentage = new Label();
            this.numCompletionThresholdPercentage = new NumericUpDown();
            this.chkCloseMemTest = new CheckBox();
            this.chkSystemShutdown = new CheckBox();
            this.btnStartMemTest = new Button();
            this.btnBurningMemTest = new Button();
            this.btnCloseMemTest = new Button();
            this.memInfoDataGrid1 = new DataGridView();
            this.memInfoDataGrid2 = new DataGridView();
            this.dataList = new DataGridView();
            this.grpMemTestSettings = new GroupBox();
            this.lblStartingPosition = new Label();
            this.numStartingPos_X = new NumericUpDown();
            this.numStartingPos_Y = new NumericUpDown();
            this.lblWindowLocationOffset = new Label();
            this.numWindowLocationOffset_X = new NumericUpDown();
            this.numWindowLocationOffset_Y = new NumericUpDown();
            this.lblOnScreenLimit = new Label();
            this.numOnScreenLimit = new NumericUpDown();
            this.chkMemTestLayoutPreview = new CheckBox();
            this.btnScreenCapture = new Button();
            this.lblLanguage = new Label();
            this.cboLanguage = new ComboBox();
            this.lblAbout = new Label();
            this.timerMonitor = new Timer(this.components);
            this.SuspendLayout();
            //
            // tabControl
            //
            this.tabControl.Controls.AddRange(new Control[] { this.tabSetting, this.tabMonitor, this.tabAdvanced, this.tabAbout });
            this.tabControl.Dock = DockStyle.Fill;
            //
            // tabSetting
            //
            this.tabSetting.Controls.AddRange(new Control[] {
                this.lblCalculateDisplay, this.txtMemorySize, this.txtOpenCount, this.txtMemoryUsed, this.btnAutoCalc,
                this.chkRunInBackground, this.chkChangeSorting, this.lblMemoryCheckPeriod, this.numMemoryCheckPeriod,
                this.lblCaptureOnErrorCount, this.numCaptureOnErrorCount, this.lblAutoScreenCapPeriod, this.numAutoScreenCapPeriod,
                this.lblImageSavePath, this.txtImageSavePath, this.grpTestCompleteActions,
                this.btnStartMemTest, this.btnBurningMemTest, this.btnCloseMemTest });
            this.lblCalculateDisplay.AutoSize = true;
            this.lblCalculateDisplay.Location = new Point(10, 12);
            this.txtMemorySize.Location = new Point(10, 35);
            this.txtMemorySize.Size = new Size(80, 20);
            this.txtOpenCount.Location = new Point(100, 35);
            this.txtOpenCount.Size = new Size(60, 20);
            this.txtMemoryUsed.Location = new Point(170, 35);
            this.txtMemoryUsed.ReadOnly = true;
            this.txtMemoryUsed.Size = new Size(100, 20);
            this.btnAutoCalc.Location = new Point(290, 33);
            this.btnAutoCalc.Size = new Size(150, 25);
            this.btnAutoCalc.Click += new EventHandler(this.btnAutoCalc_Click);
            this.chkRunInBackground.AutoSize = true;
            this.chkRunInBackground.Location = new Point(10, 70);
            this.chkChangeSorting.AutoSize = true;
            this.chkChangeSorting.Location = new Point(250, 70);
            this.lblMemoryCheckPeriod.AutoSize = true;
            this.lblMemoryCheckPeriod.Location = new Point(10, 105);
            this.numMemoryCheckPeriod.Location = new Point(250, 103);
            this.numMemoryCheckPeriod.Maximum = 86400;
            this.numMemoryCheckPeriod.Minimum = 1;
            this.lblCaptureOnErrorCount.AutoSize = true;
            this.lblCaptureOnErrorCount.Location = new Point(10, 135);
            this.numCaptureOnErrorCount.Location = new Point(250, 133);
            this.numCaptureOnErrorCount.Maximum = 1000000;
            this.lblAutoScreenCapPeriod.AutoSize = true;
            this.lblAutoScreenCapPeriod.Location = new Point(10, 165);
            this.numAutoScreenCapPeriod.Location = new Point(250, 163);
            this.numAutoScreenCapPeriod.Maximum = 10000;
            this.lblImageSavePath.AutoSize = true;
            this.lblImageSavePath.Location = new Point(10, 195);
            this.txtImageSavePath.Location = new Point(250, 193);
            this.txtImageSavePath.Size = new Size(350, 20);
            //
            // grpTestCompleteActions
            //
            this.grpTestCompleteActions.Controls.AddRange(new Control[] {
                this.chkEnableTestCompleteActions, this.lblCompletionThresholdPercentage, this.numCompletionThresholdPercentage,
                this.chkCloseMemTest, this.chkSystemShutdown });
            this.grpTestCompleteActions.Location = new Point(10, 225);
            this.grpTestCompleteActions.Size = new Size(600, 110);
            this.chkEnableTestCompleteActions.AutoSize = true;
            this.chkEnableTestCompleteActions.Location = new Point(10, 20);
            this.lblCompletionThresholdPercentage.AutoSize = true;
            this.lblCompletionThresholdPercentage.Location = new Point(10, 50);
            this.numCompletionThresholdPercentage.Location = new Point(240, 48);
            this.numCompletionThresholdPercentage.Maximum = 100000;
            this.chkCloseMemTest.AutoSize = true;
            this.chkCloseMemTest.Location = new Point(10, 80);
            this.chkSystemShutdown.AutoSize = true;
            this.chkSystemShutdown.Location = new Point(240, 80);
            this.btnStartMemTest.Location = new Point(10, 345);
            this.btnStartMemTest.Size = new Size(150, 30);
            this.btnStartMemTest.Click += new EventHandler(this.btnStartMemTest_Click);
            this.btnBurningMemTest.Location = new Point(170, 345);
            this.btnBurningMemTest.Size = new Size(150, 30);
            this.btnBurningMemTest.Click += new EventHandler(this.btnBurningMemTest_Click);
            this.btnCloseMemTest.Location = new Point(330, 345);
            this.btnCloseMemTest.Size = new Size(150, 30);
            this.btnCloseMemTest.Click += new EventHandler(this.btnCloseMemTest_Click);
            //
            // tabMonitor: rows 0-31 in the first grid, 32 onward in the second
            //
            this.tabMonitor.Controls.AddRange(new Control[] { this.memInfoDataGrid1, this.memInfoDataGrid2, this.dataList });
            foreach (DataGridView grid in new[] { this.memInfoDataGrid1, this.memInfoDataGrid2, this.dataList })
            {
                grid.AllowUserToAddRows = false;
                grid.ReadOnly = true;
                grid.RowHeadersVisible = false;
                grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            }
            this.memInfoDataGrid1.ColumnCount = 4;
            this.memInfoDataGrid1.Location = new Point(5, 5);
            this.memInfoDataGrid1.Size = new Size(305, 240);
            this.memInfoDataGrid2.ColumnCount = 4;
            this.memInfoDataGrid2.Location = new Point(315, 5);
            this.memInfoDataGrid2.Size = new Size(305, 240);
            this.dataList.ColumnCount = 2;
            this.dataList.ColumnHeadersVisible = false;
            this.dataList.Location = new Point(5, 250);
            this.dataList.Size = new Size(305, 160);
            //
            // tabAdvanced
            //
            this.tabAdvanced.Controls.AddRange(new Control[] { this.grpMemTestSettings, this.btnScreenCapture, this.lblLanguage, this.cboLanguage });
            this.grpMemTestSettings.Controls.AddRange(new Control[] {
                this.lblStartingPosition, this.numStartingPos_X, this.numStartingPos_Y,
                this.lblWindowLocationOffset, this.numWindowLocationOffset_X, this.numWindowLocationOffset_Y,
                this.lblOnScreenLimit, this.numOnScreenLimit, this.chkMemTestLayoutPreview });
            this.grpMemTestSettings.Location = new Point(10, 10);
            this.grpMemTestSettings.Size = new Size(600, 150);
            this.lblStartingPosition.AutoSize = true;
            this.lblStartingPosition.Location = new Point(10, 25);
            this.numStartingPos_X.Location = new Point(240, 23);
            this.numStartingPos_X.Minimum = -100000;
            this.numStartingPos_X.Maximum = 100000;
            this.numStartingPos_Y.Location = new Point(370, 23);
            this.numStartingPos_Y.Minimum = -100000;
            this.numStartingPos_Y.Maximum = 100000;
            this.lblWindowLocationOffset.AutoSize = true;
            this.lblWindowLocationOffset.Location = new Point(10, 55);
            this.numWindowLocationOffset_X.Location = new Point(240, 53);
            this.numWindowLocationOffset_X.Maximum = 100000;
            this.numWindowLocationOffset_Y.Location = new Point(370, 53);
            this.numWindowLocationOffset_Y.Maximum = 100000;
            this.lblOnScreenLimit.AutoSize = true;
            this.lblOnScreenLimit.Location = new Point(10, 85);
            this.numOnScreenLimit.Location = new Point(240, 83);
            this.numOnScreenLimit.Maximum = 100000;
            this.chkMemTestLayoutPreview.AutoSize = true;
            this.chkMemTestLayoutPreview.Location = new Point(10, 115);
            this.btnScreenCapture.Location = new Point(10, 175);
            this.btnScreenCapture.Size = new Size(150, 30);
            this.btnScreenCapture.Click += new EventHandler(this.btnScreenCapture_Click);
            this.lblLanguage.AutoSize = true;
            this.lblLanguage.Location = new Point(10, 222);
            this.cboLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboLanguage.Location = new Point(240, 219);
            this.cboLanguage.Size = new Size(150, 21);
            //
            // tabAbout
            //
            this.tabAbout.Controls.Add(this.lblAbout);
            this.lblAbout.AutoSize = true;
            this.lblAbout.Location = new Point(10, 12);
            //
            // timerMonitor
            //
            this.timerMonitor.Tick += new EventHandler(this.timerMonitor_Tick);
            //
            // MainForm
            //
            this.ClientSize = new Size(640, 440);
            this.Controls.Add(this.tabControl);
            this.Text = "RunMemtest";
            this.FormClosed += new FormClosedEventHandler(this.MainForm_FormClosed);
            this.ResumeLayout(false);
        }

        #endregion

        internal TabControl tabControl;
        internal TabPage tabSetting;
        internal TabPage tabMonitor;
        internal TabPage tabAdvanced;
        internal TabPage tabAbout;
        internal Label lblCalculateDisplay;
        internal TextBox txtMemorySize;
        internal TextBox txtOpenCount;
        internal TextBox txtMemoryUsed;
        internal Button btnAutoCalc;
        internal CheckBox chkRunInBackground;
        internal CheckBox chkChangeSorting;
        internal Label lblMemoryCheckPeriod;
        internal NumericUpDown numMemoryCheckPeriod;
        internal Label lblCaptureOnErrorCount;
        internal NumericUpDown numCaptureOnErrorCount;
        internal Label lblAutoScreenCapPeriod;
        internal NumericUpDown numAutoScreenCapPeriod;
        internal Label lblImageSavePath;
        internal TextBox txtImageSavePath;
        internal GroupBox grpTestCompleteActions;
        internal CheckBox chkEnableTestCompleteActions;
        internal Label lblCompletionThresholdPercentage;
        internal NumericUpDown numCompletionThresholdPercentage;
        internal CheckBox chkCloseMemTest;
        internal CheckBox chkSystemShutdown;
        internal Button btnStartMemTest;
        internal Button btnBurningMemTest;
        internal Button btnCloseMemTest;
        internal DataGridView memInfoDataGrid1;
        internal DataGridView memInfoDataGrid2;
        internal DataGridView dataList;
        internal GroupBox grpMemTestSettings;
        internal Label lblStartingPosition;
        internal NumericUpDown numStartingPos_X;
        internal NumericUpDown numStartingPos_Y;
        internal Label lblWindowLocationOffset;
        internal NumericUpDown numWindowLocationOffset_X;
        internal NumericUpDown numWindowLocationOffset_Y;
        internal Label lblOnScreenLimit;
        internal NumericUpDown numOnScreenLimit;
        internal CheckBox chkMemTestLayoutPreview;
        internal Button btnScreenCapture;
        internal Label lblLanguage;
        internal ComboBox cboLanguage;
        internal Label lblAbout;
        internal Timer timerMonitor;
    }
}

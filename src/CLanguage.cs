using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RunMemtest
{
    class CLanguage
    {
        /***********************Tab Setting***********************/
        public string TabSetting;

        /***********************Tab Monitor***********************/
        public string TabMonitor;

        /***********************Tab Advanced***********************/
        public string TabAdvanced;

        /***********************Tab About***********************/
        public string TabAbout;

        /***********************Tab Setting***********************/

        //Button "Calculate"
        public string AutoCalc;
        //Button "Start MemTest"
        public string StartMemTest;
        //Button "Start Burning"
        public string BurningMemTest;
        //Button "Close MemTest"
        public string CloseMemTest;
        //Button "Run In Background"
        public string RuninBackground;
        //Button "Change Sorting"
        public string ChangeSorting;

        //Lable "(Memory X Num of Memtest= Memory Used"
        public string CalculateDisplay;

        //Lable "Memory Check Period Setting"
        public string MemoryCheckPeriod;
        //Lable "Capture On Error Count"
        public string CaptureOnErrorCount;
        //Lable "Auto Screen Cap Period"
        public string AutoScreenCapPeriod;
        //Lable "Image Save Path"
        public string ImageSavePath;

        //Lable "Test Complete Actions"
        public string TestCompleteActions;
        //Lable "Enable Test Complete Actions"
        public string EnableTestCompleteActions;
        //Lable "Completion Threshold Percentage"
        public string CompletionThresholdPercentage;
        //Lable "Close MemTest"
        public string FinishCloseMemTest;
        //Lable "System Shutdown"
        public string SystemShutdown;

        /***********************Tab Advanced***********************/

        //Lable "MemTest Settings"
        public string MemTestSettings;
        //Lable "Starting Position"
        public string StartingPosition;
        //Lable "Window Location Offset"
        public string WindowLocationOffset;
        //Lable "On Screen Limit(X direction)"
        public string OnScreenLimit;
        //Lable "MemTest Layout Preview"
        public string MemTestLayoutPreview;
        //Lable "Screen Capture"
        public string ScreenCapture;
        //Lable "Language"
        public string Language;

        /***********************Datalist***********************/
        public string Usedmemory;
        public string Coverage;
        public string Errors;
        public string TotalRAM;
        public string FreeRAM;
        public string RunTime;
        public string TimeLeft;

        public List<string> lngList;
        public string deflng;
        /// <summary>
        /// Reads the selected language's strings first, which writes its section into a new
        /// MemTest.cfg, then lists the language sections, so lngList holds it on the first run too.
        /// </summary>
        public CLanguage()
        {
            loadLanguage();
            // ReadSection opens the configuration file directly with a StreamReader; the file
            // exists by now, as loadLanguage writes every missing key into it.
            ReadIni ri = new ReadIni();
            lngList = ri.ReadSection();
        }
        /// <summary>
        /// Every key falls back to its English text when missing, and IniReadValue writes that
        /// default back to the file, so the first run fills the selected language section with
        /// English entries.
        /// </summary>
        public void loadLanguage()
        {
            ReadIni ri = new ReadIni();
            //Default is using English
            deflng = ri.IniReadValue("Config", "lng", "English");
            TabSetting = ri.IniReadValue(deflng, "TabSetting", "Setting");
            TabMonitor = ri.IniReadValue(deflng, "TabMonitor", "Monitor");
            TabAdvanced = ri.IniReadValue(deflng, "TabAdvanced", "Advanced");
            TabAbout = ri.IniReadValue(deflng, "TabAbout", "About");

            AutoCalc = ri.IniReadValue(deflng, "AutoCalc", "Calculate");
            StartMemTest = ri.IniReadValue(deflng, "StartMemTest", "Start MemTest");
            BurningMemTest = ri.IniReadValue(deflng, "BurningMemTest", "Start Burning");
            CloseMemTest = ri.IniReadValue(deflng, "CloseMemTest", "Close MemTest");
            ChangeSorting = ri.IniReadValue(deflng, "ChangeSorting", "Change Sorting");
            RuninBackground = ri.IniReadValue(deflng, "RunInBackground", "Run in Background");
            // The default keeps its unbalanced opening parentheses exactly as shown; any change
            // here only affects files that lack this key.
            CalculateDisplay = ri.IniReadValue(deflng, "CalculateDisplay", "((Memory  X Num of Memtest) = Memory Used");

            MemoryCheckPeriod = ri.IniReadValue(deflng, "MemoryCheckPeriod", "Memory Check Period");
            CaptureOnErrorCount = ri.IniReadValue(deflng, "CaptureOnErrorCount", "Capture On Error Count");
            AutoScreenCapPeriod = ri.IniReadValue(deflng, "AutoScreenCapPeriod", "Auto Screen Cap Period");
            ImageSavePath = ri.IniReadValue(deflng, "ImageSavePath", "Image Save Path");

            TestCompleteActions = ri.IniReadValue(deflng, "TestCompleteActions", "Test Complete Actions");
            EnableTestCompleteActions = ri.IniReadValue(deflng, "EnableTestCompleteActions", "Enable Test Complete Actions");
            CompletionThresholdPercentage = ri.IniReadValue(deflng, "CompletionThresholdPercentage", "Completion Threshold Percentage");
            // FinishCloseMemTest and CloseMemTest share the default text but are read from
            // separate keys, so a language file can word them differently.
            FinishCloseMemTest = ri.IniReadValue(deflng, "FinishCloseMemTest", "Close MemTest");
            SystemShutdown = ri.IniReadValue(deflng, "SystemShutdown", "System Shutdown");

            MemTestSettings = ri.IniReadValue(deflng, "MemTestSettings", "MemTest Settings");
            StartingPosition = ri.IniReadValue(deflng, "StartingPosition", "Starting Position");
            WindowLocationOffset = ri.IniReadValue(deflng, "WindowLocationOffset", "Window Location Offset");
            OnScreenLimit = ri.IniReadValue(deflng, "OnScreenLimit", "On Screen Limit(X direction)");
            MemTestLayoutPreview = ri.IniReadValue(deflng, "MemTestLayoutPreview", "MemTest Layout Preview");
            ScreenCapture = ri.IniReadValue(deflng, "ScreenCapture", "Screen Capture");
            Language = ri.IniReadValue(deflng, "Language", "Language");

            Usedmemory = ri.IniReadValue(deflng, "Usedmemory", "Used memory");
            Coverage = ri.IniReadValue(deflng, "Coverage", "Coverage");
            Errors = ri.IniReadValue(deflng, "Errors", "Errors");
            TotalRAM = ri.IniReadValue(deflng, "TotalRAM", "Total RAM");
            FreeRAM = ri.IniReadValue(deflng, "FreeRAM", "Free RAM");
            RunTime = ri.IniReadValue(deflng, "RunTime", "Run Time");
            TimeLeft = ri.IniReadValue(deflng, "TimeLeft", "Time Left");
        }
    }
}

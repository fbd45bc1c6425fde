/*
 * Collects memtest settings and machine information, and times a memtest run. The constructor
 * reads options and the selected profile through ReadIni. It then reads processor, board and
 * memory data through WMI and GlobalMemoryStatusEx. If the profile gives no count or size,
 * CalcMemTestParameter splits free memory into blocks. Stopwatch sw measures the run: GetRunTime
 * stores a checkpoint that GetEstimatedTime then reads, so GetRunTime must run first for a current
 * estimate. PrtScnSw paces the timed screen captures, and the def fields keep the planned values
 * so they can be restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using MetroFramework;
using MetroFramework.Forms;
using System.Management;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;

namespace RunMemtest
{
    public class CParaMeter
    {
        /// <summary>
        /// Win32 call that fills the given object in place with physical, page-file and virtual
        /// memory figures; its result is not checked in this class.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GlobalMemoryStatusEx([In, Out] MEMORYSTATUSEX lpBuffer);

        /// <summary>
        /// Declared as a class so it is passed by reference; sequential layout keeps the field
        /// order the native call expects, and [In, Out] copies the filled values back.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MEMORYSTATUSEX
        {
            public uint dwLength;
            public uint dwMemoryLoad;
            public ulong ullTotalPhys;
            public ulong ullAvailPhys;
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            public ulong ullAvailExtendedVirtual;
            public MEMORYSTATUSEX()
            {
                // The native call requires dwLength to hold the structure size before it fills the
                // rest.
                this.dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX));
            }
        }

        public uint NumberOfLogicalProcessors;  //Number of CPU logical processors
        /// <summary>
        /// Filled in UpdateSysteminfo as total minus available physical bytes, which is the amount
        /// of memory in use.
        /// </summary>
        public UInt64 EndingAddress;            //Memory ending address
        public UInt64 FreePhysicalMemory;       //Free Physical Memory (Bytes)
        public string Manufacturer;             //Mother Boad Manufacturer
        public ushort LoadPercentage;           //CPU Load
        public UInt64 TotalPhysicalMemory;      //Total Physical Memory (Bytes)        
        public uint OpenCount;                  //How many memtest will be started
        /// <summary>
        /// Holds megabytes when CalcMemTestParameter computes it, because that method divides free
        /// memory in MB by the count.
        /// </summary>
        public UInt64 OpenMemorySize;           //Test memory size in each memtest
        public bool AutoCalc;                   //Whether calculable the memory parameters.
        /// <summary>
        /// Milliseconds, written only by TimerSetCheckPoint and read by GetEstimatedTime.
        /// </summary>
        private double dTimerCheckPoint;        //Stopwatch CheckPoint

        /// <summary>
        /// Works as a rising target in steps of 100 that GetEstimatedTime compares against the
        /// reported progress.
        /// </summary>
        public int CompletePercentage;          //Completed Percentage

        private Stopwatch sw;                   //Timer
        private Stopwatch PrtScnSw;             //PrintSceen Timer

        /// <summary>
        /// These two keep the planned values so OpenCountDefault and OpenMemoryDefault can put them
        /// back after OpenCount or OpenMemorySize change.
        /// </summary>
        private uint defOpenCount;              //A completed Test Loop index
        private UInt64 defOpenMemorySize;       //A completed Test Memory size

        public int screenWidth;                 //Monitor Width
        public int screenHeight;                //Monitor GetHeight

        #region Graphic User Interface parameters
        public string sImageSavePath;           //Image save path
        public bool bRunInBackground;           //Whether run in background

        public bool bChangSorting;              //Change error sorting
        public bool bEnableTestCompleteActions; //Enable automatically pc close or shutdown
        public bool bCloseMemTest;              //Memtest closed after finish test
        public bool bSystemShutdown;            //System shutdown after finish test
        public int iMemoryCheckPeriod;          //Check memory period (Secs.)
        public int iCaptureOnErrorCount;        //The max. error count to automatically capture image
        public int iAutoScreenCapPeriod;        //Timely capture screen image period (Mins.)
        public int iCompletionThresholdPercentage;  //Memtest completion threshold percentage
        public int iStartingPos_X;              //Starting position of X
        public int iStartingPos_Y;              //Starting position of Y
        public int iWindowLocationOffset_X;     //Each memtest window position of X                
        public int iWindowLocationOffset_Y;     //Each memtest window position of Y
        public int iOnScreenLimit;              //Memtest window onscreen position of X limit
        #endregion

        #region RunMemtest status
        /// <summary>
        /// CheckPrtScnSW captures on its timer only while this equals 2; no other value is read in
        /// this class.
        /// </summary>
        public int RunMemtestStatus;

        public bool bMemTest_Layout_Preview;

        public int iMemTotalErrors;
        #endregion

        public int iProfileIndex;               //Selected Memory Parameter index in List

        /// <summary>
        /// The order matters: the screen size is read before the ini values because OnScreenLimit
        /// defaults to the screen width.
        /// </summary>
        public CParaMeter()
        {
            ReadIni readIni = new ReadIni();

            //Initial Screen 
            screenWidth = Screen.PrimaryScreen.Bounds.Width;
            screenHeight = Screen.PrimaryScreen.Bounds.Height;
            CompletePercentage = 0;

            iMemTotalErrors = 0;
                        
            //Load parameters from ini file

            bRunInBackground = readIni.IniReadValue("Config", "RunInBackground", false);

            bChangSorting = readIni.IniReadValue("Config", "ChangSorting", true);
            iMemoryCheckPeriod = readIni.IniReadValue("Config", "MemoryCheckPeriod", 30);
            iCaptureOnErrorCount = readIni.IniReadValue("Config", "CaptureOnErrorCount", 3);
            iAutoScreenCapPeriod = readIni.IniReadValue("Config", "AutoScreenCapPeriod", 30);
            sImageSavePath = readIni.IniReadValue("Config", "ImageSavePath", Application.StartupPath + "\\ScreenImage");
            bEnableTestCompleteActions = readIni.IniReadValue("Config", "EnableTestCompleteActions", true);
            iCompletionThresholdPercentage = readIni.IniReadValue("Config", "CompletionThresholdPercentage", 100);
            bCloseMemTest = readIni.IniReadValue("Config", "CloseMemTest", true);
            bSystemShutdown = readIni.IniReadValue("Config", "SystemShutdown", false);
            iStartingPos_X = readIni.IniReadValue("Config", "StartingPos_X", 0);
            iStartingPos_Y = readIni.IniReadValue("Config", "StartingPos_Y", 0);
            iWindowLocationOffset_X = readIni.IniReadValue("Config", "WindowLocationOffset_X", 138);
            iWindowLocationOffset_Y = readIni.IniReadValue("Config", "WindowLocationOffset_Y", 160);
            iOnScreenLimit = readIni.IniReadValue("Config", "OnScreenLimit", screenWidth);
            iProfileIndex = readIni.IniReadValue("Config", "ProfileIndex", 0);
            // Profile keys end with the profile index, for example "Profile_Cnt0"; a missing key
            // gives 0, which starts the automatic calculation below.
            OpenCount = (uint)readIni.IniReadValue("Config", "Profile_Cnt" + iProfileIndex, 0);
            defOpenCount = OpenCount;
            defOpenMemorySize = OpenMemorySize = (uint)readIni.IniReadValue("Config", "Profile_Size" + iProfileIndex, 0);
            
            AutoCalc = false;

            // Must run before CalcMemTestParameter, which divides FreePhysicalMemory by
            // NumberOfLogicalProcessors.
            UpdateSysteminfo(true);
            if (OpenCount == 0 || OpenMemorySize == 0)
            {                
                CalcMemTestParameter();
                // Reads only free memory again after the calculation.
                UpdateSysteminfo(false);
            }

            // Both stopwatches start stopped, so GetRunTime and GetEstimatedTime return "" until
            // TimerReset starts sw.
            sw = new Stopwatch();
            PrtScnSw = new Stopwatch();            
        }

        public void TimerStop()
        {
            PrtScnSw.Stop();
            sw.Stop();
        }

        public bool GetTimerStatus()
        {
            return sw.IsRunning;
        }

        /// <summary>
        /// Reset stops and zeroes the stopwatch, so the check below always starts it again from
        /// zero.
        /// </summary>
        public void TimerReset()
        {
            sw.Reset();

            if (!sw.IsRunning)
                sw.Start();
        }

        public void PrtScnTimerReset()
        {
            PrtScnSw.Reset();
            if (!PrtScnSw.IsRunning)
                PrtScnSw.Start();
        }

        /// <summary>
        /// The stopwatch is stopped while Elapsed is read and then started again.
        /// </summary>
        private void TimerSetCheckPoint()
        {
            sw.Stop();

            dTimerCheckPoint = sw.Elapsed.TotalMilliseconds;

            sw.Start();
        }

        /// <summary>
        /// Returns true once per period. With a period of 30 and 1,800,000 ms elapsed, 1,800,000 /
        /// 60000 = 30 ≥ 30, so the timer restarts and capture is signalled. A period of 0 turns
        /// this off.
        /// </summary>
        public bool CheckPrtScnSW()
        {
            if(iAutoScreenCapPeriod != 0 && RunMemtestStatus == 2)
            {
                PrtScnSw.Stop();
                double _EclapseTime = PrtScnSw.Elapsed.TotalMilliseconds;
                PrtScnSw.Start();

                if (_EclapseTime / 60000 >= iAutoScreenCapPeriod)
                {
                    PrtScnTimerReset();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Formats the elapsed run time as hh:mm:ss. For example, 3,725,400 ms becomes 3725 s,
        /// which is 1 h, 125 s left, then 2 min 5 s, giving "01:02:05".
        /// </summary>
        public string GetRunTime()
        {
            string time = "";

            if (sw.IsRunning)
            {
                // Also refreshes dTimerCheckPoint for the next GetEstimatedTime call.
                TimerSetCheckPoint();

                int hours = 0;
                int minutes = 0;
                int seconds = 0;

                int intTimerCheckPoint = Convert.ToInt32(dTimerCheckPoint) / 1000;

                hours = intTimerCheckPoint / 3600;
                int lastsec = intTimerCheckPoint % 3600;
                minutes = lastsec / 60;
                seconds = lastsec % 60;

                time = String.Format(@"{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
            }

            return time;
        }

        /// <summary>
        /// Estimates the remaining time from the last checkpoint, scaled by target over progress.
        /// For example, target 100, progress 50 and a checkpoint of 600,000 ms give a total of
        /// 1,200,000 ms; subtracting the elapsed time leaves 600 s, shown as "00:10:00". Progress
        /// of 1 or less returns "".
        /// </summary>
        public string GetEstimatedTime(float memPercentage)
        {
            string time = "";
            if (sw.IsRunning && memPercentage > 1)
            {
                // The target is raised by at most 100 per call. For example, progress 150 with a
                // target of 100 gives a new target of 200.
                if (memPercentage > CompletePercentage)
                {
                    CompletePercentage += 100;
                }

                int fCompletionTime = Convert.ToInt32(dTimerCheckPoint * CompletePercentage / memPercentage);
                int hours = 0;
                int minutes = 0;
                int seconds = 0;

                // When the scaled total is 1 ms or less, the fields stay 0 and the result reads
                // "00:00:00".
                if (fCompletionTime > 1)
                {

                    fCompletionTime -= Convert.ToInt32(dTimerCheckPoint);
                    fCompletionTime /= 1000;

                    hours = fCompletionTime / 3600;
                    fCompletionTime %= 3600;
                    minutes = fCompletionTime / 60;
                    seconds = fCompletionTime % 60;
                }

                time = String.Format(@"{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
            }

            return time;
        }


        /// <summary>
        /// With bBase true, reads processor, memory and board data. With bBase false, it only
        /// refreshes free physical memory.
        /// </summary>
        public void UpdateSysteminfo(bool bBase = false)
        {
            if (bBase)
            {
                ManagementObjectSearcher ProcessorSearcher = new ManagementObjectSearcher(new ObjectQuery("SELECT * FROM Win32_Processor"));
                // If WMI returns several processor objects, each pass overwrites the values, so
                // the last object's values remain.
                foreach (ManagementObject ProcessorObject in ProcessorSearcher.Get())
                {
                    NumberOfLogicalProcessors = Convert.ToUInt32(ProcessorObject["NumberOfLogicalProcessors"]);
                    LoadPercentage = Convert.ToUInt16(ProcessorObject["LoadPercentage"]);
                }

                MEMORYSTATUSEX MemInfo = new MEMORYSTATUSEX();
                GlobalMemoryStatusEx(MemInfo);
                FreePhysicalMemory = MemInfo.ullAvailPhys;
                TotalPhysicalMemory = MemInfo.ullTotalPhys;
                EndingAddress = TotalPhysicalMemory - FreePhysicalMemory;

                ManagementObjectSearcher BoardSearcher = new ManagementObjectSearcher(new ObjectQuery("SELECT * FROM Win32_BaseBoard"));                
                foreach (ManagementObject BoardObject in BoardSearcher.Get())
                {
                    // As with the processors, the last board object returned sets Manufacturer.
                    Manufacturer = Convert.ToString(BoardObject["Manufacturer"]);
                }
            }
            else
            {
                MEMORYSTATUSEX MemInfo = new MEMORYSTATUSEX();
                GlobalMemoryStatusEx(MemInfo);
                FreePhysicalMemory = MemInfo.ullAvailPhys;
            }
        }

        /// <summary>
        /// Splits free memory into NumberOfLogicalProcessors blocks, or doubles the block count
        /// until each block is at most 3177 MB. For example, 8192 MB on 4 processors gives 4 ×
        /// 2048. 32768 MB on 4 gives 8192, then 8 × 4096, then 16 × 2048. NumberOfLogicalProcessors
        /// must be above zero, since it is the divisor.
        /// </summary>
        public void CalcMemTestParameter()
        {
            UInt64 Memory_Free_MB = FreePhysicalMemory / 1024 / 1024;

            //-- Total memory blocks should less than 3177M --
            if (Memory_Free_MB / NumberOfLogicalProcessors < 3177)
            {
                defOpenCount = OpenCount = NumberOfLogicalProcessors;
                defOpenMemorySize = OpenMemorySize = Memory_Free_MB / NumberOfLogicalProcessors;
            }
            else
            {
                OpenMemorySize = Memory_Free_MB;
                OpenCount = NumberOfLogicalProcessors;
                while (OpenMemorySize > 3177)
                {
                    // The def copies are updated on each doubling, so they end equal to the final
                    // values.
                    defOpenCount = OpenCount *= 2;
                    defOpenMemorySize = OpenMemorySize = Memory_Free_MB / OpenCount;
                }
            }
        }

        /// <summary>
        /// Puts back the block size planned in the constructor or by CalcMemTestParameter.
        /// </summary>
        public void OpenMemoryDefault()
        {
            OpenMemorySize = defOpenMemorySize;
        }

        /// <summary>
        /// Puts back the block count planned in the constructor or by CalcMemTestParameter.
        /// </summary>
        public void OpenCountDefault()
        {
            OpenCount = defOpenCount;
        }
    }
}

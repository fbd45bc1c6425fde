/*
 * Runs several copies of memTestPro.exe and drives them through Win32 window messages.
 * StartMemtest launches OpenCount processes. UpdateMemtestHandle then waits for their main
 * windows, stores each window's child control handles and fills in the memory size. RunMemtest
 * clicks every Start button and adds one grid row per window. UpdateMemtestInfo is called
 * repeatedly afterwards to read each window's status text into those rows and decide whether the
 * run goes on. All handle and result arrays are parallel and indexed by the order in which windows
 * were found; indices 0–31 map to the first grid and 32 onward to the second.
 */
using System;
using System.Text;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Windows.Forms;

namespace RunMemtest
{
    public class CMemTestCtrl
    {
        /// <summary>
        /// Parallel per-window arrays, all of length OpenCount, sharing index k from
        /// UpdateMemtestHandle: main window, memory-size Edit, status Static, second Edit, Start
        /// button, and the last parsed error count and progress.
        /// </summary>
        IntPtr[] m_memhWnd;
        IntPtr[] m_memEdithWnd;
        IntPtr[] m_memInfohWnd;
        IntPtr[] m_memErrorhWnd;
        IntPtr[] m_memBtnhWnd;
        int[]    m_memErrors;
        public float[]   m_memProgress;

        /// <summary>
        /// Layout cursor shared by UpdateMemtestPos and UpdateMemtestHandle; both reset it to the
        /// starting position before placing windows.
        /// </summary>
        int memPos_x;
        int memPos_y;

        DataGridView memInfoDataGrid1;
        DataGridView memInfoDataGrid2;
        string sMemTestPath;

        CParaMeter m_ParaMeter;


        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int MoveWindow(IntPtr hWnd, int x, int y, int nWidth, int nHeight, bool BRePaint);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetWindowText(IntPtr hwnd, StringBuilder lpString, int cch);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, string lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, string lParam);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, Int32 nCmdShow);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Sizes every array from OpenCount at construction; UpdateMemtestHandle re-creates them if
        /// OpenCount has changed since.
        /// </summary>
        public CMemTestCtrl(ref CParaMeter ParaMeter, ref DataGridView DataGrid1, ref DataGridView DataGrid2)
        {
            sMemTestPath = Application.StartupPath + "\\memTestPro.exe";
            m_ParaMeter = ParaMeter;
            m_memhWnd = new IntPtr[m_ParaMeter.OpenCount];
            m_memEdithWnd = new IntPtr[m_ParaMeter.OpenCount];
            m_memInfohWnd = new IntPtr[m_ParaMeter.OpenCount];
            m_memErrorhWnd = new IntPtr[m_ParaMeter.OpenCount];
            m_memBtnhWnd = new IntPtr[m_ParaMeter.OpenCount];
            m_memErrors = new int[m_ParaMeter.OpenCount];
            m_memProgress = new float[m_ParaMeter.OpenCount];
            memInfoDataGrid1 = DataGrid1;
            memInfoDataGrid2 = DataGrid2;
        }

        /// <summary>
        /// Returns false at once when the timer is off or no windows are held; otherwise it parses
        /// every window and returns the continue decision.
        /// </summary>
        public bool UpdateMemtestInfo()
        {
            bool bContinue = false;
            if (m_ParaMeter.GetTimerStatus() == false || m_memhWnd.Length == 0)
                return bContinue;

            // Holds up to 128 characters, so longer status text is cut before parsing.
            StringBuilder lpString = new StringBuilder(128);
            String[] inputs;
            float fLowestProgress = 0;
            m_ParaMeter.iMemTotalErrors = 0;
            for (int i = 0; i < m_memhWnd.Length; i++)
            {
                GetWindowText(m_memInfohWnd[i], lpString, lpString.Capacity);
                // Only text that splits into exactly five tokens is used: token 1 is progress with
                // a trailing %, token 3 is the error count. Tokens [a, "42.5%", b, "3", c] give
                // progress 42.5 and errors 3; other shapes leave that window's previous values in
                // place and out of the total.
                inputs = Convert.ToString(lpString).Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                if (inputs.Length == 5)
                {
                    m_memErrors[i] = Convert.ToInt32(inputs[3]);
                    // Invariant culture makes '.' the decimal separator whatever the machine's
                    // locale is.
                    m_memProgress[i] = float.Parse(inputs[1].TrimEnd(new char[] { '%' }), System.Globalization.CultureInfo.InvariantCulture);
                    // The rows must already exist; RunMemtest adds them in the same index order.
                    if (i < 32)
                    {
                        memInfoDataGrid1.Rows[i].Cells[2].Value = m_memProgress[i] + "%";
                        memInfoDataGrid1.Rows[i].Cells[3].Value = m_memErrors[i];
                    }
                    else
                    {
                        memInfoDataGrid2.Rows[i-32].Cells[2].Value = m_memProgress[i] + "%";
                        memInfoDataGrid2.Rows[i-32].Cells[3].Value = m_memErrors[i];
                    }
                    // The total starts again at each poll, so it is the sum of the windows'
                    // current counts.
                    m_ParaMeter.iMemTotalErrors += m_memErrors[i];
                    // fLowestProgress ends as the lowest progress among the parsed windows.
                    // Window 0 seeds it when parsed; otherwise it starts at 0 and can only fall.
                    if (i == 0 || fLowestProgress > m_memProgress[i])
                    {
                        fLowestProgress = m_memProgress[i];
                    }
                        
                }
            }
            // The run goes on (true) when completion actions are off, the lowest progress is
            // below the threshold, or total errors are below the capture count.
            if (m_ParaMeter.bEnableTestCompleteActions == false ||
                m_ParaMeter.iCompletionThresholdPercentage > fLowestProgress ||
                m_ParaMeter.iCaptureOnErrorCount > m_ParaMeter.iMemTotalErrors)
            {
                // Example: actions on, threshold 100, lowest progress 100, capture count 5, total
                // errors 2 gives true because 5 > 2; false comes only when all three tests fail.
                bContinue = true;
            }
            return bContinue;
        }

        /// <summary>
        /// Kills every process named memTestPro, including ones this class did not start; the
        /// stored handles are not cleared.
        /// </summary>
        public void CloseMemtest()
        {
            Process[] theProcesses = Process.GetProcessesByName("memTestPro");
            foreach (Process p in theProcesses)
            {
                p.Kill();
            }
        }

        /// <summary>
        /// Only launches the processes and does not wait for their windows; UpdateMemtestHandle
        /// collects those later.
        /// </summary>
        public bool StartMemtest()
        {
            if (File.Exists(sMemTestPath) == false)
            {
                MessageBox.Show(" Cannot Find the memTestPro.exe File", "ERROR!!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (m_ParaMeter.OpenCount <= 0)
                return false;

            for (long j = 0; j < m_ParaMeter.OpenCount; j++)
            {
                System.Diagnostics.Process.Start(sMemTestPath);
            }

            return true;
        }

        /// <summary>
        /// 0x00F5 is BM_CLICK, posted without waiting for it to be handled. Each call adds a new
        /// set of grid rows; the {0:P} format multiplies by 100, so the starting progress 0 shows
        /// as a percentage of zero until UpdateMemtestInfo overwrites the cell.
        /// </summary>
        public void RunMemtest()
        {
            if (m_memhWnd.Length == 0)
                return;

            for (int i = 0; i < m_memhWnd.Length; i++)
            {
                PostMessage(m_memBtnhWnd[i], 0x00F5, IntPtr.Zero, "");
                if (i < 32)
                {
                    memInfoDataGrid1.Rows.Add(i, m_ParaMeter.OpenMemorySize + " MB", String.Format("{0:P}", m_memProgress[i]), m_memErrors[i]);
                }
                else
                {
                    memInfoDataGrid2.Rows.Add(i, m_ParaMeter.OpenMemorySize + " MB", String.Format("{0:P}", m_memProgress[i]), m_memErrors[i]);    
                }
            }
            System.Threading.Thread.Sleep(200);

            // Brings the windows forward in index order, 150 ms apart, so the highest index ends
            // up on top.
            if(m_ParaMeter.bChangSorting == true && m_ParaMeter.bRunInBackground == false)
            {
                for (int i = 0; i < m_memhWnd.Length; i++)
                {
                    SetForegroundWindow(m_memhWnd[i]);
                    System.Threading.Thread.Sleep(150);
                }
            }
        }

        public void UpdateMemtestPos()
        {
            if (m_memhWnd.Length == 0)
                return;

            memPos_x = m_ParaMeter.iStartingPos_X;
            memPos_y = m_ParaMeter.iStartingPos_Y;
            for (int i = 0; i < m_memhWnd.Length; i++)
            {
                if (i == 0)
                {
                    // Each window is 267x302. It wraps to a new row when its right edge would pass
                    // iOnScreenLimit; the first window is never checked.
                    MoveWindow(m_memhWnd[i], memPos_x, memPos_y, 267, 302, true);
                    memPos_x += m_ParaMeter.iWindowLocationOffset_X;
                }
                else
                {
                    MoveWindow(m_memhWnd[i], memPos_x, memPos_y, 267, 302, true);
                    memPos_x += m_ParaMeter.iWindowLocationOffset_X;
                    // Example: start X 0, offset 270, limit 1920 gives columns at 0, 270, ...
                    // 1620; then 1890+267 > 1920 wraps to the next row.
                    if (m_ParaMeter.iOnScreenLimit < (memPos_x + 267))
                    {
                        memPos_x = m_ParaMeter.iStartingPos_X;
                        memPos_y += m_ParaMeter.iWindowLocationOffset_Y;
                    }
                }
                // Done in index order, so later windows end up above earlier ones.
                SetForegroundWindow(m_memhWnd[i]);
            }
        }


        /// <summary>
        /// Blocks until OpenCount new windows have been recorded. The process list is scanned again
        /// and again with no pause between scans.
        /// </summary>
        public void UpdateMemtestHandle()
        {
            memPos_x = m_ParaMeter.iStartingPos_X;
            memPos_y = m_ParaMeter.iStartingPos_Y;
            IntPtr hWnd;
            int k = 0;
           
            // Re-creating the arrays drops all stored handles, errors and progress; when the size
            // is unchanged, windows already stored are treated as not new and skipped.
            if (m_memhWnd.Length != m_ParaMeter.OpenCount)
            {
                m_memhWnd = new IntPtr[m_ParaMeter.OpenCount];
                m_memEdithWnd = new IntPtr[m_ParaMeter.OpenCount];
                m_memInfohWnd = new IntPtr[m_ParaMeter.OpenCount];
                m_memErrorhWnd = new IntPtr[m_ParaMeter.OpenCount];
                m_memBtnhWnd = new IntPtr[m_ParaMeter.OpenCount];
                m_memErrors = new int[m_ParaMeter.OpenCount];
                m_memProgress = new float[m_ParaMeter.OpenCount];
            }
            do
            {
                bool isNew = false;
                Process[] myProcesses = Process.GetProcessesByName("memTestPro");
                foreach (Process myProcess in myProcesses)
                {
                    // MainWindowHandle is zero while a process has not yet created its main
                    // window; the check below passes it over so a later scan picks it up.
                    hWnd = (System.IntPtr)myProcess.MainWindowHandle.ToInt32();
                    for (int i = 0; i < m_memhWnd.Length; i++)
                    {
                        if (m_memhWnd[i] != hWnd)
                            isNew = true;
                        else
                        {
                            isNew = false;
                            break;
                        }
                    }
                    if (isNew == true && hWnd != IntPtr.Zero && k < m_memhWnd.Length)
                    {
                        // In background mode without preview, the window is hidden (SW_HIDE) and
                        // not moved; otherwise it is placed on the same grid rule as
                        // UpdateMemtestPos.
                        if(m_ParaMeter.bRunInBackground == true && m_ParaMeter.bMemTest_Layout_Preview == false)
                        {
                            ShowWindow(hWnd, 0);
                        }
                        else if (k == 0)
                        {
                            MoveWindow(hWnd, memPos_x, memPos_y, 267, 302, true);
                            memPos_x += m_ParaMeter.iWindowLocationOffset_X;
                        }
                        else
                        {
                            MoveWindow(hWnd, memPos_x, memPos_y, 267, 302, true);
                            memPos_x += m_ParaMeter.iWindowLocationOffset_X;
                            if (m_ParaMeter.iOnScreenLimit < (memPos_x + 267))
                            {
                                memPos_x = m_ParaMeter.iStartingPos_X;
                                memPos_y += m_ParaMeter.iWindowLocationOffset_Y;
                            }
                        }

                        // Once k reaches the array length, further new windows in the same pass
                        // are left out.
                        m_memhWnd[k] = hWnd;
                        // FindWindowEx returns zero when no match exists. The first Edit receives
                        // the memory size through WM_SETTEXT (0x000C). The next Edit after it is
                        // kept as the second Edit. The button is found by its caption, and the
                        // first Static supplies the text UpdateMemtestInfo parses.
                        m_memEdithWnd[k] = FindWindowEx(hWnd, IntPtr.Zero, "Edit", null);
                        SendMessage(m_memEdithWnd[k], 0x000C, IntPtr.Zero, Convert.ToString(m_ParaMeter.OpenMemorySize));
                        m_memErrorhWnd[k] = FindWindowEx(hWnd, m_memEdithWnd[k], "Edit", null);
                        m_memBtnhWnd[k] = FindWindowEx(hWnd, IntPtr.Zero, "Button", "Start Testing");
                        m_memInfohWnd[k] = FindWindowEx(hWnd, IntPtr.Zero, "Static", null);
                        k++;
                    }
                }
            } while (k < m_ParaMeter.OpenCount);
        }
    }
}

/*
 * Tests for running the memory test copies and for the run timer, the time-left estimate and the
 * timed screen capture. The first test compiles a small C program named memTestPro, lets the form
 * start three copies, then closes them with the Close button. The other two tests drive CParaMeter
 * directly, setting a private checkpoint field by reflection so the time-left values can be
 * checked with fixed numbers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace RunMemtest.Tests
{
    public class RunTests : FirstRun
    {
        /// <summary>
        /// Polls up to 100 times, 100 ms apart, so about ten seconds, then asserts once more so
        /// that a condition that never becomes true fails the test.
        /// </summary>
        static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        [Fact]
        public void StartMemtestStartsEachCopyAndCloseMemTestEndsThem()
        {
            string exe = Path.Combine(Application.StartupPath, "memTestPro.exe");
            string log = Path.Combine(Application.StartupPath, "starts.log");
            // Deleting the log first makes its line count reflect only the copies started by this
            // test.
            File.Delete(log);
            // A native program, as Mono names a script's process after its shell.
            string source = Path.Combine(Application.StartupPath, "memTestPro.c");
            // Each copy appends one line to the log and then blocks forever in pause(), so it
            // stays alive until something ends it.
            File.WriteAllText(source, "#include <stdio.h>\n#include <unistd.h>\nint main(void) { FILE *log = fopen(\"" + log
                + "\", \"a\"); fputs(\"started\\n\", log); fclose(log); for (;;) pause(); }\n");
            // Needs gcc on the path; WaitForExit ensures the executable exists before the form
            // tries to start it.
            Process.Start("gcc", "-o " + exe + " " + source).WaitForExit();
            try
            {
                using (MainForm form = new MainForm())
                {
                    form.txtOpenCount.Text = "3";
                    Assert.True(form.memTestCtrl.StartMemtest());
                    // Three lines in the log mean all three copies reached main.
                    WaitFor(() => File.Exists(log) && File.ReadAllLines(log).Length == 3);
                    Assert.Equal(3, Process.GetProcessesByName("memTestPro").Length);

                    // After the click the test expects every memTestPro process to be gone and the
                    // status back to 0.
                    Click(form.btnCloseMemTest);
                    WaitFor(() => Process.GetProcessesByName("memTestPro").Length == 0);
                    Assert.Equal(0, form.paraMeter.RunMemtestStatus);
                }
            }
            finally
            {
                File.Delete(exe);
            }
        }

        [Fact]
        public void RunTimeAndTimeLeft()
        {
            CParaMeter paraMeter = new CParaMeter();
            Assert.Equal("", paraMeter.GetRunTime());
            paraMeter.TimerReset();
            Assert.Equal("00:00:00", paraMeter.GetRunTime());
            Assert.Equal("", paraMeter.GetEstimatedTime(1));

            // Ten minutes run: at 50% of the first pass ten more are left; at 150% the goal is
            // the second pass, 200%.
            typeof(CParaMeter).GetField("dTimerCheckPoint", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(paraMeter, 600000.0);
            // The checkpoint is 600000 ms, which is 10 minutes. At 50%, 10 min × (100 − 50) / 50 =
            // 10 min. At 150% the goal is 200%, so 10 min × (200 − 150) / 150 = 3 min 20 s.
            Assert.Equal("00:10:00", paraMeter.GetEstimatedTime(50));
            Assert.Equal("00:03:20", paraMeter.GetEstimatedTime(150));
            // The 150% call moves the completion goal to the next whole pass.
            Assert.Equal(200, paraMeter.CompletePercentage);
        }

        [Fact]
        public void ScreenIsCapturedOnTimeOnlyWhileBurning()
        {
            CParaMeter paraMeter = new CParaMeter();
            paraMeter.PrtScnTimerReset();
            // A period of -1 minutes has always passed.
            paraMeter.iAutoScreenCapPeriod = -1;
            paraMeter.RunMemtestStatus = 1;
            // With status 1 the test expects no capture even though the period has passed; status
            // 2 is the one that allows it.
            Assert.False(paraMeter.CheckPrtScnSW());
            paraMeter.RunMemtestStatus = 2;
            Assert.True(paraMeter.CheckPrtScnSW());
            paraMeter.iAutoScreenCapPeriod = 0;
            Assert.False(paraMeter.CheckPrtScnSW());
        }
    }
}

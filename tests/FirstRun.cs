using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Every test shares the MemTest.cfg beside the test assembly.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RunMemtest.Tests
{
    /// <summary>
    /// Each test starts without MemTest.cfg, as the program does on its first run.
    /// </summary>
    public abstract class FirstRun
    {
        protected static readonly string CfgPath = Path.Combine(Application.StartupPath, "MemTest.cfg");

        protected FirstRun()
        {
            File.Delete(CfgPath);
        }

        /// <summary>
        /// Raises the button's Click event, as a press does.
        /// </summary>
        protected static void Click(Button button)
        {
            typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
        }
    }
}

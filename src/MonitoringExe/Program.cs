using System;
using System.Windows.Forms;

namespace MonitoringExe
{
    static class Program
    {
        /// <summary>
        /// Form1 makes one monitoring pass when it loads, then exits.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}

using System;
using System.Windows.Forms;

namespace GARRENO_Launcher
{
    static class Program
    {
        /// <summary>
        /// The splash closes itself once it has shown the selection window, so the message loop
        /// runs without a main form; frmSelect ends it when it closes.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            new frmSplash().Show();
            Application.Run();
        }
    }
}

using System;
using System.IO;
using System.Windows.Forms;

namespace GARRENO_ActivityEditor
{
    static class Program
    {
        private const string _VERSION = "0.1.0";

        /// <summary>
        /// With the argument "version" the version is written to version.txt in the current folder
        /// for the launcher's update check; otherwise the activity editor runs.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "version")
            {
                File.WriteAllText("version.txt", _VERSION);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmActivity());
        }
    }
}

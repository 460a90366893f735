using System;
using System.Windows.Forms;

namespace MagnetometerViewer
{
    static class Program
    {
        /// <summary>
        /// The main entry point of the ExpoM-ELF Utility.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainWindow());
        }
    }
}
